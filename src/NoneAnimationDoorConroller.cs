/*
 * Door without animation. Awake is empty, so m_Animator stays unset, and BeforeOpen does nothing.
 * Open shows the indicator in the Finish state and completes at once through OnFinishOpen. Close
 * stores the callback and finishes through OnFinishClose, so the state jumps straight to Opened or
 * Closed.
 */
using UnityEngine;

public class NoneAnimationDoorConroller : BaseDoorController
{
    protected override void Awake()
    {
    }

    public override void BeforeOpen()
    {
    }

    public override void Open()
    {
        if (SceneSingleton<StageManager>.Instance.gameState == StageManager.GameState.Finish)
        {
            elevatorIndicatorObject.SetActive(true);
        }
        OnFinishOpen();
    }

    public override void Close(OnCallbackEvent closeCallbackFunciton = null)
    {
        m_CloseCallbackFunciton = closeCallbackFunciton;
        OnFinishClose();
    }
}
