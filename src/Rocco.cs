/*
 * A two-phase boss. In the normal phase an attack sequence from the inspector is stepped through
 * in order; when hp drops to 1 or 0, the die path switches the boss into a damaged phase through a
 * provoke animation. That phase refills hp and swaps the animator, collider and attack sequence,
 * and uses stronger values. CheckNextPattern picks each next state. Animation events reach the On*
 * methods, and each OnFinish* callback calls CheckNextPattern again. Attack3 climbs via
 * FollowMove, rushes in a clamped direction inside Update until it hits a boundary, then moves
 * back to attack3BackPosition. A death in the damaged phase waits, turns Solid and starts the
 * stage-clear flow.
 */
using System.Collections;
using UnityEngine;

public class Rocco : EnemyObject
{
    /// <summary>
    /// Entries of the inspector attack sequences. CheckNextPattern maps Attack1 to Attack2 and
    /// Attack4 onto states, uses Attack3 to start the climb, and makes Idle and the two Move
    /// entries wait or chase.
    /// </summary>
    public enum AttackPattern
    {
        Attack1,
        Attack2,
        Attack3,
        Attack4,
        Idle,
        Move7Sec,
        Move3Sec
    }

    public int normalMaxHp;
    public int damagedMaxHp;
    [Header("-- Rocco --")]
    public AttackPattern[] attackPattern = new AttackPattern[0];
    public AttackPattern[] attackPattern_Damaged = new AttackPattern[0];
    public Animator normalAnimator;
    public Animator damagedAnimator;
    public Collider2D normalHitCollider;
    public Collider2D damagedHitCollider;
    public AnimationLoopUtil normalAnimaionLoopUtil;
    public AnimationLoopUtil damagedAnimaionLoopUtil;
    /// <summary>
    /// Multiplies speed in the damaged phase, for example speed 2 gives 3.
    /// </summary>
    public float damagedSpeedRate = 1.5f;
    public RoccoSoundPlayer normalSoundPlayer;
    public RoccoSoundPlayer damagedSoundPlayer;
    public ObjectPool objectPool;
    public GameObject poisonSmokeObject;

    [Header("Attack1 Poison Gas")]
    public StickBombController stickBombController;
    public int bombCount = 4;
    public int bombCount_Damaged = 5;
    public float bombDistanceRange = 5.5f;
    public Transform attack1LeftPosition;
    public Transform attack1RightPosition;

    public LinearProjectiles linearProjectiles;
    [Header("Attack2 Projectile Big Ball")]
    public float projectileSpeed = 4f;
    public float projectileSpeed_Damaged = 4f;
    public float projectileMoveDistance = 2f;
    public float projectileMoveDistance_Damaged = 2f;
    public Transform attack2Position;
    public float projectileStartAngle = -45f;
    public float projectileStartAngle_Damaged = -45f;
    /// <summary>
    /// Added before each shot, so the first shot already has it: a start of -45 with five shots
    /// gives -65, -85, -105, -125 and -145.
    /// </summary>
    public float projectileAngleGap = -20f;
    public int projectileCount = 5;
    public int projectileCount_Damaged = 6;
    public float projectileRadius = 2f;
    public float projectileRadius_Damaged = 2f;

    public CircleProjectiles circleProjectiles;
    [Header("Attack2 Projectile Small")]
    public int smallProjectileCount = 8;
    public int smallProjectileCount_Damaged = 10;
    public float smallProjectileSpeed = 2f;

    public Transform attack3BackPosition;
    [Header("Attack3 Rush")]
    public Vector3 attack3BackMoveDistance = new Vector3(0f, 5f);
    public float attack3BackMoveSpeed = 5f;
    public float attack3BackAnimaitionSpeed = 3f;
    public float attack3RushSpeed = 20f;
    public float attack3AngleLimit = 60f;
    public ProjectileController projectileController;
    public GameObject attack3SplashObject;
    /// <summary>
    /// The damaged rush spawns at most one splash per frame, so OnValidate logs an error for gaps
    /// below 0.033.
    /// </summary>
    public float attack3SplashTimeGap = 0.04f;
    public float attack3SplashDistance = 1.5f;

    public RandomInsideCircleProjectiles randomInsideCircleProjectiles;
    [Header("Attack4 Land Splash")]
    public int attack4ProjectileCount = 15;
    public float attack4ProjectileRadius = 2.5f;

