/*
 * After Init, keeps this object at the target's position plus a fixed offset in each late update.
 * Calling Stop, or destroying the target, ends the following.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour 
{
    private Transform m_Target;
    private Vector3 m_OffSet;

    public void Init(Transform target, Vector3 offSet)
    {
        this.m_Target = target;
        this.m_OffSet = offSet;
    }

    void LateUpdate()
    {
        if (m_Target == null)
        {
            return;
        }
        gameObject.transform.position = m_Target.position + m_OffSet;
    }

    public void Stop()
    {
        m_Target = null;
    }
}
