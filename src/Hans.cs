/*
 * Runs a boss enemy that steps through a looping list of attack patterns and swaps to a second
 * list and faster bullet settings once its damage state is no longer Normal. CheckNextPattern
 * reads the active list at m_AttackIndex and sets an animator state. Animation callbacks named
 * OnStart… fire the projectile emitters, and the matching OnFinish… overrides call
 * CheckNextPattern again, so the boss cycles attack by attack. Update drives the Move state in one
 * of three modes: a side dash, the attack4 sweep that drops gravity lines as it travels, or a
 * timed follow of the player. In the damaged state IsHit can also evade hits with a shield.
 */
using UnityEngine;

public class Hans : EnemyObject
{
    /// <summary>
    /// CheckNextPattern maps Attack1–Attack4 to State.Attack through State.Attack4, Attack5 (the
    /// cutter) to State.AfterAttack, and the two Move entries to State.Move; Idle falls to the
    /// default branch.
    /// </summary>
    public enum AttackPattern
    {
        Attack1,
        Attack2,
        Attack3,
        Attack4,
        Attack5,
        MoveSide,
        MoveFollow3Sec,
        Idle,
    }

    [Header("Hans")]
    public HansSoundPlayer soundPlayer;
    public GameObject eventFloor;
    /// <summary>
    /// Order in which patterns are played, looped from the start once the end is reached;
    /// attackPattern is used in the Normal damage state and attackPattern_Damaged otherwise.
    /// </summary>
    public AttackPattern[] attackPattern;
    public AttackPattern[] attackPattern_Damaged;

    public GameObject damagedActiveLeftArm;
    public GameObject damagedActiveRightArm;
    public HansTurret turrentLeft;
    public HansTurret turrentRight;

    public ObjectPool objectPool;

    [Header("Move")]
    public Transform sideMoveLeftPosition;
    public Transform sideMoveRightPosition;

    [Header("attack1 DNA bullet")]
    public Transform attack1StartPosition;
    public LinearProjectiles dnaProjectiles;
    public SpiralProjectiles dnaSpreadProjectiles;
    public int attack1FireCount = 5;
    public float attack1BulletSpeed = 3f;
    public float attack1LifeDistance = 5f;
    public float attack1BulletSpeed_Damaged = 4f;
    public float attack1SpreadBulletSpeed = 3f;
    public float attack1SpreadBulletSpeed_Damaged = 4f;

    [Header("attack2 Rocket bullet")]
    public HansRocketProjectiles rocketProjectiles;
    public float rocketSmoothTime = 0.5f;
    public float rocketMoveDistance = 2f;

    [Header("attack3 Curtain bullet")]
    public HansCurtainProjectiles curtainProjectilesLeft;
    public HansCurtainProjectiles curtainProjectilesRight;
    public float curtainSpawnInterval = 0.1f;
    public int curtainSpawnCount = 10;
    public float curtainSpawnInterval_Damaged = 0.1f;
    public int curtainSpawnCount_Damaged = 7;

    /// <summary>
    /// Each curtain bullet fires at start angle plus gap times its index, so with the right side's
    /// 180 and 4 the bullet at index 3 fires at 192 degrees.
    /// </summary>
    public float curtainFireLeftStartAngle;
    public float curtainFireLeftAngleGap = -4f;
    public float curtainFireRightStartAngle = 180f;
    public float curtainFireRightAngleGap = 4f;
    public float curationBulletSpeed = 4f;
    /// <summary>
    /// The right curtain waits this many seconds after StartFire before spawning, while InitAttack
    /// gives the left curtain a delay of 0, so the two sides are staggered.
    /// </summary>
    public float curtainRightSpawnDelay = 2f;
    public float curtainRightSpawnDelay_Damaged = 1f;

    [Header("attack4 Gravity Bullet")]
    public Transform gravityLineStartPosition;
    public GameObject gravityObject;
    public int gravityBulletCount = 20;
    public float gravityBulletDistance = 0.2f;
    public float gravityBulletInterval = 0.05f;
    public float gravityBulletSpeed = 2f;
    public float gravityBulletSpeed_Damaged = 3f;
    public float gravityBulletAngleRange = 30f;
    /// <summary>
    /// A distance, not a time: Update adds m_Speed * deltaTime and spawns a line each time this
    /// much has been travelled. At the default sweep speed of 4 that is one line every 0.75
    /// seconds.
    /// </summary>
    public float gravityLineSpawnInterval = 3f;
    public float gravityLineGapY = 0.5f;
    /// <summary>
    /// Multiplies the world x of gravityLineStartPosition, so a start x of 1 becomes 1.4 with the
    /// default rate.
    /// </summary>
    public float gravityLineXPosRate = 1.4f;
    public float gravityHansMoveSpeed = 4f;
    /// <summary>
    /// Number of arrivals at a side target before the attack4 sweep ends and the next pattern is
    /// chosen.
    /// </summary>
    public int gravityMoveCount = 3;

