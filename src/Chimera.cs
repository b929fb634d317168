/*
 * A boss enemy that works through a configured list of attack patterns. CheckNextPattern reads the
 * entry at m_AttackIndex and sets an animation state. Animation events then call the OnFinish and
 * OnStart methods, which fire projectiles or call CheckNextPattern again, and that closes the
 * loop. Update does the per-frame work for a state: the move countdown, rush after-images and
 * timed missiles. FollowMove handles movement and reports arrival to OnTargetArrivedEvent. The
 * damage state picks the pattern list and attack values in InitAttack, and two notice triggers
 * start attack 1 or flag attack 6.
 */
using UnityEngine;

public class Chimera : EnemyObject
{
    /// <summary>
    /// CheckNextPattern maps these entries to states. Attack2 goes to State.Attack2 and Attack3 to
    /// State.BeforeAttack. Attack4 goes to State.Attack4 or first State.BeforeAttack2, and Attack5
    /// to State.AfterAttack or first State.BeforeAttack2. The Move entries go to State.Move, and
    /// Idle or any other value to State.Idle.
    /// </summary>
    public enum AttackPattern
    {
        Attack2 = 0,
        Attack3 = 1,
        Attack4 = 2,
        Idle = 3,
        Move7Sec = 4,
        Move3Sec = 5,
        Attack5 = 6,
    }

    [Header("Chimera")]
    public ChimeraSoundPlayer soundPlayer;
    /// <summary>
    /// Objects shown while the back horn is active and sprites hidden at that time;
    /// OnSetDamagdActiveObject switches the two arrays in opposite directions.
    /// </summary>
    public GameObject[] damagmedActiveObjectArray;
    public SpriteRenderer[] damagmedDeactiveSpriteArray;
    public ObjectPool objectPool;
 
    /// <summary>
    /// Pattern order for the normal damage state, looped by CheckNextPattern; it must hold at least
    /// one entry because the first entry is read after the index wraps. OnValidate flags Attack5
    /// entries here.
    /// </summary>
    public AttackPattern[] attackPattern = new AttackPattern[0];
    /// <summary>
    /// Pattern order once the damage state is Damaged; OnValidate flags Attack4 entries here.
    /// </summary>
    public AttackPattern[] attackPattern_Damaged = new AttackPattern[0];

    [Header("Attack1 Toadie Poison")]
    // Attack1 Toadie Poison
    public LinearProjectiles linearProjectile;
    public Transform attack1StartPosition;
    /// <summary>
    /// Multiplier turning speed into m_Speed when damaged, e.g. speed 4 becomes 6 at the default
    /// 1.5.
    /// </summary>
    public float damagedSpeedRate = 1.5f;
    public NoticeTrigger attack1NoticeTrigger;
    /// <summary>
    /// Chance, compared against Random.value, that reaching the player starts attack 1 instead of
    /// the next pattern; 0.4 gives about 40 percent.
    /// </summary>
    public float attack1RateWhenArrivedToPlayer = 0.4f;

    /// <summary>
    /// Count and angle gap of the fan in OnStartPoisonProjectile; InitAttack swaps in the _Damaged
    /// values when damaged.
    /// </summary>
    public int attack1FireCount = 3;
    public int attack1FireCount_Damaged = 4;
    public float attack1FireAngleGap = 30f;
    public float attack1FireAngleGap_damaged = 25f;

    public float attack1Speed = 3f;
    public float attack1LifeDistance = 5f;
    /// <summary>
    /// Life distance given to the poison projectiles instead of attack1LifeDistance when damaged.
    /// </summary>
    public float attack1LifeDistance_Damaged = 6f;

    /// <summary>
    /// Passed to attack1NoticeTrigger.Init with the rate below; its callback starts attack 1 only
    /// from Move.
    /// </summary>
    public float attack1NoticeTime = 5f;
    public float attack1NoticeRate = 1f;
    
    [Header("Attack2 Three Head Bullet")]
    // Attack2 Three Head Bullet
    public Transform monkeyProjectilePosition;
    public RandomRangeProjectiles monkeyProjectiles;
    public Transform goatProjectilePosition;
    public RandomRangeProjectiles goatProjectiles;
    public Transform lionProjectilePosition;
    public LinearProjectiles lionProjectiles;
    public ContinuousLinearProjectiles snakeProjectiles;

