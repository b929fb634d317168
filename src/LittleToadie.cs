/*
 * Runs one small hopping enemy taken from a pool. Init resets its stats and randomised timing,
 * registers it with the shared spawner and starts it in Provoke. After that it loops through Idle,
 * a randomised wait, a target pick and a Move. ChangeTarget steers the FollowMove component toward
 * the nearest bomb within noticeDistance or, when there is no bomb at all, toward a random point
 * near the player; reaching a priority target leads to Attack, where OnEatTargetObject deactivates
 * that target. Touching the player deals a heavy hit and kills the toadie unless it is invincible,
 * and its death lowers the spawner's live count.
 */
using UnityEngine;

[RequireComponent ( typeof ( FollowMove ) )]
public class LittleToadie : EnemyObject
{
    /// <summary>
    /// Arrival radius given to FollowMove, scaled by localScale.x in Init, so a scale of 2 gives
    /// 0.4.
    /// </summary>
    const float k_ArrivedThreshold = 0.2F;

    public float moveDelay = 1.0F;
    public float moveDelayRange = 0.6F;
    public float noticeDistance = 3.0F;
    public float targetMaxRoundDistance = 2.5F;
    public float speedRange = 0.8F;
    public AudioClip jumpClip = null;
    public AudioClip eatClip = null;

    FollowMove m_FollowMove;
    float m_MoveDelay;
    bool m_IsArrived;
    bool m_IsPriorityTarget;
    /// <summary>
    /// Static, so every toadie shares the spawner found by the first one initialised, which Init
    /// takes from that toadie's parents.
    /// </summary>
    static BaseLittleToadieSpawner m_LittleToadieSpawner;

    protected override void Awake ()
    {
        base.Awake();

        m_FollowMove = GetComponent<FollowMove>();
    }

    public override void Init ()
    {
        // Reinitialises in place, using the current position and the inherited speed value.
        Init( transform.position, speed );
	}

    public void Init ( Vector3 position, float speed )
    {
        if ( m_PlayerObject == null )
        {
            m_PlayerObject = SceneSingleton<StageManager>.Instance.playerObject;
        }

        m_ItemDropHeight = k_DieDropItemInterval;

        m_Hp = hp;

        m_LastHitInfo = new HitInfo ( 0 );
        m_LastPrimaryHitInfo = new HitInfo ( 0 );
        m_LastSecondaryHitInfo = new HitInfo ( 0 );

        m_HitCount = 0;

        // Clearing invokes and coroutines matters because pooled objects are reused, and a pending
        // MoveDelay from an earlier life would otherwise change this one's state.
        CancelInvoke ();

        StopAllCoroutines ();

        transform.position = position;
        
        // Centred on moveDelay with a total width of moveDelayRange: 1.0 and 0.6 give a wait
        // between 0.7 and 1.3 seconds.
        m_MoveDelay = moveDelay + Random.Range ( -moveDelayRange * 0.5F, moveDelayRange * 0.5F );

        m_SpriteRenderer.sortingLayerName = "Object";

        // The same spread is used for speed, floored at zero: a speed of 1.4 with a range of 0.8
        // lands between 1.0 and 1.8.
        m_Speed = Mathf.Max ( 0.0F, speed + Random.Range ( -speedRange * 0.5F, speedRange * 0.5F ) );

        m_FollowMove.Init ( m_Speed, OnTargetArrivedEvent, k_ArrivedThreshold * transform.localScale.x );

        // Following stays off until OnStartJump, so the toadie only advances during a jump.
        m_FollowMove.isFollow = false;

        invincible = false;

        if ( m_LittleToadieSpawner == null )
        {
            m_LittleToadieSpawner = GetComponentInParent<BaseLittleToadieSpawner>();
        }

        // Paired with DecreaseLittleToadieCount in StartDie; the spawner compares this count with
        // its cap to decide how many more to create.
        m_LittleToadieSpawner.IncreaseLittleToadieCount ();

        SetState ( State.Provoke, true );
    }

    /// <summary>
    /// Calls the base StartIdle rather than this class's override, so no MoveDelay starts, and then
    /// stops any running coroutine, leaving the toadie idle until something sets another state.
    /// </summary>
    public void SetStateIdleAndStop ()
    {
        m_State = State.Idle;

        m_FollowMove.isFollow = false;

        base.StartIdle ();

        StopAllCoroutines ();
    }

    /// <summary>
    /// Empty override, so none of the base hit-colour handling runs for this enemy.
    /// </summary>
    protected override void SetHitColor ( bool isContinuous, bool isPoison )
    {
    }

    public override void OnFinishProvoke ()
    {
        if ( IsDead() )
        {
            return;
        }

        base.OnFinishProvoke ();

        SetState ( State.Idle, false );
    }

    protected override void StartIdle ()
    {
        base.StartIdle ();

        StartCoroutine ( MoveDelay() );
    }

    System.Collections.IEnumerator MoveDelay ()
    {
        // The wait is fixed once per life in Init, so each toadie keeps its own rhythm.
        yield return new WaitForSeconds ( m_MoveDelay );

        // The target is chosen after the wait, so it reflects where the bombs and the player are
        // at that moment.
        bool existTarget = ChangeTarget ();

        if ( IsDead() == false )
        {
            if ( existTarget )
            {
                SetState ( State.Move, false );
            }

            else
            {
                // With no target in reach, StartIdle schedules another MoveDelay, so the toadie
                // keeps retrying at the same interval.
                StartIdle ();
            }
        }
    }

