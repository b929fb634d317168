/*
 * Spawns pooled arm objects at random points within a radius of a target, clamped to an optional
 * bounds box. They come either all at once or spaced out by MonoBehaviour.Invoke. Init must run
 * first to set the target, count, radius and interval. Init and StopAttack both cancel any pending
 * delayed spawns.
 */
using UnityEngine;

public class RandomInsideRotoersArmSpawner : MonoBehaviour
{
    public Rotoers rotoers;
    public GameObject rotoersAarmObject;

    public ObjectPool objectPool;

    public Bounds boundsLimit;

    private Transform m_TargetTransform;

    /// <summary>
    /// These defaults apply only until Init overwrites them.
    /// </summary>
    private int m_Count = 7;
    private float m_Radius = 2;
    private float m_Interval = 0.2f;

    public void StopAttack()
    {
        CancelInvoke();
    }

    public void Init(Transform attackTransform, int newCount, float radius, float interval)
    {
        // Pending Invoke calls read the fields when they fire, so without this cancel they would
        // spawn with the new target and radius.
        CancelInvoke();

        m_TargetTransform = attackTransform;
        m_Count = newCount;
        m_Radius = radius;
        m_Interval = interval;
    }

    void StartAttack()
    {
        // insideUnitCircle gives an x/y offset inside the unit disk, and z is taken from the
        // target. With radius 2, the arm lands up to 2 units from the target.
        Vector3 playerPosition = m_TargetTransform.position + (Vector3)Random.insideUnitCircle * m_Radius;

        // A zero-size bounds box turns clamping off. A clamped position also gets z set to 0.
        if (boundsLimit.size.x > 0 || boundsLimit.size.y > 0)
        {
            playerPosition = new Vector3(Mathf.Clamp(playerPosition.x, boundsLimit.min.x, boundsLimit.max.x),
                                         Mathf.Clamp(playerPosition.y, boundsLimit.min.y, boundsLimit.max.y), 0);
        }

        GameObject obj = objectPool.GetObjectForType(rotoersAarmObject.name, playerPosition);
        var arm = obj.GetComponent<RotoersArm>();
        // Each arm gets the owning Rotoers and starts in the Attack state.
        arm.SetAttack(rotoers, MovingObject.State.Attack);
    }

    public void AttackOneShot()
    {
        for (int i = 0; i < m_Count; ++i)
        {
            StartAttack();
        }
    }

    public void AttackWithInterval()
    {
        for (int i = 0; i < m_Count; ++i)
        {
            if (i == 0)
            {
                StartAttack();
            }
            else
            {
                // The method is invoked by its string name, so renaming StartAttack breaks this.
                // With count 3 and interval 0.4, arms spawn at 0, 0.4 and 0.8 seconds.
                Invoke("StartAttack", i * m_Interval);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        if (boundsLimit.size.x > 0 || boundsLimit.size.y > 0)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireCube(boundsLimit.center, boundsLimit.size);
        }
    }
}
