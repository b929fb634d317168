/*
 * Configures and launches HelgaCircleGroupProjectile groups. Init stores the phase's group speed,
 * child speed, lifetime and line count. Each Fire takes a group from the object pool and passes it
 * these settings plus this manager, so the group can pull children through InstanceChildObject and
 * read buttomMoveLimit. The four-argument Fire overrides group speed and lifetime for one shot.
 */
using UnityEngine;

public class HelgaCircleGroupProjectiles : MonoBehaviour
{
    public ObjectPool objectPool;

    public GameObject groupProjectileObject;
    public GameObject childProjectileObject;

    public Transform buttomMoveLimit;

    private float m_GroupSpeed;
    private float m_ChildSpeed;
    private float m_GroupLifeTime;

    private int m_LineCount;

    public void Init(float groupSpeed, float childSpeed, float groupLifeTime, int lineCount)
    {
        m_GroupSpeed = groupSpeed;
        m_ChildSpeed = childSpeed;
        m_GroupLifeTime = groupLifeTime;
        m_LineCount = lineCount;
    }

    public void Fire(Vector3 startPosition, float fireAngle)
    {
        GameObject proj = objectPool.GetObjectForType(groupProjectileObject.name);
        proj.GetComponent<HelgaCircleGroupProjectile>().Fire(startPosition, m_GroupSpeed, m_ChildSpeed, m_GroupLifeTime, m_LineCount, fireAngle, this);
    }

    public void Fire(Vector3 startPosition, float fireAngle, float groupSpeed, float lifeTime)
    {
        GameObject proj = objectPool.GetObjectForType(groupProjectileObject.name);
        proj.GetComponent<HelgaCircleGroupProjectile>().Fire(startPosition, groupSpeed ,m_ChildSpeed, lifeTime, m_LineCount, fireAngle, this);
    }

    public GameObject InstanceChildObject()
    {
        return objectPool.GetObjectForType(childProjectileObject.name);
    }
}
