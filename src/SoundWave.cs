/*
 * Animates a sound-wave image by picking a random sprite every 0.08 s for a set duration, then
 * holds the first sprite; a normal or hacked palette picks both the wave sprites and the side
 * light.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundWave : MonoBehaviour {
	private const float k_UpdateInterval = 0.08f;
    public Sprite[] soundWaveSpriteArray;
    public Sprite[] redSoundWaveSpriteArray;
	public Image rightLightImage;
	public Sprite normalRightLightSprite;
	public Sprite hackedRightLightSprite;
	
	private Image m_Image;
	private float m_Time;
	private float m_Timer;
	private float m_UpdateTimer;
	private bool m_IsRed;
	
	void Awake(){
		m_IsRed = false;
		m_Image = GetComponent<Image>();
	}
	
	/// <summary>
	/// Restarts the animation for time seconds; before any call m_Time is 0, so Update just holds
	/// frame 0.
	/// </summary>
	public void SetTime(float time){
		m_Time = time;
		m_Timer = 0f;
		m_UpdateTimer = 0f;
	}
	
	public void SetHackedColor(){
		m_IsRed = true;
		// The light changes at once; the wave takes the new palette at its next sprite swap.
		rightLightImage.sprite = hackedRightLightSprite;
	}
	
	public void SetNormalColor(){
		m_IsRed = false;
		rightLightImage.sprite = normalRightLightSprite;
	}
	
	void Update(){
		if(m_Timer < m_Time){
			m_Timer += Time.unscaledDeltaTime;
			m_UpdateTimer += Time.unscaledDeltaTime;
			
			if(k_UpdateInterval <= m_UpdateTimer){
				m_UpdateTimer = 0f;
				
				if(m_IsRed){
					// Random.Range with integers excludes the upper bound, so every index of the
					// array can be picked.
					m_Image.sprite = redSoundWaveSpriteArray[UnityEngine.Random.Range(0,redSoundWaveSpriteArray.Length)];
				}else{
					m_Image.sprite = soundWaveSpriteArray[UnityEngine.Random.Range(0,soundWaveSpriteArray.Length)];
				}
			}
			
		}else{
			if(m_IsRed){
				m_Image.sprite = redSoundWaveSpriteArray[0];
			}else{
				m_Image.sprite = soundWaveSpriteArray[0];
			}
		}
	}
}