    /// <summary>
    /// The monkey and goat volleys are set up in InitAttack with these speeds, per-shot counts,
    /// spread ranges, intervals and set counts; their base angle is aimed at the player each time a
    /// volley starts.
    /// </summary>
    public float monkeySpeed = 2f;
    public int monkeyCountOnce = 10;
    public float monkeyAngleRange = 30f;
    public float monkeyFireInterval = 0.1f;
    public int monkeyFireSetCount = 5;

    public float goatSpeed = 2f;
    public int goatCountOnce = 3;
    public float goatAngleRange = 45f;
    public float goatFireInterval = 0.66f;
    public int goatFireSetCount = 4;

    public float lionSpeed = 4f;
    /// <summary>
    /// Lion shots form a fan centred on -90 degrees; see OnStartLionProjectile.
    /// </summary>
    public int lionCount = 2;
    public float lionAngleGap = 15f;

    public float snakeSpeed = 4f;
    public float snakeFireInterval = 0.1f;
    /// <summary>
    /// Its sign decides which edge of the snakeSineWaveMaxAngle sweep the snake stream starts from
    /// in OnStartSnakeProjectile.
    /// </summary>
    public float snakeSineWaveRadianSpeed = 0.15f;
    public float snakeSineWaveMaxAngle = 120f;


    [Header("Attack3 Front Rush")]
    // Attack3 Front Rush
    public GameObject attack3AfterImage;
    /// <summary>
    /// Half-width of the angle window, measured with CheckNextPattern's +90 offset, inside which
    /// attack 3 starts; outside it the entry is skipped.
    /// </summary>
    public float attack3SightAngle = 60f;
    /// <summary>
    /// StartBeforeAttack puts the rush target this far from the boss along the direction to the
    /// player.
    /// </summary>
    public float attack3RushDistance = 20f;
    public float attack3RushSpeed = 20f;
    /// <summary>
    /// After-image spacing in seconds, shared by both rushes; OnValidate logs an error below 0.034.
    /// </summary>
    public float rushAfterImageInterval = 0.05f;

    // Attack4 Back Rush And missile
    public float attack4RushSpeed = 30f;
    [Header("Attack4 Back Rusn And missile")]
    public MissileController missileController;
    public Transform missileLeftPosition;
    public Transform missileRightPosition;
    public float missileInterval = 0.5f;
    /// <summary>
    /// Angles given to missileController.SetValue before firing from the matching side.
    /// </summary>
    public int missileLeftAngle = -135;
    public int missileRightAngle = -45;
    /// <summary>
    /// The point the boss retreats to before attacks 4 and 5; being within 1.5 units of it counts
    /// as already there.
    /// </summary>
    public Transform attack4BackPosition;
    public GameObject attack4AfterImage;

    [Header("Attack5 Wave Splash")]
    // Attack5 Wave Splash
    public Transform attack5LeftPosition;
    public Transform attack5RightPosition;
    public GameObject verticalWaveProjectile;
    public int attack5WaveCount = 3;
    /// <summary>
    /// Horizontal gap between waves; the row is centred on the launch point, e.g. 3 waves 5 apart
    /// start at x minus 5.
    /// </summary>
    public float attack5WaveDistanceX = 5f;
    public float attack5WaveSpeed = 3f;


    [Header("Attack6 Back Horn")]
    // Attack6 Back Horn
    public NoticeTrigger attack6NoticeTrigger;
    /// <summary>
    /// Time and rate for attack6NoticeTrigger.Init; InitAttack lets this trigger notice only in the
    /// damaged state.
    /// </summary>
    public float attack6NoticeTime = 3f;
    public float attack6NoticeRate = 0.5f;

    // 공격 패턴 인덱스.
    private uint m_AttackIndex = 0;
    // 남은 이동 시간
    private float m_RemainMoveTime;
    // 추적 스크립트.
    private FollowMove m_FollowMove;

    // 현재 공격의 패턴.
    private AttackPattern[] m_AttackPattern;

    // 등짐의 뿔이 살아있는가.
    private bool m_IsActiveHorn = false;

    // 현재 패턴의 1번으로 발사되는 투사체의 갯수
    private int m_Attack1FireCount;
    // 현재 패턴의 1번의 발사 각도 간격.
    private float m_Attack1FireAngleGap;

    // 깜박이는 잔상 생성하기 위한 경과 시간.
    private float m_RushElapsedTime;
    // 미사일 발사를 위한 경과 시간
    private float m_MissileElapsedTime;
    // 이번 프레임에 미사일을 발사하는가?
    private bool m_IsFireMissile;

