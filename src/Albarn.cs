/*
 * Drives an enemy through a cycle of jump attacks, a grab-and-slam punch and a projectile rain,
 * moving with the required FollowMove and firing through a FallingSpawner. Each state's finish
 * callback picks the next state: after every projectileAttackCountPer jump landings it switches to
 * Attack3, otherwise it punches when the player is inside noticeTrigger and a random roll passes,
 * else it re-aims the next jump. Animation events toggle following, start and stop projectile fire
 * and play sounds. On a first attempt (retryCount zero) it stays hidden, then drops in to its
 * original position before a second stage dialogue starts. The damaged state raises speed, punch
 * chance and projectile settings.
 */
using UnityEngine;

[RequireComponent(typeof(FollowMove))]
public class Albarn : EnemyObject
{
    [Header("Albarn")]
    public AudioClip[] provokeClipArray;
    public AudioClip[] attack2ClipArray;
    public Transform                moveBoundaryUpLeft;
    public Transform                moveBoundaryRightDown;

    public NoticeTrigger            noticeTrigger;
    public NoticeTrigger            punchAttackNoticeTrigger;
    public Transform                punchAttackAttachTransform;
    public SpriteRenderer           puchAttackAttachSprite;
    public PlayerPullBackCollision  pullbackConllision;
    public FallingSpawner           fallingSpanwer;

    [Header("jump attack")]
    public int              landingProjectileCount;

    public float            damagedSpeedRate = 1.5f;

    [Header("punch attack")]
    public float            punchAttackRate = 0.3f;
    public float            punchAttackRate_Damaged = 0.9f;
    /// <summary>
    /// True only for the drop-in entry jump of a first attempt; StartAttack and OnFinishAttack
    /// branch on it.
    /// </summary>
    bool                    m_IsJumpForEnterStage;
    /// <summary>
    /// Set while the player is held by a landed punch; Update pins the player to the attach point
    /// and IsHit refuses hits until OnDoPucnAttackDamage clears it.
    /// </summary>
    bool                    m_IsSuccessPunch;


    [Header("projectile attack")]
    public int              projectileAttackCountPer = 3;
    /// <summary>
    /// Jump landings since the last projectile attack; with projectileAttackCountPer 3, the third
    /// landing resets it to 0 and starts Attack3.
    /// </summary>
    int                     m_JumpAttackCount;
    public float            projectileStartInterval = 0.25f;
    public float            projectileStartInterval_Damaged = 0.15f;
    public float            projectileTargetRadius = 4;
    public float            projectileTargetRadius_Damaged = 3;
    public float            projectileFallingSpeed = 8.0f;
    public float            projectileFallingSpeed_Damaged = 8.0f;


    /// <summary>
    /// Punch chance in effect, copied from the normal or damaged field by InitAttack.
    /// </summary>
    float m_PunchAttackRate;

    FollowMove m_FollowMove;

    protected override void OnValidate()
    {
        base.OnValidate();
        if (provokeClipArray.Length != 3)
        {
            Debug.LogError("Muse Be provokeClipArray.Length == 3");
        }
        if (attack2ClipArray.Length != 4)
        {
            Debug.LogError("Muse Be attack2ClipArray.Length == 4");
        }
    }

    //override
    public override void Init()
    {
        base.Init();


        // Only the trigger's isInTrigger is read, in OnFinishAttack, to decide whether a punch may
        // be chosen.
        noticeTrigger.Init(null, true, 1.0f, 0.0f);
        // PunchAttackHitedToPlayer runs when the punch trigger touches the player.
        punchAttackNoticeTrigger.Init(PunchAttackHitedToPlayer, true, 0.0f, 1.0f);
        fallingSpanwer.Init(m_Player.transform);

        InitAttack();

        m_IsJumpForEnterStage = false;

        // On the first attempt the body is hidden and reserved states are cancelled so nothing
        // acts until the start dialogue ends and OnFinishStageStartDialogue begins the entry jump.
        if (StageManager.Instance.retryCount == 0)
        {
            m_IsJumpForEnterStage = true;
            CancelReservedState();
            bodyTransform.gameObject.SetActive(false);
        }
    }

    protected override void InitAttack()
    {
        base.InitAttack();

        m_IsSuccessPunch = false;
        pullbackConllision.canCollision = true;
        // Picks normal or damaged tuning; for example speed 4 with damagedSpeedRate 1.5 gives
        // m_Speed 6 once damaged.
        if (m_DamageState == DamageState.Normal)
        {
            m_PunchAttackRate = punchAttackRate;
            m_Speed = speed;
            fallingSpanwer.SetValues(projectileStartInterval, projectileTargetRadius, projectileFallingSpeed);
        }
        else
        {
            m_PunchAttackRate = punchAttackRate_Damaged;
            m_Speed = speed * damagedSpeedRate;
            fallingSpanwer.SetValues(projectileStartInterval_Damaged, projectileTargetRadius_Damaged, projectileFallingSpeed_Damaged);
        }
    }


