/*
 * Forwards trigger entry and exit to TutorialManager by name. A null or empty name turns that side
 * off, and any collider can set the trigger off.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    public string enterFunctionName;
    public string exitFunctionName;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (string.IsNullOrEmpty(enterFunctionName))
            return;

        SceneSingleton<TutorialManager>.Instance.OnTutoralTriggerEnterEvent(enterFunctionName);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (string.IsNullOrEmpty(exitFunctionName))
            return;

        SceneSingleton<TutorialManager>.Instance.OnTutoralTriggerEnterEvent(exitFunctionName);
    }
}
