/*
 * Spawns tentacles from a pool at randomised preset points on a timer, up to a cap. StartSpawn
 * counts the tentacles in its list that are still active and begins spawning only if they are
 * below the cap. Update then adds one every m_SpawnInterval seconds until the cap is reached. The
 * list keeps each pooled object once, so StartSpawn and KillEveryTentacle can find the live ones.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 촉수 Spawner
/// </summary>
public class RotoersTentacleSpawner : MonoBehaviour
{
    public ObjectPool objectPool;
    public GameObject tentacleObject;
    public Vector3[] spawnPositionArray;

    private int m_CurrentSpawnCount;
    private int m_MaxSpawnCount;
    private float m_SpawnInterval;
    private float m_ElapsedSpawnTime;
    private bool m_IsInSpawn;

    public float spawnRangeY = 1f;
    public float spawnRangeX = 1f;

    /// <summary>
    /// Every object ever handed out, active or not; a reused object is only added once.
    /// </summary>
    private List<GameObject> m_SpawnedTentacleList = new List<GameObject>();

    //======= External Method

    public void Init(int maxSpawnCount, float spawnInterval)
    {
        m_MaxSpawnCount = maxSpawnCount;
        m_SpawnInterval = spawnInterval;
    }

    public void StartSpawn()
    {
        m_CurrentSpawnCount = 0;
        foreach ( GameObject activeCheck in m_SpawnedTentacleList )
        {
            if ( activeCheck.activeSelf )
            {
                ++m_CurrentSpawnCount;
            }
        }

        m_IsInSpawn = (m_CurrentSpawnCount < m_MaxSpawnCount);
        // Starting the timer full makes the first Update spawn at once.
        m_ElapsedSpawnTime = m_SpawnInterval;
    }

    public void StopSpawn()
    {
        m_IsInSpawn = false;
    }

    public void KillEveryTentacle()
    {
        foreach ( GameObject tentacleAlive in m_SpawnedTentacleList )
        {
            if ( tentacleAlive.activeSelf )
            {
                tentacleAlive.GetComponent<RotoersTentacle>().SetDie();
            }
        }
    }

    private void Update()
    {
        if (m_IsInSpawn)
        {
            m_ElapsedSpawnTime += Time.deltaTime;
            if (m_ElapsedSpawnTime >= m_SpawnInterval)
            {
                SpawnTentacle();
                // Resetting to 0 rather than subtracting drops any overshoot, so intervals run
                // slightly long at low frame rates.
                m_ElapsedSpawnTime = 0f;
            }
        }
    }

    private void SpawnTentacle()
    {
        // A random preset point jittered by up to spawnRangeX and spawnRangeY each way, the same
        // box the gizmo draws.
        Vector3 position = spawnPositionArray[Random.Range(0, spawnPositionArray.Length)];
        position.y += Random.Range(-spawnRangeY, spawnRangeY);
        position.x += Random.Range(-spawnRangeX, spawnRangeX);
        GameObject go = objectPool.GetObjectForType(tentacleObject.name, position);

        RotoersTentacle rotoersTentacle = go.GetComponent<RotoersTentacle>();
        rotoersTentacle.Init();

        if (!m_SpawnedTentacleList.Contains(go))
        {
            m_SpawnedTentacleList.Add(go);
        }
        Debug.Log("m_SpawnedTentacleList.Count = " + m_SpawnedTentacleList.Count);

        // The count rises from StartSpawn's active count, not from the list, so tentacles that die
        // mid-wave are not replaced until the next StartSpawn.
        m_CurrentSpawnCount++;
        if (m_CurrentSpawnCount >= m_MaxSpawnCount)
        {
            StopSpawn();
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        for (int i = 0; i < spawnPositionArray.Length; i++)
        {
            Gizmos.DrawCube(spawnPositionArray[i], new Vector3(spawnRangeX * 2f, spawnRangeY * 2f));
        }
    }
}