    public override void OnFinishStageStartDialogue()
    {
        // Starts 8 units above the original position so the entry jump of StartAttack comes down
        // onto it.
        transform.position = m_OriginalPosition + new Vector3(0, 8);
        SetState(State.Attack, false);
    }

    protected override bool CanChangeHitState()
    {
        if (m_State == State.Idle)
            return true;

        // Hits can change state while idle, or during an attack between FollowMove phases.
        if (m_State == State.Attack && m_FollowMove.isFollow == false)
            return true;

        return false;
    }

    void OnTargetArrivedEvent(bool isPriorityTarget)
    {
    }

    //override
    protected override void PostSetState()
    {
        base.PostSetState();
        // Every state change ends following and projectile fire, so a state interrupted mid-move
        // or mid-rain does not keep moving or firing.
        m_FollowMove.isFollow = false;

        OnStopProjectile();
    }

    public override void WakeUp()
    {
        base.WakeUp();
        SetState(State.Provoke, false);
    }

    protected override void StartDie()
    {
        base.StartDie();
        fallingSpanwer.StopFire();

        m_FollowMove.isFollow = false;
        // The spawner is stopped here directly, since dying may not pass through PostSetState.
        StartCoroutine(ChangeToSolid());
    }

    public override void StartProvoke()
    {
        // Invincible for the whole provoke; OnFinishProvoke clears it.
        invincible = true;
        base.StartProvoke();
    }

    public void OnPlayProvokeSound(int index)
    {
        SoundManager.Instance.PlayEffect3(provokeClipArray[index]);
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        invincible = false;
        SetState(State.Attack, false);
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();

        // Only resumes attacking while the stage is running and the player lives; otherwise it
        // stays idle.
        if (StageManager.Instance.isPlaying && !m_Player.IsDead())
        {
            SetState(State.Attack, false);
        }
    }

    //애니메이션 이벤트
    public void OnStartLandingProjectile()
    {
        // Drops landingProjectileCount projectiles at once, each scattered around the enemy's own
        // position.
        for(int i = 0; i < landingProjectileCount; ++i)
        {
            fallingSpanwer.Fire(transform.position);
        }
    }

    public void OnFollowMoveStart()
    {
        m_FollowMove.isFollow = true;
        SoundManager.Instance.PlayEffect(attackClip);
    }

    public void OnFollowMoveStop()
    {
        m_FollowMove.isFollow = false;
    }

    public void OnAttackLandingSound()
    {
        SoundManager.Instance.PlayEffect(afterAttackClip);
    }

    protected override void StartAttack()
    {
        base.StartAttack();

        if (m_IsJumpForEnterStage)
        {
            // The entry jump lands on the original position at a fixed speed of 17 and reveals the
            // hidden body.
            m_FollowMove.secondFixedTargetPosition = m_OriginalPosition;
            m_FollowMove.ChangeSpeed(17);
            bodyTransform.gameObject.SetActive(true);
        }
        else
        {
            SetAttackTargetPosition();
        }
    }

    void SetAttackTargetPosition()
    {
        // Aims at the player plus FollowMove's offset, then clamps into the rectangle between the
        // two boundary transforms: moveBoundaryUpLeft gives the top y and the smallest x,
        // moveBoundaryRightDown the bottom y and the largest x.
        m_FollowMove.secondFixedTargetPosition = m_PlayerObject.transform.position + m_FollowMove.targetOffset;
        m_FollowMove.ChangeSpeed(m_Speed);

        m_FollowMove.secondFixedTargetPosition.y = Mathf.Min(m_FollowMove.secondFixedTargetPosition.y, moveBoundaryUpLeft.position.y);
        m_FollowMove.secondFixedTargetPosition.y = Mathf.Max(m_FollowMove.secondFixedTargetPosition.y, moveBoundaryRightDown.position.y);

        m_FollowMove.secondFixedTargetPosition.x = Mathf.Max(m_FollowMove.secondFixedTargetPosition.x, moveBoundaryUpLeft.position.x);
        m_FollowMove.secondFixedTargetPosition.x = Mathf.Min(m_FollowMove.secondFixedTargetPosition.x, moveBoundaryRightDown.position.x);
    }

    public override void OnFinishAttack()
    {
        if (IsDead())
            return;
        base.OnFinishAttack();

        // The entry landing triggers no attack logic; it goes idle and hands over to the second
        // start dialogue.
        if (m_IsJumpForEnterStage)
        {
            m_IsJumpForEnterStage = false;
            SetState(State.Idle, false);
            StageManager.Instance.StartStageStart2Dialogue();
            return;
        }

        if (m_Player.isDead)
        {
            SetState(State.Idle, false);
            return;
        }

        // Counted only for ordinary landings while the player lives.
        ++m_JumpAttackCount;

        if (m_JumpAttackCount >= projectileAttackCountPer)
        {
            m_JumpAttackCount = 0;
            SetState(State.Attack3, false);
            return;
        }

        // Choosing Attack2 skips re-aiming; otherwise the next jump target is set from the
        // player's current position.
        if (noticeTrigger.isInTrigger && Random.value <= m_PunchAttackRate)
        {
            SetState(State.Attack2, false);
        }
        else
        {
            SetAttackTargetPosition();
        }
    }

