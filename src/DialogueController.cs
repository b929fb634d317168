/*
 * Plays a queued sequence of dialogue entries and sends each one, by its type, to the
 * communication panel, an object text balloon, a camera shake or an enemy function. StartDialogue
 * filters entries by difficulty, queues them and shows the first. Each NextDialogue call advances
 * one entry, whether it comes from the skip loop in Update, the camera-shake coroutine or a
 * panel-close callback. When the queue is empty, FinishDialogue runs and invokes the caller's
 * callback. While the panel plays its closing animation, m_IsClosingAnimation holds back the skip
 * loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DialogueController : MonoBehaviour
{

	public delegate void OnCallbackEvent();

	public bool isSkipCommunication { get; private set; }

	/// <summary>
	/// Only the initial capacity; the queue grows past it.
	/// </summary>
	private const int k_MaxQueueCount = 20;
	private const float k_SkipInterval = 0.1f;

	public CommunicationPanel communicationPanel;
	public ObjectTextBalloonController objectTextBalloonController;
	public Button communicationSkipButton;
	public Animator communicationSkipAnimation;
	public GameObject animationSkipButtonObject, simpleSkipButtonObject;
	public VCREffect vcrEffect;
	public AudioClip skipClip;
	private OnCallbackEvent m_CallbackFunciton;
	private Queue<DialogueInfo> m_DialogueQueue;
	private DialogueInfo m_CurrentDialogueInfo;
	private bool m_IsClosingAnimation;
	private bool m_IsStarted;
	/// <summary>
	/// Counts StartDialogue calls so FinishDialogue can tell whether its callback started a new
	/// dialogue.
	/// </summary>
	private int m_DialogueSerial;
	private bool m_FinishWithActiveSkipButton;
	private float m_SkipTimer;
	private CanvasGroup m_SkipCanvasGroup;

	void Awake()
	{
		m_DialogueQueue = new Queue<DialogueInfo>(k_MaxQueueCount);

		m_SkipCanvasGroup = simpleSkipButtonObject.GetComponent<CanvasGroup>();
	}

	public void Init()
	{
		m_DialogueQueue.Clear();

		communicationPanel.Init();
		objectTextBalloonController.Init();

		m_FinishWithActiveSkipButton = false;
		m_IsClosingAnimation = false;
	}

	void Update()
	{
		// Auto-advance needs skip mode on, an entry already taken from the queue, and no panel
		// close in progress.
		if (!isSkipCommunication || m_CurrentDialogueInfo == null || m_IsClosingAnimation)
		{
			return;
		}

		// Waits while neither screen button can be pressed.
		if (!communicationPanel.screenButton.interactable &&
			!objectTextBalloonController.screenButton.interactable)
		{
			return;
		}

		//스킵
		m_SkipTimer += Time.unscaledDeltaTime;
		if (m_SkipTimer > k_SkipInterval)
		{
			m_SkipTimer = 0f;
			NextDialogue();
		}
	}

	public void OffSkipFunction()
	{
		// Time is restored only if skip mode had changed it.
		if (isSkipCommunication)
		{
			Time.timeScale = 1f;
		}

		communicationSkipButton.gameObject.SetActive(false);
		communicationSkipAnimation.enabled = false;
		vcrEffect.enabled = false;

		isSkipCommunication = false;
		m_IsClosingAnimation = false;
		SoundManager.Instance.canPlayEffect = true;

		SoundManager.Instance.StopEffect3Loop();
	}

	void SetToAnimationSkipButton()
	{
		animationSkipButtonObject.SetActive(true);
		simpleSkipButtonObject.SetActive(false);
	}

	void SetToSimpleSkipButton()
	{
		animationSkipButtonObject.SetActive(false);
		simpleSkipButtonObject.SetActive(true);

		m_SkipCanvasGroup.alpha = 1f;
	}

	public void SetSkipButtonActive()
	{
		var endStageId = GameData.Instance.FindEndStageId(Global.Instance.stageId);

		communicationSkipButton.gameObject.SetActive(true);

		if (Global.Instance.isTutorial) {
			SetToSimpleSkipButton();
		}
		else
		{
			switch (StageManager.Instance.gameState)
			{
				// During loading or the end of a stage, the animated skip button appears once the
				// end stage has been cleared at least once. The tutorial and all other states get
				// the simple button.
				case StageManager.GameState.Loading:
				case StageManager.GameState.Finish:
					if (Global.Instance.GetStageTotalClearCount(endStageId) > 0) {
						SetToAnimationSkipButton();
					}
					else {
						SetToSimpleSkipButton();
					}
					break;
				default:
					SetToSimpleSkipButton();
					break;
			}
		}
	}

	public void OnSkipButtonClick()
	{
		isSkipCommunication = !isSkipCommunication;
		m_SkipTimer = 0f;

		vcrEffect.enabled = isSkipCommunication;
		communicationSkipAnimation.enabled = isSkipCommunication;

		// Turning the object off and on again re-initialises its Animator, so the skip animation
		// starts over on each toggle.
		communicationSkipAnimation.gameObject.SetActive(false);
		communicationSkipAnimation.gameObject.SetActive(true);

		if (isSkipCommunication)
		{
			// A timeScale of 0 (paused) is left as it is; otherwise skip runs time at 4x.
			if (Time.timeScale != 0f)
			{
				Time.timeScale = 4f;
			}

			m_SkipCanvasGroup.alpha = 0.5f;

			SoundManager.Instance.PlayEffect(skipClip);
		}
		else
		{
			if (Time.timeScale != 0f)
			{
				Time.timeScale = 1f;
			}

			m_SkipCanvasGroup.alpha = 1f;
		}

		// Effects stay muted for as long as skip mode is on.
		SoundManager.Instance.canPlayEffect = !isSkipCommunication;

	}


	public void StartDialogue(string[] dialogueIdArray, OnCallbackEvent callbackFunciton = null, bool finishWithActiveSkipButton = false)
	{
		// Init clears any queue left over from an earlier dialogue.
		Init();

		m_IsStarted = true;
		m_DialogueSerial++;

		var diffuculty = Global.Instance.difficultyId;
		for (int i = 0; i < dialogueIdArray.Length; i++)
		{
			// The dialogue table indexer throws if an id is missing.
			DialogueInfo dialogueInfo = GameData.Instance.dialogues[dialogueIdArray[i]];

			// Entries with no difficulty play on every difficulty; others play only when they
			// match.
			if (string.IsNullOrEmpty(dialogueInfo.difficulty) || diffuculty == dialogueInfo.difficulty)
				m_DialogueQueue.Enqueue(dialogueInfo);
		}
		m_CallbackFunciton = callbackFunciton;
		m_FinishWithActiveSkipButton = finishWithActiveSkipButton;

		// If nothing was queued, skip is turned off and the NextDialogue below finishes at once,
		// running the callback.
		if (m_DialogueQueue.Count > 0) { SetSkipButtonActive(); }
		else { OffSkipFunction(); }

		NextDialogue();
	}

	public void NextDialogue()
	{
		// Calls after FinishDialogue are ignored until the next StartDialogue.
		if (!m_IsStarted) return;

		if (m_DialogueQueue.Count > 0)
		{
			m_CurrentDialogueInfo = m_DialogueQueue.Dequeue();
			// Any object balloon from the previous entry is closed first.
			objectTextBalloonController.FinishTextBalloon();

			if (m_CurrentDialogueInfo.dialogueType == "Ui")
			{
				//UI 통신 패널
				if (communicationPanel.isActiveAndEnabled)
				{
					communicationPanel.SetValue(m_CurrentDialogueInfo);
					communicationPanel.ShowMessage();
				}
				else
				{
					communicationPanel.gameObject.SetActive(true);
					communicationPanel.Init();
					communicationPanel.SetValue(m_CurrentDialogueInfo);
				}
			}
			else if (m_CurrentDialogueInfo.dialogueType == "Object")
			{
				//통신 패널 없앨려 화면 보이게 해더니... 해야할 수도 있어서 추가함
				//ex) 코로니움 중심코어 파괴 미션, 박스에 물건이 들어있음
				if (communicationPanel.isActiveAndEnabled)
				{
					// The balloon appears only after the panel finishes closing.
					// ShowObjectTextBalloon then clears the closing flag.
					communicationPanel.FinishCommunication(ShowObjectTextBalloon);
					m_IsClosingAnimation = true;
				}
				else
				{
					ShowObjectTextBalloon();
				}
			}
			else if (m_CurrentDialogueInfo.dialogueType == "CameraShake")
			{
				if (communicationPanel.isActiveAndEnabled)
				{
					communicationPanel.FinishCommunication(StartCameraShakeByFinishCommunication);
					m_IsClosingAnimation = true;
				}
				else
				{
					StartCameraShakeByFinishCommunication();
				}
			}
			else if (m_CurrentDialogueInfo.dialogueType == "DialogeFunction")
			{
				// This type does not advance on its own; the next entry waits for another
				// NextDialogue call.
				StageManager.Instance.enemy.DialogeFunction();
			}

		}
		else
		{
			if (communicationPanel.isActiveAndEnabled)
			{
				// FinishDialogue runs as the panel's close callback.
				communicationPanel.FinishCommunication(FinishDialogue);
				m_IsClosingAnimation = true;
			}
			else
			{
				objectTextBalloonController.FinishTextBalloon();
				FinishDialogue();
			}
		}
	}

	private void StartCameraShakeByFinishCommunication()
	{
		m_IsClosingAnimation = false;

		if (!string.IsNullOrEmpty(m_CurrentDialogueInfo.clipName))
		{
			SoundManager.Instance.StopEffect2();
			SoundManager.Instance.PlayEffect2(Resources.Load<AudioClip>("Sounds/Voices/" + m_CurrentDialogueInfo.clipName));
		}

		StartCoroutine(StartCameraShakeCoroutine());
	}

	IEnumerator StartCameraShakeCoroutine()
	{
		CameraManager.Instance.Shake(2.5f, 0.4f, 0.017f, true);


		// WaitForSeconds uses scaled time, so at the skip timeScale of 4 this lasts 0.75 real
		// seconds.
		yield return new WaitForSeconds(3f);

		NextDialogue();
	}

	void ShowObjectTextBalloon()
	{
		m_IsClosingAnimation = false;

		var message = GameData.Instance.text[m_CurrentDialogueInfo.messageTextId];
		objectTextBalloonController.StartTextBalloon(m_CurrentDialogueInfo.characterName, message, m_CurrentDialogueInfo.clipName, m_CurrentDialogueInfo.isFocus, isSkipCommunication);
	}

	public void CloseAll()
	{
		if (communicationPanel.isActiveAndEnabled)
		{
			// Closes with no callback, so no further entry and no FinishDialogue follow from this
			// call.
			communicationPanel.FinishCommunication(null);
		}
		else
		{
			objectTextBalloonController.FinishTextBalloon();
		}

		OffSkipFunction();
	}


	public void FinishDialogue()
	{
		SoundManager.Instance.canPlayEffect = true;

		// Saved before the callback because the callback may call StartDialogue and raise the
		// serial. In that case the newer dialogue's m_IsStarted and skip state are left alone.
		int serial = m_DialogueSerial;
		if (m_CallbackFunciton != null)
			m_CallbackFunciton();

		// A dialogue started from the callback keeps its own state.
		if (serial == m_DialogueSerial) {
			m_IsStarted = false;

			// With finishWithActiveSkipButton set, skip mode and its button stay as they are after
			// the dialogue ends.
			if (!m_FinishWithActiveSkipButton) {
				OffSkipFunction();
			}
		}
	}

	public void SetCommuncationSound(bool useRealSound)
	{
		communicationPanel.isRealSound = useRealSound;
	}
}
