/*
 * Drives one animated dialogue balloon with a speaker portrait, name and message, and tracks
 * whether it is closed, open in front, or sent to the back. The controller runs Show as a
 * coroutine. Show opens a closed balloon, refreshes one that already shows the same speaker, or
 * closes and reopens it after a short delay when the speaker changes. SetValues fills in the text
 * and portrait. It swaps between the red and normal look only when the colour changes, and then
 * messages the panel two levels up. ToBack and Close move the balloon's animator to the matching
 * state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CommunicationTextBalloon : MonoBehaviour {
	public enum State { Closed, Open, Close, ToBack};

	/// <summary>
	/// Seconds between triggering the old speaker's close and filling in and opening the new
	/// speaker's balloon.
	/// </summary>
	private const float k_anotherCharacterOpenDelay = 0.2f;

	public Image backImage;
	public Sprite normalTextBalloonSprite, redTextBalloonSprite; //대화 상자 스프라이트
	public Image profileBackImage;
	public Sprite normalProfileBackSprite, redProfileBackSprite; //프로파일 스프라이트
	public Text nameText, messageText; //이름, 메시지
	public Image profileImage; //캐릭터 프로파일
	public Animator profileAnimator; //애니메이션
	public Animator profileNoiseAnimator;
	public Animator textBalloonNoiseAnimator;
	public AudioClip noiseClip;
	private State m_State;
	private Animator m_Animator;
	private CanvasGroup m_CanvasGroup;
	private HelmetImageSetter m_HelmetImageSetter;
	/// <summary>
	/// Speaker name and colour from the last Show, compared on the next Show to detect a new
	/// speaker and a red/normal change.
	/// </summary>
	private string m_PrevDisplayName = string.Empty;
	private bool m_PrevRed = false;
	private GameObject m_CommuncationPanelObject;

	void Awake()
	{
		m_Animator = GetComponent<Animator>();
		m_HelmetImageSetter = profileImage.GetComponentInChildren<HelmetImageSetter>();
		// Grandparent object that receives the OnSoundWaveHacked and OnSoundWaveNormal messages
		// from SetValues.
		m_CommuncationPanelObject = transform.parent.parent.gameObject;
		m_CanvasGroup = GetComponent<CanvasGroup>();
		m_CanvasGroup.alpha = 0f;
	}

	public void Init() //기본 설정
	{
		m_State = State.Closed;
		m_PrevRed = false;
	}

	public IEnumerator Show(CommunicationTextBalloonController.Direction direction, Sprite profileSprite, string displayName, string message, bool isRed, string shakeType)
	{
		if (m_State == State.Closed)
		{
			// Resetting the colour memory makes a red speaker always get the red look on opening.
			// A normal speaker's look is only reapplied when isForceChangeColor is set, which is
			// true for the upper balloon.
			m_PrevRed = false;

			var isForceChangeColor = (direction == CommunicationTextBalloonController.Direction.Upper);
			SetValues(profileSprite, displayName, message, isRed, shakeType, isForceChangeColor);

			m_State = State.Open;
			m_Animator.SetTrigger(MetaData.k_Hash_Open);
		}
		else if (m_State == State.Open || m_State == State.ToBack)
		{
			// An empty previous name (nothing shown yet) or the same speaker reuses the balloon
			// and just brings it to the front.
			if (m_PrevDisplayName == string.Empty || m_PrevDisplayName == displayName)
			{
				SetValues(profileSprite, displayName, message, isRed, shakeType);

				m_State = State.Open;
				m_Animator.SetTrigger(MetaData.k_Hash_ToFront);
			}
			else
			{
				// 다른 캐릭터가 말 하는 경우 
				m_Animator.SetTrigger(MetaData.k_Hash_Close);
				// The colour is compared with the previous speaker before SetValues runs, so the
				// balloon noise and sound play only when switching between red and normal.
				if (m_PrevRed != isRed) {
					textBalloonNoiseAnimator.SetTrigger(MetaData.k_Hash_Close);
					SoundManager.Instance.PlaySteadyEffect(noiseClip);
				}

				// Because Show runs as a coroutine, the new content is applied only after this
				// delay.
				yield return new WaitForSeconds(k_anotherCharacterOpenDelay);

				SetValues(profileSprite, displayName, message, isRed, shakeType);

				m_State = State.Open;
				m_Animator.SetTrigger(MetaData.k_Hash_Open);
				if (m_PrevRed != isRed) {
					textBalloonNoiseAnimator.SetTrigger(MetaData.k_Hash_Open);
				}
			}
		}

		// Recorded on every path, so the next Show compares against this line.
		m_PrevDisplayName = displayName;
		m_PrevRed = isRed;
	}


	private void SetValues(Sprite profileSprite, string displayName, string message, bool isRed, string shakeType, bool isForceChangeColor = false)
	{
		nameText.text = displayName;
		messageText.text = message;
		profileImage.sprite = profileSprite;
			
		profileImage.GetComponent<AtlasPivotToPositionOnce>().Init(); //alastPivot 위치에 profileSprite를 배치한다
			
		if (m_HelmetImageSetter != null) 
		{
			m_HelmetImageSetter.Init();
		}
			
		// The look changes only on a transition. Red after red, or normal after normal, leaves the
		// sprites, name colour and panel untouched unless forced.
		if (isRed)
		{
			if (!m_PrevRed || isForceChangeColor)
			{
				nameText.color = new Color(1f, 0.11f, 0f);
				backImage.sprite = redTextBalloonSprite;
				profileBackImage.sprite = redProfileBackSprite;

				m_CommuncationPanelObject.SendMessage("OnSoundWaveHacked");
			}
		}
		else if (m_PrevRed || isForceChangeColor)
		{
			nameText.color = new Color(0f, 0.66f, 0.7f);
			backImage.sprite = normalTextBalloonSprite;
			profileBackImage.sprite = normalProfileBackSprite;

			m_CommuncationPanelObject.SendMessage("OnSoundWaveNormal");
		}
		
		// An empty string sets the portrait to idle. Any other unlisted value triggers no shake.
		switch (shakeType)
		{
			case "":
				profileAnimator.SetTrigger(MetaData.k_Hash_Idle);
				break;
			
			case "Once":
				profileAnimator.SetTrigger(MetaData.k_Hash_Once);
				break;
				
			case "Loop":
				profileAnimator.SetTrigger(MetaData.k_Hash_Loop);
				break;
		}
		
		profileNoiseAnimator.SetTrigger(MetaData.k_Hash_Active);
	}


	public void ToBack()
	{
		// Only a front, open balloon can be sent back. Closed or already-back balloons ignore the
		// call.
		if (m_State != State.Open) return;
		
		m_State = State.ToBack;
		m_Animator.SetTrigger(MetaData.k_Hash_ToBack);
		profileAnimator.SetTrigger(MetaData.k_Hash_Idle);
		profileNoiseAnimator.SetTrigger(MetaData.k_Hash_Idle);
	}

	public void Close()
	{
		if (m_State == State.Closed) return;
		
		// A balloon that was sent back closes through the separate BackClose trigger instead of
		// Close.
		if (m_State == State.ToBack)
		{
			m_Animator.SetTrigger(MetaData.k_Hash_BackClose);
		}
		else
		{
			m_Animator.SetTrigger(MetaData.k_Hash_Close);
		}
		
		m_State = State.Closed;
		profileAnimator.SetTrigger(MetaData.k_Hash_Idle);
		profileNoiseAnimator.SetTrigger(MetaData.k_Hash_Idle);
	}

}
