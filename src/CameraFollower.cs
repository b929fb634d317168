/*
 * After each frame's updates, copies the x and y of the camera manager's parent transform and
 * keeps this object's own z.
 */
using UnityEngine;

public class CameraFollower : MonoBehaviour 
{
    private Transform m_CameraPositionTransform;

    void Start()
    {
        m_CameraPositionTransform = SceneSingleton<CameraManager>.Instance.cameraParent;
    }
    void LateUpdate()
    {
        transform.position = new Vector3(m_CameraPositionTransform.position.x, m_CameraPositionTransform.position.y, transform.position.z);
    }
}
