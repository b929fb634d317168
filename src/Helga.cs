/*
 * Runs a two-phase boss with a Normal phase and a Damaged phase, each with its own HP, animator
 * body, hit colliders, speed and looping attack pattern list. CheckNextPattern walks the current
 * pattern list and sets states. Animation events, forwarded by HelgaAniEventDelegator, fire the
 * projectiles and call the OnFinish methods, which call CheckNextPattern again; timed Move
 * patterns advance it from Update. When Normal HP reaches 0 or 1, Die is turned into a Damaged
 * provoke, and OnFinishProvoke swaps in the Damaged setup. In the Normal phase, counted hits
 * during Move make her evade upward instead of taking damage.
 */
using UnityEngine;

/// <summary>
/// 보스 몬스터 Helga
/// </summary>
public class Helga : EnemyObject
{
    /// <summary>
    /// Entries of the inspector pattern arrays; CheckNextPattern maps Attack1-3 to attack states,
    /// Idle to Idle, and Move7Sec/Move3Sec to a Move that chases the player for 7 or 3 seconds.
    /// </summary>
    public enum AttackPattern
    {
        Attack1,
        Attack2,
        Attack3,
        Idle,
        Move7Sec,
        Move3Sec,
    }

    [Header("-- Helga --")]
    public AttackPattern[] attackPattern = new AttackPattern[0];
    /// <summary>
    /// Pattern list for the Damaged phase; SetByDamagedState points m_AttackPattern at one of the
    /// two arrays.
    /// </summary>
    public AttackPattern[] attackPattern_Damaged = new AttackPattern[0];

    /// <summary>
    /// Multiplier on speed in the Damaged phase; with speed 2 and the default 1.5 she moves at 3.
    /// </summary>
    public float damagedSpeedRate = 1.5f;
    [Header("-- Helga Sound--")]
    public AudioClip[] provokeClipArray;

    public AudioClip attackClip_Damaged;

    public AudioClip afterAttack2Clip_Damaged1;
    public AudioClip afterAttack2Clip_Damaged2;

    public AudioClip attack3Clip_Damaged;

    public AudioClip[] footstepClipArray;

    public AudioClip evadeClip;

    [Header("Evade")]
    public uint evadePerHit = 2;
    public float evadeMoveSpeed = 10;
    public float evadeMoveDistance = 2;

    /// <summary>
    /// HP set on entering each phase, also used as the item-drop max values.
    /// </summary>
    public int normalMaxHp;
    public int damagedMaxHp;

    /// <summary>
    /// Each phase has its own animator object; only the current phase's object is active, and
    /// m_Animator points at its animator.
    /// </summary>
    public Animator normalAnimator;
    public Animator damagedAnimator;

    public Collider2D[] normalHitColliderArray;
    public Collider2D[] damagedHitColliderArray;
    [Header("Attack1 Spider Web")]
    public int spiderWebCount = 3;
    public float spiderWebAngleGap = 30;
    public float spiderWebDistance = 4;
    [Header("Attack2 Circle Group Projectile")]
    public float circleGroupSpeed = 1;
    public float circleGroupSpeed_Damaged = 1;
    public float circleGroupSpeed_Damaged2 = 1.2f;
    public float circleChildSpeed = 3;
    public float circleChildSpeed_Damaged = 3;
    public float circleGroupLifeTime = 5;
    public float circleGroupLifeTime_Damaged = 5;
    public float circleGroupLifeTime_Damaged2 = 2.5f;
    public int circleGroupLineCount = 12;
    public int circleGroupLineCount_Damaged = 9;
    public float circleGroupFireAngle = -90f;
    public float circleGroupFireAngle_Damaged = -60;
    public float circleGroupFireAngle_Damaged2 = -130;
    [Header("Attack3 Direction 4way Projectile")]
    public float attack3MoveSpeed = 0.3f;
    public float circleProjectileSpeed = 3;
    public int circleProjectileDirectionCount = 4;
    public float circleProjectileInterval = 0.2f;
    public int circleProjectileFireCount = 4;
    public int circleProjectileFireCount_Damaged = 16;
    /// <summary>
    /// One entry per Attack3 volley; its length sets how many volleys Attack3 fires, and
    /// OnStartCircleProjectile reads it from index 0.
    /// </summary>
    public float[] circleProjectileFireAngleArray;
    [Header("Attack4 Worm Wave Projectile")]
    public int wormProjectileCount = 5;
    public float wormProjectileFireInterval = 4;
    public float wormProjectileSecendFireDelay = 0.2f;