    [Header("attack5 Cutter Bullet")]
    public LinearProjectiles cutterProjectiles;
    public Transform cutterLeftPosition;
    public Transform cutterRightPosition;
    public int cutterCount = 3;
    public float cutterSpeed = 4f;
    public float cutterLeftAngle = -60f;
    public float cutterRightAngle = -120f;
	/// Used to calculate the distance of bullets emitted from Cutter.
	public Vector3 cutterLeftDistance = new Vector3(0.3f, 0.3f);
	/// Used to calculate the distance of bullets emitted from Cutter.
	public Vector3 cutterRightDistance = new Vector3(-0.3f, 0.3f);

    [Header("attack6 Evade")] 
    public float evadeRate = 0.5f;
    public GameObject shieldEffect;

	/// <summary>
	/// Holds attackPattern or attackPattern_Damaged, whichever InitAttack picked.
	/// </summary>
	private AttackPattern[] m_AttackPattern;
    /// <summary>
    /// Index of the next pattern to play; CheckNextPattern wraps it to 0 when it reaches the array
    /// length and increments it after each dispatch.
    /// </summary>
    private uint m_AttackIndex;

    /// <summary>
    /// Selects the side-dash branch in Update and keeps PostSetState from resetting the animator
    /// speed.
    /// </summary>
    private bool m_IsSideMove;
    /// <summary>
    /// Seconds left in a follow move; it counts down in Update even while m_IsInMoveDelay holds the
    /// boss still.
    /// </summary>
    private float m_MoveRemindTime;
    private Transform m_MoveTarget;
    /// <summary>
    /// While true, the follow move stands still until the player is at least moveStartDelayDistance
    /// away on x.
    /// </summary>
    private bool m_IsInMoveDelay;

    /// <summary>
    /// Distance covered since the last gravity line. OnFinishAttack4 seeds it to
    /// gravityLineSpawnInterval so the first line appears on the first Move frame.
    /// </summary>
    private float m_GravityMoveDistance;
    private float m_GravityMoveCount;
    /// <summary>
    /// Counts the lines spawned in the current sweep; each new line is raised by gravityLineGapY
    /// times this value.
    /// </summary>
    private float m_GravityLineSpawnCount;
    private bool m_IsGravityMove;

    public float speedSideMove = 5f;
    public float moveStartDelayDistance = 2f;

    /// <summary>
    /// These checks only log errors in the editor; the values are left unchanged.
    /// </summary>
    protected override void OnValidate()
    {
        if (curtainSpawnCount <= 3)
        {
            Debug.LogError("Must Be curtainSpawnCount > 3");
        }
        if(gravityBulletInterval < 0.034f)
        {
            Debug.LogError("Must Be gravityBulletInterval > 0.034f");
        }
    }

    public override void Init()
    {
        base.Init();
        
        // The HP bar stays hidden until WakeUp sets its alpha back to 1.
        SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(0f);

        m_ItemDropHeight = 2f;
        m_ItemDropSpeed = 10f;

        m_Animator.SetFloat(MetaData.k_Hash_MoveY, 0f);
        // Reset the pool and reconfigure the emitters before stopping them, so a retry starts from
        // the Normal or Damaged settings with no leftover pooled bullets.
        objectPool.Reset();
        InitAttack();
        turrentLeft.Init();
        turrentRight.Init();
        StopAllProjectiles();
        OnSetActiveLeftArm(0);
        OnSetActiveRightArm(0);
    }

    protected override void SetInitAnimationState()
    {
        // On the first attempt the boss holds in BeforeIdle with the animator frozen until
        // DialogeFunction sets speed to 1. On a retry it goes straight to Idle at normal speed.
        if (SceneSingleton<StageManager>.Instance.retryCount == 0)
        {
            SetState(State.BeforeIdle, false);
            m_Animator.speed = 0;
        }
        else
        {
            SetState(State.Idle, false);
            m_Animator.speed = 1;
        }
    }

