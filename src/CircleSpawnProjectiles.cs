/*
 * Spawns pooled objects on an arc around a transform. Init stores the arc's centre angle, span,
 * count and radius, and SetValue moves only the centre angle. FireOneShot places each object on
 * the arc, jitters it, skips any point outside the stage's player attack bounds, and asks the pool
 * for a randomly chosen prefab name. With a spawn count of 0 the loop runs zero times, so nothing
 * spawns.
 */
using UnityEngine;

public class CircleSpawnProjectiles : MonoBehaviour
{
    public GameObject[] nameObjectArray;
    public ObjectPool objectPool;

    public float spawnPositionRandomRange;

    private float m_StartAngle;

    private int m_SpawnCount;

    private float m_Distance;

    private float m_AngleRange = 360;

    public void Init(float startAngle, float angleRange, int spawnCount, float distance)
    {
        // Adding 360 degrees does not change the cosine and sine taken later.
        m_StartAngle = startAngle + 360.0f;
        m_AngleRange = angleRange;
        m_SpawnCount = spawnCount;
        m_Distance = distance;
    }

    public void SetValue(float startAngle)
    {
        m_StartAngle = startAngle + 360.0f;
    }

    public void FireOneShot(Transform startPosition)
    {
        var temp = startPosition.position;
        // Spacing is the span divided by the count, and the first angle is pulled back by half of
        // (count - 1) intervals so the arc is centred on the start angle; e.g. centre 0, span 90
        // and count 3 give 30-degree steps at -30, 0 and 30.
        float angleInterval = m_AngleRange / m_SpawnCount * Mathf.Deg2Rad;
        float angle = m_StartAngle * Mathf.Deg2Rad - angleInterval * (m_SpawnCount - 1) * 0.5f;
        for (int i = 0; i < m_SpawnCount; i++)
        {
            temp = startPosition.position;
            temp.x += Mathf.Cos(angle) * m_Distance + Random.Range(-spawnPositionRandomRange, spawnPositionRandomRange);
            temp.y += Mathf.Sin(angle) * m_Distance + Random.Range(-spawnPositionRandomRange, spawnPositionRandomRange);
            angle += angleInterval;
            // Points outside the bounds are dropped rather than clamped, so fewer objects may
            // appear; the angle has already advanced, so the remaining points keep their places.
            if(!Utils.IsInnerBounds(SceneSingleton<StageManager>.Instance.playerAttackBounds, temp))
            {
                continue;
            }
            objectPool.GetObjectForType(
                nameObjectArray[Random.Range(0, nameObjectArray.Length)].name, 
                temp);
        }
    }
}