    // 이달린 상태에 공격6인가
    private bool m_IsTrrigerOnAttack6;

    /// <summary>
    /// Editor-time check that only logs errors, for intervals under 0.034 seconds and for patterns
    /// not allowed in a damage state; it changes no values.
    /// </summary>
    protected override void OnValidate()
    {
        base.OnValidate();

        if (goatFireInterval < 0.034f)
        { Debug.LogError("Muse Be goatFireInterval > 0.034f "); }
        if (monkeyFireInterval < 0.034f)
        { Debug.LogError("Muse Be monkeyFireInterval > 0.034f "); }
        if (rushAfterImageInterval < 0.034f)
        { Debug.LogError("Muse Be attack3AfterImageInterval > 0.034f "); }
        if (missileInterval < 0.034f)
        { Debug.LogError("Muse Be missileInterval > 0.034f "); }
        if (snakeFireInterval < 0.034f)
        { Debug.LogError("Muse Be snakeFireinterval > 0.034f "); }
        for (int i = 0; i < attackPattern.Length; ++i)
        {
            if (attackPattern[i] == AttackPattern.Attack5)
            { Debug.LogError("NormalAttackPattern Cant Have Attack5  index at " + i); }
        }
        for (int i = 0; i < attackPattern_Damaged.Length; ++i)
        {
            if (attackPattern_Damaged[i] == AttackPattern.Attack4)
            { Debug.LogError("DamagedAttackPattern Cant Have Attack4  index at " + i); }
        }
    }

    /// <summary>
    /// Resets the pool, hides the horn and sets up attack values, then wires each notice trigger to
    /// its callback.
    /// </summary>
    public override void Init()
    {
        base.Init();
        objectPool.Reset();
        // 0 turns the horn objects off and turns the plain sprites back on.
        OnSetDamagdActiveObject(0);
        InitAttack();
        // OnNoticeTriggerEventAttack1 starts attack 1 directly, while OnNoticeTriggerEventAttack6
        // only raises a flag for the next CheckNextPattern.
        attack1NoticeTrigger.Init(OnNoticeTriggerEventAttack1, false, attack1NoticeTime, attack1NoticeRate);
        attack6NoticeTrigger.Init(OnNoticeTriggerEventAttack6, true, attack6NoticeTime, attack6NoticeRate);
    }

    protected override void SetInitAnimationState()
    {
        SetState(State.BeforeIdle, true);
    }

    // 등짐의 뿔 활성화, 비활성화를 셋하고 애니메이션 컨트롤러를 비활성화 활성화를 세팅함
    public void OnSetDamagdActiveObject(int active)
    {
        // Any value other than 1 turns the horn off. While the horn is on and the boss is damaged,
        // body contact hits the player instead of pulling them back; see CollisionToPlayer.
        m_IsActiveHorn = active == 1 ? true : false;
        for (int i = 0; i < damagmedActiveObjectArray.Length; ++i)
        { damagmedActiveObjectArray[i].SetActive(m_IsActiveHorn); }
        for (int i = 0; i < damagmedDeactiveSpriteArray.Length; ++i)
        { damagmedDeactiveSpriteArray[i].enabled = !m_IsActiveHorn; }
    }

    // 발사 각도를 세팅함
    protected override void InitAttack()
    {
        base.InitAttack();
        // Every parameter reset restarts the pattern list at its first entry and drops any pending
        // attack 6.
        m_AttackIndex = 0;
        m_IsTrrigerOnAttack6 = false;
        // The damage state picks the speed, the pattern array, the poison range and fan, and
        // whether attack 6 can be noticed. Snake values are set only when damaged, matching
        // OnStartSnakeProjectile, which does nothing otherwise.
        if (m_DamageState == DamageState.Normal)
        {
            // 기본 단계일 때 값
            m_Speed = speed;
            m_AttackPattern = attackPattern;
            linearProjectile.Init(attack1StartPosition, attack1Speed, attack1LifeDistance, true);
            m_Attack1FireCount = attack1FireCount;
            m_Attack1FireAngleGap = attack1FireAngleGap;
            attack6NoticeTrigger.canNotice = false;
        }
        else
        {
            // 손상됐을 때 값
            m_Speed = speed * damagedSpeedRate;
            m_AttackPattern = attackPattern_Damaged;
            linearProjectile.Init(attack1StartPosition, attack1Speed, attack1LifeDistance_Damaged, true);
            m_Attack1FireCount = attack1FireCount_Damaged;
            m_Attack1FireAngleGap = attack1FireAngleGap_damaged;
            snakeProjectiles.SetValue(snakeSpeed, snakeFireInterval, snakeSineWaveRadianSpeed, snakeSineWaveMaxAngle);
            attack6NoticeTrigger.canNotice = true;
        }
        monkeyProjectiles.Init(monkeyProjectilePosition, 
            0f, monkeyAngleRange, monkeySpeed, monkeyCountOnce, monkeyFireInterval, monkeyFireSetCount, 0f);
        goatProjectiles.Init(goatProjectilePosition, 
            0f, goatAngleRange, goatSpeed, goatCountOnce, goatFireInterval, goatFireSetCount, 0f);
        lionProjectiles.Init(lionProjectilePosition, lionSpeed, 0f, true);
        // FollowMove moves at the speed for this state and reports arrival to
        // OnTargetArrivedEvent.
        m_FollowMove.Init(m_Speed, OnTargetArrivedEvent, 0.5f);
    }

