/*
 * Runs a second boss through a looping inspector list of attack patterns, with a separate list for
 * the damaged state. CheckNextPattern runs after provoke, idle, each attack and each timed move;
 * it reads the entry at m_AttackIndex, wraps to 0 past the end, and then advances. Laser and
 * timed-move entries go through Move, where FollowMove's arrival callback starts the laser or a
 * punch. Thunderballs come from pooled objects at paired start positions and angles, and a live
 * count stops the looping sound when the last ball goes. In the damaged state some balls split on
 * their first bounce and a spawner adds thunder strikes.
 */
using UnityEngine;

public class Ulrich2 : EnemyObject
{
    /// <summary>
    /// Idle, Move7Sec and Move3Sec are filler steps rather than attacks; OnValidate treats them
    /// differently from attacks.
    /// </summary>
    public enum AttackPattern
    {
        Attack1 = 0,
        Attack2 = 1,
        Attack4 = 2,
        Idle = 3,
        Move7Sec = 4,
        Move3Sec = 5,
    }

    [Header("Ulrich2 EventScene")]
    public BaseDoorController elevatorController;
    public Transform pascalTextBalloonPosition;
    public Transform ulrichTextBalloonPosition;

    [Header("Ulrich2")]
    public Ulrich2SoundPlayer soundPlayer;
    public ObjectPool objectPool;

    [Header("Attack1 Lazer")]
    public GameObject lazerObject;
    public Transform burnGroundPosition;
    public GameObject burnGroundObject;

    [Header("Attack2 Crap Projectile")]
    public GameObject crapNameObject;

    [Header("Attack4 ThunderBall")]
    public AudioClip thnderBallLoopClip;
    public GameObject thunderBallNameObject;
    public Transform[] thunderBallStartPositionArray;
    /// <summary>
    /// Paired by index with thunderBallStartPositionArray; OnValidate logs an error when the
    /// lengths differ.
    /// </summary>
    public float[] thunderBallStartAngleArray;

    [Header("Attack4(Damaged) Thunder")]
    public Ulrich2ThunderSpanwer thunderSpanwer;

    public AttackPattern[] attackPattern = new AttackPattern[0];
    public AttackPattern[] attackPattern_Damaged = new AttackPattern[0];
    private AttackPattern[] m_AttackPattern;
    /// <summary>
    /// Index of the next entry to run; CheckNextPattern wraps it to 0.
    /// </summary>
    private uint m_AttackIndex;

    public float damagedSpeedRate = 1.5f;
    
    private bool m_IsInMakeBurnGround;
    public float burnGroundMakeInterval = 0.2f;
    private float m_ElapsedBurnGroundTime;

    private FollowMove m_FollowMove;
    private float m_RemainMoveTime;                                  // 움직이는 시간
    private bool m_IsMovingForLaserAttack;                          // 레이저 어택하기 위해서 움직이고 있는중이다

    public float crapLeftAngle = 40f;
    public float crapRightAngle = -40f;

    [Header("Attack3 Punch Attack")]
    public float punchMinThreshold = 0.2f;
    public float punchMaxThreshold = 0.8f;

    public float thunderBallSpeed = 3f;
    public int thunderBallBounceCount = 3;
    public float thunderBallAngleRandomRange = 15;
    /// <summary>
    /// Number of start positions whose balls split on their first bounce in the damaged state.
    /// </summary>
    public int thunderBallDeplicateCountWhenBounce = 2;

    /// <summary>
    /// One flag per start position, with the first thunderBallDeplicateCountWhenBounce entries
    /// true. It is shuffled before each damaged volley, so with 5 positions and a count of 2,
    /// [T,T,F,F,F] picks 2 random positions to split.
    /// </summary>
    private bool[] m_ArrayForShuffle;
    private int m_LiveThunderballCount;                         // 나온 번개공의 갯수 0이 되면 사운드 stop

    public int thunderSpawnCount = 6;
    public float thunderSpawnInterval = 0.1f;
    public float thunderTargetRange = 3f;

