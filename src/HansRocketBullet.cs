/*
 * Moves a pooled rocket one step, easing from its start to a point moveDistance away along its
 * angle. On arrival it reports to its HansRocketProjectiles, which may spawn the next step from
 * that point. A hit on the player deals 1000 damage, and touching a ProjectileBoundary deactivates
 * the rocket.
 */
using UnityEngine;

public class HansRocketBullet : MonoBehaviour {
    public Animator animator;
    public Transform bodyTransform;

    HansRocketProjectiles m_Projectiles;
    Vector3 m_Direction;
    Vector3 m_GoalPosition;
    float m_SmoothTime = 0.5f;
    float m_MoveDistance = 2.0f;
    Vector3 m_Velocity;
    float m_Angle;
    public float angle {
        get { return m_Angle; }
    }

    public float arrivedThresHold = 0.1f;
    bool m_IsMoving = false;
    public void Init(HansRocketProjectiles projectiles, Vector3 startPosition, float angle, float smoothTime, float moveDistance) {
        m_Projectiles = projectiles;
        m_SmoothTime = smoothTime;
        m_MoveDistance = moveDistance;

        m_Angle = angle;
        m_Direction = Utils.AngleToDirection(angle);
        // The body is rotated by angle plus 90 degrees about the z axis.
        bodyTransform.localRotation = Quaternion.AngleAxis(angle + 90.0f, Vector3.forward);
        transform.position = startPosition;
        m_GoalPosition = startPosition + m_Direction * m_MoveDistance;

        animator.SetTrigger(MetaData.k_Hash_Idle);
        // The velocity is cleared because a reused pooled bullet would otherwise keep its previous
        // SmoothDamp velocity.
        m_Velocity = Vector3.zero;
        m_IsMoving = true;
    }

    void Update () {
        if (!m_IsMoving) {
            return;
        }
        transform.position = Vector3.SmoothDamp(transform.position, m_GoalPosition, ref m_Velocity, m_SmoothTime);
        // Arrival within arrivedThresHold is handled once: m_IsMoving stops further movement and
        // the Active trigger plays.
        if (Utils.IsArrived(transform.position, m_GoalPosition, arrivedThresHold)) {
            m_Projectiles.ArrivedtoGoal(this);
            animator.SetTrigger(MetaData.k_Hash_Active);
            m_IsMoving = false;
        }
    }

    public void OnTriggerEnter2D(Collider2D other) {
        if (other.isActiveAndEnabled) {
            if (other.CompareTag("Player")) {
                BaseObject baseObject = other.GetComponentInParent<BaseObject>();
                if (baseObject != null) {
                    baseObject.OnHit(new HitInfo(1000, transform.position, m_Direction, 1.0f));
                }
            }
        }

        if (other.CompareTag("ProjectileBoundary")) {
            OnDeactive();
            return;
        }
    }

    public void OnDeactive() {
        gameObject.SetActive(false);
    }
}
