/*
 * Fires a ring of projectiles whose launch points sit evenly on a small circle around a start
 * transform, each aimed from its own launch point at the target's current position. SetValue must
 * supply the start transform, speed and count first; the two-argument FireOneShot replaces only
 * the start transform before firing.
 */
using UnityEngine;
[RequireComponent(typeof(ProjectileController))]
public class CircleStartLinearProjectiles : MonoBehaviour
{
    public GameObject nameObject;

    public float circleRadius = 0.5f;

    public float startAngle = -90;

    private ProjectileController m_ProjectileController;

    private Transform m_StartPosition;
    private float m_Speed;

    private int m_FireCount;

    private void Awake()
    {
        m_ProjectileController = GetComponent<ProjectileController>();
    }

    public void SetValue(Transform startPosition, float speed, int fireCount)
    {
        m_StartPosition = startPosition;
        m_Speed = speed;
        m_FireCount = fireCount;
    }

    public void FireOneShot(Transform startPosition, Transform targetPosition)
    {
        m_StartPosition = startPosition;
        FireOneShot(targetPosition);
    }

    public void FireOneShot(Transform targetPosition)
    {
        // Launch points split a full turn by the count, starting at -90 degrees; e.g. a count of 4
        // gives -90, 0, 90 and 180 degrees.
        float angleInterval = Mathf.PI * 2.0f / m_FireCount;
        float angle = -90 * Mathf.Deg2Rad;
        Vector3 tempPosition;

        for (int i = 0; i < m_FireCount; i++)
        {
            tempPosition = m_StartPosition.position + Utils.AngleRadianToDirectionVector3(angle) * circleRadius;
            // Each projectile gets no rotation speed, no invincibility and no life distance, and
            // its body is not turned to face its direction.
            m_ProjectileController.StartProjectile(
               nameObject.name,
                tempPosition,
                Utils.DirectionToAngle(targetPosition.position - tempPosition),
                m_Speed,
                0,
                false,
                0,
                false);
            angle += angleInterval;
        }
    }
}
