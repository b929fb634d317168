/*
 * Opens the gate with its animator and plays door sounds on request. When opening finishes, it
 * runs the tutorial's FinishTutorial coroutine on this object, so the coroutine stops if the door
 * is deactivated.
 */
using UnityEngine;

public class GateDoor : MonoBehaviour
{
    public AudioClip interactionBeepClip;
    public AudioClip largeElevatorOpenClip;

    private Animator m_Animator;

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
    }

    public void Open()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Active);
    }

    public void OnFinishOpen()
    {
        StartCoroutine(SceneSingleton<TutorialManager>.Instance.FinishTutorial());
    }

    public void OnPlayInteractionBeepSound()
    {
        SoundManager.Instance.PlayEffect(interactionBeepClip);
    }

    public void OnPlayDoorOpenSound()
    {
        SoundManager.Instance.PlayEffect(largeElevatorOpenClip);
    }
}
