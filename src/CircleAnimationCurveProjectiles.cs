/*
 * Fires a fan of curve-driven projectiles from one point. Init stores the fan shape and a shrunken
 * copy of the stage's player attack bounds. Each Fire call spreads fireCount goal points around
 * startAngleDegree, clamps them into those bounds and hands each start and goal pair to
 * ProjectileController. Init must run before Fire, because the bounds and angles are only set
 * there.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileController))]
public class CircleAnimationCurveProjectiles : MonoBehaviour
{
    public GameObject nameObject;
    public float mapAttackBoundReduce = 0.3f;

    private ProjectileController m_ProjectileController;

    private Bounds m_BoundsLimit;
    private float m_StartAngleDegree;
    private float m_AngleGapDegree;
    private float m_RotationSpeed;
    private float m_MoveDistance;
    private int m_FireCount;

    void Awake()
    {
        m_ProjectileController = GetComponent<ProjectileController>();
    }

    public void Init(float startAngleDegree, float angleGapDegree, float moveDistance, int fireCount, float rotationSpeed = 0f)
    {
        m_StartAngleDegree = startAngleDegree;
        m_AngleGapDegree = angleGapDegree;
        m_FireCount = fireCount;
        m_RotationSpeed = rotationSpeed;
        m_MoveDistance = moveDistance;

        m_BoundsLimit = SceneSingleton<StageManager>.Instance.playerAttackBounds;
        // A negative amount shrinks the box's size by mapAttackBoundReduce, so 0.3 pulls each side
        // in by 0.15.
        m_BoundsLimit.Expand(-mapAttackBoundReduce);
    }

    public void Fire(Vector3 startPosition)
    {
        // Centres the fan on the start angle: start 90, gap 20 and count 3 give shots at 70, 90
        // and 110.
        float angleDegree = m_StartAngleDegree - m_AngleGapDegree * (m_FireCount - 1) * 0.5f;
        Vector3 goalPosition = Vector3.zero;

        for (int i = 0; i < m_FireCount; ++i)
        {
            goalPosition = startPosition;
            goalPosition += Utils.AngleToDirectionVector3(angleDegree) * m_MoveDistance;
            // Only x and y are clamped, each on its own axis. A goal past a corner of the shrunken
            // bounds is pulled onto the edge, which can bend its direction away from the fan
            // angle.
            goalPosition.x = Mathf.Clamp(goalPosition.x, m_BoundsLimit.min.x, m_BoundsLimit.max.x);
            goalPosition.y = Mathf.Clamp(goalPosition.y, m_BoundsLimit.min.y, m_BoundsLimit.max.y);
            m_ProjectileController.StartAnimationCurveProjectile(nameObject.name, startPosition, goalPosition, m_RotationSpeed);
            angleDegree += m_AngleGapDegree;
        }
    }
}