    /// <summary>
    /// Ends the intro pose and moves the stage dialogue on one step.
    /// </summary>
    public void OnFinishBeforeIdle()
    {
        SetState(State.Idle, false);
        SceneSingleton<StageManager>.Instance.dialogueController.NextDialogue();
    }

    public override void DialogeFunction()
    {
        m_Animator.speed = 1;
    }

    /// <summary>
    /// Chooses the pattern list and sets up every emitter for the current damage state, restarting
    /// the pattern index at 0 so a new list plays from its first entry. In the damaged branch the
    /// DNA, spread and curtain bullets use the _Damaged speeds, counts and delays.
    /// </summary>
    protected override void InitAttack()
    {
        base.InitAttack();

        m_Speed = speed;
        m_AttackIndex = 0u;

        if (m_DamageState == DamageState.Normal)
        {
            m_AttackPattern = attackPattern;
            dnaProjectiles.Init(attack1StartPosition, attack1BulletSpeed, attack1LifeDistance, true);
            rocketProjectiles.Init(rocketSmoothTime, rocketMoveDistance);
            // The left curtain starts spawning at once (delay 0f); the right one waits
            // curtainRightSpawnDelay.
            curtainProjectilesLeft.Init(
                curtainSpawnInterval,
                curtainSpawnCount,
                curtainFireLeftStartAngle,
                curtainFireLeftAngleGap,
                curationBulletSpeed,
                0f,
                subBulletMaxAngle : 10f);
            curtainProjectilesRight.Init(
                curtainSpawnInterval,
                curtainSpawnCount,
                curtainFireRightStartAngle,
                curtainFireRightAngleGap,
                curationBulletSpeed,
                curtainRightSpawnDelay,
                subBulletMaxAngle: 10f);
            // No position is given here; FireDNASpread points the spread emitter at the DNA
            // bullet's transform each time it bursts.
            dnaSpreadProjectiles.Init(
                null,
                attack1SpreadBulletSpeed,
                0f, startAngle: 90f, angleSpeed: 0f);
        }
        else
        {
            m_AttackPattern = attackPattern_Damaged;
            dnaProjectiles.Init(attack1StartPosition, attack1BulletSpeed_Damaged, attack1LifeDistance, true);
            rocketProjectiles.Init(rocketSmoothTime, rocketMoveDistance);
            curtainProjectilesLeft.Init(
                curtainSpawnInterval_Damaged,
                curtainSpawnCount_Damaged,
                curtainFireLeftStartAngle,
                curtainFireLeftAngleGap,
                curationBulletSpeed,
                0f,
                subBulletMaxAngle: 10f);
            curtainProjectilesRight.Init(
                curtainSpawnInterval_Damaged,
                curtainSpawnCount_Damaged,
                curtainFireRightStartAngle,
                curtainFireRightAngleGap,
                curationBulletSpeed,
                curtainRightSpawnDelay_Damaged,
                subBulletMaxAngle: 10f);
            cutterProjectiles.Init(null, cutterSpeed);
            dnaSpreadProjectiles.Init(
                null,
                attack1SpreadBulletSpeed_Damaged,
                0f, startAngle: 90f, angleSpeed: 0f);
        }
    }

    /// <summary>
    /// Only an argument of 1 shows the damaged arm; any other value hides it.
    /// </summary>
    public void OnSetActiveLeftArm(int active)
    {
        damagedActiveLeftArm.SetActive(active == 1);
    }

    public void OnSetActiveRightArm(int active)
    {
        damagedActiveRightArm.SetActive(active == 1);
    }

    /// <summary>
    /// Halts the attack4 looping sound and every emitter; Init, StartDie and StartProvoke all call
    /// it.
    /// </summary>
    private void StopAllProjectiles()
    {
        SoundManager.Instance.StopEffect3Loop();
        dnaProjectiles.StopFire();
        rocketProjectiles.StopFire();
        curtainProjectilesLeft.StopFire();
        curtainProjectilesRight.StopFire();
        cutterProjectiles.StopFire();
    }

