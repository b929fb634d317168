/*
 * Shows a radio message panel. When opening finishes, OnFinishOpen enables the screen button,
 * starts the noise loop and calls ShowMessage, which puts the stored DialogueInfo in the balloon
 * controller with a matching speech sound. FinishCommunication undoes this and triggers the close
 * animation, after which OnFinishClose runs the stored callback and hides the panel. SetValue
 * supplies the dialogue that ShowMessage reads, and the hacked and V2 flags only choose the sounds
 * and the wave color.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 무전 패널의 열기/닫기를 제어합니다.
/// </summary>
public class CommunicationPanel : MonoBehaviour
{
    /// <summary>
    /// Speech time is 3 seconds per 40 characters, kept between 0.05 and 3 seconds.
    /// </summary>
    const float k_MinSoundWaveTime = 0.05f;
    const float k_MaxSoundWaveTime = 3.0f;
    const int k_MaxMessageLength = 40;
    const float k_TextToTimeRate = 3.0f;

    public delegate void OnCallbackEvent();

    public Button screenButton;
    public GameObject indicatorObject;
    public GameObject soundWaveObject;
    public CommunicationTextBalloonController communicationController;
    public AudioClip openClip;
    public AudioClip closeClip;
    public AudioClip noiseClip;
    public AudioClip[] receiveShortSpeakClip;
    public AudioClip receiveLongSpeakClip;
    public AudioClip hackingReceiveShortSpeakClip;
    public AudioClip hackingReceiveLongSpeakClip;
    public AudioClip[] sendSpeakClip;

    public AudioClip openV2Clip;
    public AudioClip closeV2Clip;

    /// <summary>
    /// Set on each FinishCommunication call, including to null, and run by OnFinishClose.
    /// </summary>
    OnCallbackEvent m_CloseCallbackFunciton;

    Animator m_Animator;
    CanvasGroup m_CanvasGroup;
    SoundWave m_SoundWave;

    DialogueInfo m_DialogueInfo;

    /// <summary>
    /// Exposed as isRealSound; it picks the V2 open and close clips.
    /// </summary>
    private bool m_UseAudioClipV2;
    public bool isRealSound
    {
        get { return m_UseAudioClipV2; }
        set { m_UseAudioClipV2 = value; }
    }

    /// <summary>
    /// Set by OnSoundWaveHacked and cleared by OnSoundWaveNormal; it switches non-Hero speech that
    /// has no voice clip to the hacking clips.
    /// </summary>
    private bool m_IsHackedSound;

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_CanvasGroup = GetComponent<CanvasGroup>();
        m_SoundWave = soundWaveObject.GetComponent<SoundWave>();

        // Placeholder dialogue, so ShowMessage has data before SetValue is called.
        m_DialogueInfo = new DialogueInfo("Ui", "Leo", string.Empty, "Empty", string.Empty);

        m_UseAudioClipV2 = false;
        m_IsHackedSound = false;
    }

    void Start()
    {
        OnDeactive();
    }

    public void Init()
    {
        // Makes the panel fully opaque again and resets the balloon controller.
        m_CanvasGroup.alpha = 1.0f;
        communicationController.Init();
    }

    /// <summary>
    /// 패널에 표시할 데이터를 설정한다.
    /// </summary>
    /// <param name="dialogueInfo"></param>
    public void SetValue(DialogueInfo dialogueInfo)
    {
        m_DialogueInfo = dialogueInfo;
    }

    /// <summary>
    /// 비활성화합니다.
    /// </summary>
    public void OnDeactive()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 애니메이션 오픈 마지막에 호출
    /// </summary>
    public void OnFinishOpen()
    {
        // The button only accepts taps after opening finishes; FinishCommunication disables it
        // again.
        screenButton.interactable = true;

        indicatorObject.SetActive(true);
        soundWaveObject.SetActive(true);

        // The noise loop runs until OnPlayCloseSound stops it.
        SoundManager.Instance.PlaySteadyEffectLoop(noiseClip);

        ShowMessage();
    }

    /// <summary>
    /// 애니메이션 클로즈 마지막에 호출
    /// 비활성화하거나, 콜백함수를 호출합니다.
    /// </summary>
    public void OnFinishClose()
    {
        // The callback runs before the object is deactivated, so it still sees the panel active.
        if(m_CloseCallbackFunciton != null)
        {
            m_CloseCallbackFunciton();
        }

        OnDeactive();
    }

    /// <summary>
    /// 무전 내용을 표시합니다.
    /// </summary>
    public void ShowMessage()
    {
        // messageTextId is a key into GameData's text table, and the resulting string feeds both
        // the balloon and the speech time.
        string message = GameData.Instance.text[m_DialogueInfo.messageTextId];

        communicationController.StartTextBalloon(m_DialogueInfo.characterName, m_DialogueInfo.characterExpression, message, m_DialogueInfo.shakeType);

        // A 20-character message gives 3 * 20 / 40 = 1.5 s, which is at least 1.475, so the long
        // clip plays. A 19-character message gives 1.425 s and a short clip. Messages of 40 or
        // more characters cap at 3 s, and an empty one gets 0.05 s.
        float speakTime = Mathf.Clamp((k_TextToTimeRate * message.Length) / k_MaxMessageLength, k_MinSoundWaveTime, k_MaxSoundWaveTime);
        m_SoundWave.SetTime(speakTime);

        // 보이스 클립이 있으면 보이스 클립 플레이, 없으면 그냥 플레이
        if(!SceneSingleton<StageManager>.Instance.dialogueController.isSkipCommunication)
        {
            // The Hero's own speech uses a random send clip and does not stop other effects first.
            if (m_DialogueInfo.characterName == "Hero")
            {
                SoundManager.Instance.PlaySteadyEffect(sendSpeakClip[Random.Range(0, sendSpeakClip.Length)]);
            }
            else
            {
                // Other speakers stop the current effect first, and a named voice clip takes
                // precedence over the generic short or long clips.
                SoundManager.Instance.StopEffect();

                if(!string.IsNullOrEmpty(m_DialogueInfo.clipName))
                {
                    SoundManager.Instance.PlaySteadyEffect(Resources.Load<AudioClip>("Sounds/Voices/" + m_DialogueInfo.clipName));
                }
                else if (speakTime < 1.475f)
                {
                    if (m_IsHackedSound)
                    {
                        SoundManager.Instance.PlaySteadyEffect(hackingReceiveShortSpeakClip);
                    }
                    else
                    {
                        SoundManager.Instance.PlaySteadyEffect(receiveShortSpeakClip[Random.Range(0, receiveShortSpeakClip.Length)]);
                    }
                }
                else
                {
                    if (m_IsHackedSound)
                    {
                        SoundManager.Instance.PlaySteadyEffect(hackingReceiveLongSpeakClip);
                    }
                    else
                    {
                        SoundManager.Instance.PlaySteadyEffect(receiveLongSpeakClip);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 통신을 종료합니다.
    /// 정상적으로 종료하는 처리를 합니다.
    /// </summary>
    public void FinishCommunication(OnCallbackEvent callbackFunction = null)
    {
        m_CloseCallbackFunciton = callbackFunction;

        screenButton.interactable = false;

        indicatorObject.SetActive(false);
        soundWaveObject.SetActive(false);

        // Balloons close, and the wave and indicator are hidden, before the close trigger, which
        // undoes what OnFinishOpen turned on.
        communicationController.CloseTextBalloons();
        m_Animator.SetTrigger(MetaData.k_Hash_Close);
    }

    public void OnPlayOpenSound()
    {
        // Skipping communication silences only this clip; OnFinishOpen still starts the noise
        // loop.
        if(!SceneSingleton<StageManager>.Instance.dialogueController.isSkipCommunication)
        {
            SoundManager.Instance.PlaySteadyEffect(m_UseAudioClipV2 ? openV2Clip : openClip);
        }
    }

    public void OnPlayCloseSound()
    {
        // Both stops run even when skipping, so the noise loop and any speech end before the close
        // clip.
        SoundManager.Instance.StopSteadyEffectLoop();
        SoundManager.Instance.StopSteadyEffect();

        if(!SceneSingleton<StageManager>.Instance.dialogueController.isSkipCommunication)
        {
            SoundManager.Instance.PlaySteadyEffect(m_UseAudioClipV2 ? closeV2Clip : closeClip);
        }
    }

    /// <summary>
    /// SoundWave의 색상을 Hacked로 설정합니다.
    /// </summary>
    public void OnSoundWaveHacked()
    {
        m_SoundWave.SetHackedColor();
        m_IsHackedSound = true;
    }

    /// <summary>
    /// SoundWave의 색상을 Normal로 설정합니다.
    /// </summary>
    public void OnSoundWaveNormal()
    {
        m_SoundWave.SetNormalColor();
        m_IsHackedSound = false;
    }
}
