/*
 * Keeps a fill bar over the player while shown; Image.fillAmount is clamped to 0..1, so 0.25 shows
 * a quarter bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponTimerPanel : MonoBehaviour {
    public Image bar;
	
	GameObject m_PlayerObject;
	
	public void Init(){
		m_PlayerObject = StageManager.Instance.playerObject;
		Deactive();
	}
	
	public void SetTimerValue(float percent){
		bar.fillAmount = percent;
	}

	public void Deactive(){
		gameObject.SetActive(false);
	}
	
	public void Active(){
		gameObject.SetActive(true);
	}
	
	void LateUpdate () {
		// Unity objects test false once destroyed, so the panel stops following a removed player.
		if(m_PlayerObject){
			transform.position = m_PlayerObject.transform.position;
		}
	}
}