    /// <summary>
    /// The active sequence, either attackPattern or attackPattern_Damaged, chosen by
    /// SetByDamagedState.
    /// </summary>
    AttackPattern[] m_AttackPattern;
    FollowMove m_FollowMove;
    Vector3 m_Attack3RushDirection;
    /// <summary>
    /// Position in m_AttackPattern; InitAttack resets it to 0 and CheckNextPattern wraps it and
    /// advances it after each pick.
    /// </summary>
    uint m_AttackIndex;
    /// <summary>
    /// True from the Attack3 pick until StartAttack3, while the boss climbs before the rush.
    /// </summary>
    bool m_IsMoveForAttack3;
    /// <summary>
    /// True while returning to attack3BackPosition after the rush, until CheckNextPattern clears
    /// it.
    /// </summary>
    bool m_IsMoveForAttack3Back;
    bool m_DidProvoke;
    /// <summary>
    /// True from OnAttack3Rush until StopAttack3Rush; while set, Update moves the boss along
    /// m_Attack3RushDirection.
    /// </summary>
    bool m_IsInAttack3Rush;
    float m_ProjectileStartAngle;
    /// <summary>
    /// Seconds left in a Move7Sec or Move3Sec chase, counted down in Update.
    /// </summary>
    float m_RemainMoveTime;
    float m_ProjectileRadius;
    /// <summary>
    /// Rush time gathered in the damaged phase; every full attack3SplashTimeGap is spent on one
    /// splash.
    /// </summary>
    float m_ElapsedRushTime;
    int m_ProjectileCount;

    protected override void OnValidate()
    {
        base.OnValidate();
        foreach (AttackPattern pattern in attackPattern)
        {
            if (pattern == AttackPattern.Attack4)
            {
                Debug.LogError("Attack4 exist In normal Attack Parttern :: Error");
            }
        }
        if (attack3SplashTimeGap < 0.033f)
        {
            Debug.LogError("Muse Be attack3SplashTimeGap is beggier 0.033");
        }
    }

    public override void Init()
    {
        // Until the first StartProvoke sets this again, StartIdle uses the plain Idle trigger.
        m_DidProvoke = false;
        base.Init();
        // The bar stays hidden until WakeUp sets its alpha to 1.
        SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(0f);
        SetByDamagedState();
        m_ItemDropHeight = 1.5f;
        m_ItemDropSpeed = 6f;
        m_NormalItemDropMaxHp = normalMaxHp;
        m_DamagedItemDropMaxHp = damagedMaxHp;
        objectPool.Reset();
        // Each stick bomb that starts dying spawns a poison smoke from objectPool at its position.
        stickBombController.SetBombStartDieCallback(OnPoisionBombStartDie);
        InitAttack();
    }

    protected override void InitAttack()
    {
        base.InitAttack();
        m_IsMoveForAttack3 = false;
        m_IsMoveForAttack3Back = false;
        m_IsInAttack3Rush = false;
        m_AttackIndex = 0u;
        // InitAttack also runs after the damaged provoke ends, so damaged values then replace the
        // normal ones and the sequence restarts at index 0.
        if (m_DamageState == DamageState.Normal)
        {
            m_Speed = speed;
            stickBombController.SetValues(bombCount, bombDistanceRange);
            linearProjectiles.Init(attack2Position, projectileSpeed, projectileMoveDistance, false);
            circleProjectiles.Init(null, smallProjectileSpeed, smallProjectileCount);
            m_ProjectileStartAngle = projectileStartAngle;
            m_ProjectileCount = projectileCount;
            m_ProjectileRadius = projectileRadius;
        }
        else
        {
            m_Speed = speed * damagedSpeedRate;
            stickBombController.SetValues(bombCount_Damaged, bombDistanceRange);
            linearProjectiles.Init(attack2Position, projectileSpeed_Damaged, projectileMoveDistance_Damaged, false);
            circleProjectiles.Init(null, smallProjectileSpeed, smallProjectileCount_Damaged);
            m_ProjectileStartAngle = projectileStartAngle_Damaged;
            m_ProjectileCount = projectileCount_Damaged;
            m_ProjectileRadius = projectileRadius_Damaged;
        }
        randomInsideCircleProjectiles.Init(m_PlayerObject.transform, attack4ProjectileCount, attack4ProjectileRadius, 0.2f);
        // Arrival reported by FollowMove goes to OnTargetArrivedEvent.
        m_FollowMove.Init(m_Speed, OnTargetArrivedEvent);
    }

