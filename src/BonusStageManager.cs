/*
 * Runs a bonus stage scene. Init instantiates the stage and controller prefabs under their
 * parents, switches the camera filters by system memory and resets the running totals. Button and
 * joystick input is forwarded to the stage only while input is allowed. SetPlayedBonusStage
 * records each finished play and builds the gold summary text. The back key or off button leads
 * through a confirmation popup to GotoMainMenu, which blocks input and plays the close animation
 * before loading the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusStageManager : SceneSingleton<BonusStageManager> {

	/// <summary>
	/// Compared in megabytes against SystemInfo.systemMemorySize; a device reporting exactly 1000
	/// counts as low memory because the check is strictly greater.
	/// </summary>
	private const int k_CarmeraFilterLimitMemory = 1000;

	public BonusStagePopup bonusStagePopup;
	public Image titleImage;
	public Transform bonusStageParent;
	public Transform bonusStageControllerParent;
	public BonusStageLoadingImage closeAnimation;

	public CameraFilterPack_TV_Distorted cameraFilter1;
	public Colorful.AnalogTV cameraFilter2;

	/// <summary>
	/// False until Init finishes and again after GotoMainMenu, so every input method ignores input
	/// outside that window.
	/// </summary>
	private bool m_IsCanButtonClick;

	private int m_TotalScore;
	private int m_TotalGainGold;
	private BonusStage m_BonusStage;
	private BonusStageController m_BonusStageController;

	public string bonusStageId { get; set;}

	void OnEnable () {
		ApplicationManager.Instance.SetBackKeyEvent (OnClickOffButton);
	}

	void OnDisable () {
		ApplicationManager.Instance.CancelBackKeyEvent (OnClickOffButton);
	}
 
	public void Init (GameObject bonusStageObject, GameObject bonusStageControllerObject) {
		// GTX 750 이하에서 깜빡임이 심함. RAM이 1000MB 이하인 경우 꺼버림.
		if (SystemInfo.systemMemorySize > k_CarmeraFilterLimitMemory) {
			cameraFilter1.enabled = true;
			cameraFilter2.enabled = true;
		} else {
			cameraFilter1.enabled = false;
			cameraFilter2.enabled = false;
		}

		titleImage.sprite = Resources.Load<Sprite> (string.Format ("Ui/BonusStageTitles/{0}Title", bonusStageId));

		GameObject obj = Instantiate (bonusStageObject);
		obj.transform.SetParent (bonusStageParent, false);
		m_BonusStage = obj.GetComponent<BonusStage> ();

		obj = Instantiate (bonusStageControllerObject);
		obj.transform.SetParent (bonusStageControllerParent, false);
		m_BonusStageController = obj.GetComponent<BonusStageController> ();

		m_TotalScore = 0;
		m_TotalGainGold = 0;

		m_BonusStage.Init ();
		m_BonusStageController.Init (this);
		m_IsCanButtonClick = true;
	}

	public void OnButtonClick (int buttonIndex) {
		if (m_IsCanButtonClick) {
			m_BonusStage.OnButtonClick (buttonIndex);
		}
	}

	public void OnButtonPointerUp (int buttonIndex) {
		if (m_IsCanButtonClick) {
			m_BonusStage.OnButtonPointerUp (buttonIndex);
		}
	}

	public void OnButtonPointerDown (int buttonIndex) {
		if (m_IsCanButtonClick) {
			m_BonusStage.OnButtonPointerDown (buttonIndex);
		}
	}

	public void OnJoyStickMove (Vector2 moveDistance) {
		if (m_IsCanButtonClick) {
			m_BonusStage.OnJoyStickMove (moveDistance);
		}
	}

	internal void OnStopJoyStick () {
		if (m_IsCanButtonClick) {
			m_BonusStage.OnStopJoyStick ();
		}
	}

	/// <summary>
	/// The high score is kept per stage id, while score and gold add up over every play since Init.
	/// The summary text is written only once total gold is above zero; otherwise the previous text
	/// stays. Example: a play of 1200 points with 0 gold leaves no text, and a following play of
	/// 3400 points with 50 gold writes totals of 4600 and 50 with digit grouping. The new-record
	/// mark reflects only the current call.
	/// </summary>
	public bool SetPlayedBonusStage (string bonusStageId, int score, int gainGold) {
		bool isNewRecord = Global.Instance.AddBonusStageHighScore (bonusStageId, score);
		string newMark = string.Empty;

		if (isNewRecord) {
			Global.Instance.SaveBonusStages ();
			newMark = string.Format ("<color={0}>{1}</color>", "#FF0099", GameData.Instance.text["NewMark"]);

			// 구글 플레이 게임 서비스에 점수 등록
			if (NativeManager.Instance.IsGameServiceConnected ()) {
				NativeManager.Instance.SubmitScore (bonusStageId, score);
			}
		}

		m_TotalScore += score;
		m_TotalGainGold += gainGold;
		if (m_TotalGainGold > 0) {
			Global.Instance.afterBonusStagePopupString = string.Format (GameData.Instance.text["BonusStageGainGoldPopup"], newMark, m_TotalScore.ToString("#,##0"), m_TotalGainGold.ToString("#,##0"));
		}

		return isNewRecord;
	}

	public void GotoMainMenu () {
		SoundManager.Instance.StopMusic (0.0f);
		// Physics2D.gravity is global, so it is set back to the default before leaving the scene.
		Physics2D.gravity = MetaData.k_DefaultGravity;
		m_IsCanButtonClick = false;
		closeAnimation.finishAnimation = FinishCloseAnimation;
		closeAnimation.StartAnimation ();
	}

	private void FinishCloseAnimation () {
		GlobalUi.Instance.sceneLoader.GotoMainMenu(SceneLoader.TransitionType.None);
	}

	public void OnClickOffButton () {
		bonusStagePopup.Show (GameData.Instance.text ["BonusGame_Turnoff"], false, GotoMainMenu, null);
	}
}
