/*
 * Runs the boss defeat cutscene with a separate event-scene object. SetEugenPosition moves that
 * object onto the real enemy, parks the enemy far off screen and points the camera at the copy.
 * Callbacks then start the white flash, the staged body explosions and the background explosions.
 * Deactive reverses the swap, turns the enemy into its solid form and returns the camera to the
 * player, so it must follow SetEugenPosition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EugenEventScene : EventScene
{
    public GameObject eventSceneEugen;
    public Transform[] bgExplosionPositionArray;
    private int m_BgExplosionIndex;

    public void SetEugenPosition()
    {
        eventSceneEugen.transform.position
            = SceneSingleton<StageManager>.Instance.enemyObject.transform.position;
        SceneSingleton<StageManager>.Instance.enemyObject.transform.position
            = new Vector3(-100, -100f);
        SceneSingleton<CameraManager>.Instance.ChangeTarget(eventSceneEugen.transform, 0.5f);
    }

    public void OnStartWhiteScreen()
    {
        SceneSingleton<StageManager>.Instance.whiteScreenBlink.SetActive(true);
    }

    public void OnStartExplosion()
    {
        StartCoroutine(StartExplosion());
    }

    public override void Deactive()
    {
        // The enemy goes back to where the copy stands before the copy is hidden, so the solid
        // body appears where the cutscene ended.
        SceneSingleton<StageManager>.Instance.enemyObject.transform.position 
            = eventSceneEugen.transform.position;
        eventSceneEugen.SetActive(false);
        SceneSingleton<StageManager>.Instance.enemyObject.GetComponent<Eugen>()
            .SetEventSceneSolid();
        SceneSingleton<CameraManager>.Instance.ChangeTarget
            (SceneSingleton<StageManager>.Instance.playerObject.transform, 0.5f);
        base.Deactive();
    }

    private IEnumerator StartExplosion()
    {
        // Four timed bursts at offsets from the copy, each with a camera shake; the fragment group
        // appears after the first 0.2 second pause.
        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(eventSceneEugen.transform.position
   + new Vector3(0, 1f), 2, 0);
        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(eventSceneEugen.transform.position
   + new Vector3(-0.3f, 1f), 1.3f, 0);
        SceneSingleton<CameraManager>.Instance.Shake(0.2f, 0.6f);
        yield return new WaitForSeconds(0.2f);
        SceneSingleton<StageManager>.Instance.enemyObject.GetComponent<Eugen>()
            .eventSceneFlagmentGroup.SetActive(true);
        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(eventSceneEugen.transform.position
   + new Vector3(0.4f, 0.63f), 1.5f, 0);
        SceneSingleton<CameraManager>.Instance.Shake(0.15f, 0.3f);
        yield return new WaitForSeconds(0.2f);
        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(eventSceneEugen.transform.position
   + new Vector3(-0.4f, 1.24f), 3, 0);
        SceneSingleton<CameraManager>.Instance.Shake(0.3f, 0.5f);
        yield return new WaitForSeconds(0.3f);
        SceneSingleton<CameraManager>.Instance.Shake(float.MaxValue, 0.08f);
    }

    public void OnStartBgExplosion()
    {
        // Each call lights the next position, passing its local x scale as the second argument;
        // calls after the last entry do nothing.
        if(m_BgExplosionIndex >= bgExplosionPositionArray.Length)
        {
            return;
        }

        SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion(bgExplosionPositionArray[m_BgExplosionIndex].position
    , bgExplosionPositionArray[m_BgExplosionIndex].localScale.x, 0);
        m_BgExplosionIndex++;
    }
}