    protected override void CheckAndSetDamagedMode()
    {
        // In the normal phase, an hp of 1 or 0 forces the Die state; StartDie turns that into the
        // switch to the damaged phase, with the boss invincible during the switch.
        if (m_DamageState == DamageState.Normal && m_Hp >= 0 && m_Hp <= 1)
        {
            if (m_DamagedPointExplosion != null)
            {
                m_DamagedPointExplosion.StartExplosion();
            }
            invincible = true;
            SetState(MovingObject.State.Die);
        }
    }

    void SetByDamagedState()
    {
        if (m_DamageState == DamageState.Normal)
        {
            hp = normalMaxHp;
            normalHitCollider.enabled = true;
            damagedHitCollider.enabled = false;
            m_Hp = hp;
            SceneSingleton<StageManager>.Instance.SetHpBar(base.gameObject, m_Hp);
            m_Animator = normalAnimator;
            m_Speed = speed;
            m_AttackPattern = attackPattern;
            // The animator not in use is sent back to Idle so it shows an idle pose the next time
            // it is activated.
            if (damagedAnimator.isInitialized)
            {
                damagedAnimator.SetTrigger(MetaData.k_Hash_Idle);
            }
        }
        else
        {
            hp = damagedMaxHp;
            m_Hp = hp;
            normalHitCollider.enabled = false;
            damagedHitCollider.enabled = true;
            // In the damaged phase the enemy name stays shown and the bar is refilled to full.
            SceneSingleton<StageManager>.Instance.SetHpBar(base.gameObject, m_Hp, false);
            SceneSingleton<StageManager>.Instance.hpBar.SetFillMax();
            m_Animator = damagedAnimator;
            m_Speed = speed * damagedSpeedRate;
            m_AttackPattern = attackPattern_Damaged;
            if (normalAnimator.isInitialized)
            {
                normalAnimator.SetTrigger(MetaData.k_Hash_Idle);
            }
        }
        // Depending on m_DamageState, the current animator is the one SetAnimationDeActive keeps
        // active.
        SetIdleAnimationAndDeActive();
        m_Animator.speed = 1f;
    }

    protected override void SetAnimationDeActive()
    {
        if (m_DamageState == DamageState.Normal)
        {
            // The outgoing animator is evaluated once at zero time before its object is
            // deactivated; only the animator for the current phase stays active.
            damagedAnimator.Update(0f);
            normalAnimator.gameObject.SetActive(true);
            damagedAnimator.gameObject.SetActive(false);
        }
        else
        {
            normalAnimator.Update(0f);
            damagedAnimator.gameObject.SetActive(true);
            normalAnimator.gameObject.SetActive(false);
        }
    }

