/*
 * Fires rings of straight projectiles through ProjectileController around an attack position. Init
 * sets speed, count, spin and timing, clamping speed to k_MaxSpeed and the angular gap to
 * k_MinAngleInterval, and SetValue picks the transform whose position is sampled. The Attack
 * variants each fire one ring: at the stored start angle, offset by half a gap, or from -90
 * degrees with their own count. Attack_Interval and Attack_MiddleInterval schedule further rings
 * by method name with Invoke, and StopFire, Init and OnDisable cancel them.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileController))]
public class CircleProjectiles : MonoBehaviour
{
    public GameObject nameObject;
    private const float k_MaxSpeed = 10f;
    private const float k_MinAngleInterval = 12f; //최소 Angle 간격. 각도가 너무 좁으면 플레이어 Projectile과 충돌하게 되어 버그처럼 충돌체가 사라짐.
    public float fireRadius;
    /// <summary>
    /// When true, rings fire from the position stored by the last SetValue instead of re-reading
    /// the attack transform for each shot.
    /// </summary>
    public bool useFixedAttackPosition;

    private ProjectileController m_ProjectileController;
    private Transform m_AttackPosTransform;
    private Vector3 m_FixedAttackPosition;
    private float m_Angle;
    private float m_Speed;
    private float m_RotationSpeed = 360f;
    private float m_AngleInterval;
    private float m_AttackInterval = 0.5f;
    private bool m_IsLookDirectionAtStart;

    void Awake()
    {
        m_ProjectileController = GetComponent<ProjectileController>();
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    public void StopFire()
    {
        CancelInvoke();
    }

    public void RemoveAllProjectiles()
    {
        m_ProjectileController.Init();
    }

    public void Init(Transform attackTransform, float newSpeed, int newCount, float rotationSpeed = 0f, float attackInterval = 0f, float angle = 0f, bool isLookDirectionAtStart = false)
    {
        // Cancels rings still scheduled from an earlier interval attack, so they don't fire with
        // the new settings.
        CancelInvoke();

        SetValue(attackTransform);
        m_Speed = newSpeed;
        m_RotationSpeed = rotationSpeed;
        m_AttackInterval = attackInterval;
        m_Angle = angle;
        m_IsLookDirectionAtStart = isLookDirectionAtStart;

        if (m_Speed > k_MaxSpeed)
        {
            m_Speed = k_MaxSpeed;
            Debug.LogWarning("Exceed k_MaxSpeed.");
        }

        // A count of 8 gives 45 degrees. A count of 50 gives 7.2, which is raised to 12 below, so
        // a ring holds at most 30 projectiles. A count of 0 yields an infinite gap, so the ring
        // holds a single projectile.
        m_AngleInterval = 360f / newCount;

        if (m_AngleInterval < k_MinAngleInterval)
        {
            m_AngleInterval = k_MinAngleInterval;
            Debug.LogWarning("Exceed k_MinAngleInterval.");
        }
    }

    public void SetAngle(float angle)
    {
        m_Angle = angle;
    }

    /// <summary>
    ///  다음 공격 발동 전에 반드시 호출해 줄 것!
    ///  이것을 하지 않으면 현재 트랜스폼의 기준으로 발사함.
    /// </summary>
    /// <param name="attackTransform"></param>
    public void SetValue(Transform attackTransform)
    {
        m_AttackPosTransform = attackTransform;

        if (m_AttackPosTransform != null)
        {
            // A null transform leaves the previously stored position in place.
            m_FixedAttackPosition = m_AttackPosTransform.position;
        }
    }

    ///「1회 원탄 공격」을 원형 방향으로 균등하게 발사한다. 인터벌을 취하지 않는다.
    ///Attack_Interval과는 별개의 패턴이므로 주의!
    public void Attack()
    {
        if (useFixedAttackPosition == false)
        {
            m_FixedAttackPosition = m_AttackPosTransform.position;
        }

        // A non-zero radius spawns each projectile already pushed out from the centre along its
        // own firing direction, by fireRadius units.
        if (fireRadius != 0f)
        {
            float tempAngle = m_Angle;
            // Steps one gap at a time through a full turn that starts at m_Angle. With a 45 degree
            // gap and m_Angle 10, this fires at 10, 55, and so on up to 325.
            while (tempAngle < 360f + m_Angle)
            {
                m_ProjectileController.StartProjectile(nameObject.name, m_FixedAttackPosition + Utils.AngleToDirectionVector3(tempAngle) * fireRadius, tempAngle, m_Speed, m_RotationSpeed, false, 0f, m_IsLookDirectionAtStart, false);
                tempAngle += m_AngleInterval;
            }
        }
        else
        {
            float tempAngle = m_Angle;
            while (tempAngle < 360f + m_Angle)
            {
                m_ProjectileController.StartProjectile(nameObject.name, m_FixedAttackPosition, tempAngle, m_Speed, m_RotationSpeed, false, 0f, m_IsLookDirectionAtStart, false);
                tempAngle += m_AngleInterval;
            }
        }
    }

    /// <summary>
    ///  플레이어의 위치를 갱신하지 않은 상태로 <paramref name="count"/> 만큼 360도로 공격합니다.
    /// </summary>
    /// <param name="count"> 공격 횟수. </param>
    public void AttackOneShot(int count)
    {
        if (useFixedAttackPosition == false)
        {
            m_FixedAttackPosition = m_AttackPosTransform.position;
        }

        // Uses count directly, without the k_MinAngleInterval floor that Init applies. It always
        // starts at -90 degrees, whatever m_Angle holds.
        var AngleInterval = 360f / count;

        float tempAngle = -90f;
        while (tempAngle < 270f)
        {
            m_ProjectileController.StartProjectile(nameObject.name, m_FixedAttackPosition, tempAngle, m_Speed, m_RotationSpeed, false, 0f, m_IsLookDirectionAtStart, false);
            tempAngle += AngleInterval;
        }
    }

    /// <summary>
    ///  플레이어의 위치를 갱신하지 않은 상태로 <paramref name="count"/> 만큼 360도로 공격합니다.
    /// </summary>
    /// <param name="count"> 공격 횟수. </param>
    /// <param name="speed"> 갱신할 스피드. </param>
    public void AttackOneShot(int count, float speed)
    {
        if (useFixedAttackPosition == false)
        {
            m_FixedAttackPosition = m_AttackPosTransform.position;
        }

        var AngleInterval = 360f / count;

        float tempAngle = -90f;
        while (tempAngle < 270f)
        {
            // The given speed applies only to this ring; m_Speed is left unchanged.
            m_ProjectileController.StartProjectile(nameObject.name, m_FixedAttackPosition, tempAngle, speed, m_RotationSpeed, false, 0f, m_IsLookDirectionAtStart, false);
            tempAngle += AngleInterval;
        }
    }

    ///「1회 원탄 공격」을 원형 방향으로 각 인터벌의 중간을 노리고 발사한다.
    ///Attack_Interval과는 별개의 패턴이므로 주의!
    public void Attack_Middle()
    {
        if (useFixedAttackPosition == false)
        {
            m_FixedAttackPosition = m_AttackPosTransform.position;
        }

        // Shifts the ring by half a gap: a 45 degree gap turns shots at 0, 45 and so on into 22.5,
        // 67.5 and so on, filling the lanes between the shots of a plain Attack ring.
        var angleMiddle = m_AngleInterval * 0.5f;
        var tempAngle = m_Angle + angleMiddle;
        while (tempAngle < 360f + m_Angle + angleMiddle)
        {
            m_ProjectileController.StartProjectile(nameObject.name, m_FixedAttackPosition, tempAngle, m_Speed, m_RotationSpeed, false, 0f, m_IsLookDirectionAtStart, false);
            tempAngle += m_AngleInterval;
        }
    }

    public void Attack_Interval(int count)
    {
        // A count of 3 with a 0.5 s interval fires at 0, 0.5 and 1.0 s. The first ring is
        // immediate and the rest are Invoke calls by name, so renaming Attack breaks them. Each
        // delayed ring samples the attack position when it fires unless useFixedAttackPosition is
        // set.
        for (int i = 0; i < count; i++)
        {
            if (i == 0)
            {
                Attack();
            }
            else
            {
                Invoke("Attack", m_AttackInterval * i);
            }
        }
    }

    public void Attack_MiddleInterval(int count)
    {
        for (int i = 0; i < count; i++)
        {
            if (i == 0)
            {
                Attack();
            }
            else
            {
                string attackType;
                // Odd steps fire the half-gap ring and even steps the plain ring, so a count of 4
                // fires Attack, Attack_Middle, Attack, Attack_Middle.
                if (i % 2 == 0)
                {
                    attackType = "Attack";
                }
                else
                {
                    attackType = "Attack_Middle";
                }

                Invoke(attackType, m_AttackInterval * i);
            }
        }
    }
}