    /// <summary>
    /// Editor-time checks only; they log warnings and errors but change no values.
    /// </summary>
    protected override void OnValidate()
    {
        base.OnValidate();

        if (punchMinThreshold <= 0 || punchMaxThreshold <= 0.01f)
        {
            Debug.LogWarning("punchMinThreshold or punchMaxThreshold Muse Bigger than 0.01f");
        }

        // Each attack entry is compared with the next one, and the last entry is compared with the
        // first. For example, [Attack1, Attack1] errors, [Attack1, Idle, Attack1] passes, and a
        // one-entry list errors because it meets itself. The break logs only the first repeat
        // found.
        int nextIndex = 0;
        for (int i = 0; i < attackPattern.Length; i++)
        {
            if (attackPattern[i] == AttackPattern.Idle || attackPattern[i] == AttackPattern.Move3Sec || attackPattern[i] == AttackPattern.Move7Sec)
            {
                continue;
            }

            nextIndex = i + 1;
            if (nextIndex >= attackPattern.Length)
            {
                nextIndex = 0;
            }

            if (attackPattern[i] == attackPattern[nextIndex])
            {
                Debug.LogError("attackPattern can not be same pattern continuously");
                break;
            }
        }

        nextIndex = 0;
        for (int i = 0; i < attackPattern_Damaged.Length; i++)
        {
            if (attackPattern_Damaged[i] == AttackPattern.Idle || attackPattern_Damaged[i] == AttackPattern.Move3Sec || attackPattern_Damaged[i] == AttackPattern.Move7Sec)
            {
                continue;
            }

            nextIndex = i + 1;
            if (nextIndex >= attackPattern_Damaged.Length)
            {
                nextIndex = 0;
            }

            if (attackPattern_Damaged[i] == attackPattern_Damaged[nextIndex])
            {
                Debug.LogError("attackPattern can not be same pattern continuously");
                break;
            }
        }

        if (thunderBallStartPositionArray.Length != thunderBallStartAngleArray.Length)
        {
            Debug.LogError("Error  thunderBallStartPositionArray.Length != thunderBallStartAngleArray.Length");
        }
    }

    /// <summary>
    /// Seeds the split flags, points FollowMove at the player and resets attack state. It then
    /// clears leftover projectiles, the pool and the loop sound so a retry starts clean.
    /// </summary>
    public override void Init()
    {
        base.Init();

        m_ArrayForShuffle = new bool[thunderBallStartPositionArray.Length];

        for (int i = 0; i < m_ArrayForShuffle.Length; i++)
        {
            m_ArrayForShuffle[i] = (i < thunderBallDeplicateCountWhenBounce);
        }

        m_FollowMove.targetTransform = m_Player.transform;

        InitAttack();

        StopAllProjectiles();
        objectPool.Reset();
        SoundManager.Instance.StopEffect3Loop();

        if (Global.Instance.IsNormalDifficulty())
        {
            textBalloonTransform = pascalTextBalloonPosition;
        }
        else
        {
            textBalloonTransform = ulrichTextBalloonPosition;
        }
    }

    /// <summary>
    /// On the first Normal-difficulty attempt, BeforeIdle is entered with animator speed 0. It
    /// stays frozen until DialogeFunction or WakeUp sets the speed back to 1.
    /// </summary>
    protected override void SetInitAnimationState()
    {
        if (SceneSingleton<StageManager>.Instance.retryCount == 0 && Global.Instance.IsNormalDifficulty())
        {
            m_Animator.speed = 0f;
            SetState(State.BeforeIdle, true);
        }
        else
        {
            m_Animator.speed = 1f;
            SetState(State.Idle, true);
        }
    }

    /// <summary>
    /// Called when BeforeIdle ends; it advances the dialogue and moves the text balloon to Ulrich's
    /// position.
    /// </summary>
    public void OnFinishBeforeIdle()
    {
        SetState(State.Idle);
        SceneSingleton<StageManager>.Instance.dialogueController.NextDialogue();
        textBalloonTransform = ulrichTextBalloonPosition;
    }

    /// <summary>
    /// Every state change hides the laser and stops burn-ground spawning, so leaving Attack early
    /// cleans both up.
    /// </summary>
    protected override void PostSetState()
    {
        base.PostSetState();
        lazerObject.SetActive(false);
        m_IsInMakeBurnGround = false;
    }

