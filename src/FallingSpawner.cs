/*
 * Spawns pooled falling projectiles around a target, either on a timer or on demand. Init stores
 * the target transform and builds a limit rectangle from the stage's playerAttackBounds, shrunk by
 * boundReduce and shifted by boundOffSet. SetValues sets the interval, scatter radius and fall
 * speed; StartFire and StopFire switch the timer in Update, which calls Fire each time the
 * interval elapses. Fire scatters a point around the target, clamps it into the rectangle and
 * launches a random projectile prefab together with the ground object at the same index.
 */
using UnityEngine;
using System;

public class FallingSpawner : ObjectPoolController
{

    public GameObject[]     fallingObjectArray;
    public GameObject[]     fallingGroundObjectArray;
    public float            fallingHeight = 7.0f;
    public float            boundReduce = 0.3f;
    public Vector3          boundOffSet = Vector3.zero;
    public AudioClip[]      fireStartClipArray;
    /// <summary>
    /// Range the interval is redrawn from after every Fire.
    /// </summary>
    float       m_MinFireInterval;
    float       m_MaxFireInterval;
    float       m_FireInterval;
    float       m_TargetRadius;
    float       m_FallingSpeed;
    float       m_ElapsedTime;
    bool        m_IsInFire;
    Bounds      m_BoundsLimit;
    Transform   m_TargetTransform;


    public void OnValidate()
    {
        // Fire indexes both arrays with the same random index, so they must be non-empty and of
        // equal length.
        if(fallingObjectArray.Length == 0 || fallingGroundObjectArray.Length == 0)
        {
            Debug.LogError("fallingObjectArray Or fallingGroundObjectArray is Null!");
        }
        if(fallingObjectArray.Length != fallingGroundObjectArray.Length)
        {
            Debug.LogError("Must Be Same fallingObjectArray Count And fallingGroundObjectArray Count");
        }
    }

    public void Init(Transform targetTransform)
    {
        base.Init();
        MakeBoundLimit();

        m_TargetTransform = targetTransform;
        m_IsInFire = false;
    }

    [ContextMenu ("Reset Boundary")]
    void MakeBoundLimit()
    {
        m_BoundsLimit = StageManager.Instance.playerAttackBounds;
        // Expand with a negative amount shrinks the full size; a 10-unit width becomes 9.7 with
        // boundReduce 0.3.
        m_BoundsLimit.Expand(-boundReduce);
        m_BoundsLimit.center += boundOffSet;
    }

    public void SetValues(float fireInterval, float targetRadius, float fallingSpeed)
    {
        // Min and max are set equal so the redraw after each Fire keeps the interval fixed.
        m_MinFireInterval = fireInterval;
        m_MaxFireInterval = fireInterval;
        m_FireInterval = fireInterval;
        m_TargetRadius = targetRadius;
        m_FallingSpeed = fallingSpeed;
    }

    public void SetValues(float minFireInterval, float maxFireInterval, float targetRadius, float fallingSpeed)
    {
        m_MinFireInterval = minFireInterval;
        m_MaxFireInterval = maxFireInterval;
        m_TargetRadius = targetRadius;
        m_FallingSpeed = fallingSpeed;
        MakeRandomFireInterval();

    }

    /// <summary>
    /// Leaves the interval untouched.
    /// </summary>
    public void SetValues(float targetRadius, float fallingSpeed)
    {
        m_TargetRadius = targetRadius;
        m_FallingSpeed = fallingSpeed;
    }

    void MakeRandomFireInterval()
    {
        m_FireInterval = UnityEngine.Random.Range(m_MaxFireInterval, m_MinFireInterval);
    }

    public void StartFire(bool resetTime = true)
    {
        // With resetTime false an already running timer keeps its elapsed time; otherwise the
        // count restarts from zero.
        if (m_IsInFire && resetTime == false)
            return;
        m_IsInFire = true;
        m_ElapsedTime = 0f;
    }

    public void StopFire()
    {
        m_IsInFire = false;
    }

    void Update()
    {
        if (m_IsInFire == false)
            return;
        m_ElapsedTime += Time.deltaTime;

        if (m_ElapsedTime >= m_FireInterval)
        {
            // Subtracting the interval instead of zeroing carries leftover time into the next
            // count; at most one projectile fires per frame.
            m_ElapsedTime -= m_FireInterval;

            Fire(m_TargetTransform.position);
        }
    }
    
    public FallingProjectile Fire(Vector3 targetPos)
    {
        // Scatter is uniform within a circle of m_TargetRadius around the target.
        Vector3 pos = targetPos + (Vector3)(UnityEngine.Random.insideUnitCircle * m_TargetRadius);

        // Clamping applies only when the limit has a nonzero size; z is forced to 0.
        if (m_BoundsLimit.size.x > 0 || m_BoundsLimit.size.y > 0)
        {
            pos = new Vector3(Mathf.Clamp(pos.x, m_BoundsLimit.min.x, m_BoundsLimit.max.x),
                Mathf.Clamp(pos.y, m_BoundsLimit.min.y, m_BoundsLimit.max.y), 0);
        }

        int index = UnityEngine.Random.Range(0, fallingObjectArray.Length);

        // Projectile and ground object are both requested from the pool by the prefab names at the
        // chosen index.
        FallingProjectile projectile = GetObject(fallingObjectArray[index].name).GetComponent<FallingProjectile>();

        projectile.StartFalling(pos, fallingHeight, m_FallingSpeed, GetObject(fallingGroundObjectArray[index].name));
        MakeRandomFireInterval();

        if (fireStartClipArray.Length > 0)
            SoundManager.Instance.PlayEffect(fireStartClipArray[UnityEngine.Random.Range(0, fireStartClipArray.Length)]);

        return projectile;
    }


    void OnDrawGizmosSelected()
    {
        if (m_BoundsLimit.size.x > 0 || m_BoundsLimit.size.y > 0)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireCube(m_BoundsLimit.center, m_BoundsLimit.size);
        }
    }
}
