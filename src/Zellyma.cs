/*
 * A boss that chases the player, dropping icefalls while it moves and casting a snow storm when a
 * countdown runs out during Move. In fly mode only harpoon damage gets through, and a harpoon hit
 * during low flight knocks it into the circle projectile attack. Animation events drive the cycle
 * Provoke, BeforeAttack, Move, then Attack3 or BeforeAttack2 and Attack2, and back to
 * BeforeAttack. Init picks a frozen opening on the first attempt and an immediate provoke on
 * retries.
 */
using UnityEngine;

public class Zellyma : EnemyObject
{
    public ObjectPool objectPool;

    public Collider2D harpoonCollider;
    public Collider2D[] landColliderArray;
    public ZellymaSoundPlayer soundPlayer;

    public Transform icefallStartPosition;
    public GameObject icefallObject;

    public CircleProjectiles circleProjectiles;
    public Transform circleProjectileStartPosition;

    public DirectionXLinearSpawner linearSpawner;
    public Transform snowStormStartPosition;

    /// <summary>
    /// The provoke length on the first attempt; retries use provokeDurationTimeRetry, and Init
    /// picks between them.
    /// </summary>
    public float provokeDurationTimeFirst = 7f;
    public float provokeDurationTimeRetry = 3f;
    public float damagedSpeedRate = 1.5f;

    [Header("Attack1 Ice Fall")]
    public int icefallFireRatePerMove = 2;

    [Header("Attack2 Circle Projectile")]
    public int circleProjectileLineCount = 2;
    public int circleProjectileLineCount_Damaged = 3;
    public int circleProjectileCount = 8;
    public float circleProjectileSpeed = 3f;
    public float circleProjectileSpeed_Damaged = 4f;
    public float circleProjectileInterval = 0.3f;

    [Header("Attack3 Snow Storm")]
    public float snowStormAttackInterval = 10f;
    public float snowStormAttackInterval_Damaged = 7f;
    public float snowStormAttackMinBuffer = 2f;
    public int snowStormDirectionCount = 6;
    public int snowStormSpawnCount = 4;
    public int snowStormSpawnCount_Damaged = 6;
    public float snowStormBetweenDistance = 1.35f;
    public float snowStormBetweenTime = 0.3f;
    public float snowStormBetweenTime_Damaged = 0.2f;

    FollowMove m_FollowMove;
    /// <summary>
    /// Set after the first provoke finishes; from then on, StartIdle plays the second idle
    /// animation.
    /// </summary>
    bool m_DidProvoke;
    bool m_IsFlyMode;
    /// <summary>
    /// Raised by an animation event during high flight, where it blocks the harpoon knock-down.
    /// PostSetState clears it on every state change.
    /// </summary>
    bool m_IsHighFlyMode;
    /// <summary>
    /// True only while OnHitByHarpoon runs. It lets that hit pass IsHit in fly mode and selects the
    /// continuous blink.
    /// </summary>
    bool m_IsHarpoonDamage;
    int m_CircleprojectileLineCount;
    int m_MoveCountForIcefall;
    float m_SnowStormAttackInterval;
    /// <summary>
    /// Seconds of Move left before the snow storm starts.
    /// </summary>
    float m_RemainStormAttackTime;

    public bool isFlyMode
    {
        get
        {
            return m_IsFlyMode;
        }
    }

    public override void Init()
    {
        m_DidProvoke = false;

        base.Init();
        
        m_ItemDropHeight = 1.5f;
        m_ItemDropSpeed = 7f;

        objectPool.Reset();

        // On the first attempt, the animator is evaluated once and frozen at speed 0 until
        // BeforeWakeUp restores it. Retries cancel any reserved state and provoke at once.
        if (SceneSingleton<StageManager>.Instance.retryCount == 0)
        {
            m_Animator.Update(0);
            m_Animator.speed = 0;
            provokeDurationTime = provokeDurationTimeFirst;
        }
        else
        {
            m_Animator.speed = 1;
            CancelReservedState();
            SetState(State.Provoke);
            provokeDurationTime = provokeDurationTimeRetry;
        }

        // FollowMove chases the player object.
        m_FollowMove.targetTransform = m_PlayerObject.transform;
        StopAllProjectiles();
        m_IsHarpoonDamage = false;
        InitAttack();
    }