    protected override void StartMove ()
    {
        base.StartMove ();

        // Cleared at the start of each move so that an arrival from an earlier move cannot trigger
        // an attack.
        m_IsArrived = false;
    }

    protected override void StartDie ()
    {
        base.StartDie ();

        StopAllCoroutines ();

        m_FollowMove.isFollow = false;

        // Moves the sprite to the AboveExplosion layer while dying, so it is sorted against the
        // hit explosion started next.
        m_SpriteRenderer.sortingLayerName = "AboveExplosion";

        SceneSingleton<ExplosionManager>.Instance.StartHitExplosion ( transform.position );
        m_LittleToadieSpawner.StartParticles ( transform.position, m_HitDirection, m_HitSpeed );

        // Hands the last hit to the spawner together with the count decrease.
        m_LittleToadieSpawner.DecreaseLittleToadieCount ( m_LastHitInfo );
    }

    /// <summary>
    /// Empty override, so the base damaged-mode check does not run for this enemy.
    /// </summary>
    protected override void CheckAndSetDamagedMode ()
    {
    }

    public override void OnFinishDie ()
    {
        base.OnFinishDie ();

        OnDeactive ();
    }

    public override void OnFinishMove ()
    {
        if ( IsDead() )
        {
            return;
        }

        base.OnFinishMove ();

        // An attack needs three things: arrival was reported during this move, the target reached
        // was a priority one, and a target transform is still set, which ChangeTarget only does
        // for a bomb. Otherwise the toadie returns to Idle and waits again.
        if ( m_IsArrived && m_IsPriorityTarget && m_FollowMove.targetTransform != null )
        {
            m_IsArrived = false;

            SetState ( State.Attack, false );
        }

        else
        {
            SetState ( State.Idle, false );
        }
    }

    public override void OnFinishAttack ()
    {
        if ( IsDead() )
        {
            return;
        }

        base.OnFinishAttack ();

        SetState ( State.Idle, false );
    }

    bool ChangeTarget ()
    {
        // With a noticeDistance of 3, a closest bomb at distance 2 (squared 4, at most 9) becomes
        // the target. A bomb at distance 4 (squared 16) makes the method return false and leaves
        // the previous target fields untouched.
        GameObject targetObject = SceneSingleton<WeaponManager>.Instance.GetClosestBomb ( transform.position );

        if ( targetObject != null )
        {
            float sqrDistance = ( targetObject.transform.position - transform.position ).sqrMagnitude;

            if ( sqrDistance <= noticeDistance * noticeDistance )
            {
                m_FollowMove.targetTransform = targetObject.transform;

                return true;
            }
        }

        else
        {
            // With no bomb anywhere, the toadie heads for a random point within
            // targetMaxRoundDistance of the player, and this path always reports success.
            m_FollowMove.targetTransform = null;

            m_FollowMove.secondFixedTargetPosition = m_PlayerObject.transform.position + ( Vector3 )Random.insideUnitCircle * targetMaxRoundDistance;

            return true;
        }

        return false;
    }

    void OnCollisionEnter2D ( Collision2D coll )
    {
        // Dead toadies ignore contacts, and so do all toadies while the stage is not playing.
        if ( m_State == State.Die || SceneSingleton<StageManager>.Instance.isPlaying == false )
        {
            return;
        }

        if ( coll.gameObject.CompareTag ( "Player" ) )
        {
            BaseObject baseObject = coll.transform.GetComponentInParent<BaseObject>();
            Vector3 hitDirection = ( coll.transform.position - transform.position ).normalized;

            // A hit of strength 1000 from the toadie's position, pushing away from it at the
            // toadie's current speed.
            baseObject.OnHit ( new HitInfo( 1000, transform.position, hitDirection, m_Speed ) );

            if ( invincible == false )
            {
                SetState ( State.Die, false );
            }
        }
    }

    void OnTargetArrivedEvent ( bool isPriorityTarget )
    {
        // Called by FollowMove on arrival; OnFinishMove reads both flags.
        m_IsArrived = true;
        m_IsPriorityTarget = isPriorityTarget;
    }

    public void OnStartJump ()
    {
        m_FollowMove.isFollow = true;

        SoundManager.Instance.PlayEffect( jumpClip );
    }

    public void OnFinishJump ()
    {
        m_FollowMove.isFollow = false;
    }

    /// <summary>
    /// Deactivates the target's BaseObject, so eating a bomb takes it out of play.
    /// </summary>
    public void OnEatTargetObject ()
    {
        if ( m_FollowMove.targetTransform != null )
        {
            BaseObject baseObject = m_FollowMove.targetTransform.GetComponent<BaseObject>();
            baseObject.OnDeactive();

            SoundManager.Instance.PlayEffect( eatClip );
        }
    }

    protected override void Update ()
    {
        base.Update ();

        // Objects lower on screen are drawn in front: y = 1.5 gives order -150, and y = -2 gives
        // 200.
        m_SpriteRenderer.sortingOrder = ( int )( transform.position.y * -100.0F );
    }

    void OnDrawGizmosSelected ()
    {
        Gizmos.color = Color.yellow;
        // Yellow shows the bomb notice radius, red the arrival radius and blue the area around the
        // player used for random targets.
        Gizmos.DrawWireSphere ( transform.position, noticeDistance );

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere ( transform.position, k_ArrivedThreshold * transform.localScale.x );

        if ( m_PlayerObject != null )
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere ( m_PlayerObject.transform.position, targetMaxRoundDistance );
        }
    }
}
