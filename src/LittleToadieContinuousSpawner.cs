/*
 * Spawns little toadies one at a time at random spawn points after a start delay, until a maximum
 * count is reached. Init empties the list and idles, StartSpawn arms the delay, and Update
 * advances from delay to spawning only while the stage is playing. Spawn marks the run complete
 * once the count is reached. Every created toadie is kept in a list so that invincibility can be
 * applied to all of them at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class LittleToadieContinuousSpawner : BaseLittleToadieSpawner
{
    private enum State
    {
        Idle = 0,
        firstSpawnDelay,
        Spawn,
        SpawnComplete,
    };

    public int spawnMaxCount = 10;
    public float firstSpawnDelay = 5f;
    public float spawnInterval = 1f;

    public Transform[] spawnPointArray;

    State m_State;
    List<LittleToadie> m_ToadieList;
    /// <summary>
    /// Time counted toward firstSpawnDelay; Init resets it to zero, and StartSpawn leaves it
    /// unchanged.
    /// </summary>
    float m_FirstSpawnDelay;
    float m_SpawnInterval;
    int m_SpawnCount;

    public override void Init()
    {
        base.Init();
        m_ToadieList = new List<LittleToadie>();
        m_FirstSpawnDelay = 0f;
        m_State = State.Idle;
    }

    public void SetMoveSpeed(float speed)
    {
        m_LittleToadieSpeed = speed;
    }

    public void StartSpawn()
    {
        m_State = State.firstSpawnDelay;
        m_SpawnCount = 0;
    }

    public bool IsAllSpawnComplete
    {
        get
        {
            return m_State == State.SpawnComplete;
        }
    }

    public void SetEveryToadieInvincible(bool invincible)
    {
        foreach (LittleToadie toadie in m_ToadieList)
        {
            toadie.invincible = invincible;
        }
    }

    void Update()
    {
        if (StageManager.Instance.gameState != StageManager.GameState.Playing)
            return;

        if (m_State == State.firstSpawnDelay)
        {
            m_FirstSpawnDelay += Time.deltaTime;
            if (m_FirstSpawnDelay > firstSpawnDelay)
            {
                m_State = State.Spawn;
                // Starting the counter at the full interval makes the first Spawn happen on the
                // next Update instead of one interval later.
                m_SpawnInterval = spawnInterval;
            }
            return;
        }

        if (m_State == State.Spawn)
        {
            m_SpawnInterval += Time.deltaTime;

            if (m_SpawnInterval >= spawnInterval)
            {
                // Subtracting keeps the leftover time. With spawnInterval 1 and a frame that
                // brings the total to 1.03, the next spawn comes 0.97 seconds later; at most one
                // toadie spawns per frame.
                m_SpawnInterval -= spawnInterval;
                Spawn();
            }
        }
    }

    void Spawn()
    {
        // The int overload of Random.Range excludes the upper bound, so any index of
        // spawnPointArray can be chosen; the array must not be empty.
        m_ToadieList.Add(CreateLittleToadie(
            spawnPointArray[Random.Range(0, spawnPointArray.Length)].position));
        m_SpawnCount++;
        // Using >= ends spawning even when spawnMaxCount is zero or negative, though one toadie
        // has already been created by then.
        if (m_SpawnCount >= spawnMaxCount)
        {
            m_State = State.SpawnComplete;
        }
    }
}
