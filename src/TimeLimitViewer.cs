/*
 * Shows a stage clock: on normal difficulty it counts elapsed time up, otherwise it counts down a
 * mission's time limit. Init finds the limit once per instance, Show turns the display on, Update
 * redraws only when the whole second changes, and EndStage awards the medal if the limit was met.
 */
using UnityEngine;
using System.Text;
using UnityEngine.UI;

public class TimeLimitViewer : MonoBehaviour {
	public Image bgImage;
	public Sprite failBg;
	public Sprite cleardBg;
	public Text text;
	public Text timeResultText;
	public GameObject medalObject;
	public float redColorTime = 10f;
    public int maxTime = 3600;

	private readonly StringBuilder stringBuilder = new StringBuilder();
	private float m_ElapsedTime;
	private int m_TimeLimit = -1;
	private bool m_IsAlreadyChecked;
	private bool m_HasLimitMission;
	private int m_LastTime;
	private int m_CurrentTime;
    private bool m_IsLive;
	private bool m_IsNormalDifficulty;

	public void Init(StageInfo stageInfo){
		// Runs once per instance; later calls keep the limit and difficulty found the first time
		// and only hide the panel.
		if(!m_IsAlreadyChecked){
			string[] missions; 
			if(string.IsNullOrEmpty(stageInfo.connectedStageId)){
				missions = stageInfo.missionIdArray;
			}else{
				missions = GameData.Instance.stages[stageInfo.connectedStageId].missionIdArray;
			}
						
			m_HasLimitMission = false;
			m_IsNormalDifficulty = Global.Instance.IsNormalDifficulty();
			foreach(string missionId in missions){
				string missionType = GameData.Instance.missions[missionId].missionType;
				// A linked stage uses the time limit of its previous stage; otherwise a plain
				// TimeLimit counts only outside normal difficulty. The first match wins.
				if((!string.IsNullOrEmpty(stageInfo.connectedStageId) && missionType == "PrevStageTimeLimit") || (!m_IsNormalDifficulty && missionType == "TimeLimit")){
					m_TimeLimit = GameData.Instance.missions[missionId].intParam1;
					m_HasLimitMission = true;
					text.color = Color.white;
					break;
				}
			}
			m_IsAlreadyChecked = true;
		}
        gameObject.SetActive(false);
		medalObject.SetActive(false);
	}

	void Update(){
	    if(!m_HasLimitMission || !m_IsLive){
	        return;
	    }
		stringBuilder.Length = 0;

		if(m_IsNormalDifficulty){
			m_CurrentTime = StageScoreManager.Instance.GetPlayTimeToFloor();

			// Stops counting once the clock reaches maxTime, leaving the last drawn value on
			// screen.
			if(m_LastTime >= maxTime){
				m_IsLive = false;
				return;
			}
			if(m_LastTime == m_CurrentTime){
				return;
			}

			m_LastTime = m_CurrentTime;
		}else{
			m_CurrentTime = m_TimeLimit - StageScoreManager.Instance.GetPlayTimeToFloor();
			// Running out of time switches to the fail background and text, and freezes the
			// display for good.
			if(m_CurrentTime < 0){
				m_CurrentTime = 0;
				m_IsLive = false;
				
				bgImage.sprite = failBg;
				timeResultText.gameObject.SetActive(true);
				text.gameObject.SetActive(false);
				timeResultText.text = GameData.Instance.text["GamePlay_TimeLimitFail"];
				return;
			}
			if(m_LastTime == m_CurrentTime){
				return;
			}
			// Turns red on the exact second equal to redColorTime, tested on the whole-second
			// value.
			if(m_CurrentTime == redColorTime){
				text.color = Color.red;
			}
		
			m_LastTime = m_CurrentTime;
		}

		// Formats as minutes and seconds: 125 becomes "02:05".
		stringBuilder.Append((m_CurrentTime / 60).ToString("00"));
		stringBuilder.Append(":");
		stringBuilder.Append((m_CurrentTime % 60).ToString("00"));
		text.text = stringBuilder.ToString();
	}
	
	public void EndStage(){
		// Cleared only if still running and play time is within the limit; the clear text is
		// swapped in only outside normal difficulty.
		if(m_HasLimitMission && m_IsLive && StageScoreManager.Instance.GetPlayTimeToFloor() <= m_TimeLimit){
			if(!m_IsNormalDifficulty){
				timeResultText.gameObject.SetActive(true);
				text.gameObject.SetActive(false);
				timeResultText.text = GameData.Instance.text["GamePlay_TimeLimitClear"];
			}
			bgImage.sprite = cleardBg;
			medalObject.SetActive(true);
			medalObject.GetComponent<Animator>().enabled = true;
		}
		m_IsLive = false;
	}
	
	public void Show(bool visible){
		gameObject.SetActive(visible && m_HasLimitMission);
		m_IsLive = this.gameObject.activeSelf;
		text.gameObject.SetActive(true);
		timeResultText.gameObject.SetActive(false);
		text.color = Color.white;
		// -1 forces the next Update to redraw, and calling it now paints the clock without waiting
		// a frame.
		m_LastTime = -1;
		
		if(m_IsLive){
			Update();
		}
	}
}