    public ObjectPool objectPool;

    public AnimationPauseUtil animationPauseUtil;
    // 특수 공격
    public CircleAnimationCurveProjectiles animationCurveProjectiles; // 거미줄
    public Transform spiderWebStartPosition;

    public HelgaCircleGroupProjectiles circleGroupProjectiles; // 원형 빙글빙글 돌리면서 날아오는 탄막

    public Transform circleGroupProjectilePosition;

    public CircleProjectiles attack3CircleProjectile;
    public Transform attack3AttackPosition;
    public Transform attack3UpPositionLimit;
    public GameObject attack3EffectObject;

    public LittleSpiderController littleSpiderController;

    public Transform littleSpiderStartPosition;

    public WormProjectiles wormProjectiles;
    public Transform wormProjectileStartPosition;

    private FollowMove m_FollowMove;
    /// <summary>
    /// Points at attackPattern or attackPattern_Damaged for the current phase; m_AttackIndex walks
    /// it and wraps to 0.
    /// </summary>
    private AttackPattern[] m_AttackPattern;

    /// <summary>
    /// Counted hits toward the next evade; Init starts it at evadePerHit so the first eligible hit
    /// evades.
    /// </summary>
    private uint m_EvadeHitCount;
    private uint m_AttackIndex;

    private int m_Attack3FireCount;

    private bool m_DidProvoke = false;

    /// <summary>
    /// m_IsInEvade is true from StartEvade to OnFinishEvade; m_EvadeForAttack3 marks an evade that
    /// climbs to the Attack3 height rather than dodging a hit.
    /// </summary>
    private bool m_IsInEvade;
    private bool m_EvadeForAttack3;

    /// <summary>
    /// Seconds left in the current Move pattern, counted down in Update; the worm timer adds up
    /// Damaged-phase Move time and keeps its remainder after each volley.
    /// </summary>
    private float m_RemainMoveTime;
    private float m_ElapsedMoveTime4WormProjectile;

    private Vector3 m_EvadePosition;
    private Vector3 m_Attack3MovePosition = Vector3.zero;
    /// <summary>
    /// Attack3 muzzle position captured in Awake; StartAttack3 mirrors from this saved value so
    /// repeated flips do not compound.
    /// </summary>
    private Vector3 m_Attack3OriginalLocalPosition;

    protected override void OnValidate()
    {
        base.OnValidate();

        // Attack3 reads this array from index 0, so an empty one is reported in the editor.
        if (circleProjectileFireAngleArray.Length == 0)
        {
            Debug.LogError("attack3FireAngleArray is null");
        }
    }

    public override void Init()
    {
        // Cleared so StartIdle uses the pre-provoke Idle trigger until a provoke has run.
        m_DidProvoke = false;

        base.Init();

        // The HP bar stays hidden until WakeUp sets its alpha to 1.
        SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(0);
        SceneSingleton<StageManager>.Instance.EndScreenTouch();

        // Applies the HP, colliders, animator, speed and pattern list of whichever phase
        // m_DamageState holds at this point.
        SetByDamagedState();

        m_ItemDropHeight = 1;
        m_ItemDropSpeed = 5;

        m_NormalItemDropMaxHp = normalMaxHp;
        m_DamagedItemDropMaxHp = damagedMaxHp;

        // Primes the counter so the first eligible Move hit evades: with evadePerHit 2 the counter
        // goes from 2 to 3, which is at least 2.
        m_EvadeHitCount = evadePerHit;

        objectPool.Reset();

        m_Animator.speed = 1;

        // Cancels worm, Attack3 and little-spider fire left from an earlier run, and undoes any
        // Attack3 body flip.
        StopFireAllProjectile();
        SetDefaultBodyScale();

        InitAttack();
    }

