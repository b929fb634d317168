/*
 * Receives animation events for an event scene. Init stores the control panel and the Animator,
 * and the event methods then show text balloons, run radio dialogues, play sounds and music, and
 * close the scene. The pausing methods set the Animator speed to 0 and leave resuming to other
 * code. A radio dialogue collects the next dialogue ids, switches radio mode on, and when it
 * finishes switches the mode off and advances the panel. Init must run before any event, because
 * the properties return the fields it sets.
 */
using UnityEngine;

public class EventScene : MonoBehaviour
{
    public AudioClip bgm;
    public AudioClip[] effectClipArray;
    public Transform textballoonPosition;

    private EventSceneControlPanel m_EventSceneControlPanel;
    private Animator m_Animator;

    protected EventSceneControlPanel eventSceneControlPanel { get { return m_EventSceneControlPanel; } }
    public Animator animator { get { return m_Animator; } }

    public void Init(EventSceneControlPanel controller)
    {
        m_Animator = transform.GetComponent<Animator>();
        m_EventSceneControlPanel = controller;

        if (textballoonPosition == null)
        {
            // If no position is assigned, falls back to a child named TextBalloonPosition.
            textballoonPosition = transform.Find("TextBalloonPosition");
        }
    }

    public void OnTextBalloon()
    {
        eventSceneControlPanel.ShowTextBalloon();
        // A set trigger stays pending until it is consumed, so a Next trigger set earlier is
        // cleared to stop it from skipping past the balloon.
        animator.ResetTrigger(MetaData.k_Hash_Next);
    }

    public void OnResetNextTrigger()
    {
        animator.ResetTrigger(MetaData.k_Hash_Next);
    }

    public void OnTextBalloonWithPause()
    {
        OnTextBalloon();
        animator.speed = 0f;
    }

    public void OnTextRadioWithPause(int textCount)
    {
        // Takes textCount ids in order from the panel, and a count of 0 gives an empty array.
        string[] dialogueIds = new string[textCount];

        for (int i = 0; i < textCount; i++)
        {
            dialogueIds[i] = eventSceneControlPanel.GetNextDialugueId();
        }

        eventSceneControlPanel.SetRadioDialogeMode(true);
        SceneSingleton<StageManager>.Instance.dialogueController.StartDialogue(dialogueIds, FinishRadioDialogues, true);
        animator.speed = 0f;
    }

    private void FinishRadioDialogues()
    {
        eventSceneControlPanel.SetRadioDialogeMode(false);
        eventSceneControlPanel.OnNextButton();
    }

    public virtual void OnCloseEventScene()
    {
        eventSceneControlPanel.OnCloseEventScene();
    }

    public void OnPlaySound(int soundIndex)
    {
        // Indices at or beyond the clip array's length play nothing.
        if (soundIndex < effectClipArray.Length)
        {
            SoundManager.Instance.PlayEffect(effectClipArray[soundIndex]);
        }
    }

    public virtual void Deactive()
    {
        gameObject.SetActive(false);
    }

    public void OnPlayBGM()
    {
        SoundManager.Instance.PlayMusic(bgm, 0.5f);
    }

    public void OnStopBGM(float fadeTime)
    {
        SoundManager.Instance.StopMusic(fadeTime);
    }
}