    /// <summary>
    /// A hit can change the state only while Idle or Moving, and then only on roughly half of the
    /// calls (Random.value above 0.5).
    /// </summary>
    protected override bool CanChangeHitState()
    {
        if (m_State == State.Idle || m_State == State.Move)
        {
            if(Random.value > 0.5f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Restores normal animator speed after every state change, except in the frozen BeforeIdle
    /// intro and during a side dash, whose speed is scaled in CheckNextPattern.
    /// </summary>
    protected override void PostSetState()
    {
        base.PostSetState();
        if (m_State != State.BeforeIdle && !m_IsSideMove)
        {
            m_Animator.speed = 1;
        }
    }

    /// <summary>
    /// Central dispatcher reached from every OnFinish… callback and from the end of each move. For
    /// example, with a list [Attack1, MoveSide] and an index of 2, the index wraps to 0, Attack1
    /// starts and the index becomes 1.
    /// </summary>
    private void CheckNextPattern()
    {
        if (IsDead())
            return;

        // Cleared first so PostSetState, run inside SetState below, restores animator speed unless
        // the new pattern is a side dash.
        m_IsSideMove = false;

        // The boss stops in Idle without advancing the index, so the same pattern is tried on the
        // next call.
        if (!SceneSingleton<StageManager>.Instance.isPlaying || m_Player.IsDead())
        {
            SetState(State.Idle, false);
            return;
        }

        if (m_AttackIndex >= m_AttackPattern.Length)
        {
            m_AttackIndex = 0;
        }

        switch (m_AttackPattern[m_AttackIndex])
        {
            case AttackPattern.Attack1:
                SetState(State.Attack, true);
                break;
            case AttackPattern.Attack2:
                SetState(State.Attack2, true);
                break;
            case AttackPattern.Attack3:
                SetState(State.Attack3, true);
                break;
            case AttackPattern.Attack4:
                SetState(State.Attack4, true);
                break;
            case AttackPattern.Attack5:
                SetState(State.AfterAttack, true);
                break;
            case AttackPattern.MoveSide:
                m_Speed = speedSideMove;
                m_IsSideMove = true;
                // Speeds the walk animation in proportion to the dash; if speed were 2.5, a
                // speedSideMove of 5 would play it at double rate.
                m_Animator.speed = speedSideMove / speed;
                m_IsInMoveDelay = false;
                // The dash target is the side opposite the boss's current x.
                SetSideMovePosition();
                m_IsGravityMove = false;
                SetState(State.Move, true);
                break;
            case AttackPattern.MoveFollow3Sec:
                m_Speed = speed;
                m_IsSideMove = false;
                // The follow move chases the player for 3 seconds but starts in the delay, so it
                // stands still until the player has moved far enough away.
                m_IsInMoveDelay = true;
                m_MoveRemindTime = 3f;
                m_MoveTarget = m_Player.transform;
                m_IsGravityMove = false;
                SetState(State.Move, true);
                break;
            default:
                SetState(State.Idle, true);
                break;
        }

        ++m_AttackIndex;
    }

    /// <summary>
    /// In the Move state the flags pick one mode: a side dash ends on arrival, a gravity sweep
    /// bounces between sides spawning lines, and a follow move ends when its timer runs out. All
    /// three then share the clamped step toward m_MoveTarget at the bottom.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (m_State == State.Move)
        {
            if(m_IsSideMove)
            {
                // Arrival means within 0.01 on x; y is never compared.
                if (Utils.IsArrived(transform.position.x, m_MoveTarget.position.x, 0.01f))
                {
                    CheckNextPattern();
                    return;
                }
            }
            else if(m_IsGravityMove)
            {
                if (Utils.IsArrived(transform.position.x, m_MoveTarget.position.x, 0.01f))
                {
                    // Each arrival counts one leg of the sweep. With gravityMoveCount 3, the third
                    // arrival stops the loop sound and picks the next pattern; earlier arrivals
                    // retarget the opposite side.
                    ++m_GravityMoveCount;
                    if(m_GravityMoveCount >= gravityMoveCount)
                    {
                        SoundManager.Instance.StopEffect3Loop();
                        CheckNextPattern();
                        return;
                    }
                    SetSideMovePosition();
                }

                // Leftover distance is carried over by subtracting the interval, so lines stay
                // evenly spaced whatever the frame rate.
                m_GravityMoveDistance += m_Speed * Time.deltaTime;
                if(m_GravityMoveDistance >= gravityLineSpawnInterval)
                {
                    m_GravityMoveDistance -= gravityLineSpawnInterval;
                    SpawnGravityLine();
                }
            }
            else
            {
                m_MoveRemindTime -= Time.deltaTime;
                if (m_MoveRemindTime <= 0f)
                {
                    CheckNextPattern();
                    return;
                }

                if (m_IsInMoveDelay)
                {
                    // Once the gap reaches moveStartDelayDistance the delay is cleared for good,
                    // so the boss keeps chasing even if the player comes back close.
                    if (Mathf.Abs(transform.position.x - m_MoveTarget.position.x) >= moveStartDelayDistance)
                    {
                        m_IsInMoveDelay = false;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            {
                // The target x is clamped between the two side markers; with markers at -3 and 3
                // and the player at 5, the boss heads for 3. MoveX is -1 when moving left and 1
                // otherwise.
                float newTargetX = m_MoveTarget.position.x;
                newTargetX = Mathf.Max(Mathf.Min(newTargetX, sideMoveRightPosition.position.x), sideMoveLeftPosition.position.x);
                transform.position = Utils.MoveTowardsX(transform.position, newTargetX, m_Speed * Time.deltaTime);
                m_Animator.SetFloat(MetaData.k_Hash_MoveX, transform.position.x > newTargetX ? -1f : 1f);
            }
        }
    }

    /// <summary>
    /// Shows the HP bar and starts the provoke animation; OnFinishProvoke then begins the pattern
    /// loop.
    /// </summary>
    public override void WakeUp()
    {
        base.WakeUp();
        SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(1f);
        SetState(State.Provoke, false);
    }

    /// <summary>
    /// Stops every emitter and both turrets before the coroutine that switches the boss to its
    /// solid state, where StartSolid turns on eventFloor.
    /// </summary>
    protected override void StartDie()
    {
        base.StartDie();
        StopAllProjectiles();
        turrentLeft.StopTurret();
        turrentRight.StopTurret();

        StartCoroutine(ChangeToSolid());
    }

    protected override void StartSolid()
    {
        base.StartSolid();
        eventFloor.SetActive(true);
    }

    /// <summary>
    /// The boss is invincible for the whole provoke. In the damaged state it uses its own trigger
    /// and sound and swaps the image in place of the base behaviour.
    /// </summary>
    public override void StartProvoke()
    {
        invincible = true;
        StopAllProjectiles();
        if (m_DamageState == DamageState.Normal)
        {
            base.StartProvoke();
        }
        else
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Provoke_Damaged);
            SoundManager.Instance.PlayEffect(damagedClip);

            ChangeDamagedImage(false);
        }
    }

    /// <summary>
    /// Clears the invincibility, starts the next pattern, and wakes the turrets only in the damaged
    /// state.
    /// </summary>
    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        invincible = false;
        CheckNextPattern();

        if(m_DamageState == DamageState.Damaged)
        {
            turrentLeft.WakeUp();
            turrentRight.WakeUp();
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

    public void OnStartDNAProjectile()
    {
        // The DNA bullet is aimed along the angle from the boss to the player, and its callback is
        // hooked so that its burst fires a spread shot from where it ended.
        Component firedBullet = dnaProjectiles.StartFire(Utils.CalAngleDegree(transform.position, m_Player.transform.position), 0f);
        firedBullet.GetComponent<HansDNAProjectile>().onDNADeactive = FireDNASpread;
    }

    private void FireDNASpread(GameObject DNABullet)
    {
        dnaSpreadProjectiles.SetAttacakPosition(DNABullet.transform);
        dnaSpreadProjectiles.FireOneShot();
    }

    public override void OnFinishAttack()
    {
        base.OnFinishAttack();
        CheckNextPattern();
    }

    public void OnStartRocketProjectile()
    {
        rocketProjectiles.StartFire();
        SceneSingleton<CameraManager>.Instance.Shake(0.7f, 0.2f, 0.017f, true);
    }

    public override void OnFinishAttack2()
    {
        base.OnFinishAttack2();
        CheckNextPattern();
    }

    public void OnStartCurtainBullet()
    {
        curtainProjectilesLeft.StartFire();
        curtainProjectilesRight.StartFire();
    }

    public override void OnFinishAttack3()
    {
        base.OnFinishAttack3();
        CheckNextPattern();
    }

    private void SpawnGravityLine()
    {
        // Each line of a sweep sits gravityLineGapY higher than the one before, with x scaled by
        // gravityLineXPosRate. For example, a start of (1, 2) on the third line (count 2) with gap
        // 0.5 and rate 1.4 gives (1.4, 3).
        var position = gravityLineStartPosition.position;
        position.y += m_GravityLineSpawnCount * gravityLineGapY;
        position.x *= gravityLineXPosRate;
        var bullet = objectPool.GetObjectForType(gravityObject.name, position);
        if(damagedState == DamageState.Normal)
        {
            bullet.GetComponent<HansGravityLine>().Init(
                objectPool,
                gravityBulletCount,
                gravityBulletDistance,
                gravityBulletInterval,
                gravityBulletSpeed,
                gravityBulletAngleRange);
        }
        else
        {
            bullet.GetComponent<HansGravityLine>().Init(
                objectPool,
                gravityBulletCount,
                gravityBulletDistance,
                gravityBulletInterval,
                gravityBulletSpeed_Damaged,
                gravityBulletAngleRange);
        }
        ++m_GravityLineSpawnCount;
    }

    /// <summary>
    /// Rather than picking the next pattern, the end of the attack4 animation starts the gravity
    /// sweep. Counters are reset and the distance is seeded so a line spawns at once, then the Move
    /// state is entered with the sweep speed and a looping sound that Update stops when the sweep
    /// ends.
    /// </summary>
    public override void OnFinishAttack4()
    {
        base.OnFinishAttack4();
        m_GravityLineSpawnCount = 0f;
        m_GravityMoveCount = 0f;
        m_GravityMoveDistance = gravityLineSpawnInterval;
        m_IsGravityMove = true;
        m_IsSideMove = false;
        m_Speed = gravityHansMoveSpeed;
        SetSideMovePosition();
        SoundManager.Instance.PlayEffect3Loop(soundPlayer.attack4ClipArray[1]);
        SetState(State.Move, false);
    }

    /// <summary>
    /// An x above 0 targets the left marker; an x of 0 or less, including exactly 0, targets the
    /// right one.
    /// </summary>
    private void SetSideMovePosition()
    {
        if (transform.position.x > 0f)
        {
            m_MoveTarget = sideMoveLeftPosition;
        }
        else
        {
            m_MoveTarget = sideMoveRightPosition;
        }
    }

    /// <summary>
    /// Fires cutterCount bullets at one angle from a line of points stepped by the side's distance
    /// vector. A left start of (1, 1) with the default (0.3, 0.3) and a count of 3 gives (1, 1),
    /// (1.3, 1.3) and (1.6, 1.6), with z forced to 0.
    /// </summary>
    public void OnStartCutterBullet(int isLeft)
    {
        Vector3 position;
        float angle;
        Vector3 distance;
        if (isLeft == 1)
        {
            position = cutterLeftPosition.position;
            angle = cutterLeftAngle;
            distance = cutterLeftDistance;
        }
        else
        {
            position = cutterRightPosition.position;
            angle = cutterRightAngle;
            distance = cutterRightDistance;
        }

        for(int i = 0; i < cutterCount; ++i)
        {
            position.z = 0f;
            cutterProjectiles.StartFire(position, angle);
            position += distance;
        }
    }

    public override void OnFinishAfterAttack()
    {
        base.OnFinishAfterAttack();
        CheckNextPattern();
    }

    /// <summary>
    /// Normal state, continuous hits, and any state other than Move or Idle fall back to the base
    /// rules. Otherwise the hit id is recorded before the evade roll, so an evaded hit still counts
    /// as seen. With evadeRate 0.5, a roll of 0.3 evades and raises the shield, and 0.7 lets the
    /// hit land.
    /// </summary>
    public override bool IsHit(HitInfo info)
    {
        if (m_DamageState == DamageState.Normal || info.isContinuous || 
            (m_State != State.Move && m_State != State.Idle))
        {
            return base.IsHit(info);
        }

        if (CheckBombIdAndInvincible(info))
            return false;

        SaveHitId(info);

        if (evadeRate >= 1f || (evadeRate > Random.value))
        {
            SetState(State.AfterAttack2, true);
            shieldEffect.SetActive(true);
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// The boss stays invincible through the evade animation; OnFinishAfterAttack2 clears it and
    /// moves on to the next pattern.
    /// </summary>
    protected override void StartAfterAttack2()
    {
        base.StartAfterAttack2();
        invincible = true;
    }

    public override void OnFinishAfterAttack2()
    {
        base.OnFinishAfterAttack2();
        invincible = false;
        CheckNextPattern();
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Touching the boss pushes the player back from its position, but only while the boss is
        // alive.
        if (coll.gameObject.CompareTag("Player"))
        {
            if (!IsDead())
            {
                m_Player.StartPullBack(transform.position);
            }
        }
    }
}
