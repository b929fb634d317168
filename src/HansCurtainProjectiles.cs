/*
 * Lays a curtain of bullets from curtainStartPosition to curtainEndPosition, one per spawn
 * interval, bowing the line sideways along a sine curve. Init must run before StartFire. StartFire
 * moves the state from Idle to SpawnDelay, Update counts the delay down and then spawns until the
 * last index, and StopFire returns it to Idle at any point.
 */
using UnityEngine;

public class HansCurtainProjectiles : MonoBehaviour
{
    private enum State
    {
        Idle,
        SpawnDelay,
        Spawn
    }

    public AudioClip fireClip;
    public GameObject nameObject;
    public ObjectPool objectPool;
    public ProjectileController projectileController;

    public float widthCurve = 3f;

    public Transform curtainStartPosition;
    public Transform curtainEndPosition;

    private State m_CurrentState;
    private Vector3 m_SpawnPositionGap;
    private float m_SpawnInterval;
    private int m_SpawnCount;
    private int m_CurrentSpawnCount;
    private float m_SpawnElapsedTime;
    private float m_FireStartAngle;
    private float m_FireAngleGap;
    private float m_Speed;
    private float m_SpawnDelay;
    private float m_RemainSpawnDelay;
    private int m_SubBulletCount;
    private float m_SubBulletMaxAngle;

    public void Init
    (
        float spawnInterval,
        int spawnCount,
        float fireStartAngle,
        float fireAngleGap,
        float speed,
        float spawnDelay,
        int subBulletCount = 1,
        float subBulletMaxAngle = 10f
    )
    {
        m_SpawnInterval = spawnInterval;
        // Stores the number of gaps rather than the number of bullets. A spawnCount of 1 or less
        // leaves the other fields unset, and StartFire then does nothing.
        m_SpawnCount = spawnCount - 1;

        if (m_SpawnCount <= 0)
            return;

        var gap = curtainEndPosition.position - curtainStartPosition.position;
        gap.z = 0f;
        // Step between neighbouring bullets; with a count of 10 the span is split into 9 equal
        // steps, so the first and last bullets sit exactly on the two markers.
        m_SpawnPositionGap = gap / m_SpawnCount;

        m_FireStartAngle = fireStartAngle;
        m_FireAngleGap = fireAngleGap;
        m_Speed = speed;
        m_SpawnDelay = spawnDelay;
        m_SubBulletCount = subBulletCount;
        m_SubBulletMaxAngle = subBulletMaxAngle;
    }

    public void StartFire()
    {
        if (m_SpawnCount <= 0)
            return;

        m_CurrentState = State.SpawnDelay;
        // Seeding the elapsed time to a full interval makes the first bullet appear on the first
        // Spawn frame.
        m_SpawnElapsedTime = m_SpawnInterval;
        m_CurrentSpawnCount = 0;
        m_RemainSpawnDelay = m_SpawnDelay;
    }

    public void StopFire()
    {
        m_CurrentState = State.Idle;
    }

    private void Update()
    {
        if(m_CurrentState == State.Idle)
        {
            return;
        }

        if (m_CurrentState == State.SpawnDelay)
        {
            m_RemainSpawnDelay -= Time.deltaTime;
            if (m_RemainSpawnDelay <= 0f)
            {
                m_CurrentState = State.Spawn;
            }
            return;
        }

        if (m_CurrentState == State.Spawn)
        {
            m_SpawnElapsedTime += Time.deltaTime;
            if (m_SpawnElapsedTime >= m_SpawnInterval)
            {
                m_SpawnElapsedTime -= m_SpawnInterval;

                var position = curtainStartPosition.position;
                position += (m_SpawnPositionGap * m_CurrentSpawnCount);
                // The sine term pushes bullets right by up to widthCurve at mid-line and not at
                // all at either end. For index 4 of 9 with widthCurve 3, the offset is sin(0.444π)
                // × 3 ≈ 2.95.
                position.x += Mathf.Sin(((float)m_CurrentSpawnCount / (float)m_SpawnCount) * Mathf.PI) * widthCurve;
                var bullet = objectPool.GetObjectForType(nameObject.name, position);
                bullet.GetComponent<HansCurtainBullet>().Init(
                    projectileController,
                    m_FireStartAngle + (m_FireAngleGap * m_CurrentSpawnCount),
                    m_Speed,
                    m_SubBulletCount,
                    m_SubBulletMaxAngle,
                    m_CurrentSpawnCount == 0 ? fireClip : null);
                
                ++m_CurrentSpawnCount;

                // Spawns indices 0 through m_SpawnCount inclusive, so the original spawnCount
                // bullets in total.
                if (m_CurrentSpawnCount > m_SpawnCount)
                {
                    m_CurrentState = State.Idle;
                }
            }
            return;
        }
    }
}