    /// <summary>
    /// Restarts the pattern list at entry 0 and clears the thunderball count. Only the damaged
    /// setup initialises the thunder spawner.
    /// </summary>
    protected override void InitAttack()
    {
        base.InitAttack();
        // 공격 패턴 초기화

        m_AttackIndex = 0;
        m_IsMovingForLaserAttack = false;
        m_LiveThunderballCount = 0;

        if (m_DamageState == DamageState.Normal)
        {
            m_Speed = speed;
            m_AttackPattern = attackPattern;
        }
        else
        {
            m_Speed = speed * damagedSpeedRate;
            m_AttackPattern = attackPattern_Damaged;
            thunderSpanwer.Init(thunderSpawnCount, thunderSpawnInterval, thunderTargetRange, m_Player.transform);
        }
        m_FollowMove.Init(m_Speed, OnTargetArrivedEvent, 0.01f);
    }

    /// <summary>
    /// Following stops first, even when dead. If the stage is not playing or the player is dead,
    /// the boss idles and the index does not advance. Wrap example: a list of 3 with index 3 reads
    /// entry 0, and the index then becomes 1.
    /// </summary>
    private void CheckNextPattern()
    {
        m_FollowMove.isFollow = false;

        if (IsDead())
        {
            return;
        }

        if (!SceneSingleton<StageManager>.Instance.isPlaying || m_Player.IsDead())
        {
            SetState(State.Idle);
            return;
        }

        if (m_AttackIndex >= m_AttackPattern.Length)
        {
            m_AttackIndex = 0;
        }

        switch (m_AttackPattern[m_AttackIndex])
        {
            case AttackPattern.Attack1:
                MoveToLaserAttackPosition();
                break;
            case AttackPattern.Attack2:
                SetState(State.Attack2);
                break;
            case AttackPattern.Attack4:
                SetState(State.Attack4);
                break;

            case AttackPattern.Move7Sec:
                // Timed moves chase the player; Update ends them after 7 or 3 seconds unless they
                // arrive first.
                m_IsMovingForLaserAttack = false;
                m_RemainMoveTime = 7f;
                SetState(State.Move, true);
                break;
            case AttackPattern.Move3Sec:
                m_IsMovingForLaserAttack = false;
                m_RemainMoveTime = 3f;
                SetState(State.Move, true);
                break;
            case AttackPattern.Idle:
                SetState(State.Idle);
                break;
        }

        m_AttackIndex++;
    }

    // 먼저 나가있는 모든 프로젝타일 삭제한다.
    private void StopAllProjectiles()
    {
        thunderSpanwer.StopFire();
    }