    protected override void StartAttack2()
    {
        base.StartAttack2();
        m_IsSuccessPunch = false;
        pullbackConllision.canCollision = true;
    }

    public void OnStartAttack2Sound(int index)
    {
        SoundManager.Instance.PlayEffect3(attack2ClipArray[index]);
    }

    void PunchAttackHitedToPlayer(GameObject targetObject)
    {
        if (m_Player.invincible)
            return;
        // The player's SortingOrderChild is disabled so the order set below holds, one less than
        // the attach sprite, which draws the player behind it while held.
        m_Player.bodySpriteRenderer.gameObject.GetComponent<SortingOrderChild>().enabled = false;

        SpriteRenderer[]    childSprites = m_Player.bodySpriteRenderer.GetComponentsInChildren<SpriteRenderer>();

        for(int i = 0; i < childSprites.Length; ++i)
        {
            childSprites[i].sortingOrder = puchAttackAttachSprite.sortingOrder - 1;
        }

        // Input stays stopped until OnDoPucnAttackDamage resumes it.
        StageManager.Instance.StopJoystick();

        m_IsSuccessPunch = true;
        // Disables the pull-back collision while holding the player; OnDoPucnAttackDamage and
        // InitAttack re-enable it.
        pullbackConllision.canCollision = false;
        OnStartAttack2Sound(2);

    }

    public override void OnFinishAttack2()
    {
        if (IsDead())
            return;
        base.OnFinishAttack2();

        // A landed punch goes on to AfterAttack2, whose animation presumably calls
        // OnDoPucnAttackDamage; a missed punch returns to jumping, or idles if the player is dead.
        if (m_IsSuccessPunch)
        {
            SetState(State.AfterAttack2, false);
            return;
        }

        if (m_Player.isDead)
        {
            SetState(State.Idle, false);
            return;
        }

        SetState(State.Attack, false);
    }

    protected override void Update()
    {
        base.Update();
        if (m_IsSuccessPunch)
        {
            // While held, the player follows the attach transform every frame and is drawn only
            // while that transform's object is active.
            m_Player.transform.position = punchAttackAttachTransform.position;
            m_Player.bodySpriteRenderer.enabled = punchAttackAttachTransform.gameObject.activeSelf;
        }
    }

    public override bool IsHit(HitInfo info)
    {
        if (m_IsSuccessPunch)
            return false;

        return base.IsHit(info);
    }

    /// <summary>
    /// Releases the held player, restores sorting and input, then deals a 1000 damage hit pushing
    /// downward; canEvade is cleared around the OnHit call and set back afterwards.
    /// </summary>
    public void OnDoPucnAttackDamage()
    {
        m_IsSuccessPunch = false;
        pullbackConllision.canCollision = true;
        m_Player.bodySpriteRenderer.enabled = true;

        m_Player.bodySpriteRenderer.gameObject.GetComponent<SortingOrderChild>().enabled = true;

        StageManager.Instance.PlayJoystick();
        m_Player.canEvade = false;
        m_Player.OnHit(new HitInfo(1000, m_Player.transform.position, Vector3.down, 10));
        m_Player.canEvade = true;
    }

    public override void OnFinishAfterAttack2()
    {
        if (IsDead())
            return;
        base.OnFinishAfterAttack2();
        SetState(State.Idle, false);
    }

    protected override void StartAttack3()
    {
        base.StartAttack3();
    }

    public void OnStartAttack3Sound()
    {
        SoundManager.Instance.PlayEffect(attack3Clip);
    }

    public void OnStartAfterAttack3Sound()
    {
        SoundManager.Instance.PlayEffect(afterAttack3Clip);
    }

    public void OnStartProjectile()
    {
        fallingSpanwer.StartFire();
    }

    public void OnStopProjectile()
    {
        fallingSpanwer.StopFire();
    }

    public override void OnFinishAttack3()
    {
        if (IsDead())
            return;
        base.OnFinishAttack3();

        // After the projectile attack it returns to jumping unless the player has died.
        if (m_Player.isDead)
        {
            SetState(State.Idle, false);
            return;
        }

        SetState(State.Attack, false);
    }

    //MonoBehaviour 
    protected override void Awake()
    {
        base.Awake();

        // FollowMove is fetched in Awake, so it is available to Init and every state method.
        m_FollowMove = GetComponent<FollowMove>();
    }
}
