/*
 * Fires from every attack point at a fixed interval while isInFire is set, with all shots in a
 * volley sharing one angle. StartFire resets the angle and sine phase and primes the timer, while
 * StopFire only clears the flag. With useSineWave on, the angle swings after each volley around
 * startAngleDegree by up to sineWaveMaxAngleDegree, the phase advancing by sineWaveRadianSpeed per
 * volley.
 */
using UnityEngine;
[RequireComponent(typeof(ProjectileController))]
public class ContinuousLinearProjectiles : MonoBehaviour
{
    public GameObject nameObject;

    public float startAngleDegree = -90;

    public float sineWaveRadianSpeed = 0.6f;
    public float sineWaveMaxAngleDegree = 10;
    public float sineWaveValueCutter = Mathf.PI * 2.0f;
    public bool useSineWave;

    public Transform[] attackPositionArray;

    public bool isInFire { get; private set; }

    private ProjectileController m_ProjectileController;

    private float m_CurrentSineValue;
    private float m_FireInterval;
    private float m_Speed;
    private float m_ElapsedTime;
    private float m_RotationSpeed;
    private float m_CurrentAngleDegree;

    private void Awake()
    {
        m_ProjectileController = GetComponent<ProjectileController>();
    }


    public void SetValue(float speed, float fireInterval)
    {
        m_FireInterval = fireInterval;
        m_Speed = speed;
    }


    public void SetValue(float speed, float fireInterval, float sineWaveRadianSpeed, float sineWaveMaxAngleDegree)
    {
        m_Speed = speed;
        m_FireInterval = fireInterval;
        this.sineWaveRadianSpeed = sineWaveRadianSpeed;
        this.sineWaveMaxAngleDegree = sineWaveMaxAngleDegree;
    }

    public void SetValue(float startAngleDegree)
    {
        this.startAngleDegree = startAngleDegree;
    }
    

    public void StartFire()
    {
        m_CurrentSineValue = 0.0f;
        m_CurrentAngleDegree = startAngleDegree;
        isInFire = true;
        // Priming the timer with a full interval makes the first Update exceed it, so the first
        // volley goes out at once rather than one interval later.
        m_ElapsedTime = m_FireInterval;
    }

    public void StopFire()
    {
        isInFire = false;

    }

    private void Update()
    {
        if (isInFire == false)
        {
            return;
        }
        m_ElapsedTime += Time.deltaTime;
        if (m_ElapsedTime > m_FireInterval)
        {
            // Subtracting the interval instead of zeroing keeps leftover time so the average rate
            // holds, but at most one volley fires per frame.
            m_ElapsedTime -= m_FireInterval;
            FireOneShot();

        }

    }

    private void FireOneShot()
    {
        for (int i = 0; i < attackPositionArray.Length; i++)
        {
            // Shots are invincible, have no life distance, start with the body facing the shot
            // angle, and with a rotation speed turn their own path.
            m_ProjectileController.StartProjectile(
                nameObject.name,
                attackPositionArray[i].position,
                m_CurrentAngleDegree,
                m_Speed,
                m_RotationSpeed
                ,true,0,true );
        }
        if (useSineWave)
        {
            m_CurrentSineValue += this.sineWaveRadianSpeed;
            // The first volley uses startAngleDegree itself; e.g. with speed 0.6 rad and a
            // 10-degree maximum, the second volley is at start + sin(0.6) * 10, about start + 5.6
            // degrees.
            m_CurrentAngleDegree = startAngleDegree + (Mathf.Sin(m_CurrentSineValue) * sineWaveMaxAngleDegree);
            // The phase wraps after passing the cutter, 2π by default, so it stays small; a cutter
            // of a full period leaves the sine, and thus the angles, unchanged.
            if (m_CurrentSineValue > sineWaveValueCutter)
            {
                m_CurrentSineValue -= sineWaveValueCutter;
            }
        }

    }
}
