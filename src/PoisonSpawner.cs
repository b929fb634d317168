/*
 * Pools and fires the boss's poison eggs. Init reads the stage attack bounds, shrinks them by the
 * bound reduction, remembers the target and shuffles the start points, which Awake reads from the
 * children of attackPositionGroup. StartPoisonEggs then schedules one DelayStartPoisonEgg per egg,
 * and each launches an egg and a fire effect from the next start point toward a random spot near
 * the target. Eggs call StartPoisonEggSpread and StartPoisonEggSmoke when they burst. SetValues
 * must run before Init for a new bound reduction to take effect.
 */
using UnityEngine;

public class PoisonSpawner : ObjectPoolController
{
    public GameObject poisonEggObject;
    public GameObject poisonEggSpreadObject;
    public GameObject poisonEggSmokeObject;
    public GameObject firePoisonEggObject;
    public Transform attackPositionGroup;
    public float poisonEggStartInterval = 0.25F;
    public float targetRadius = 3.0F;

    Bounds m_BoundsLimit;

    Transform m_TargetTransform;

    float m_BoundReduce = 0.3F;
    int m_PoisonEggCount;
    float m_PoisonEggFlyTime;
    float m_PoisonEggSpreadTime;

    Vector3[] poisonEggStartPositions;
    int m_StartPositionIndex;

    protected override void Awake ()
    {
        base.Awake();

        // Start points are copied once as world positions, so moving the children later has no
        // effect.
        poisonEggStartPositions = new Vector3[attackPositionGroup.childCount];

        for ( int i = 0 ; i < poisonEggStartPositions.Length ; i++ )
        {
            poisonEggStartPositions[i] = attackPositionGroup.GetChild(i).position;
        }        
    }

    public void Init ( Transform targetTransform )
    {
        base.Init();

        m_BoundsLimit = SceneSingleton<StageManager>.Instance.playerAttackBounds;
        // Expand with a negative amount shrinks the size on each axis by that amount, so a
        // reduction of 0.3 pulls each edge in by 0.15.
        m_BoundsLimit.Expand ( -m_BoundReduce );

        m_TargetTransform = targetTransform;


        m_StartPositionIndex = 0;

        for ( int i = 0 ; i < poisonEggStartPositions.Length ; i++ )
        {
            // Swaps each slot with a random one, so each round can begin at a different start
            // point.
            int randomCount = Random.Range ( 0, poisonEggStartPositions.Length );

            Vector3 temp = poisonEggStartPositions[i];
            poisonEggStartPositions[i] = poisonEggStartPositions[randomCount];
            poisonEggStartPositions[randomCount] = temp;
        }
    }

    public void SetValues ( int poisonCount, float poisonFlyTime, float poisonSpreadTime, float boundReduce )
    {
        m_PoisonEggCount = poisonCount;
        m_PoisonEggFlyTime = poisonFlyTime;
        m_PoisonEggSpreadTime = poisonSpreadTime;

        m_BoundReduce = boundReduce;
    }

    void StartPoisonEgg ( Vector3 position, Vector3 targetPosition )
    {
        GameObject poisonEgg = GetObject ( poisonEggObject.name );
        PoisonEgg poisonEggInfo = poisonEgg.GetComponent<PoisonEgg>();

        poisonEggInfo.Init ( position, targetPosition, m_PoisonEggFlyTime );
    }

    void StartFirePoisonEgg ( Vector3 position )
    {
        GameObject firePoisonEgg = GetObject ( firePoisonEggObject.name );
        firePoisonEgg.transform.position = position;
    }

    void DelayStartPoisonEgg ()
    {
        // A random point within targetRadius of the target, taken at launch time so that it
        // follows the target's movement.
        Vector3 targetPosition = m_TargetTransform.position + ( Vector3 )Random.insideUnitCircle * targetRadius;
        
        // A bounds of zero size means no limit; otherwise the point is clamped inside the bounds
        // and z is set to 0.
        if ( m_BoundsLimit.size.x > 0.0F || m_BoundsLimit.size.y > 0.0F )
        {
            targetPosition = new Vector3 ( Mathf.Clamp ( targetPosition.x, m_BoundsLimit.min.x, m_BoundsLimit.max.x ), Mathf.Clamp ( targetPosition.y, m_BoundsLimit.min.y, m_BoundsLimit.max.y ), 0.0F );
        }

        StartPoisonEgg ( poisonEggStartPositions[m_StartPositionIndex], targetPosition );
        StartFirePoisonEgg ( poisonEggStartPositions[m_StartPositionIndex] );

        m_StartPositionIndex++;

        // Wraps around: with 3 start points, 8 eggs use indices 0, 1, 2, 0, 1, 2, 0, 1.
        if ( m_StartPositionIndex >= poisonEggStartPositions.Length )
        {
            m_StartPositionIndex = 0;
        }
    }

    public void StartPoisonEggs ()
    {
        for ( int i = 0 ; i < m_PoisonEggCount ; i++ )
        {
            // Egg i fires after i times the interval, so 8 eggs at 0.25 take 1.75 seconds to all
            // leave.
            Invoke ( "DelayStartPoisonEgg", i * poisonEggStartInterval );
        }
    }

    public void StartPoisonEggSpread ( Vector3 position )
    {
        GameObject poisonEggSpread = GetObject ( poisonEggSpreadObject.name );
        DisappearProjectile projectileInfo = poisonEggSpread.GetComponent<DisappearProjectile>();

        // The spread's lifetime is the spread time given to SetValues.
        projectileInfo.Init ( position, 0.0F, 0.0F, 0.0F, true, m_PoisonEggSpreadTime, false, false );
    }

    public void StartPoisonEggSmoke ( Vector3 position )
    {
        GameObject poisonEggSmoke = GetObject ( poisonEggSmokeObject.name );
        poisonEggSmoke.transform.position = position;
    }

    void OnDrawGizmosSelected ()
    {
        if ( m_BoundsLimit.size.x > 0.0F || m_BoundsLimit.size.y > 0.0F )
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireCube ( m_BoundsLimit.center, m_BoundsLimit.size );
        }
    }
}
