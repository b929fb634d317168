/*
 * Runs a four-phase saw attack as a state machine driven from Update. Fire spawns m_SawCount
 * projectiles evenly around the attack transform at a random start angle and enters FirstMove,
 * where the saws fly outward on their own. GroupRotate then halts them and places them each frame
 * on a circle around the fire point. Stay gives each saw its final angle, speeds up its spin, and
 * then restarts its movement at m_MoveSpeed. Init must be called first, since it allocates the saw
 * array that Fire fills and Update reads.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileController))]
public class CircleRotateStayGoProjectiles : MonoBehaviour
{
    public GameObject nameObject;

    private Transform m_AttackTransform;
    private ProjectileController m_ProjectileController;
    private float m_FirstMoveTime;
    private float m_GroupRotationTime;
    private float m_GroupStayTime;
    private float m_GroupRotationSpeed;
    private float m_MoveSpeed;
    private float m_FirstMoveDistance;
    private float m_RandomStartDegree;
    private float m_SawRotationSpeedAcc = 360 * 3; //1초당 3회의 회전을 누적한다.
    private int m_SawCount;
    private Projectile[] m_SawArray;

    private State m_State;
    private float m_ElapsedTime;
    private Vector3 m_FirePosition;

    void Awake()
    {
        m_ProjectileController = GetComponent<ProjectileController>();
    }

    public void Init(Transform attackTransform, float firstTime, float gorupRotationTime, float groupRotationSpeed, float stayTime, float moveSpeed, int sawCount)
    {
        m_AttackTransform = attackTransform;
        m_FirstMoveTime = firstTime;
        m_GroupRotationTime = gorupRotationTime;
        m_GroupRotationSpeed = groupRotationSpeed;
        m_GroupStayTime = stayTime;
        m_MoveSpeed = moveSpeed;
        m_SawCount = sawCount;

        m_SawArray = new Projectile[m_SawCount];
        m_State = State.Idle;
    }

    public void Reset()
    {
        m_State = State.Idle;
    }

    public void Fire()
    {
        // The int overload yields a whole-degree offset from 0 to 179.
        m_RandomStartDegree = Random.Range(0, 180);

        float angleInterval = 360f / m_SawCount;
        for (int i = 0; i < m_SawCount; ++i)
        {
            m_SawArray[i] = m_ProjectileController.StartProjectile(nameObject.name, m_AttackTransform.position, angleInterval * i + m_RandomStartDegree, m_MoveSpeed, 0f, true, 
                0f, false, false);
        }

        m_State = State.FirstMove;
        m_ElapsedTime = 0f;
        m_FirePosition = m_AttackTransform.position;
    }

    void Update()
    {
        if (m_State == State.Idle)
        {
            return;
        }

        if (m_State == State.FirstMove)
        {
            m_ElapsedTime += Time.deltaTime;

            if (m_ElapsedTime >= m_FirstMoveTime)
            {
                m_State = State.GroupRotate;
                // The orbit radius is estimated from the real elapsed time, which can exceed
                // m_FirstMoveTime by part of a frame; 0.52 s at speed 4 gives a radius of 2.08.
                m_FirstMoveDistance = m_ElapsedTime * m_MoveSpeed;
                m_ElapsedTime = 0f;

                for (int i = 0; i < m_SawArray.Length; ++i)
                {
                    // Zero speed stops the saws' own motion, so only the circle placement below
                    // moves them.
                    m_SawArray[i].ResetValue(0f);
                }
            }

            return;
        }

        if (m_State == State.GroupRotate)
        {
            m_ElapsedTime += Time.deltaTime;
            Vector3 tempPosition;

            if (m_ElapsedTime > m_GroupRotationTime)
            {
                //그룹회전이 끝나면 다음 상태로 넘어간다.
                float angleInterval = 360f / m_SawArray.Length;
                // Same phase as the rotation branch but in degrees, because the angle passed to
                // ResetValue is in degrees. groupRotationSpeed is in radians per second, so π
                // rad/s held for 1 s adds 180 degrees.
                float currentAngle = m_GroupRotationSpeed * m_ElapsedTime * Mathf.Rad2Deg + m_RandomStartDegree;
                for (int i = 0; i < m_SawArray.Length; ++i)
                {
                    m_SawArray[i].ResetValue(0f, angleInterval * i + currentAngle);
                }
                m_State = State.Stay;
                m_ElapsedTime = 0f;
            }
            else
            {
                //그룹회전
                float angleInterval = (Mathf.PI * 2) / m_SawArray.Length;
                // Radians are used here because Mathf.Cos and Mathf.Sin take radians; the random
                // start is converted from degrees.
                float currentAngle = m_GroupRotationSpeed * m_ElapsedTime + m_RandomStartDegree * Mathf.Deg2Rad;
                for (int i = 0; i < m_SawArray.Length; ++i)
                {
                    float radian = angleInterval * i + currentAngle;
                    tempPosition = m_FirePosition;
                    tempPosition.x += Mathf.Cos(radian) * m_FirstMoveDistance;
                    tempPosition.y += Mathf.Sin(radian) * m_FirstMoveDistance;
                    m_SawArray[i].transform.position = tempPosition;
                }
            }

            return;
        }

        if (m_State == State.Stay)
        {
            m_ElapsedTime += Time.deltaTime;

            if (m_ElapsedTime > m_GroupStayTime)
            {
                m_State = State.Stay;

                for (int i = 0; i < m_SawArray.Length; ++i)
                {
                    // Gives each saw back m_MoveSpeed, so it leaves along the angle it was given
                    // when the rotation ended.
                    m_SawArray[i].ResetValue(m_MoveSpeed);
                }
            }
            else
            {
                // The spin speed grows by this rate times the frame time, so over a 0.5 s stay
                // each saw's rotation speed rises by about 540 degrees per second in total.
                float addRotationSpeedDegree = m_SawRotationSpeedAcc * Time.deltaTime;
                for (int i = 0; i < m_SawArray.Length; ++i)
                {
                    m_SawArray[i].AddRotationSpeed(addRotationSpeedDegree);
                }
            }

            return;
        }
    }

    enum State
    {
        Idle,
        FirstMove,
        GroupRotate,
        Stay
    }
}