    protected override void InitAttack()
    {
        base.InitAttack();

        m_MoveCountForIcefall = 0;

        if (m_DamageState == DamageState.Normal)
        {
            m_Speed = speed;
            m_SnowStormAttackInterval = snowStormAttackInterval;
            linearSpawner.Init(snowStormStartPosition, snowStormDirectionCount, snowStormSpawnCount, snowStormBetweenDistance, snowStormBetweenTime);
            m_CircleprojectileLineCount = circleProjectileLineCount;
            circleProjectiles.Init(circleProjectileStartPosition, circleProjectileSpeed, circleProjectileCount, 0, circleProjectileInterval, 0);
        }
        else
        {
            // For example, a speed of 2 with a rate of 1.5 gives 3 in the damaged phase.
            m_Speed = speed * damagedSpeedRate;
            m_SnowStormAttackInterval = snowStormAttackInterval_Damaged;
            linearSpawner.Init(snowStormStartPosition, snowStormDirectionCount, snowStormSpawnCount_Damaged, snowStormBetweenDistance, snowStormBetweenTime_Damaged);
            m_CircleprojectileLineCount = circleProjectileLineCount_Damaged;
            circleProjectiles.Init(circleProjectileStartPosition, circleProjectileSpeed_Damaged, circleProjectileCount, 0, circleProjectileInterval, 0);
        }

        // The storm countdown restarts whenever the attack settings are re-initialised.
        m_RemainStormAttackTime = m_SnowStormAttackInterval;

        m_FollowMove.Init(m_Speed, OnTargetArrivedEvent);
    }

    /// <summary>
    /// Called by FollowMove on arrival. During Move it simply resumes following, so the chase never
    /// ends on its own.
    /// </summary>
    void OnTargetArrivedEvent(bool isPriorityTarget)
    {
        if (IsDead() || m_State != State.Move)
            return;

        m_FollowMove.isFollow = true;
    }

    protected override void PostSetState()
    {
        base.PostSetState();

        // Every state change drops high flight, so it stays set only while the animation that
        // raised it is playing.
        m_IsHighFlyMode = false;
    }

    protected override void Update()
    {
        base.Update();

        if (m_State == State.Move)
        {
            // The countdown runs only during Move; for example, 10 seconds normally or 7 when
            // damaged before Attack3 starts.
            m_RemainStormAttackTime -= Time.deltaTime;

            if (m_RemainStormAttackTime < 0)
                SetState(State.Attack3);

            return;
        }
    }

    public void OnPlayStageTitleSound()
    {
        SoundManager.Instance.PlaySteadyEffect(SceneSingleton<StageManager>.Instance.stageTitleClip);
    }
    
    public void OnFinishBeforeProvoke()
    {
        SceneSingleton<StageManager>.Instance.ShowGameStartNotice();
        SetState(State.Provoke);
    }

    /// <summary>
    /// On retries the start notice appears automatically; on the first attempt,
    /// OnFinishBeforeProvoke shows it instead.
    /// </summary>
    public override bool autoShowStartNotice
    {
        get
        {
            if (SceneSingleton<StageManager>.Instance.retryCount == 0)
                return false;
            else
                return true;
        }
    }

    public override void BeforeWakeUp()
    {
        // Unfreezes the animator that Init stopped on the first attempt.
        m_Animator.speed = 1;
    }

    public override void WakeUp()
    {
        base.WakeUp();

        // The first attempt reaches Provoke through OnFinishBeforeProvoke; retries enter it here.
        if (SceneSingleton<StageManager>.Instance.retryCount != 0)
            SetState(State.Provoke);
    }

    protected override void StartDie()
    {
        base.StartDie();
        StopAllProjectiles();
        StartCoroutine(ChangeToSolid());
    }

    void StopAllProjectiles()
    {
        circleProjectiles.StopFire();
        linearSpawner.StopFire();
    }

    public override void StartProvoke()
    {
        invincible = true;
        StopAllProjectiles();

        // The damaged phase plays its own provoke trigger and sound and swaps in the damaged image
        // instead of the base provoke.
        if (m_DamageState == DamageState.Normal)
        {
            base.StartProvoke();
        }
        else
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Provoke_Damaged);
            SoundManager.Instance.PlayEffect(damagedClip);