    protected override bool CanChangeHitState()
    {
        if (m_State == MovingObject.State.Idle || m_State == MovingObject.State.Move)
        {
            // In Idle or Move roughly half of hits change state, decided by Random.value; other
            // states never do.
            if (Random.value > 0.5f)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    protected override void StartHit()
    {
        base.StartHit();
        // Chasing stops on a hit, so the boss does not slide while reacting.
        m_FollowMove.isFollow = false;
    }

    /// <summary>
    /// Reached from FollowMove on arrival and from Update when a climb or return crosses the top
    /// boundary. It acts only while the boss is alive and in Move; the end of an Attack3 climb
    /// starts the rush, and any other arrival picks the next pattern.
    /// </summary>
    void OnTargetArrivedEvent(bool isPriorityTarget)
    {
        if (IsDead() || m_State != MovingObject.State.Move)
        {
            return;
        }
        if (!SceneSingleton<StageManager>.Instance.isPlaying || m_Player.IsDead())
        {
            SetState(MovingObject.State.Idle);
        }
        else if (m_IsMoveForAttack3)
        {
            m_Animator.speed = 1f;
            SetState(MovingObject.State.Attack3);
        }
        else
        {
            CheckNextPattern();
        }
    }

    protected override void Update()
    {
        base.Update();
        // Nothing runs while another state is reserved, even in Move.
        if (m_State == MovingObject.State.Move && m_ReservedState == MovingObject.State.None)
        {
            if (m_IsMoveForAttack3 || m_IsMoveForAttack3Back)
            {
                // Rising above the top boundary's y counts as arrival, which ends a climb or a
                // return early.
                if (m_FollowMove.moveBoundaryTopLeft.position.y < base.transform.position.y)
                {
                    m_FollowMove.isFollow = false;
                    OnTargetArrivedEvent(false);
                }
                // Return here so the chase timer below does not run during Attack3 moves.
                return;
            }
            m_RemainMoveTime -= Time.deltaTime;
            if (m_RemainMoveTime <= 0f)
            {
                CheckNextPattern();
            }
        }
        else
        {
            if (m_State != MovingObject.State.Attack3 || !m_IsInAttack3Rush)
            {
                return;
            }
            // Translate moves in local space, Unity's default for this call, at attack3RushSpeed
            // units per second.
            base.transform.Translate(m_Attack3RushDirection * attack3RushSpeed * Time.deltaTime);
            // The rush stops after crossing the right boundary while moving right, the left
            // boundary while moving left, or the bottom boundary in either direction.
            if ((m_FollowMove.moveBoundaryButtomRight.position.x < base.transform.position.x && m_Attack3RushDirection.x > 0f) || (m_FollowMove.moveBoundaryTopLeft.position.x > base.transform.position.x && m_Attack3RushDirection.x < 0f) || m_FollowMove.moveBoundaryButtomRight.position.y > base.transform.position.y)
            {
                StopAttack3Rush();
                if (m_DamageState == DamageState.Normal)
                {
                    normalSoundPlayer.OnPlayAttack3Sound(2);
                }
                else
                {
                    damagedSoundPlayer.OnPlayAttack3Sound(2);
                }
            }
            if (m_DamageState == DamageState.Damaged)
            {
                m_ElapsedRushTime += Time.deltaTime;
                if (m_ElapsedRushTime > attack3SplashTimeGap)
                {
                    // Subtracting keeps the remainder: with a gap of 0.04 and 0.05 gathered, one
                    // splash spawns and 0.01 carries over.
                    m_ElapsedRushTime -= attack3SplashTimeGap;
                    // The splash spawns attack3SplashDistance behind the boss, opposite to the
                    // rush direction.
                    projectileController.StartProjectile(attack3SplashObject.name, base.transform.position - m_Attack3RushDirection * attack3SplashDistance);
                }
            }
        }
    }

    /// <summary>
    /// Chooses and starts the next step of the active sequence. It first stops following and clears
    /// the return flag; while not playing or once the player is dead it only goes Idle, without
    /// advancing the index.
    /// </summary>
    void CheckNextPattern()
    {
        m_FollowMove.isFollow = false;
        m_IsMoveForAttack3Back = false;
        m_Animator.speed = 1f;
        if (IsDead())
        {
            return;
        }
        if (!SceneSingleton<StageManager>.Instance.isPlaying || m_Player.IsDead())
        {
            SetState(MovingObject.State.Idle);
        }
        else
        {
            if (m_AttackIndex >= m_AttackPattern.Length)
            {
                m_AttackIndex = 0u;
            }
            switch (m_AttackPattern[m_AttackIndex])
            {
                case AttackPattern.Attack1:
                    SetState(MovingObject.State.Attack);
                    break;
                case AttackPattern.Attack2:
                    SetState(MovingObject.State.Attack2);
                    break;
                case AttackPattern.Attack3:
                    m_IsMoveForAttack3 = true;
                    m_FollowMove.targetTransform = null;
                    // The climb target is fixed at the current position: from (2, -1) with the
                    // default distance (0, 5) it is (2, 4), reached at attack3BackMoveSpeed with a
                    // faster animation.
                    m_FollowMove.secondFixedTargetPosition = base.transform.position + attack3BackMoveDistance;
                    m_FollowMove.ChangeSpeed(attack3BackMoveSpeed);
                    m_Animator.speed = attack3BackAnimaitionSpeed;
                    m_FollowMove.isFollow = true;
                    SetState(MovingObject.State.Move, true);
                    break;
                case AttackPattern.Attack4:
                    // An Attack4 entry in the normal phase only idles.
                    if (m_DamageState == DamageState.Normal)
                    {
                        SetState(MovingObject.State.Idle);
                    }
                    else
                    {
                        SetState(MovingObject.State.Attack4);
                    }
                    break;
                case AttackPattern.Move7Sec:
                    m_RemainMoveTime = 7f;
                    m_FollowMove.targetTransform = m_Player.transform;
                    m_FollowMove.ChangeSpeed(m_Speed);
                    m_FollowMove.isFollow = true;
                    SetState(MovingObject.State.Move, true);
                    break;
                case AttackPattern.Move3Sec:
                    m_RemainMoveTime = 3f;
                    m_FollowMove.targetTransform = m_Player.transform;
                    m_FollowMove.ChangeSpeed(m_Speed);
                    m_FollowMove.isFollow = true;
                    SetState(MovingObject.State.Move, true);
                    break;
                case AttackPattern.Idle:
                    SetState(MovingObject.State.Idle);
                    break;
            }
            // The index advances after each pick, including Idle and Move entries.
            m_AttackIndex++;
        }
    }

    public override void WakeUp()
    {
        base.WakeUp();
        SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(1f);
        // WakeUp shows the hp bar and opens the fight with a provoke.
        SetState(MovingObject.State.Provoke);
    }

    protected override void StartIdle()
    {
        if (m_Animator.isInitialized)
        {
            // After the first provoke the Idle2 trigger is used.
            if (m_DidProvoke)
            {
                m_Animator.SetTrigger(MetaData.k_Hash_Idle2);
            }
            else
            {
                m_Animator.SetTrigger(MetaData.k_Hash_Idle);
            }
        }
        m_Animator.speed = 1f;
    }

    protected override void StartDie()
    {
        m_FollowMove.isFollow = false;
        m_Animator.speed = 1f;
        // A normal-phase death becomes the phase switch. It cancels any reserved state, flips to
        // Damaged, sets m_State straight to Provoke, plays the damaged provoke trigger, makes the
        // boss invincible and focuses and zooms the camera on it.
        if (m_DamageState == DamageState.Normal)
        {
            CancelReservedState();
            m_DamageState = DamageState.Damaged;
            m_State = MovingObject.State.Provoke;
            m_Animator.SetTrigger(MetaData.k_Hash_Provoke_Damaged);
            invincible = true;
            SceneSingleton<CameraManager>.Instance.ChangeTarget(base.transform);
            SceneSingleton<CameraManager>.Instance.Zoom(1.3f, 0.3f);
        }
        else
        {
            // Only a death in the damaged phase is final.
            base.StartDie();
            StartCoroutine(ChangeToSolid());
        }
    }

    protected override IEnumerator ChangeToSolid()
    {
        // After 8 seconds the boss turns Solid. On normal difficulty the die event scene starts
        // with the stage-clear dialogue as its callback; otherwise the dialogue starts directly
        // after 4 more seconds.
        yield return new WaitForSeconds(8f);
        SetState(MovingObject.State.Solid);
        if (Global.Instance.IsNormalDifficulty())
        {
            SceneSingleton<StageManager>.Instance.StartEnemyDieEventScene(StartStageClearDialogue);
        }
        yield return new WaitForSeconds(4f);
        if (!Global.Instance.IsNormalDifficulty())
        {
            StartStageClearDialogue();
        }
    }

    public override void StartProvoke()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Provoke);
        if (m_DamageState == DamageState.Damaged)
        {
            ChangeDamagedImage();
        }
        m_DidProvoke = true;
        // Provoke keeps the boss invincible until OnFinishProvoke clears it.
        invincible = true;
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        invincible = false;
        if (m_DamageState == DamageState.Damaged)
        {
            // After the damaged provoke the camera returns to the player. SetByDamagedState swaps
            // in the damaged hp, collider, animator and sequence, and InitAttack then loads the
            // damaged attack values and restarts at index 0.
            SceneSingleton<CameraManager>.Instance.ChangeTarget(m_Player.transform);
            SceneSingleton<CameraManager>.Instance.ZoomOut_BulletTime();
            SetByDamagedState();
            InitAttack();
        }
        else
        {
            // The opening provoke ends by starting the first pattern.
            CheckNextPattern();
        }
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();
        if (SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead())
        {
            CheckNextPattern();
        }
    }

