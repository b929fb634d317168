/*
 * Elevator variant whose trigger, when the player enters the open door in the Finish state, stops
 * the joystick, hides the indicator and starts the win result at once. It does not close the door
 * or stop player simulation.
 */
using UnityEngine;

public class SceneDoorController : ElevatorController
{
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") &&
            other.isActiveAndEnabled &&
            SceneSingleton<StageManager>.Instance.gameState == StageManager.GameState.Finish)
        {
            if (m_State == State.Open || m_State == State.Opened)
            {
                SceneSingleton<StageManager>.Instance.StopJoystick();
                elevatorIndicatorObject.SetActive(false);
                SceneSingleton<StageManager>.Instance.StartWinResult();
            }
        }
    }
}
