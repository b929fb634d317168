/*
 * Keeps a particle system looping for a set time, then lets it finish its last particles. Near the
 * end it turns off a collider, and afterwards it deactivates a target object. One timer field
 * counts up during the loop phase and counts down during the fade phase.
 */
using UnityEngine;

public class RoccoPositionSmokeLoopStop : MonoBehaviour
{
    public ParticleSystem targetParticleSystem;
    public float loopStopDelay = 3;
    public GameObject deactiveTarget;
    public Collider2D collider2d;
    private float m_ColliderOffMinusTime = 0.5f;

    private bool m_IsCheckingLoopStopDelay;
    private bool m_IsLive;
    private float m_ElapsedOrRemainTime;
    private float m_MaxDuration;

    void OnEnable()
    {
        m_IsCheckingLoopStopDelay = true;
        m_IsLive = true;
        targetParticleSystem.loop = true;
        collider2d.enabled = true;
        // The count-up starts at delay mod duration plus 0.1. With delay 3 and duration 2, it
        // starts at 1.1 and reaches 3 after 1.9 seconds.
        m_ElapsedOrRemainTime = loopStopDelay % targetParticleSystem.duration + 0.1f;
        // This is the fade-out length: one particle lifetime plus 0.1, so particles still alive
        // can finish.
        m_MaxDuration = targetParticleSystem.startLifetime + 0.1f;
    }

    void Update()
    {
        if (!m_IsLive) return;

        if (m_IsCheckingLoopStopDelay)
        {
            m_ElapsedOrRemainTime += Time.deltaTime;

            if (m_ElapsedOrRemainTime >= loopStopDelay)
            {
                targetParticleSystem.loop = false;
                // The timer now counts down from the fade length. With lifetime 1, it starts at
                // 1.1, the collider goes off after 0.6 seconds and the target is deactivated after
                // 1.1 seconds.
                m_ElapsedOrRemainTime = m_MaxDuration;
                m_IsCheckingLoopStopDelay = false;
            }
        }
        else
        {
            m_ElapsedOrRemainTime -= Time.deltaTime;

            if (m_ElapsedOrRemainTime <= 0)
            {
                deactiveTarget.SetActive(false);
                m_IsLive = false;
            }
            else
            {
                // The collider is disabled during the last 0.5 seconds of the fade.
                if (m_ElapsedOrRemainTime < m_ColliderOffMinusTime)
                {
                    collider2d.enabled = false;
                }
            }
        }
    }
}