    protected override void StartMove()
    {
        base.StartMove();
        m_FollowMove.isFollow = true;
    }

    public void OnStartPoisonBomb()
    {
        // Two bomb volleys go out from the left and right offsets, both aimed at where the player
        // is now.
        stickBombController.StartStickBombs(base.transform.position, attack1LeftPosition.localPosition, m_Player.transform.position);
        stickBombController.StartStickBombs(base.transform.position, attack1RightPosition.localPosition, m_Player.transform.position);
    }

    void OnPoisionBombStartDie(StickBomb stickBomb)
    {
        objectPool.GetObjectForType(poisonSmokeObject.name, stickBomb.transform.position);
    }

    public override void OnFinishAttack()
    {
        base.OnFinishAttack();
        CheckNextPattern();
    }

    public void OnStartAttack2Projectile()
    {
        float angle = m_ProjectileStartAngle;
        for (int i = 0; i < m_ProjectileCount; i++)
        {
            angle += projectileAngleGap;
            // Each ball starts m_ProjectileRadius out from attack2Position along its own angle,
            // and when it reaches its life distance it bursts into small projectiles.
            LinearProjectiles.LinearProjectilesController linearProjectilesController = linearProjectiles.StartFire(attack2Position.position + Utils.AngleToDirectionVector3(angle) * m_ProjectileRadius, angle);
            linearProjectilesController.OnLifeDistanceDie = FireSmallProjectile;
        }
    }