    /// <summary>
    /// Only Idle and Move accept the hit state; any other state, such as an attack or a rush,
    /// refuses it.
    /// </summary>
    protected override bool CanChangeHitState()
    {
        if (m_State == State.Idle || m_State == State.Move)
        { return true; }
        return false;
    }

    #region 이동 처리
    /////////////////// 이동 처리 /////////////////////////////////////////////////
    // 이동이 끝나면 패턴에 따른 상태 변경.
    private void OnTargetArrivedEvent(bool isPriorityTarget)
    {
        if (IsDead()) { return; }
        // A null target with a rush state means FollowMove was heading to a fixed point set in
        // StartBeforeAttack or StartBeforeAttack2. Arrival there only restores animator speed and
        // leaves the next step to animation events.
        if (m_FollowMove.targetTransform == null &&
            (m_State == State.BeforeAttack2 || m_State == State.BeforeAttack))
        {
            // 플레이어로 멈춘게 아니고 돌진 중인 상태였다면 이동속도를 정상적으로 되돌림.
            m_Animator.speed = 1f;
            return;
        }
        // Otherwise the boss reached the player. With rate 0.4, a Random.value of 0.3 starts
        // attack 1, and 0.7 moves on to the next pattern.
        if (attack1RateWhenArrivedToPlayer > Random.value)
        { SetState(State.Attack); }
        else { CheckNextPattern(); }
    }

    // 다음 패턴을 체크함.
    private void CheckNextPattern()
    {
        // Before any early return, stops following and points FollowMove back at the player at
        // normal speed, undoing any rush target or rush speed.
        m_FollowMove.isFollow = false;
        m_FollowMove.targetTransform = EnemyObject.m_Player.transform;
        m_FollowMove.ChangeSpeed(m_Speed);
        if (IsDead()) { return; }
        // When the stage is not playing or the player is dead the boss idles, and OnFinishIdle
        // then returns without coming back here while that holds.
        if (!SceneSingleton<StageManager>.Instance.isPlaying || EnemyObject.m_Player.IsDead())
        { SetState(State.Idle); return; }
        // A pending attack 6 goes before the pattern list and does not advance m_AttackIndex;
        // OnFinishAfterAttack2 clears the flag.
        if (m_IsTrrigerOnAttack6 && m_DamageState == DamageState.Damaged)
        {
            // 상처입은 상태에서 공격 6의 트리거에 맞으면 공격 패턴 다 무시하고 바로 공격 6으로
            SetState(State.AfterAttack2);
            return;
        }
        // Wraps to the first entry once the index passes the end, so the list loops; e.g. with 3
        // entries, index 3 becomes 0.
        if (m_AttackIndex >= m_AttackPattern.Length)
        { m_AttackIndex = 0; }
        switch (m_AttackPattern[m_AttackIndex])
        {
            // 세 머리 투사체 발사
            case AttackPattern.Attack2:
                SetState(State.Attack2);
                break;
            // 돌진 공격
            case AttackPattern.Attack3:
                // The rush starts only when this offset angle lies within plus or minus
                // attack3SightAngle.
                float angle = Utils.CalAngleDegree(this.transform.position, EnemyObject.m_Player.transform.position) + 90;
                if (angle <= attack3SightAngle && angle >= -attack3SightAngle)
                { SetState(State.BeforeAttack); }
                else
                {
                    // Skipping recurses into the next entry; the return avoids the shared
                    // increment below, which the recursive call already performs.
                    ++m_AttackIndex;
                    CheckNextPattern();
                    return;
                }
                break;
            // 뒤로간 뒤 미사일 발사
            case AttackPattern.Attack4:
                // Near the back position the missiles start at once; otherwise the boss first
                // rushes there, and OnFinishBeforeAttack2 then picks by damage state.
                if (Utils.IsArrived(this.transform.position, attack4BackPosition.position, 1.5f))
                { SetState(State.Attack4); }
                else { SetState(State.BeforeAttack2); }
                break;
            // 7초간 이동
            case AttackPattern.Move7Sec:
                // Sets the countdown that Update lowers while in Move; at zero Update calls this
                // method again.
                m_RemainMoveTime = 7f;
                SetState(State.Move, true);
                break;
            // 3초간 이동
            case AttackPattern.Move3Sec:
                m_RemainMoveTime = 3f;
                SetState(State.Move, true);
                break;

            case AttackPattern.Attack5:
                // Uses the same back position as attack 4 and ends in AfterAttack, either directly
                // or after the retreat.
                if (Utils.IsArrived(this.transform.position, attack4BackPosition.position, 1.5f))
                { SetState(State.AfterAttack); }
                else { SetState(State.BeforeAttack2); }
                break;

            default:
                SetState(State.Idle);
                break;
        }
        // Advances for the next call after every branch that did not return early.
        ++m_AttackIndex;
    }

