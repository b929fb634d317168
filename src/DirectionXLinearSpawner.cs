/*
 * Spawns pooled objects in rings that grow outward from an attack transform. Each tick after
 * StartFire places one object per direction at a radius of betweenDistance times the tick number.
 * The spawner stops itself after spawnCount ticks. Init must run first, and points outside the
 * stage's player attack bounds are skipped.
 */
using UnityEngine;

public class DirectionXLinearSpawner : MonoBehaviour
{
    public GameObject nameObject;
    public ObjectPool objectPool;

    public float yPositinoRate = 1;
    public float startAngle = -90;

    private Transform m_AttackTransform;

    private int m_DirectionCount;

    private int m_SpawnCount;

    private float m_BetweenDistance;

    private float m_BetweenTime;
    private bool m_IsInFire;
    private float m_ElapsedTime;
    private int m_FireCount;

    public void Init(Transform attackTransform, int directionCount, int spawnCount, float betweenDistance, float betweenTime)
    {
        m_AttackTransform = attackTransform;
        m_DirectionCount = directionCount;
        m_SpawnCount = spawnCount;
        m_BetweenDistance = betweenDistance;
        m_BetweenTime = betweenTime;

    }

    public void StartFire()
    {
        // Priming the timer with a full interval fires the first ring on the next Update.
        m_ElapsedTime = m_BetweenTime;
        m_FireCount = 0;
        m_IsInFire = true;
    }

    public void StopFire()
    {
        m_IsInFire = false;
    }

    private void Update()
    {
        if (m_IsInFire == false)
        {
            return;
        }

        m_ElapsedTime += Time.deltaTime;

        if (m_ElapsedTime >= m_BetweenTime)
        {
            m_ElapsedTime -= m_BetweenTime;
            // The count rises before placement, so the first ring sits one betweenDistance out,
            // not at the centre; StopFire only clears the flag, so the last tick's ring is still
            // placed; e.g. spawnCount 3 gives rings at 1, 2 and 3 times betweenDistance.
            if (++m_FireCount >= m_SpawnCount)
            {
                StopFire();
            }
            Vector3 position;
            float angle = startAngle * Mathf.Deg2Rad;
            float angleInterval = (Mathf.PI * 2.0f) / m_DirectionCount;

            for (int i = 0; i < m_DirectionCount; i++)
            {
                position = m_AttackTransform.position;
                position.x += Mathf.Cos(angle) * (m_BetweenDistance * m_FireCount);
                // yPositinoRate scales only the vertical offset, making the ring an ellipse; e.g.
                // 0.5 halves its height.
                position.y += Mathf.Sin(angle) * (m_BetweenDistance * m_FireCount) * yPositinoRate;
                angle += angleInterval;

                if (Utils.IsInnerBounds(SceneSingleton<StageManager>.Instance.playerAttackBounds, position))
                {
                    objectPool.GetObjectForType(
                        nameObject.name,
                        position);
                }
            }
        }
    }
}