    private void StopFireAllProjectile()
    {
        wormProjectiles.StopFire();
        attack3CircleProjectile.StopFire();
        littleSpiderController.StopMake();
    }

    private void SetDefaultBodyScale()
    {
        normalAnimator.transform.localScale = Vector3.one;
        damagedAnimator.transform.localScale = Vector3.one;
    }

    protected override void InitAttack()
    {
        base.InitAttack();

        // Pattern playback restarts from the first entry of the current phase's list.
        m_AttackIndex = 0;

        m_IsInEvade = false;

        if (m_DamageState == DamageState.Normal)
        {
            m_Speed = speed;

            // The spider web launcher is configured only in the Normal phase; the Damaged phase
            // keeps this setup.
            animationCurveProjectiles.Init(-90, spiderWebAngleGap, spiderWebDistance, spiderWebCount);
            circleGroupProjectiles.Init(circleGroupSpeed, circleChildSpeed, circleGroupLifeTime, circleGroupLineCount);
        }
        else
        {
            m_Speed = speed * damagedSpeedRate;
            circleGroupProjectiles.Init(circleGroupSpeed_Damaged, circleChildSpeed_Damaged, circleGroupLifeTime_Damaged, circleGroupLineCount_Damaged);

            littleSpiderController.Init(littleSpiderStartPosition);

            wormProjectiles.Init(wormProjectileCount, wormProjectileSecendFireDelay, wormProjectileStartPosition);
        }

        attack3CircleProjectile.Init(attack3AttackPosition, circleProjectileSpeed, circleProjectileDirectionCount, 0, circleProjectileInterval);

        // FollowMove calls OnTargetArrivedEvent on arrival, which can end a Move pattern before
        // its timer runs out.
        m_FollowMove.Init(m_Speed, OnTargetArrivedEvent);
    }

    protected override void CheckAndSetDamagedMode()
    {
        if (m_DamageState != DamageState.Normal)
        {
            return;
        }

        // Only the Normal phase is intercepted here: at HP 0 or 1 she turns invincible and goes to
        // Die, which StartDie turns into the switch to the Damaged phase.
        if (m_Hp >= 0 && m_Hp <= 1)
        {
            if (m_DamagedPointExplosion != null)
            {
                m_DamagedPointExplosion.StartExplosion();
            }

            invincible = true;
            SetState(State.Die);
        }
    }

    /// <summary>
    /// Switches every per-phase resource to match m_DamageState, so HP, colliders, HP bar,
    /// animator, speed and pattern list change together; Init and OnFinishProvoke both call it.
    /// </summary>
    private void SetByDamagedState()
    {
        if (m_DamageState == DamageState.Normal)
        {
            hp = normalMaxHp;
            m_Hp = hp;

            for (int i = 0; i < normalHitColliderArray.Length; ++i)
            {
                normalHitColliderArray[i].enabled = true;
            }

            for (int i = 0; i < damagedHitColliderArray.Length; ++i)
            {
                damagedHitColliderArray[i].enabled = false;
            }

            SceneSingleton<StageManager>.Instance.SetHpBar(gameObject, m_Hp, true);

            m_Animator = normalAnimator;
            m_Speed = speed;

            m_AttackPattern = attackPattern;

            // Sends the hidden Damaged body's animator back to Idle, so it starts from Idle when
            // the phase switches.
            if (damagedAnimator.isInitialized)
            {
                damagedAnimator.SetTrigger(MetaData.k_Hash_Idle);
            }
        }
        else
        {
            hp = damagedMaxHp;
            m_Hp = hp;

            for (int i = 0; i < normalHitColliderArray.Length; ++i)
            {
                normalHitColliderArray[i].enabled = false;
            }

            for (int i = 0; i < damagedHitColliderArray.Length; ++i)
            {
                damagedHitColliderArray[i].enabled = true;
            }

            SceneSingleton<StageManager>.Instance.SetHpBar(gameObject, m_Hp, false);
            // The Damaged phase starts with a full bar.
            SceneSingleton<StageManager>.Instance.hpBar.SetFillMax();

            m_Animator = damagedAnimator;
            m_Speed = speed * damagedSpeedRate;

            m_AttackPattern = attackPattern_Damaged;

            if (damagedAnimator.isInitialized)
            {
                normalAnimator.SetTrigger(MetaData.k_Hash_Idle);
            }
        }

        SetIdleAnimationAndDeActive();
    }

