/*
 * Runs a character dialogue on a communication panel. It picks a menu, radio or mandatory radio
 * dialogue array, plays the open animation, then advances one entry per screen tap or skip tick.
 * Each entry does one of three things: spotlights a tutorial button and waits for its click, runs
 * a scripted function such as the coupon animation, or shows a text balloon with a sound wave and
 * speaking sound. Animator-driven methods such as OnFinishOpen and OnFinishClose must stay in step
 * with the BackState field. Menu dialogues chain, and the stored callback runs once none remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class MenuCommunicationPanel : MonoBehaviour
{
    /// <summary>
    /// Bounds in seconds for the sound wave duration computed in CreateTextBalloon.
    /// </summary>
    private const float k_MinSoundWaveTime = 0.05f;
    private const float k_MaxSoundWaveTime = 3f;
    private const int k_MaxMessageLength = 40;
    /// <summary>
    /// Seconds of sound wave per k_MaxMessageLength characters: a 40-character message yields 3
    /// seconds, a 20-character one 1.5 seconds.
    /// </summary>
    private const float k_TextToTimeRate = 3f;
    /// <summary>
    /// Real (unscaled) seconds between automatic advances while skipping.
    /// </summary>
    private const float k_SkipInterval = 0.1f;

    public AudioClip indicatorClip;
    public SachikaCouponAnimation sachikaCouponAnimation;
    public RadioButtonNewMark radioButtonNewmark;

    public Transform tutorialButtonParent;
    public MenuTutorialButton[] tutorialButtonArray;
    public WeaponPanel secondaryWaponPanel;
    public WeaponInfoPanel waponInfoPanel;
    public GameObject buttonIndicator;

    public CommunicationTextBalloonController communicationController;

    public GameObject skipButtonObject;

    /// <summary>
    /// Also read by CreateTextBalloon: while skipping, the current effect is not stopped before a
    /// new line plays.
    /// </summary>
    public bool isSkipCommunication { get; private set; }

    [Space(15)]

    public Button screenButton;
    public GameObject indicatorObject;
    public GameObject soundWaveObject;

    [Header("Audio Clips")]
    public AudioClip openClip;
    public AudioClip closeClip;
    public AudioClip noiseClip;
    public AudioClip skipClip;

    public AudioClip[] receiveShortSpeakClip;
    public AudioClip receiveLongSpeakClip;
    public AudioClip hackingReceiveShortSpeakClip;
    public AudioClip hackingReceiveLongSpeakClip;

    public AudioClip[] sendSpeakClip;

    /// <summary>
    /// Open while the panel is shown, Close after the close trigger, Tutorial while a button is
    /// spotlighted; ShowNextDialog and FinishedDialogue branch on it.
    /// </summary>
    private BackState m_BackState;
    private DialogueType m_DialogueType;
    private string m_DialogueStartPoint;
    private bool m_IsInTutorialButton;
    private bool m_IsInFunction;
    private Animator m_Animator;
    private SoundWave m_SoundWave;

    private MenuDialogueInfo[] m_DialogueArray;
    /// <summary>
    /// Index of the next entry; ShowNextDialog increments it before handling the entry and may step
    /// it back.
    /// </summary>
    private int m_CurrentIndex;
    /// <summary>
    /// Kept across chained menu dialogues and cleared after it runs once.
    /// </summary>
    private OnCallbackEvent m_CallbackFunciton;
    private bool m_IsHackedSound;
    private float m_SkipTimer;
    private CanvasGroup m_SkipCanvasGroup;

    /// <summary>
    /// Activates the panel and resets the skip button on every dialogue start; component lookups
    /// and controller setup run only the first time, when m_Animator is still null.
    /// </summary>
    private void Init()
    {
        gameObject.SetActive(true);

        m_BackState = BackState.Close;
        m_SkipCanvasGroup = skipButtonObject.GetComponent<CanvasGroup>();
        m_SkipCanvasGroup.alpha = 1f;
        SetSkipButtonActive();


        if (m_Animator != null)
            return;

        m_Animator = GetComponent<Animator>();
        m_SoundWave = soundWaveObject.GetComponent<SoundWave>();

        communicationController.Init();
    }

    /// <summary>
    /// Starts the first applicable pending menu dialogue, or runs the callback at once if none
    /// applies. A null argument keeps any callback already stored.
    /// </summary>
    public void StartMenuDialogues(OnCallbackEvent callbackFunciton = null)
    {
        if (callbackFunciton != null)
            m_CallbackFunciton = callbackFunciton;
        bool isStart = CheckNewMenuDialogues();
        if (isStart == false)
        {
            if (m_CallbackFunciton != null)
            {
                m_CallbackFunciton();
                m_CallbackFunciton = null;
            }
        }
    }

    /// <summary>
    /// Recursively scans pending menu dialogues from checkIndex and starts the first whose
    /// condition holds: "FirstGetSchematic" needs the "Secondary" schematic, and start points
    /// containing "EnterChapter" need that chapter's difficulty to match the current one. Returns
    /// false once the index passes the pending count.
    /// </summary>
    private bool CheckNewMenuDialogues(int checkIndex = 0)
    {
        if (checkIndex >= Global.Instance.GetNewMenuDialogueCount())
            return false;
        
        string startPoint = Global.Instance.GetNewFirstStartPointMenuDialogue(checkIndex);

        bool completeCheckLogic = true;
        if (startPoint == "FirstGetSchematic")
        {
            completeCheckLogic = Global.Instance.HasSchematic("Secondary");
        }
        else if (startPoint.Contains("EnterChapter"))
        {
            // For example "EnterChapter3" gives the key "3" used to look up the chapter.
            string chapterIndex = startPoint.Substring("EnterChapter".Length);
            if (GameData.Instance.chapters[chapterIndex].difficultyId != Global.Instance.difficultyId)
            {
                completeCheckLogic = false;
            }
        }

        if (completeCheckLogic == false)
        {
            ++checkIndex;
            return CheckNewMenuDialogues(checkIndex);
        }

        StartMenuDialogue(startPoint);

        return true;
    }

    /// <summary>
    /// Unlike the radio variants, this filters entries by difficulty, so m_CurrentIndex counts only
    /// the kept entries.
    /// </summary>
    public void StartMenuDialogue(string startPoint, OnCallbackEvent callbackFunciton = null)
    {
        if (callbackFunciton != null)
            m_CallbackFunciton = callbackFunciton;
        
        Init();

        m_DialogueStartPoint = startPoint;
        m_DialogueType = DialogueType.Menu;
        m_DialogueArray = GameData.Instance.menuDialogues[m_DialogueStartPoint];

        List<MenuDialogueInfo> dialogueInfoList = new List<MenuDialogueInfo>();
        MenuDialogueInfo dialogueInfo;
        string currentDifficulty = Global.Instance.difficultyId;

        for (int i = 0; i < m_DialogueArray.Length; ++i)
        {
            dialogueInfo = m_DialogueArray[i];

            // An entry with no difficulty applies to every difficulty.
            if (string.IsNullOrEmpty(dialogueInfo.difficulty) || currentDifficulty == dialogueInfo.difficulty)
                dialogueInfoList.Add(dialogueInfo);
        }

        m_DialogueArray = dialogueInfoList.ToArray();
        
        StartDialogueAnimation();
    }
    
    /// <summary>
    /// Uses the stored array without difficulty filtering and leaves the stored callback untouched.
    /// </summary>
    public void StartMandatoryRadioDialogue(string startPoint)
    {
        Init();

        m_DialogueStartPoint = startPoint;
        m_DialogueType = DialogueType.MandatoryRadio;
        m_DialogueArray = GameData.Instance.mandatoryRadioDialogues[startPoint];

        StartDialogueAnimation();
    }

    public void StartRadioDialogue(string startPoint)
    {
        Init();

        m_DialogueStartPoint = startPoint;
        m_DialogueType = DialogueType.Radio;
        m_DialogueArray = GameData.Instance.radioDialogues[startPoint];

        StartDialogueAnimation();
    }

    /// <summary>
    /// Clears leftover balloons, loads the current helmet, rewinds to the first entry and triggers
    /// the open animation; the first entry is shown only when OnFinishOpen runs.
    /// </summary>
    private void StartDialogueAnimation()
    {
        Reset();

        SceneSingleton<MainMenuLoadManager>.Instance.LoadPlayerHelmet(Global.Instance.helmetIdForResourceLoad, false);

        m_CurrentIndex = 0;
        m_BackState = BackState.Open;
        m_Animator.SetTrigger(MetaData.k_Hash_Open);
    }

    private void Reset()
    {
        communicationController.CloseTextBalloons();
    }

    /// <summary>
    /// Shows the next entry and re-enables tapping, which ShowNextDialog turns off when it
    /// re-triggers the open animation.
    /// </summary>
    public void OnFinishOpen()
    {
        ShowNextDialog();
        screenButton.interactable = true;
        indicatorObject.SetActive(true);
        soundWaveObject.SetActive(true);
    }

    /// <summary>
    /// Returns early while a scripted function is running, because that close does not end the
    /// dialogue. Otherwise it hides the panel and, for menu dialogues, starts the next pending one
    /// or runs the stored callback.
    /// </summary>
    public void OnFinishClose()
    {
        if( m_IsInFunction )
            return;

        OnDeactive();

        if (m_DialogueType == DialogueType.Menu)
        {
            m_DialogueStartPoint = string.Empty;

            // 다음 UI 플로우를 실행
            bool isStart = CheckNewMenuDialogues();
            if (isStart == false)
            {
                if (m_CallbackFunciton != null)
                {
                    m_CallbackFunciton();
                    m_CallbackFunciton = null;
                }
            }
        }
    }

    public void OnPlayOpenSound()
    {
        SoundManager.Instance.PlayEffect(openClip);
    }

    /// <summary>
    /// Besides the close sound, stops the looping and secondary effect channels still playing from
    /// the dialogue.
    /// </summary>
    public void OnPlayCloseSound()
    {
        SoundManager.Instance.PlayEffect(closeClip);
        SoundManager.Instance.StopEffect2Loop();
        SoundManager.Instance.StopEffect2();
    }

    /// <summary>
    /// Taps are ignored while a tutorial button or function step waits for its own completion.
    /// </summary>
    public void OnTouchScreen()
    {
        if( m_IsInTutorialButton == false )
        {
            if (m_IsInFunction == false)
            {
                ShowNextDialog();
            }
        }
    }

    /// <summary>
    /// Advances one entry. Tutorial entries whose target button is not found are skipped by
    /// recursing to the next entry, and a found button pauses the dialogue and turns skip off. A
    /// plain text entry reopens a closed panel first and steps the index back, so the same entry
    /// shows after the open animation.
    /// </summary>
    public void ShowNextDialog()
    {
        // Past the last entry, including for an empty array, the dialogue ends.
        if (m_CurrentIndex >= m_DialogueArray.Length)
        {
            FinishedDialogue();
            return;
        }

        MenuDialogueInfo messageInfo = m_DialogueArray[m_CurrentIndex];
        ++m_CurrentIndex;

        m_IsInTutorialButton = false;
        m_IsInFunction = false;
        if (string.IsNullOrEmpty(messageInfo.tutorialButton) == false)
        {
            // The locked secondary weapon and develop button get a MenuTutorialButton added at
            // this point; other types are matched by name against the prebuilt array.
            if (messageInfo.tutorialButton == MenuTutorialButton.ButtonType.LockedSecondaryWeapon.ToString())
            {
                GameObject weapon = secondaryWaponPanel.GetLockedWeapon();
                if (weapon != null)
                {
                    MenuTutorialButton menuTutorialButton = weapon.AddComponent<MenuTutorialButton>();
                    m_IsInTutorialButton = true;
                    menuTutorialButton.buttonType = MenuTutorialButton.ButtonType.LockedSecondaryWeapon;
                    // The weapon's own click handlers run before the dialogue advances.
                    menuTutorialButton.firstRunOriginalButtonEvent = true;

                    MakeTutorialButton(menuTutorialButton, OnTutorialButtonClick);
                }
            }
            else  if (messageInfo.tutorialButton == MenuTutorialButton.ButtonType.DevelopWeapon.ToString())
            {
                GameObject developButtonObject = waponInfoPanel.buttonGroupObject;
                if (developButtonObject != null)
                {
                    var waponInfoButton = developButtonObject.GetComponentInChildren<Button>();
                    // The develop button is only spotlighted when it can be pressed; otherwise the
                    // entry is skipped.
                    if (waponInfoButton.interactable)
                    {
                        MenuTutorialButton menuTutorialButton = developButtonObject.AddComponent<MenuTutorialButton>();
                        m_IsInTutorialButton = true;
                        menuTutorialButton.buttonType = MenuTutorialButton.ButtonType.DevelopWeapon;

                        MakeTutorialButton(menuTutorialButton, OnDevelopWeaponTutorialButtonClick);
                    }
                }
            }
            else
            {
                for (int i = 0; i < tutorialButtonArray.Length; ++i)
                {
                    if (tutorialButtonArray[i].buttonType.ToString() == messageInfo.tutorialButton)
                    {
                        m_IsInTutorialButton = true;
                        MakeTutorialButton(tutorialButtonArray[i], OnTutorialButtonClick);
                        break;
                    }
                }
            }

            if (m_IsInTutorialButton == false)
            {
                ShowNextDialog();
            }
            else
            {
                OffSkipFunction();
            }

            return;
        }
        else if (string.IsNullOrEmpty(messageInfo.function) == false)
        {
            switch(messageInfo.function)
            {
                // Closes the panel and plays the coupon animation; m_IsInFunction keeps taps
                // ignored and makes OnFinishClose return early.
                case "SachikaCouponAnimation":
                    m_IsInFunction = true;
                    soundWaveObject.SetActive(false);
                    Reset();
                    m_BackState = BackState.Close;
                    m_Animator.SetTrigger(MetaData.k_Hash_Close);

                    sachikaCouponAnimation.PlayAnimation();
                    break;
            }

            // An unknown function name leaves m_IsInFunction false, so the entry is consumed
            // without effect and nothing more happens until the next tap.
            if (m_IsInFunction)
            {
                OffSkipFunction();
            }

            return;
        }
        else
        {
            SetSkipButtonActive();

            // Entries with character "Popup" are shown as an upper popup and need no open panel.
            if (m_BackState != BackState.Open &&  messageInfo.characterName != "Popup")
            {
                // Steps back so OnFinishOpen shows this same entry; tapping stays off until then.
                m_CurrentIndex--;
                m_BackState = BackState.Open;
                m_Animator.SetTrigger(MetaData.k_Hash_Open);
                screenButton.interactable = false;
                return;
            }
        }

        indicatorObject.SetActive(true);
        soundWaveObject.SetActive(true);
        CreateTextBalloon(messageInfo);
    }

    /// <summary>
    /// The button's Init lifts it onto the tutorial layer, then the indicator appears and the
    /// animator enters its tutorial state; clicking the button calls clickEvent, which advances the
    /// dialogue.
    /// </summary>
    private void MakeTutorialButton(MenuTutorialButton menuTutorialButton, Action clickEvent)
    {
        Reset();
        menuTutorialButton.Init(this, clickEvent);
        buttonIndicator.SetActive(true);
        indicatorObject.SetActive(false);
        soundWaveObject.SetActive(false);
        m_BackState = BackState.Tutorial;
        m_Animator.SetTrigger(MetaData.k_Hash_Tutorial);
        SoundManager.Instance.PlayEffect(indicatorClip);
    }

    private void OnTutorialButtonClick()
    {
        buttonIndicator.SetActive(false);
        ShowNextDialog();
    }

    private void OnDevelopWeaponTutorialButtonClick()
    {
        OnTutorialButtonClick();

        SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperGoldIncreasePopup(GameData.Instance.text["Popup_Tutorial_DevelopWeapon"], 2.5f);
    }

    private void CreateTextBalloon(MenuDialogueInfo info)
    {
        string message = GameData.Instance.text[info.messageTextId];

        // Popup lines appear as an upper popup, and the next entry follows immediately through
        // recursion.
        if (info.characterName == "Popup")
        {
            SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperGoldIncreasePopup(message, 2.5f);
            ShowNextDialog();
        }
        else
        {
            communicationController.StartTextBalloon(info.characterName, info.characterExpression, message, info.shakeType);

            // E.g. 60 characters give 4.5, clamped to 3; a 1-character message gives 0.075, and an
            // empty one is raised to 0.05.
            float soundWaveSpeakingTime = Mathf.Clamp(k_TextToTimeRate * message.Length / k_MaxMessageLength, k_MinSoundWaveTime, k_MaxSoundWaveTime);
            m_SoundWave.SetTime(soundWaveSpeakingTime);
            if (info.characterName == "Hero")
            {
                SoundManager.Instance.PlayEffect(sendSpeakClip[UnityEngine.Random.Range(0, sendSpeakClip.Length)]);
            }
            else
            {
                // The current effect is interrupted only when not skipping.
                if (isSkipCommunication == false)
                {
                    SoundManager.Instance.StopEffect();
                }

                // Durations under 1.475 seconds, i.e. messages of up to 19 characters, use the
                // short clip.
                if (soundWaveSpeakingTime < 1.475f)
                {
                    if (m_IsHackedSound == true)
                    {
                        SoundManager.Instance.PlaySteadyEffect(hackingReceiveShortSpeakClip);
                    }
                    else
                    {
                        SoundManager.Instance.PlayEffect(receiveShortSpeakClip[UnityEngine.Random.Range(0, receiveShortSpeakClip.Length)]);
                    }
                }
                else
                {
                    if (m_IsHackedSound == true)
                    {
                        SoundManager.Instance.PlaySteadyEffect(hackingReceiveLongSpeakClip);
                    }
                    else
                    {
                        SoundManager.Instance.PlayEffect(receiveLongSpeakClip);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Records the dialogue as seen (menu and mandatory radio only; plain radio records nothing),
    /// hides indicators and turns skip off. Then it either plays the close animation or, if the
    /// panel was not open, calls OnFinishClose directly so a menu chain continues.
    /// </summary>
    private void FinishedDialogue()
    {
        if (m_DialogueType == DialogueType.Menu)
        {
            Global.Instance.SetOldMenuDialogue(m_DialogueStartPoint);
        }
        else if (m_DialogueType == DialogueType.MandatoryRadio)
        {
            Global.Instance.AddShowedMandatoryRadioDialogue(m_DialogueStartPoint);
            radioButtonNewmark.ResetNewMark();
        }

        screenButton.interactable = false;
        indicatorObject.SetActive(false);
        soundWaveObject.SetActive(false);
        buttonIndicator.SetActive(false);
        m_IsInFunction = false;
        OffSkipFunction();

        if (m_BackState == BackState.Open)
        {
            m_BackState = BackState.Close;
            m_Animator.SetTrigger(MetaData.k_Hash_Close);
        }
        else
        {
            // m_IsInFunction was cleared above, so OnFinishClose does not return early here.
            OnFinishClose();
        }

        Reset();
    }

    public void OnSoundWaveHacked()
    {
        m_SoundWave.SetHackedColor();
        // Makes later non-hero lines use the steady hacking clips instead of random normal ones.
        m_IsHackedSound = true;
    }

    public void OnSoundWaveNormal()
    {
        m_SoundWave.SetNormalColor();
        m_IsHackedSound = false;
    }

    private void OnDeactive()
    {
        gameObject.SetActive(false);
    }

    private void SetSkipButtonActive()
    {
        skipButtonObject.SetActive(true);
    }

    /// <summary>
    /// Turning skip on plays the skip clip before effects are blocked, runs time at 4x and dims the
    /// button; turning it off restores normal speed and full opacity.
    /// </summary>
    public void OnSkipButtonClick()
    {
        isSkipCommunication = !isSkipCommunication;
        m_SkipTimer = 0f;

        if (isSkipCommunication)
        {
            Time.timeScale = 4f;
            SoundManager.Instance.PlayEffect(skipClip);
            m_SkipCanvasGroup.alpha = 0.5f;
        }
        else
        {
            Time.timeScale = 1f;
            m_SkipCanvasGroup.alpha = 1f;
        }

        SoundManager.Instance.canPlayEffect = !isSkipCommunication;
    }

    /// <summary>
    /// Ends skip mode and hides the skip button; it reappears only through Init or the next plain
    /// text entry.
    /// </summary>
    private void OffSkipFunction()
    {
        if (isSkipCommunication)
        {
            Time.timeScale = 1f;
        }

        SoundManager.Instance.canPlayEffect = true;

        skipButtonObject.SetActive(false);
        isSkipCommunication = false;
        m_SkipCanvasGroup.alpha = 1f;
    }

    /// <summary>
    /// While skipping, taps the screen every 0.1 real seconds. Unscaled time keeps this rate
    /// independent of the 4x time scale, and nothing advances while the screen button is not
    /// interactable, as during reopening.
    /// </summary>
    private void Update()
    {
        if (!isSkipCommunication)
            return;

        if (!screenButton.interactable)
            return;

        m_SkipTimer += Time.unscaledDeltaTime;
        if (m_SkipTimer > k_SkipInterval)
        {
            m_SkipTimer = 0f;
            OnTouchScreen();
        }
    }

    public enum BackState
    {
        Open,
        Close,
        Tutorial
    }

    public enum DialogueType
    {
        Menu,
        Radio,
        MandatoryRadio
    }

    public delegate void OnCallbackEvent();
}