            ChangeDamagedImage();
        }
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();

        m_DidProvoke = true;

        invincible = false;
        // Provoke always leads into BeforeAttack, whose end starts Move.
        SetState(State.BeforeAttack);
    }

    protected override void StartIdle()
    {
        if (!m_DidProvoke)
            base.StartIdle();
        else
            m_Animator.SetTrigger(MetaData.k_Hash_Idle2);
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();

        // The boss keeps idling while the stage isn't playing or the player is dead.
        if (SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead())
            SetState(State.Move);
        else
            SetState(State.Idle);
    }

    /// <summary>
    /// Animation event where 1 means flying and 0 means landed. Flying enables only the harpoon
    /// collider and moves body renderers from Object to AboveExplosion; landing reverses both. A
    /// call that repeats the current mode returns early.
    /// </summary>
    public void OnChangeSortingOrder(int isFly)
    {
        if (m_IsFlyMode == (isFly == 1))
            return;

        m_IsFlyMode = (isFly == 1);

        harpoonCollider.enabled = m_IsFlyMode;

        for (int i = 0; i < landColliderArray.Length; i++)
        {
            landColliderArray[i].enabled = !m_IsFlyMode;
        }

        if (isFly == 0)
        {
            for (int i = 0; i < m_BodySpriteRendererArray.Length; i++)
            {
                // Only renderers on the layer being swapped are changed; the others keep their
                // layers.
                if (m_BodySpriteRendererArray[i].sortingLayerName == "AboveExplosion")
                    m_BodySpriteRendererArray[i].sortingLayerName = "Object";
            }
        }
        else
        {
            for (int i = 0; i < m_BodySpriteRendererArray.Length; i++)
            {
                if (m_BodySpriteRendererArray[i].sortingLayerName == "Object")
                    m_BodySpriteRendererArray[i].sortingLayerName = "AboveExplosion";
            }
        }
    }

    public override bool IsHit(HitInfo info)
    {
        // While flying, ordinary hits are rejected; only a hit delivered inside OnHitByHarpoon
        // gets through.
        if (m_IsFlyMode && !m_IsHarpoonDamage)
            return false;

        return base.IsHit(info);
    }

    protected override void SetHitColor(bool isContinuous, bool isPoison)
    {
        // Harpoon hits use the continuous blink even though each is a single hit.
        if (isContinuous || m_IsHarpoonDamage)
            StartCoroutine(BlinkContinousHitColor());
        else if (isPoison)
            StartCoroutine(PoisonHitColor());
        else
            StartCoroutine(BlinkHitColor());
    }

    public void OnHitByHarpoon(HitInfo info)
    {
        // The flags are set only around this call so IsHit and SetHitColor recognise a harpoon
        // hit, and the usual hit explosion is suppressed for it.
        m_IsHarpoonDamage = true;
        m_ShowHitExplosion = false;
        OnHit(info);
        m_IsHarpoonDamage = false;
        m_ShowHitExplosion = true;
    }

    protected override void StartMove()
    {
        base.StartMove();

        m_FollowMove.isFollow = true;
    }

    protected override void StartBeforeAttack()
    {
        base.StartBeforeAttack();

        // Guarantees at least snowStormAttackMinBuffer seconds of Move before the storm; for
        // example, 0.5 seconds left becomes 2.
        m_RemainStormAttackTime = Mathf.Max(m_RemainStormAttackTime, snowStormAttackMinBuffer);
    }

    public override void OnFinishBeforeAttack()
    {
        base.OnFinishBeforeAttack();
        SetState(State.Move);
    }

    public void OnFireIcefall()
    {
        if (m_State == State.Move)
        {
            // Pre-increment: with a rate of 2, every second call during Move takes an icefall from
            // the pool.
            if (++m_MoveCountForIcefall >= icefallFireRatePerMove)
            {
                objectPool.GetObjectForType(icefallObject.name, icefallStartPosition.position);
                m_MoveCountForIcefall = 0;
            }
        }
    }

    public void HitToHarpoon()
    {
        // The knock-down applies only when the boss is vulnerable, alive and flying low.
        // ZellymaHarpoonController calls this just before applying the harpoon damage.
        if (invincible || IsDead() || !m_IsFlyMode || m_IsHighFlyMode)
            return;

        SceneSingleton<CameraManager>.Instance.Shake(0.3f);
        // Stops chasing; StartMove turns following back on later.
        m_FollowMove.isFollow = false;
        SetState(State.BeforeAttack2);
    }

    public override void OnFinishBeforeAttack2()
    {
        base.OnFinishBeforeAttack2();

        SetState(State.Attack2);
    }

    protected override void StartAttack2()
    {
        base.StartAttack2();
        m_FollowMove.isFollow = false;
    }

    public void OnFireCircleProjectile()
    {
        circleProjectiles.Attack_MiddleInterval(m_CircleprojectileLineCount);
    }

    public override void OnFinishAttack2()
    {
        base.OnFinishAttack2();

        SetState(State.BeforeAttack);
    }

    protected override void StartAttack3()
    {
        base.StartAttack3();
        m_FollowMove.isFollow = false;
    }

    public void OnIsHighFly(int isHighFly)
    {
        m_IsHighFlyMode = (isHighFly == 1);
    }

    public void OnFireSnowStorm()
    {
        SceneSingleton<CameraManager>.Instance.Shake(0.5f, 0.4f, 0.017f, true);
        linearSpawner.StartFire();
    }

    public override void OnFinishAttack3()
    {
        base.OnFinishAttack3();

        // The full interval restarts only after a storm finishes.
        m_RemainStormAttackTime = m_SnowStormAttackInterval;

        SetState(State.BeforeAttack);
    }

    protected override void Awake()
    {
        base.Awake();

        // Fetched in Awake because Init and InitAttack both use it.
        m_FollowMove = GetComponent<FollowMove>();
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Touching the living boss pulls the player back relative to the boss position.
        if (coll.gameObject.CompareTag("Player") && !IsDead())
            m_Player.StartPullBack(transform.position);
    }
}