    protected override void SetAnimationDeActive()
    {
        if (m_DamageState == DamageState.Normal)
        {
            // A zero-time Update lets the outgoing animator evaluate the Idle trigger set in
            // SetByDamagedState before its GameObject is switched off.
            damagedAnimator.Update(0);

            normalAnimator.gameObject.SetActive(true);
            damagedAnimator.gameObject.SetActive(false);
        }
        else
        {
            normalAnimator.Update(0);

            damagedAnimator.gameObject.SetActive(true);
            normalAnimator.gameObject.SetActive(false);
        }
    }

    protected override bool CanChangeHitState()
    {
        // Hit reactions are allowed only in Idle or Move, and never during either kind of evade.
        if (m_IsInEvade || m_EvadeForAttack3)
        {
            return false;
        }

        if (m_State == State.Idle || m_State == State.Move)
        {
            return true;
        }

        return false;
    }

    private void OnTargetArrivedEvent(bool isPriorityTarget)
    {
        // Arriving at the followed target during Move ends the Move pattern early; outside Move or
        // after death the event is ignored, and if the stage stopped or the player died she just
        // idles.
        if (IsDead() || m_State != State.Move)
        {
            return;
        }

        if (SceneSingleton<StageManager>.Instance.isPlaying == false || m_Player.IsDead())
        {
            SetState(State.Idle);
            return;
        }

        CheckNextPattern();
    }

    public override bool IsHit(HitInfo info)
    {
        // Non-continuous hits taken in Normal-phase Move outside an evade feed the evade counter;
        // every other case uses the base hit rule.
        if (m_DamageState == DamageState.Damaged
            || m_IsInEvade
            || m_State != State.Move
            || info.isContinuous)
        {
            return base.IsHit(info);
        }

        // A hit rejected here does not count toward an evade.
        if(CheckBombIdAndInvincible(info))
        {
            return false;
        }

        SaveHitId(info);

        // With evadePerHit 2 and the counter reset to 0 after an evade, the hits go 1 (damage
        // taken, returns true) and then 2 (evade, returns false), so every second counted hit is
        // dodged.
        ++m_EvadeHitCount;
        if (m_EvadeHitCount >= evadePerHit)
        {
            m_EvadeHitCount = 0;
            // A hit-triggered evade is a plain dodge, so OnFinishEvade resumes Move instead of
            // continuing an Attack3 climb.
            m_EvadeForAttack3 = false;
            StartEvade();

            return false;
        }

        return true;
    }

    /// <summary>
    /// Starts an upward dodge: Update eases her toward m_EvadePosition while the Evade animation
    /// plays, and the animation's OnFinishEvade event ends it.
    /// </summary>
    private void StartEvade()
    {
        m_IsInEvade = true;
        m_Animator.SetTrigger(MetaData.k_Hash_Evade);

        m_EvadePosition = transform.position;
        m_EvadePosition.y += evadeMoveDistance;
        // Clamped to the top of FollowMove's boundary; e.g. y 3 with distance 2 and a top at 4
        // gives 4, not 5.
        m_EvadePosition.y = Mathf.Min(m_EvadePosition.y, m_FollowMove.moveBoundaryTopLeft.position.y);

        animationPauseUtil.enabled = true;

        m_FollowMove.isFollow = false;

        SoundManager.Instance.PlayEffect(evadeClip);
    }

