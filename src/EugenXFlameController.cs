/*
 * Lights a fixed set of flame objects in timed batches, then keeps their looping particles and hit
 * triggers live for a set time before switching them off. State goes from Idle to Fire on
 * StartFire, to WaitForDispear once every flame is lit, and back to Idle when the duration passes
 * or StopFire is called. Init supplies the timing that StartFire and Update read.
 */
using UnityEngine;

public class EugenXFlameController : MonoBehaviour
{
    public AudioClip[] fireClipArray;

    public GameObject [] flamesObjectArray;
    public ParticleSystem[] loopParticleArray;
    public HitTrigger[] hitTriggerArray;
    /// <summary>
    /// Next flame to light, in array order; it is reset only by StartFire.
    /// </summary>
    private int m_FireIndex;

    private float m_FlameInterval = 0.1f;
    private int m_FlameCountAtOneTime = 4;
    private float m_FlameDurationTime = 10f;
    private float m_ElapsedTime;
    private int m_FireSetIndex;

    private enum State {Idle, Fire, WaitForDispear }
    private State m_State;


    public void Init(float flameInterval, int flameCountAtOneTime, float flameDurationTime)
    {
        m_FlameInterval = flameInterval;
        m_FlameCountAtOneTime = flameCountAtOneTime;
        m_FlameDurationTime = flameDurationTime;
    }

    public void StartFire()
    {
        m_FireIndex = 0;
        m_ElapsedTime = 0;
        m_State = State.Fire;

        for (int i = 0; i < loopParticleArray.Length; i++)
        {
            loopParticleArray[i].loop = true;
        }
        for (int i = 0; i < hitTriggerArray.Length; i++)
        {
            hitTriggerArray[i].canTrigger = true;
        }

        SceneSingleton<CameraManager>.Instance.Shake(0.3f, 0.4f);
        m_FireSetIndex = 0;
        // The first flame lights immediately, so a single-entry array goes straight to waiting.
        if (ActiveFlame() == false)
        {
            m_State = State.WaitForDispear;
        }
    }

    public void StopFire()
    {
        if (m_State != State.Idle)
        {
            StopParticleLoop();
            m_State = State.Idle;
        }
    }

    private void StopParticleLoop()
    {
        for (int i = 0; i < loopParticleArray.Length; i++)
        {
            loopParticleArray[i].loop = false;
        }
        for (int i = 0; i < hitTriggerArray.Length; i++)
        {
            hitTriggerArray[i].canTrigger = false;
        }
    }

    void Update()
    {
        if (m_State == State.Idle) return;

        if (m_State == State.Fire)
        {
            m_ElapsedTime += Time.deltaTime;
            // Subtracting keeps leftover time. Example: four per batch with 20 flames gives one at
            // start, then batches end at 5, 9, 13 and 17, and the fifth lights 18 to 20 before
            // waiting.
            if (m_ElapsedTime >= m_FlameInterval)
            {
                m_ElapsedTime -= m_FlameInterval;
                SceneSingleton<CameraManager>.Instance.Shake(0.2f, 0.3f);
                if(m_FireSetIndex < fireClipArray.Length)
                {
                    SoundManager.Instance.PlayEffect(fireClipArray[m_FireSetIndex]);
                }
                m_FireSetIndex++;
                for (int i = 0; i < m_FlameCountAtOneTime; i++)
                {
                    if (ActiveFlame() == false)
                    {
                        // The duration is counted from when the last flame is lit.
                        m_ElapsedTime = 0;
                        m_State = State.WaitForDispear;
                        break;
                    }
                }
            }
        }
        else if (m_State == State.WaitForDispear)
        {
            m_ElapsedTime += Time.deltaTime;

            if (m_ElapsedTime > m_FlameDurationTime)
            {
                StopParticleLoop();
                StopFire();
            }
        }
    }

    private bool ActiveFlame()
    {
        flamesObjectArray[m_FireIndex++].SetActive(true);
        // Returns false after lighting the last entry, and callers then leave the Fire state so
        // this is not called again.
        return flamesObjectArray.Length > m_FireIndex;
    }
}
