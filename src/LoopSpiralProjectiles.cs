/*
 * Sweeps a spiral back and forth within angleRange centred on the start angle. StartFire fixes
 * both bounds before the base begins, and Fire reverses the angular speed on reaching the bound it
 * moves toward.
 */
using UnityEngine;

public class LoopSpiralProjectiles : SpiralProjectiles
{
    public float angleRange;

    private float m_MinAngleRange;
    private float m_MaxAngleRange;

    public override void StartFire()
    {
        m_MinAngleRange = m_StartAngle - angleRange * 0.5f;
        m_MaxAngleRange = m_StartAngle + angleRange * 0.5f;
        base.StartFire();
    }
    protected override void Fire()
    {
        if (m_AngleSpeed < 0 && m_CurrentAngle <= m_MinAngleRange ||
            m_AngleSpeed > 0 && m_CurrentAngle >= m_MaxAngleRange)
        {
            m_AngleSpeed = -m_AngleSpeed;
        }
        base.Fire();
    }
}
