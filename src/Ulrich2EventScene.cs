/*
 * Event scene whose closing locks the next button and starts a winning game result; other hooks
 * set flight animator triggers or lock the button.
 */
using UnityEngine;

public class Ulrich2EventScene : EventScene
{
    public Animator flightAnimator;
    public override void OnCloseEventScene()
    {
        eventSceneControlPanel.nextButton.interactable = false;
        SceneSingleton<StageManager>.Instance.StartGameResult(true);
    }

    public void OnSetFlightAnimationTrigger(string triggerName)
    {
        flightAnimator.SetTrigger(triggerName);
    }

    public void OnButtonInteractableOff()
    {
        eventSceneControlPanel.nextButton.interactable = false;
    }
}