    // 셋상태 후 추가로 셋팅.
    protected override void PostSetState()
    {
        base.PostSetState();
        // Every state change stops missile fire and resets animator speed. It enables attack 1's
        // trigger and following only in Move, so other states must turn following on themselves,
        // as OnStartFastMove does.
        m_IsFireMissile = false;
        m_Animator.speed = 1f;
        attack1NoticeTrigger.canNotice = m_State == State.Move ? true : false;
        m_FollowMove.isFollow = m_State == State.Move ? true : false;
    }

    protected override void Update()
    {
        base.Update();
        // 매 프레임 호출
        if (m_State == State.Move)
        {
            // 현재 위치의 y값이 목적지의 y 방향에 위치하고 있으면 위로, 아니면 아래로 향하게.
            if (m_FollowMove.targetPosition.y > this.transform.position.y)
            { m_Animator.SetFloat(MetaData.k_Hash_MoveY, 1); }
            else { m_Animator.SetFloat(MetaData.k_Hash_MoveY, -1); }
            // 이동시간을 빼줌. 제한 시간이 지나면 다음 패턴으로 바꿈.
            m_RemainMoveTime -= Time.deltaTime;
            // Reaching zero moves on without waiting for arrival; e.g. Move3Sec at 60 frames per
            // second ends after about 180 frames.
            if (m_RemainMoveTime <= 0f)
            { CheckNextPattern(); }
        }
        else if (m_State == State.BeforeAttack)
        {
            // NOTE: 이함수에서는 공격 3의 돌진전 애니메이션 체크.
            if (m_FollowMove.isFollow == false) { return; }
            // 잔상 시간 체크
            m_RushElapsedTime += Time.deltaTime;
            // 잔상 생성
            if (m_RushElapsedTime >= rushAfterImageInterval)
            {
                // Subtracting the interval instead of zeroing it keeps the spacing steady when a
                // frame overshoots; e.g. 0.07 elapsed with interval 0.05 leaves 0.02.
                m_RushElapsedTime -= rushAfterImageInterval;
                objectPool.GetObjectForType(attack3AfterImage.name, this.transform.position);
            }
        }
        else if (m_State == State.BeforeAttack2)
        {
            // NOTE: 이함수에서는 공격 4의 돌진전 애니메이션 체크.
            if (m_FollowMove.isFollow == false) { return; }
            // 잔상 시간 체크
            m_RushElapsedTime += Time.deltaTime;
            // 잔상 생성
            if (m_RushElapsedTime >= rushAfterImageInterval)
            {
                // The attack 4 retreat uses the same timing and counter, reset in
                // StartBeforeAttack2; nothing spawns until following is turned on.
                m_RushElapsedTime -= rushAfterImageInterval;
                objectPool.GetObjectForType(attack4AfterImage.name, this.transform.position);
            }
        }
        else if (m_State == State.Attack4)
        {
            // NOTE: 이함수에서는 공격 4의 미사일 발사 체크.
            if(m_IsFireMissile == false) { return; }
            // 미사일 발사 시간 체크.
            m_MissileElapsedTime += Time.deltaTime;
            // StartAttack4 primes the elapsed time to a full interval, so the first missile leaves
            // on the first frame after OnFireMissile enables firing.
            if (m_MissileElapsedTime >= missileInterval)
            {
                m_MissileElapsedTime -= missileInterval;
                // Each shot picks a side with even odds and sets that side's launch angle before
                // firing at the player.
                if (Random.value > 0.5f)
                {
                    missileController.SetValue(missileLeftAngle);
                    missileController.Fire(missileLeftPosition.position, EnemyObject.m_Player.transform, 0f);
                }
                else
                {
                    missileController.SetValue(missileRightAngle);
                    missileController.Fire(missileRightPosition.position, EnemyObject.m_Player.transform, 0f);
                }
            }
        }
    }
    #endregion 이동 처리