    /// <summary>
    /// Hits interrupt only Idle and Move.
    /// </summary>
    protected override bool CanChangeHitState()
    {
        if (m_State == State.Idle || m_State == State.Move)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Arrivals outside Move are ignored. A laser approach starts Attack, and a timed move that
    /// reaches the player punches with Attack3.
    /// </summary>
    private void OnTargetArrivedEvent(bool isPriorityTarget)
    {
        if (IsDead() || m_State != State.Move)
        {
            return;
        }

        if (m_IsMovingForLaserAttack)
        {
            SetState(State.Attack);
        }
        else
        {
            SetState(State.Attack3);
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_State == State.Move)
        {
            m_RemainMoveTime -= Time.deltaTime;
            // A timed move (Move3Sec/Move7Sec) starts the next pattern when its time runs out, even
            // if the boss hasn't reached the player; one that arrives early punches instead. The
            // laser approach has no time limit and ends on arrival.
            if (!m_IsMovingForLaserAttack && m_RemainMoveTime <= 0)
            {
                CheckNextPattern();
            }
        }
        else if (m_State == State.Attack && m_IsInMakeBurnGround)
        {
            // Drops a pooled burn patch at burnGroundPosition each interval; with 0.2 that is
            // about 5 patches per second. Resetting to 0 drops any leftover time.
            m_ElapsedBurnGroundTime += Time.deltaTime;
            if (m_ElapsedBurnGroundTime >= burnGroundMakeInterval)
            {
                m_ElapsedBurnGroundTime = 0;
                objectPool.GetObjectForType(burnGroundObject.name, burnGroundPosition.position);
            }
        }
    }

    /// <summary>
    /// Unfreezes the BeforeIdle animator and plays the first provoke sound.
    /// </summary>
    public override void DialogeFunction()
    {
        m_Animator.speed = 1f;
        soundPlayer.OnPlayProvokeSound(0);
    }

    /// <summary>
    /// Unfreezes the animator in case BeforeIdle froze it, then provokes.
    /// </summary>
    public override void WakeUp()
    {
        // StartProvoke
        base.WakeUp();

        m_Animator.speed = 1f; 
        SetState(State.Provoke, false);
    }

    /// <summary>
    /// Clears projectiles and starts the solid change. On Normal difficulty the text balloon goes
    /// back to Pascal's position.
    /// </summary>
    protected override void StartDie()
    {
        m_FollowMove.isFollow = false;
        base.StartDie();

        StopAllProjectiles();
        StartCoroutine(ChangeToSolid());
        if (Global.Instance.IsNormalDifficulty())
        {
            textBalloonTransform = pascalTextBalloonPosition;
        }
    }

    /// <summary>
    /// The boss is invincible until OnFinishProvoke, and live thunder projectiles are cleared. The
    /// damaged provoke uses its own trigger and sound and swaps to the damaged image.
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
            ChangeDamagedImage();
        }
    }

    /// <summary>
    /// Ends invincibility and starts the next list entry.
    /// </summary>
    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        invincible = false;
        CheckNextPattern();
    }

    /// <summary>
    /// Moves on to the next entry only while the stage is playing and the player is alive.
    /// </summary>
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

        // The laser approach stops exactly (threshold 0.01) with no target transform. Other moves
        // chase the player and stop at a random 0.2–0.8 distance.
        if (m_IsMovingForLaserAttack)
        {
            m_FollowMove.ChangeThreshold(0.01f);
            m_FollowMove.targetTransform = null;
        }
        else
        {
            m_FollowMove.targetTransform = m_PlayerObject.transform;
            m_FollowMove.ChangeThreshold(Random.Range(punchMinThreshold, punchMaxThreshold));
        }
        m_FollowMove.isFollow = true;
    }

    /// <summary>
    /// If the player died during the move, the boss idles instead of continuing.
    /// </summary>
    public override void OnFinishMove()
    {
        base.OnFinishMove();

        if(m_Player.isDead)
        {
            SetState(State.Idle);
            return;
        }
    }

    protected override void StartAttack()
    {
        base.StartAttack();

        // Cleared so that moves after the laser are normal chases.
        m_IsMovingForLaserAttack = false;
    }

    /// <summary>
    /// The flag must be set before the forced Move so that StartMove and arrival take the laser
    /// branch.
    /// </summary>
    private void MoveToLaserAttackPosition()
    {
        m_IsMovingForLaserAttack = true;
        SetState(State.Move, true);
    }

    /// <summary>
    /// The laser object appears only in the damaged state; PostSetState hides it again.
    /// </summary>
    public void OnActiveLazerObject()
    {
        if (m_DamageState == DamageState.Damaged)
        {
            lazerObject.SetActive(true);
        }
    }

    public void OnPlayDamagedLazerSound()
    {
        if (m_DamageState == DamageState.Damaged)
        {
            soundPlayer.OnPlayAttack1Sound(3);
        }
    }

    /// <summary>
    /// Animation events bracket the burn-ground window read by Update.
    /// </summary>
    public void OnStartGroundBurn()
    {
        m_IsInMakeBurnGround = true;
    }

    public void OnEndGroundBurn()
    {
        m_IsInMakeBurnGround = false;
    }

    public override void OnFinishAttack()
    {
        base.OnFinishAttack();
        CheckNextPattern();
    }

    /// <summary>
    /// Spawns the pooled projectile at the player's current position, rotated around z by
    /// crapLeftAngle when isLeft is 1 and crapRightAngle otherwise.
    /// </summary>
    public void OnSpawnCrapProjectile(int isLeft)
    {
        GameObject newCrap = objectPool.GetObjectForType(crapNameObject.name, m_Player.transform.position);
        newCrap.transform.localEulerAngles = new Vector3(0, 0, isLeft == 1 ? crapLeftAngle : crapRightAngle);
    }

    public override void OnFinishAttack2()
    {
        base.OnFinishAttack2();
        CheckNextPattern();
    }

    public override void OnFinishAttack3()
    {
        base.OnFinishAttack3();
        CheckNextPattern();
    }

    /// <summary>
    /// In the damaged state, Attack4 also starts the spawner's ground effect.
    /// </summary>
    protected override void StartAttack4()
    {
        base.StartAttack4();

        if (m_DamageState == DamageState.Damaged)
        {
            thunderSpanwer.StartGrounds();
        }
    }

    /// <summary>
    /// One ball is fired per start position at its paired angle plus random jitter; base 90 with
    /// range 15 gives 75–105. Only in the damaged state do balls whose shuffled flag is true get
    /// the first-bounce split callback. The looping sound starts after all balls are spawned.
    /// </summary>
    public void OnFireThunderBall()
    {
        if (m_DamageState == DamageState.Damaged)
        {
            // 번개공 발사 시[최초 바운스 체크]
            Utils.ShuffleArray(m_ArrayForShuffle);
        }

        float randomAngle;
        for (int i = 0; i < thunderBallStartPositionArray.Length; i++)
        {
            randomAngle = thunderBallStartAngleArray[i] + Random.Range(-thunderBallAngleRandomRange, thunderBallAngleRandomRange);

            GameObject projectile = objectPool.GetObjectForType(thunderBallNameObject.name);
            Ulrich2ThunderBall script = projectile.GetComponent<Ulrich2ThunderBall>();

            m_LiveThunderballCount++; // 새롭게 갯수 증가

            if (m_DamageState == DamageState.Damaged && m_ArrayForShuffle[i])
            {
                script.Init(thunderBallStartPositionArray[i].position, thunderBallSpeed, randomAngle, thunderBallBounceCount, ThunderBallFirstBound, ThunderBallDeactive);
            }
            else
            {
                script.Init(thunderBallStartPositionArray[i].position, thunderBallSpeed, randomAngle, thunderBallBounceCount, null, ThunderBallDeactive);
            }

        }

        SoundManager.Instance.PlayEffect3Loop(thnderBallLoopClip);

        if (m_DamageState == DamageState.Damaged)
        {
            thunderSpanwer.StartThunders();
        }
    }

    /// <summary>
    /// Called as each ball deactivates. At zero it clamps the count and stops the loop and effect
    /// sounds.
    /// </summary>
    private void ThunderBallDeactive()
    {
        m_LiveThunderballCount--;
        if (m_LiveThunderballCount <= 0)
        {
            m_LiveThunderballCount = 0;
            SoundManager.Instance.StopEffect3Loop();
            SoundManager.Instance.StopEffect3();
        }
    }

    /// <summary>
    /// The split ball starts where the original bounced, with one fewer bounce and the reverse of
    /// its direction. SetDirection overrides the 0 angle given to Init. It also counts as a live
    /// ball.
    /// </summary>
    private void ThunderBallFirstBound(Ulrich2ThunderBall originalBall)
    {
        GameObject obj = objectPool.GetObjectForType(thunderBallNameObject.name);
        Ulrich2ThunderBall script = obj.GetComponent<Ulrich2ThunderBall>();

        m_LiveThunderballCount++; // 새롭게 갯수 증가
        script.Init(originalBall.transform.position, thunderBallSpeed, 0, thunderBallBounceCount - 1, null, ThunderBallDeactive);

        script.SetDirection(-originalBall.GetDirection());
    }

    public override void OnFinishAttack4()
    {
        base.OnFinishAttack4();
        CheckNextPattern();
    }
    /// <summary>
    /// FollowMove must sit on the same GameObject; Init and InitAttack use this cached reference.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_FollowMove = GetComponent<FollowMove>();
    }


    /// <summary>
    /// Touching the player pushes them back from the boss position unless the boss is dead.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            if (IsDead())
            {
                return;
            }
            m_Player.StartPullBack(transform.position);
        }
    }

    /// <summary>
    /// On Normal difficulty this scene's own elevator controller replaces the one passed in.
    /// </summary>
    public override BaseDoorController GetElevatorController(BaseDoorController controller)
    {
        if (Global.Instance.IsNormalDifficulty())
        {
            return elevatorController;
        }
        return base.GetElevatorController(controller);
    }

    /// <summary>
    /// On Normal difficulty the death event scene plays instead: the joystick stops and false
    /// blocks the usual win result.
    /// </summary>
    public override bool CanStartWinResult()
    {
        if (Global.Instance.IsNormalDifficulty())
        {
            SceneSingleton<StageManager>.Instance.StopJoystick();
            SceneSingleton<StageManager>.Instance.StartEnemyDieEventScene(null);
            return false;
        }
        else
        {
            return base.CanStartWinResult();
        }
    }
}