    void FireSmallProjectile(Projectile projectile)
    {
        // A single circleProjectiles is re-aimed at each ball before it fires, so every burst
        // centres on the ball that died.
        circleProjectiles.SetValue(projectile.transform);
        circleProjectiles.Attack();
    }

    public override void OnFinishAttack2()
    {
        base.OnFinishAttack2();
        CheckNextPattern();
    }

    protected override void StartAttack3()
    {
        m_IsMoveForAttack3 = false;
        // The aim is held within attack3AngleLimit of -90. With the limit 60 the range is -150 to
        // -30, so a player at -10 gives -30 and the Attack3Right trigger.
        float angle = Utils.DirectionToAngle(m_Player.transform.position - base.transform.position);
        if (angle > -90f + attack3AngleLimit)
        {
            angle = -90f + attack3AngleLimit;
        }
        else if (angle < -90f - attack3AngleLimit)
        {
            angle = -90f - attack3AngleLimit;
        }
        m_Attack3RushDirection = Utils.AngleToDirection(angle);
        if (angle > -70f)
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Attack3Right);
        }
        else if (angle < -110f)
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Attack3Left);
        }
        else
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Attack3);
        }
        // Enabling these arms OnAttack3Rush; StopAttack3Rush disables them again.
        normalAnimaionLoopUtil.enabled = true;
        damagedAnimaionLoopUtil.enabled = true;
    }

    void StopAttack3Rush()
    {
        m_IsInAttack3Rush = false;
        normalAnimaionLoopUtil.enabled = false;
        damagedAnimaionLoopUtil.enabled = false;
        // The camera shakes when the rush hits a boundary.
        SceneSingleton<CameraManager>.Instance.ShakeDown(0.4f, 0.4f);
    }

    public void OnAttack3Rush()
    {
        // A rush starts only if StartAttack3 armed the loop utils and no StopAttack3Rush has run
        // since.
        if (normalAnimaionLoopUtil.enabled || damagedAnimaionLoopUtil.enabled)
        {
            m_IsInAttack3Rush = true;
        }
    }

    public override void OnFinishAttack3()
    {
        base.OnFinishAttack3();
        // The return trip goes to attack3BackPosition. Arrival or crossing the top boundary calls
        // OnTargetArrivedEvent, which picks the next pattern.
        m_IsMoveForAttack3Back = true;
        m_FollowMove.targetTransform = null;
        m_FollowMove.secondFixedTargetPosition = attack3BackPosition.position;
        m_FollowMove.ChangeSpeed(attack3BackMoveSpeed);
        m_Animator.speed = attack3BackAnimaitionSpeed;
        m_FollowMove.isFollow = true;
        SetState(MovingObject.State.Move);
    }

    public void OnAttack4ProjectileStart()
    {
        randomInsideCircleProjectiles.AttackOneShot();
    }

    public override void OnFinishAttack4()
    {
        base.OnFinishAttack4();
        CheckNextPattern();
    }

    protected override void Awake()
    {
        base.Awake();
        // InitAttack and the movement code use m_FollowMove, so it has to be fetched here first.
        m_FollowMove = GetComponent<FollowMove>();
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // During a rush, contact does not push the player back.
        if (coll.gameObject.CompareTag("Player") && !IsDead() && !m_IsInAttack3Rush)
        {
            m_Player.StartPullBack(base.transform.position);
        }
    }
}
