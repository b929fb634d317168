/*
 * Drops still projectiles at random points inside a circle around a target transform, clamped into
 * the stage's player attack bounds shrunk by boundReduce. Init captures those bounds once, along
 * with count, radius and interval. AttackOneShot fires all shots at once, while AttackWithInterval
 * spaces them with Invoke, which Init and disabling cancel.
 */
using UnityEngine;
[RequireComponent(typeof(ProjectileController))]
public class RandomInsideCircleProjectiles : MonoBehaviour
{
    public float boundReduce = 0.3f;
    public GameObject nameObject;


    private Bounds m_BoundsLimit;
    private ProjectileController m_ProjectileController;

    private Transform m_TargetTransform;
    private int m_Count = 7;
    private float m_Radius = 2f;
    private float m_Interval = 0.2f;
    private void Awake()
    {
        m_ProjectileController = GetComponent<ProjectileController>();
    }

    private void OnDisable()
    {
        CancelInvoke();
    }
    public void Init(Transform attackTransform, int newCount, float radius, float interval)
    {
        CancelInvoke();
        m_BoundsLimit = SceneSingleton<StageManager>.Instance.playerAttackBounds;
        // A negative Expand shrinks the box's size by that amount, so each edge moves in by half;
        // e.g. 0.3 takes 0.15 off each side.
        m_BoundsLimit.Expand(-boundReduce);
        m_TargetTransform = attackTransform;
        m_Count = newCount;
        m_Radius = radius;
        m_Interval = interval;
    }
    private void StartAttack()
    {
        // The target's position is read at each shot, so delayed shots follow a moving target.
        Vector3 position = m_TargetTransform.position + (Vector3)Random.insideUnitCircle * m_Radius;
        // A box with no size on either axis, as before Init, skips clamping; clamping also sets z
        // to 0.
        if (m_BoundsLimit.size.x > 0 || m_BoundsLimit.size.y > 0)
        {
            position = new Vector3(
                Mathf.Clamp(position.x, m_BoundsLimit.min.x, m_BoundsLimit.max.x),
                Mathf.Clamp(position.y, m_BoundsLimit.min.y, m_BoundsLimit.max.y),
                0);
        }
        m_ProjectileController.StartProjectile(
            nameObject.name,
            position,
            0,
            0,
            0,
            false);
    }

    public void AttackOneShot()
    {
        for (int i = 0; i < m_Count; i++)
        {
            StartAttack();
        }
    }

    public void AttackWithInterval()
    {
        for (int i = 0; i < m_Count; i++)
        {
            if (i == 0)
            {
                StartAttack();
            }
            else
            {
                // Shot i fires i times the interval after the call; e.g. count 3 and interval 0.2
                // give 0, 0.2 and 0.4 s.
                Invoke("StartAttack", i * m_Interval);
            }
        }
    }


    /// <summary>
    /// Shows the clamp box in the editor while the object is selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (m_BoundsLimit.size.x > 0 || m_BoundsLimit.size.y > 0)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireCube(m_BoundsLimit.center, m_BoundsLimit.size);

        }

    }
}
