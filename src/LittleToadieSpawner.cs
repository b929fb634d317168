/*
 * Spawns and clears the boss's small toadies. SetValues fixes the cap and the speed.
 * StartLittleToadies schedules enough spawns to fill the gap between the cap and the live count,
 * each at a random point in a 3 by 0.5 box around the spawner. KillAllLittleToadies clears the
 * toadies and cancels spawns that are still pending.
 */
using UnityEngine;

public class LittleToadieSpawner : BaseLittleToadieSpawner
{
    const float k_LittleToadieMaxSpawnTime = 0.5F;

    const float k_SpawnerHalfWidth = 1.5F;
    const float k_SpawnerHalfHeight = 0.25F;

    protected int m_MaxLittleToadieCount;

    protected override void Awake ()
    {
        base.Awake();
    }

    public override void Init ()
    {
        base.Init();
	}

    public void SetValues ( int count, float speed )
    {
        m_LittleToadieSpeed = speed;

        m_MaxLittleToadieCount = count;
	}

    void StartLittleToadie ()
    {
        Vector3 position = transform.position + new Vector3( Random.Range( -k_SpawnerHalfWidth, k_SpawnerHalfWidth ), Random.Range( -k_SpawnerHalfHeight, k_SpawnerHalfHeight ), 0.0F );

        CreateLittleToadie ( position );
    }

    public bool CanStartLittleToadies ()
    {
        // True only while fewer toadies are alive than the cap allows.
        return ( m_MaxLittleToadieCount - m_LiveLittleToadieCount ) > 0 ? true : false;
    }

    public void StartLittleToadies ()
    {
        // A cap of 4 with 1 alive schedules 3 spawns, each starting within 0.5 seconds.
        int needCreateCount = m_MaxLittleToadieCount - m_LiveLittleToadieCount;

        for ( int i = 0 ; i < needCreateCount ; i++ )
        {
            Invoke ( "StartLittleToadie", Random.Range( 0.0F, k_LittleToadieMaxSpawnTime ) );
        }
    }

    public void KillAllLittleToadies ()
    {
        for ( int i = 0 ; i < littleToadieObject.Length ; i++ )
        {
            KillMovingObjects ( littleToadieObject[i].name );
        }

        // Also drops spawns still waiting on Invoke.
        CancelInvoke();
    }

    void OnDrawGizmosSelected ()
    {
        Gizmos.color = Color.blue;

        Gizmos.DrawWireCube ( transform.position, new Vector3 ( k_SpawnerHalfWidth * 2, k_SpawnerHalfHeight * 2, 1.0F ) );
    }
}
