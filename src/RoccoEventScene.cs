/*
 * Supplies the calls an event scene makes when the boss falls. The first places the camera and
 * player, makes the player look up and moves the boss out of the way; another sets off trail
 * explosions at the boss's scene position and shakes the camera. Deactive puts the boss back at
 * that position, and closing returns the camera to the player.
 */
using UnityEngine;

public class RoccoEventScene : EventScene
{
    public Transform eventSceneCameraPosition;

    public Transform eventScenePlayerPosition;

    public Transform eventSceneRoccoPosition;

    public void OnSetCameraPosition()
    {
        SceneSingleton<CameraManager>.Instance.ChangeTarget(eventSceneCameraPosition, 0f, 0f);
        SceneSingleton<StageManager>.Instance.playerObject.transform.position = eventScenePlayerPosition.position;
        SceneSingleton<StageManager>.Instance.playerObject.GetComponent<Player>().LookUp();
        // The boss is parked far away while the scene shows its own copy; Deactive moves it to
        // eventSceneRoccoPosition.
        SceneSingleton<StageManager>.Instance.enemyObject.transform.position = new Vector3(-100f, -100f);
    }

    public void OnExplosionRocco()
    {
        // Three trail explosions at different offsets above the boss's scene position, each with
        // its own duration.
        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(eventSceneRoccoPosition.transform.position + new Vector3(0.4f, 1.3f), 2.5f);
        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(eventSceneRoccoPosition.transform.position + new Vector3(0f, 0.63f), 3f);
        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(eventSceneRoccoPosition.transform.position + new Vector3(-0.2f, 1.24f), 2f);
        SceneSingleton<CameraManager>.Instance.Shake(0.2f, 0.5f, 0.017f);
    }

    public override void Deactive()
    {
        SceneSingleton<StageManager>.Instance.enemyObject.transform.position = eventSceneRoccoPosition.position;
        base.gameObject.SetActive(value: false);
    }

    public override void OnCloseEventScene()
    {
        base.OnCloseEventScene();
        // Closing the scene gives the camera back to the player, undoing the change made in
        // OnSetCameraPosition.
        SceneSingleton<CameraManager>.Instance.ChangeTarget(SceneSingleton<StageManager>.Instance.playerObject.transform);
    }
}
