/*
 * Copies the target's world position onto this object in each late update, whenever a target is
 * set.
 */
using UnityEngine;

public class FollowPosition : MonoBehaviour 
{
    public Transform target;
    private Vector3 m_Scale; 

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        gameObject.transform.position = target.position;
    }
}