    /// <summary>
    /// The guard ignores a repeated call once the evade is over.
    /// </summary>
    public void OnFinishEvade()
    {
        if(m_IsInEvade == false)
        {
            return;
        }

        m_IsInEvade = false;
        m_FollowMove.isFollow = true;

        // An Attack3 climb rechecks the height and may evade again; a hit dodge resumes the Move
        // animation.
        if (m_EvadeForAttack3)
        {
            CheckAttack3UpLimite();
        }
        else
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Move);
        }
    }

    private void CheckAttack3UpLimite()
    {
        // In the Normal phase Attack3 needs her at or above attack3UpPositionLimit: while she is
        // below it she evades upward by evadeMoveDistance, and each OnFinishEvade calls back here
        // until the height is reached, then Attack3 starts.
        if (attack3UpPositionLimit.position.y > transform.position.y)
        {
            m_EvadeForAttack3 = true;
            StartEvade();

            return;
        }

        m_EvadeForAttack3 = false;
        SetState(State.Attack3);
    }

    protected override void Update()
    {
        base.Update();

        // While she evades, the rest of Update is skipped, so the Move countdown and the worm
        // timer pause.
        if (m_IsInEvade)
        {
            // Each frame closes evadeMoveSpeed * deltaTime of the remaining gap; at speed 10 and
            // 0.02 s per frame that is 20% per frame, an ease-out.
            transform.position -= (transform.position - m_EvadePosition) * evadeMoveSpeed * Time.deltaTime;

            // Within 0.05 of the target the pause helper is turned off and animation speed
            // restored, while m_IsInEvade stays true until OnFinishEvade.
            if (Utils.IsArrived(transform.position, m_EvadePosition, 0.05f))
            {
                animationPauseUtil.enabled = false;
                m_Animator.speed = 1;
            }

            return;
        }

        // Timed Move pattern, skipped while a state change is reserved.
        if (m_State == State.Move && m_ReservedState == State.None)
        {
            Utils.SetAnimatorMoveXYByDegree4Direction(m_Animator, m_FollowMove.targetDirectionAngle);

            m_RemainMoveTime -= Time.deltaTime;

            // In the Damaged phase, every wormProjectileFireInterval seconds of Move a worm volley
            // (Attack4) interrupts Move; the remainder carries over, e.g. 4.03 s with interval 4
            // leaves 0.03. m_RemainMoveTime is not reset, so the return to Move resumes the same
            // countdown.
            if (damagedState == DamageState.Damaged)
            {
                m_ElapsedMoveTime4WormProjectile += Time.deltaTime;
                if (m_ElapsedMoveTime4WormProjectile >= wormProjectileFireInterval)
                {
                    m_FollowMove.isFollow = false;
                    m_ElapsedMoveTime4WormProjectile -= wormProjectileFireInterval;
                    wormProjectiles.StartFire();
                    SetState(State.Attack4);
                    return;
                }
            }
            
            if (m_RemainMoveTime <= 0)
            {
                CheckNextPattern();
            }

            return;
        }

        if (m_State == State.Attack3)
        {
            // Attack3 slides her horizontally, since StartAttack3 keeps her current y in the
            // target, toward the side boundary it chose.
            transform.position = Vector3.MoveTowards(transform.position, m_Attack3MovePosition, attack3MoveSpeed * Time.deltaTime);
            return;
        }
    }

    private void CheckNextPattern()
    {
        // Central pattern step: it stops following, then, if she is alive, the stage is playing
        // and the player lives, runs the entry at m_AttackIndex; the index wraps to 0 past the
        // end, so a 3-entry list plays 0, 1, 2, 0, and so on.
        m_FollowMove.isFollow = false;

        if (IsDead())
        {
            return;
        }

        if (SceneSingleton<StageManager>.Instance.isPlaying == false || m_Player.IsDead())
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
                SetState(State.Attack);
                break;

            case AttackPattern.Attack2:
                SetState(State.Attack2);
                break;

            case AttackPattern.Attack3:
                // In the Damaged phase she attacks from where she stands; in the Normal phase she
                // first climbs to the Attack3 height.
                if(damagedState == DamageState.Damaged)
                {
                    SetState(State.Attack3);
                }
                else
                {
                    CheckAttack3UpLimite();
                }
                break;

            case AttackPattern.Idle:
                SetState(State.Idle);
                break;

            case AttackPattern.Move7Sec:
                // Move patterns set the countdown read by Update and chase the player at the phase
                // speed.
                m_RemainMoveTime = 7;
                m_FollowMove.targetTransform = m_Player.transform;
                m_FollowMove.ChangeSpeed(m_Speed);
                m_FollowMove.isFollow = true;
                SetState(State.Move, true);
                break;

            case AttackPattern.Move3Sec:
                m_RemainMoveTime = 3;
                m_FollowMove.targetTransform = m_Player.transform;
                m_FollowMove.ChangeSpeed(m_Speed);
                m_FollowMove.isFollow = true;
                SetState(State.Move, true);
                break;
        }

        // Advanced after every case, Move included, so the next call reads the following entry.
        ++m_AttackIndex;
    }

    public override void WakeUp()
    {
        // Starts combat: shows the HP bar and enters Provoke, whose finish starts the pattern.
        base.WakeUp();
        SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(1);
        SetState(State.Provoke);
    }

    protected override void StartIdle()
    {
        // After the first provoke she uses the Idle2 trigger instead of Idle.
        if(m_DidProvoke)
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Idle2);
            return;
        }

        m_Animator.SetTrigger(MetaData.k_Hash_Idle);
    }

    protected override void StartDie()
    {
        // A Normal-phase death becomes the phase change: m_State is set to Provoke directly
        // instead of through SetState, the Damaged provoke animation plays, she stays invincible
        // and the camera focuses on her, and OnFinishProvoke completes the switch. In the Damaged
        // phase the real death runs and ChangeToSolid finishes the stage.
        m_FollowMove.isFollow = false;

        StopFireAllProjectile();
        SetDefaultBodyScale();

        if (m_DamageState == DamageState.Normal)
        {
            m_DamageState = DamageState.Damaged;
            CancelReservedState();
            m_DamageState = DamageState.Damaged;
            m_State = State.Provoke;

            m_Animator.SetTrigger(MetaData.k_Hash_Provoke_Damaged);
            invincible = true;
            
            SceneSingleton<CameraManager>.Instance.ChangeTarget(transform, 0.5f);
            SceneSingleton<CameraManager>.Instance.Zoom(1.3f, 0.3f);
        }
        else
        {
            base.StartDie();
            StartCoroutine(ChangeToSolid());
        }
    }

    protected override System.Collections.IEnumerator ChangeToSolid()
    {
        // Eight seconds after death she turns Solid; on normal difficulty the enemy-die event
        // scene starts with the clear dialogue as its callback, and on other difficulties the
        // dialogue starts directly after four more seconds.
        yield return new WaitForSeconds(8);

        SetState(State.Solid);

        if (Global.Instance.IsNormalDifficulty())
        {
            SceneSingleton<StageManager>.Instance.StartEnemyDieEventScene(StartStageClearDialogue);
        }

        yield return new WaitForSeconds(4);

        if (Global.Instance.IsNormalDifficulty() == false)
        {
            StartStageClearDialogue();
        }
    }

    public override void StartProvoke()
    {
        base.StartProvoke();

        m_DidProvoke = true;
        // Invincible for the whole provoke; OnFinishProvoke clears it.
        invincible = true;
    }

    public void OnPlayProvokeClip(int index)
    {
        // Animation-event sound hook; an index past the end of the array is ignored.
        if (index < provokeClipArray.Length)
        {
            SoundManager.Instance.PlayEffect(provokeClipArray[index]);
        }
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();

        invincible = false;

        // After the Damaged provoke the camera returns to the player, the Damaged resources are
        // applied, and InitAttack restarts the Damaged pattern from its first entry with Damaged
        // launcher settings.
        if (m_DamageState == DamageState.Damaged)
        {
            SceneSingleton<CameraManager>.Instance.ChangeTarget(m_Player.transform, 0.5f);
            SceneSingleton<CameraManager>.Instance.ZoomOut_BulletTime();

            SetByDamagedState();
            InitAttack();
        }
        else
        {
            CheckNextPattern();
        }
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();

        // Idle patterns advance here, but only while the stage plays and the player lives.
        if (SceneSingleton<StageManager>.Instance.isPlaying && m_Player.IsDead() == false)
        {
            CheckNextPattern();
        }
    }

    protected override void StartMove()
    {
        base.StartMove();
        m_FollowMove.isFollow = true;
    }

    // Attack (spiderWeb)
    protected override void StartAttack()
    {
        base.StartAttack();

        if (damagedState == DamageState.Damaged)
        {
            SoundManager.Instance.PlayEffect(attackClip_Damaged);
        }
    }

    /// <summary>
    /// 함수 기반 방사형 탄막, animation에 event시점으로 호출
    /// </summary>
    public void OnStartSpiderWeb()
    {
        // The web fans out from spiderWebStartPosition at the moment of the animation event.
        animationCurveProjectiles.Fire(spiderWebStartPosition.transform.position);
        SoundManager.Instance.PlayEffect(afterAttackClip);
    }

    public void OnStartLittleSpider()
    {
        littleSpiderController.StartMake();
    } 

    public override void OnFinishAttack()
    {
        // Each attack's finish event hands control back to CheckNextPattern.
        base.OnFinishAttack();
        CheckNextPattern();
    }

    public void OnPlayAttackSound()
    {
        SoundManager.Instance.PlayEffect(attackClip);
    }

    // Attack2 (CircleGroup)
    public void OnStartCircleGroupProjectile()
    {
        // The two phases fire at different angles; group speed, child speed, lifetime and line
        // count come from the circleGroupProjectiles.Init call in InitAttack.
        if(m_DamageState == DamageState.Normal)
        {
            circleGroupProjectiles.Fire(circleGroupProjectilePosition.position, circleGroupFireAngle);
        }
        else
        {
            circleGroupProjectiles.Fire(circleGroupProjectilePosition.position, circleGroupFireAngle_Damaged);
        }

        if (damagedState == DamageState.Damaged)
        {
            SoundManager.Instance.PlayEffect(afterAttack2Clip_Damaged1);
        }

        SoundManager.Instance.PlayEffect(afterAttack2Clip);
    }

    public void OnStartCircleGroupProjectile2()
    {
        // Second Damaged volley; it overrides group speed and lifetime for this shot only and
        // keeps the child speed and line count from InitAttack.
        circleGroupProjectiles.Fire(circleGroupProjectilePosition.position, circleGroupFireAngle_Damaged2, circleGroupSpeed_Damaged2, circleGroupLifeTime_Damaged2);
        SoundManager.Instance.PlayEffect(afterAttack2Clip_Damaged2);
        SoundManager.Instance.PlayEffect(afterAttack2Clip);
    }

    public override void OnFinishAttack2()
    {
        base.OnFinishAttack2();
        CheckNextPattern();
    }

    public void OnPlayAttack2Sound()
    {
        SoundManager.Instance.PlayEffect(attack2Clip);
    }

    // Attack3 (Direction 4way Projectile)
    protected override void StartAttack3()
    {
        base.StartAttack3();

        // Stops following, resets the volley count and picks the far side: right of x = 0 she
        // slides to the left boundary with default scale and a mirrored muzzle, otherwise to the
        // right boundary with a flipped body and the saved muzzle. E.g. a saved muzzle at (0.5, 1,
        // 0) becomes (-0.5, 1, 0) on the right side.
        m_FollowMove.isFollow = false;

        m_Attack3FireCount = 0;

        m_Attack3MovePosition = transform.position;
        if (transform.position.x > 0)
        {

            m_Attack3MovePosition.x = m_FollowMove.moveBoundaryTopLeft.position.x;
            normalAnimator.transform.localScale = Vector3.one;
            damagedAnimator.transform.localScale = Vector3.one;

            attack3AttackPosition.localPosition = new Vector3(-m_Attack3OriginalLocalPosition.x, m_Attack3OriginalLocalPosition.y, m_Attack3OriginalLocalPosition.z);
        }
        else
        {
            m_Attack3MovePosition.x = m_FollowMove.moveBoundaryButtomRight.position.x;
            normalAnimator.transform.localScale = new Vector3(-1, 1, 1);
            damagedAnimator.transform.localScale = new Vector3(-1, 1, 1);

            attack3AttackPosition.localPosition = m_Attack3OriginalLocalPosition;
        }

        if (damagedState == DamageState.Normal)
        {
            SoundManager.Instance.PlayEffect(attack3Clip);
        }
        else
        {
            SoundManager.Instance.PlayEffect(attack3Clip_Damaged);
        }
    }

    public void OnMakeAttack3Effect()
    {
        // Takes the Attack3 effect from the pool at the muzzle.
        objectPool.GetObjectForType(attack3EffectObject.name, attack3AttackPosition.position);
    }

    public void OnStartCircleProjectile()
    {
        // One Attack3 volley: aims the launcher with the angle for the current volley number and
        // fires circleProjectileFireCount shots through Attack_Interval, with an extra
        // AttackOneShot of circleProjectileFireCount_Damaged in the Damaged phase.
        attack3CircleProjectile.SetValue(attack3AttackPosition);

        attack3CircleProjectile.SetAngle( circleProjectileFireAngleArray[m_Attack3FireCount]);
        attack3CircleProjectile.Attack_Interval(circleProjectileFireCount);

        if(m_DamageState == DamageState.Damaged)
        {
            attack3CircleProjectile.AttackOneShot(circleProjectileFireCount_Damaged);
        }

        SoundManager.Instance.PlayEffect(afterAttack3Clip);
    }

    public override void OnFinishAttack3()
    {
        // Counts finished volleys; she stays in Attack3 until every angle is used, so with 4
        // angles only the fourth finish restores her scale and moves to the next pattern.
        ++m_Attack3FireCount;

        if (m_Attack3FireCount >= circleProjectileFireAngleArray.Length)
        {
            base.OnFinishAttack3();

            SetDefaultBodyScale();
            CheckNextPattern();
        }
    }

    public override void OnFinishAttack4()
    {
        if (IsDead())
        {
            return;
        }

        // The worm volley ends by returning to Move, where Update resumes the unfinished
        // countdown.
        SetState(State.Move);
    }

    protected override void Awake()
    {
        base.Awake();
        // Cached here because InitAttack, Update and the pattern steps all use it.
        m_FollowMove = GetComponent<FollowMove>();

        // Saved before any StartAttack3 can mirror the muzzle.
        m_Attack3OriginalLocalPosition = attack3AttackPosition.localPosition;
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Touching the living boss pushes the player back from her position.
        if (coll.gameObject.CompareTag("Player"))
        {
            if (IsDead())
            {
                return;
            }

            m_Player.StartPullBack(transform.position);
        }
    }

    public void OnPlayFootStepSound(int index)
    {
        if(footstepClipArray.Length > index)
        {
            SoundManager.Instance.PlayEffect(footstepClipArray[index]);
        }
    }
}
