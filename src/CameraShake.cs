/*
 * Forwards shake calls with a duration to the scene's camera manager. Each variant passes its own
 * fixed extra arguments.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour 
{
    public void OnCameraShake(float time)
    {
        SceneSingleton<CameraManager>.Instance.Shake(time);
    }
    public void OnCameraShakeStrong(float time)
    {
        SceneSingleton<CameraManager>.Instance.Shake(time, 0.5f, 0.017f, true);
    }
    public void OnCameraShakeDown(float time)
    {
        SceneSingleton<CameraManager>.Instance.ShakeDown(time, 0.2f);    
    }
}
