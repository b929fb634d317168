/*
 * Event-scene hooks for the Helga stage: OnSetCameraPosition snaps the camera with no transition
 * to a fixed point, puts the player and the stage's enemy at set positions and makes the player
 * look up. Closing the scene hands the camera back to the player over 0.5.
 */
using UnityEngine;

public class HelgaEventScene : EventScene
{
    public Transform eventSceneCameraPosition;
    public Transform eventScenePlayerPosition;

    public Transform eventSceneHelgaPosition;

    public void OnSetCameraPosition()
    {
        SceneSingleton<CameraManager>.Instance.ChangeTarget(eventSceneCameraPosition, 0);

        SceneSingleton<StageManager>.Instance.playerObject.transform.position = eventScenePlayerPosition.position;
        SceneSingleton<StageManager>.Instance.playerObject.GetComponent<Player>().LookUp();

        SceneSingleton<StageManager>.Instance.enemyObject.transform.position = eventSceneHelgaPosition.position;
    }

    public override void OnCloseEventScene()
    {
        base.OnCloseEventScene();
        SceneSingleton<CameraManager>.Instance.ChangeTarget(SceneSingleton<StageManager>.Instance.playerObject.transform, 0.5f);
    }
}