    #region 상태 변화 처리
    //////////////////// 상태 변화 처리 //////////////////////////////////////////
    public override void WakeUp()
    {
        base.WakeUp();
        SetState(State.Provoke);
    }

    /// <summary>
    /// Stops every projectile emitter and missile fire; used on death and when provoking.
    /// </summary>
    private void StopAllProjectiles()
    {
        m_IsFireMissile = false;
        linearProjectile.StopFire();
        monkeyProjectiles.StopFire();
        goatProjectiles.StopFire();
        lionProjectiles.StopFire();
        snakeProjectiles.StopFire();
    }

    // 죽음 상태로 바꾸며 사운드 처리.
    protected override void StartDie()
    {
        base.StartDie();
        StopAllProjectiles();
        // 죽으면 지형, 호밍 투사체와 충돌 안되게 바꿈.
        StartCoroutine(ChangeToSolid());
    }

    // 상시 변화 처리.
    public override void StartProvoke()
    {
        // 도발 중에는 무적.
        invincible = true;
        // 도발 중에는 발사체들 종료.
        StopAllProjectiles();
        // The normal state uses the base provoke. The damaged state plays its own trigger, sound
        // and image change and moves the camera to the boss, and OnFinishProvoke hands the camera
        // back to the player.
        if (m_DamageState == DamageState.Normal)
        { base.StartProvoke(); }
        else
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Provoke_Damaged);
            SoundManager.Instance.PlayEffect(damagedClip);
            ChangeDamagedImage(false);
            SceneSingleton<CameraManager>.Instance.ChangeTarget(transform, 0.5f);
        }
    }

    // 도발 상태 종료.
    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        // The invincibility set in StartProvoke ends here, before the first pattern is chosen.
        invincible = false;
        CheckNextPattern();
        SceneSingleton<CameraManager>.Instance.ChangeTarget(EnemyObject.m_Player.transform, 0.5f);
    }

    // 대기 상태 종료.
    public override void OnFinishIdle()
    {
        base.OnFinishIdle();
        if (SceneSingleton<StageManager>.Instance.isPlaying == false ||
            EnemyObject.m_Player.IsDead() == true) { return; }
        CheckNextPattern();
    }

    // 상태의 변화가 있을때 호출.
    protected override void StartAttack()
    {
        base.StartAttack();
        // Clears the notice trigger when attack 1 begins, so it counts up again from the start
        // afterwards.
        attack1NoticeTrigger.OffNoticeAndResetStayTime();
    }

    public void OnStartPoisonProjectile()
    {
        // Centres the fan on -90 degrees by offsetting the first shot by half the total spread;
        // e.g. 3 shots 30 apart give -120, -90 and -60, and 4 shots 25 apart give -127.5 to -52.5.
        float angle = -90f + (m_Attack1FireAngleGap * (m_Attack1FireCount - 1)) * -0.5f;
        for (int i = 0; i < m_Attack1FireCount; ++i)
        {
            linearProjectile.StartFire(angle);
            angle += m_Attack1FireAngleGap;
        }
    }

    private void OnNoticeTriggerEventAttack1(GameObject targetObject)
    {
        // Only interrupts Move when no state is already reserved, so a pending transition is kept.
        if (m_State == State.Move && m_ReservedState == State.None)
        { SetState(State.Attack); }
    }

    // 특정 상태가 끝나면 다음 패턴으로 변화.
    public override void OnFinishAttack()
    {
        base.OnFinishAttack();
        CheckNextPattern();
    }

    public void OnStartMonkyProjectile()
    {
        // Each volley is aimed from the monkey muzzle to the player; range and timing come from
        // InitAttack.
        monkeyProjectiles.SetValue(Utils.CalAngleDegree(monkeyProjectilePosition.position, EnemyObject.m_Player.transform.position));
        monkeyProjectiles.StartFire();
        soundPlayer.OnPlayAttack2Sound(1);
    }

    public void OnStartGoatProjectile()
    {
        // The goat volley is skipped in the damaged state.
        if (m_DamageState == DamageState.Damaged) { return; }
        goatProjectiles.SetValue(Utils.CalAngleDegree(goatProjectilePosition.position, EnemyObject.m_Player.transform.position));
        goatProjectiles.StartFire();
        soundPlayer.OnPlayAttack2Sound(2);
    }

    public void OnStartLionProjectile()
    {
        // Same centred fan as attack 1; e.g. 2 shots 15 apart fire at -97.5 and -82.5.
        float angle = -90f + (lionAngleGap * (lionCount - 1)) * -0.5f;
        for (int i = 0; i < lionCount; ++i)
        {
            lionProjectiles.StartFire(angle);
            angle += lionAngleGap;
        }
        soundPlayer.OnPlayAttack2Sound(3);
    }

    public void OnStartSnakeProjectile(int fire)
    {
        // The snake stream runs only when damaged; fire 1 starts it and any other value stops it.
        if (m_DamageState == DamageState.Normal) { return; }
        if (fire == 1)
        {
            // Starts half the sweep to one side of the aim, with the side set by the sign of the
            // sine speed. An aim of 0 with max angle 120 starts at -60 for a positive speed and
            // +60 otherwise.
            if (snakeSineWaveRadianSpeed > 0f) {
                snakeProjectiles.SetValue(Utils.CalAngleDegree(this.transform.position, EnemyObject.m_Player.transform.position) - snakeSineWaveMaxAngle * 0.5f);
            }
            else
            {
                snakeProjectiles.SetValue(Utils.CalAngleDegree(this.transform.position, EnemyObject.m_Player.transform.position) + snakeSineWaveMaxAngle * 0.5f);
            }
            snakeProjectiles.StartFire();
            soundPlayer.OnPlayAttack2Sound(4);
        }
        else { snakeProjectiles.StopFire(); }
    }

    public override void OnFinishAttack2()
    {
        base.OnFinishAttack2();
        CheckNextPattern();
    }

    // 돌진 전에 동안 돌진할 방향을 정함.
    protected override void StartBeforeAttack()
    {
        base.StartBeforeAttack();
        // With no target transform, OnTargetArrivedEvent treats arrival as the end of a rush
        // rather than as reaching the player.
        m_FollowMove.targetTransform = null;
        // 목표 방향 백터 벨로시티 계산.
        // 플레이어 위치 - 현재 이동좌표
        Vector3 dir = EnemyObject.m_Player.transform.position - this.transform.position;
        // 이 방향 벡터의 방향을 쌓아놓은 알고리즘으로 각도로 변경.
        float angle = Utils.DirectionToAngle(dir);
        // The target is this direction scaled by the rush distance, added to the current
        // position, so it lies attack3RushDistance away from the boss.
        m_FollowMove.secondFixedTargetPosition = this.transform.position + Utils.AngleToDirectionVector3(angle) * attack3RushDistance;
        // Rush speed replaces m_Speed until CheckNextPattern restores it, and the after-image
        // timer restarts at zero.
        m_FollowMove.ChangeSpeed(attack3RushSpeed);
        m_RushElapsedTime = 0f;
    }

    // 돌진 전에 돌진 타이밍이 되면 호출.
    public void OnStartFastMove()
    {
        // Moment the rush actually begins. Entering the state turned following off in
        // PostSetState, and Update spawns after-images only while it is on.
        m_FollowMove.isFollow = true;
    }

    public void OnAttack3HitToPlayer()
    {
        // The hit counts only during an active rush against a living player who is not invincible.
        // Following stops so the rush ends at the contact.
        if (m_State != State.BeforeAttack || m_FollowMove.isFollow == false ||
            EnemyObject.m_Player.invincible == true || EnemyObject.m_Player.IsDead() == true)
        { return; }
        m_FollowMove.isFollow = false;
        SetState(State.Attack3);
    }

    // 돌진 전에 끝나면 호출됨.
    public override void OnFinishBeforeAttack()
    {
        base.OnFinishBeforeAttack();
        CheckNextPattern();
    }

    // 돌진 시작
    protected override void StartAttack3()
    {
        base.StartAttack3();
        // 돌진 시작시 플레이어 위치로 한방에 이번 목표 위치로 강제 보냄. 돌진시 플레이어 타일이 클리어에 연관됨.
        this.transform.position = EnemyObject.m_Player.transform.position + new Vector3(0f, 1.5f);
        EnemyObject.m_Player.OnHit(new HitInfo(1000));
    }

    // 돌진 끝났을 때
    public override void OnFinishAttack3()
    {
        base.OnFinishAttack3();
        CheckNextPattern();
    }

    protected override void StartBeforeAttack2()
    {
        base.StartBeforeAttack2();
        m_FollowMove.targetTransform = null;
        // The retreat target is the fixed back position; speed and after-image timer are set as
        // for attack 3.
        m_FollowMove.secondFixedTargetPosition = attack4BackPosition.position;
        m_FollowMove.ChangeSpeed(attack4RushSpeed);
        m_RushElapsedTime = 0f;
    }

    public override void OnFinishBeforeAttack2()
    {
        base.OnFinishBeforeAttack2();
        // After the retreat, the normal state fires missiles in Attack4, and the damaged state
        // goes to AfterAttack, the attack 5 wave state.
        if (m_DamageState == DamageState.Normal)
        { SetState(State.Attack4); }
        else { SetState(State.AfterAttack); }
    }

    protected override void StartAttack4()
    {
        base.StartAttack4();
        m_MissileElapsedTime = missileInterval;
    }

    /// <summary>
    /// These two calls open and close the missile window; PostSetState also closes it on any state
    /// change.
    /// </summary>
    public void OnFireMissile()
    { m_IsFireMissile = true; }

    public void OnStopMissile()
    { m_IsFireMissile = false; }

    public override void OnFinishAttack4()
    {
        base.OnFinishAttack4();
        CheckNextPattern();
    }

    public void OnAttack5SplashStart(int isLeft)
    {
        // Any value other than 1 picks the right side. The row is centred on that point, e.g. 3
        // waves 5 apart spawn at x minus 5, x and x plus 5.
        Vector3 position = isLeft == 1 ? attack5LeftPosition.position : attack5RightPosition.position;
        position.x -= ((attack5WaveCount - 1) * attack5WaveDistanceX )* 0.5f;
        for (int i = 0; i < attack5WaveCount; ++i)
        {
            // Each pooled wave gets the speed and this pool, which it uses to take its own
            // after-images and sparks.
            objectPool.GetObjectForType(verticalWaveProjectile.name, position).GetComponent<ChimeraVerticalWaveProjectile>().Init(attack5WaveSpeed, objectPool);
            position.x += attack5WaveDistanceX;
        }
    }

    // 특수 상태가 끝나면 추적을 다시 활성화해줌.
    public override void OnFinishAfterAttack()
    {
        base.OnFinishAfterAttack();
        CheckNextPattern();
    }

    public override void OnFinishAfterAttack2()
    {
        base.OnFinishAfterAttack2();
        // Clears the attack 6 request that CheckNextPattern acted on, so the pattern list resumes.
        m_IsTrrigerOnAttack6 = false;
        CheckNextPattern();
    }

    private void OnNoticeTriggerEventAttack6(GameObject targetObject)
    {
        // Only records the request; the switch happens at the next CheckNextPattern, and only in
        // the damaged state.
        m_IsTrrigerOnAttack6 = true;
    }
    #endregion 상태 변화 처리

    // 초기화
    protected override void Awake()
    {
        base.Awake();
        // InitAttack and every movement step use this cached component.
        m_FollowMove = GetComponent<FollowMove>();
    }
    /////// 충돌 처리 ////////////////////////////////////////////////////////////
    private void OnCollisionEnter2D(Collision2D coll)
    {
        CollisionToPlayer(coll);
    }

    /// <summary>
    /// Public so a separate collider object can forward its contacts. When damaged with the horn
    /// active, contact hits the player along the direction from the boss; otherwise StartPullBack
    /// gets the boss position.
    /// </summary>
    public void CollisionToPlayer(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            if (IsDead()) { return; }
            if (m_DamageState == DamageState.Damaged && m_IsActiveHorn)
            {
                EnemyObject.m_Player.OnHit(new HitInfo(1000, transform.position,
                    Utils.AngleToDirectionVector3(Utils.CalAngleDegree(this.transform.position, EnemyObject.m_Player.transform.position)), 1f));
            }
            else
            {
                EnemyObject.m_Player.StartPullBack(this.transform.position);
            }
        }
    }
}
