/*
 * Shakes the object around the position it had at Start. Every shakeMoveInterval seconds it jumps
 * to a random offset no larger than the current shake value. That value is raised to maxShakeValue
 * at random intervals and then decays back to minShakeValue. Each jump is measured from the stored
 * start position, so any other movement of this transform is overwritten on the next jump.
 */
using UnityEngine;

public class GameResultCameraShaker : MonoBehaviour
{
    public float minShakeValue = 0.1f;
    public float maxShakeValue = 0.5f;
    public float decreaseValue = 0.05f;

    public float shakeMinInterval = 1.0f;
    public float shakeMaxInterval = 1.0f;
    public float shakeMoveInterval = 0.034f;

    private float m_RemainShakeTime;
    private float m_CurrentShakeValue;
    private float m_ElapsedShakeTime;
    private Vector3 m_DefaultPosition;
    private Vector3 m_ShakePosition;

    void Start()
    {
        m_CurrentShakeValue = minShakeValue;
        ResetShakeTime();

        m_DefaultPosition = transform.position;
    }

    void ResetShakeTime()
    {
        m_RemainShakeTime = UnityEngine.Random.Range(shakeMinInterval, shakeMaxInterval);
    }

    void Update()
    {
        m_RemainShakeTime -= Time.deltaTime;

        // 흔들림이 없는 캐릭터는 주기적으로 쉐이크 값을 크게 주어 강한 흔들림을 보일 필요가 있음

        if (m_RemainShakeTime <= 0)
        {
            ResetShakeTime();

            m_CurrentShakeValue = maxShakeValue;
        }

        m_ElapsedShakeTime += Time.deltaTime;
        if (m_ElapsedShakeTime >= shakeMoveInterval)
        {
            // Subtracting instead of resetting to zero keeps the leftover time, so jumps stay on a
            // steady rhythm instead of drifting with frame length.
            m_ElapsedShakeTime -= shakeMoveInterval;

            m_ShakePosition = m_DefaultPosition;
            m_ShakePosition.x += UnityEngine.Random.Range(-m_CurrentShakeValue, m_CurrentShakeValue);
            m_ShakePosition.y += UnityEngine.Random.Range(-m_CurrentShakeValue, m_CurrentShakeValue);

            transform.position = m_ShakePosition;

            if (m_CurrentShakeValue > minShakeValue)
            {
                // maxShakeValue에서 점점 원래 값으로 줄어드는 값

                m_CurrentShakeValue = Mathf.Max(m_CurrentShakeValue - decreaseValue * Time.deltaTime, minShakeValue);
            }
        }
    }
}
