/*
 * Runs one stage's scripted event scene. SetEventScene attaches the scene object. Init then loads
 * the stage's dialogue id list and hands this panel to the scene, and SetValues stores the
 * completion callback and rewinds the dialogue cursor. Outside callers use OnFinishOpen,
 * ShowTextBalloon and OnCloseEventScene, while the next button or the auto-skip in Update fires
 * the scene animator's Next trigger. When the panel's close finishes, OnFinishClose raises the
 * callback and hides both the panel and the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventSceneControlPanel : MonoBehaviour
{
    public delegate void OnCallbackEvent();

    public ObjectTextBalloon objectTextBalloon;
    public Button nextButton;
    public float skipInterval = 0.3f;

    private Animator m_Animator;
    private EventScene m_EventScene;
    private string[] m_EventSceneDialogueIdArray;
    /// <summary>
    /// Cursor into m_EventSceneDialogueIdArray, shared by ShowTextBalloon and GetNextDialugueId, so
    /// each call of either one uses up one entry.
    /// </summary>
    private int m_DianugleIndex;
    private float m_SkipTimer;
    /// <summary>
    /// True when the scene object has a RectTransform; it decides whether the balloon is placed
    /// with Init or with InitOtherCamera.
    /// </summary>
    private bool m_IsCanvasEvent;
    private bool m_IsInRadioDialogue;

    /// <summary>
    /// Set by SetValues, where passing null clears it, and raised in OnFinishClose.
    /// </summary>
    private event OnCallbackEvent m_EventSceneComplete;

    public EventScene eventScene
    {
        get { return m_EventScene; }
    }

    public void SetEventScene(GameObject eventSceneObject)
    {
        this.m_EventScene = eventSceneObject.GetComponent<EventScene> ();

        // A scene with a RectTransform is parented under the panel without keeping its world
        // position. It is made the first sibling so it renders before the panel's other children.
        if(eventSceneObject.GetComponent<RectTransform>() != null)
        {
            eventSceneObject.transform.SetParent (base.transform, false);
            eventSceneObject.transform.SetAsFirstSibling ();
            this.m_IsCanvasEvent = true;
        }
        else
        {
            this.m_IsCanvasEvent = false;
        }

        // The scene always starts hidden; OnActiveEventScene shows it later.
        eventSceneObject.gameObject.SetActive (false);
    }

    public void Awake ()
    {
        m_Animator = this.GetComponent<Animator> ();
    }

    public void Init()
    {
        this.objectTextBalloon.gameObject.SetActive (false);

        // Must run after SetEventScene, because it ends by calling m_EventScene.Init. The current
        // stage id must be a key in GameData.Instance.stages.
        this.m_EventSceneDialogueIdArray = GameData.Instance.stages [Global.Instance.stageId].eventSceneDialogueIdArray;
        this.nextButton.interactable = false;

        this.m_DianugleIndex = 0;

        this.m_EventScene.Init (this);
    }

    public void SetValues(OnCallbackEvent callbackFunc = null)
    {
        this.m_EventSceneComplete = callbackFunc;

        this.m_DianugleIndex = 0;

        StageManager.Instance.dialogueController.SetSkipButtonActive ();
    }

    public void OnFinishOpen()
    {
        this.nextButton.interactable = true;
    }

    public void OnActiveEventScene()
    {
        this.eventScene.gameObject.SetActive (true);
    }

    public void OnDeactiveEventScene()
    {
        this.eventScene.Deactive ();
    }

    public void ShowTextBalloon()
    {
        // Once every id has been used, it returns without showing a balloon and without moving the
        // cursor.
        if(this.m_EventSceneDialogueIdArray.Length <= this.m_DianugleIndex)
        {
            return;
        }

        DialogueInfo info = GameData.Instance.dialogues [this.m_EventSceneDialogueIdArray [this.m_DianugleIndex]];

        this.objectTextBalloon.gameObject.SetActive (true);
        if(this.m_IsCanvasEvent)
        {
            this.objectTextBalloon.Init (this.eventScene.textballoonPosition, GameData.Instance.text [info.messageTextId]);
        }
        else
        {
            this.objectTextBalloon.InitOtherCamera (this.eventScene.textballoonPosition, GameData.Instance.text [info.messageTextId]);
        }

        if (!string.IsNullOrEmpty (info.clipName)) {
            // The voice clip is loaded from Resources under Sounds/Voices/ plus the clip name each
            // time a line has one.
            SoundManager.Instance.PlayEffect (Resources.Load<AudioClip> ("Sounds/Voices/" + info.clipName));
        }

        // For example, with three ids, calls at index 0, 1 and 2 show those lines, and a fourth
        // call stops at the guard.
        this.m_DianugleIndex++;
    }

    public string GetNextDialugueId()
    {
        if(this.m_EventSceneDialogueIdArray.Length <= this.m_DianugleIndex)
        {
            return string.Empty;
        }

        // Post-increment returns the current id and then advances; past the end it returns an
        // empty string.
        return this.m_EventSceneDialogueIdArray [this.m_DianugleIndex ++];
    }

    public void OnNextButton()
    {
        // Stops clicks and the auto-skip from advancing before OnFinishOpen enables the button, or
        // after OnCloseEventScene disables it.
        if(!this.nextButton.interactable)
        {
            return;
        }

        this.objectTextBalloon.gameObject.SetActive (false);

        // The scene animator is set back to normal speed before the Next trigger fires.
        this.eventScene.animator.speed = 1.0f;
        this.eventScene.animator.SetTrigger (MetaData.k_Hash_Next);
    }

    public void OnCloseEventScene()
    {
        this.nextButton.interactable = false;

        // The button is disabled first so that no more Next triggers fire while the panel plays
        // its Active-triggered close.
        this.m_Animator.SetTrigger(MetaData.k_Hash_Active);
    }

    public void OnFinishClose()
    {
        // The callback runs before the panel and the scene are deactivated.
        if(this.m_EventSceneComplete != null)
        {
            this.m_EventSceneComplete ();
        }

        this.OnDeactive ();
    }

    public void OnDeactive()
    {
        this.gameObject.SetActive (false);
        this.eventScene.gameObject.SetActive (false);
    }

    public void SetRadioDialogeMode(bool isRadioMode)
    {
        this.m_IsInRadioDialogue = isRadioMode;
    }

    void Update ()
    {
        // The scene auto-advances only while the dialogue controller's skip flag is set.
        if(!StageManager.Instance.dialogueController.isSkipCommunication)
        {
            return;
        }

        // 라디오 다이얼로그 중에는 스킵하지 않음
        if(this.m_IsInRadioDialogue)
        {
            return;
        }

        // Unscaled time keeps the skip running even when Time.timeScale is 0. With skipInterval
        // 0.3, OnNextButton fires about every 0.3 real seconds, and any extra time is dropped when
        // the timer resets to 0.
        this.m_SkipTimer += Time.unscaledDeltaTime;
        if(this.m_SkipTimer > this.skipInterval)
        {
            this.m_SkipTimer = 0.0f;

            this.OnNextButton ();
        }
    }
}
