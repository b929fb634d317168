/*
 * Drives a two-phase boss whose public On... callbacks, forwarded by EugenAniEventDelegator, fire
 * its attacks, and whose pattern array picks the next state whenever an attack, idle or provoke
 * finishes. Init and SetByDamagedState choose the animator, hit points, speed and pattern for the
 * current damage phase, and InitAttack then configures the projectile emitters and the follow-move
 * for that phase. When normal-phase hit points fall to 1 or below, StartDie turns the death into a
 * provoke into the damaged phase. Only a death in the damaged phase leads to the solid body and
 * the stage-clear sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Eugen : EnemyObject
{
    [Header("-- Event Scene --")]
    public GameObject eventSceneFlagmentGroup;
    public GameObject eventSceneSolid;
    /// <summary>
    /// Hit points applied at the start of each phase by SetByDamagedState, and passed to the
    /// item-drop maximum for that phase in Init.
    /// </summary>
    public int normalMaxHp;
    public int damagedMaxHp;

    public enum AttackPattern { Attack1, Attack2, Attack3, Attack4, Idle}
    [Header("-- Eugen --")]
    public AttackPattern[] attackPattern = new AttackPattern[0];
    public AttackPattern[] attackPattern_Damaged = new AttackPattern[0];

    public Animator normalAnimator;
    public Animator damagedAnimator;
    public AnimationLoopUtil normalAnimationLoopUtil;
    public AnimationLoopUtil damagedAnimationLoopUtil;
    /// <summary>
    /// Multiplier on speed in the damaged phase; for example, speed 3 with the default 2 gives a
    /// follow speed of 6.
    /// </summary>
    public float damagedSpeedRate = 2f;

    public ObjectPool objectPool;

    public Collider2D[] bodyColliderArray;
    /// <summary>
    /// Loop helper of whichever animator is current; Attack2 enables it and arrival at the move
    /// target disables it.
    /// </summary>
    private AnimationLoopUtil m_AnimationLoopUtil;


    public CircleSpawnProjectiles circleSpawnProjectiles;
    [Header("Attack1 Ground Flame")]
    public int groundFlameCount = 10;
    public Transform groundFlameStartPosition1;
    public Transform groundFlameStartPosition2;

    /// <summary>
    /// Start angles for ground-flame event index 1 and for any other index respectively.
    /// </summary>
    public float groundFlameStartAngle1 = -120f;
    public float groundFlameStartAngle2 = -60f;
    public float groundFlameAngleRange = 90f;
    public float groundFlameDistance = 2f;
    public int groundFlameCount_Damaged = 13;
    public float groundFlameAngleRange_Damaged = 120f;
    public float groundFlameDistance_Damaged = 3f;

    public SpriteRenderer[] changeableSortingLayerSpriteArray;

    [Header("Attack2 Hide Move")]
    public float moveTargetRandomRange = 3f;
    public RandomRangeProjectiles rangeProjectiles;
    public Transform rangeProjectileStartPosition;
    public float rangeProjectileRange = 45f;
    public float rangeProjectileSpeed = 3f;
    public int rangeProjectileCount = 4;
    public float rangeProjectileInterval = 0.1f;
    public int rangeProjectileIntervalCount = 5;
    public CircleProjectiles circleProjectiles;
    public float circleProjectileSpeed = 5f;
    public int circleProjectileCount = 16;

    public EugenXFlameController xFlameController;
    [Header("Attack3 X Flame")]
    public float xFlameInterval = 0.05f;
    public int xFlameCountAtOneTime = 4;
    public float xFlameDurationTime = 10f;
    public float xFlameInterval_Damaged = 0.1f;
    public int xFlameCountAtOneTime_Damaged = 4;
    public float xFlameDurationTime_Damaged = 15f;

    public LinearProjectiles linearProjectiles;
    public RangeProjectiles breathProjectiles2;
    public Transform breathProjectileStartPosition;
    [Header("Attack4 Breath Projectile")]
    public float breathProjectileSpeed = 3f;
    public float breathProjectileLifeDistance = 7f;
    public float breathProjectile2Speed = 5f;
    public int breathProjectile2Count = 6;
    public float breathProjectile2Angle = 100f;

    private AttackPattern[] m_AttackPattern;
    private FollowMove m_FollowMove;
    /// <summary>
    /// Next position in m_AttackPattern; it is incremented after each pick and reset to 0 on wrap
    /// or in InitAttack.
    /// </summary>
    private uint m_AttackIndex;
    /// <summary>
    /// Set when provoke starts, so later idles use the second idle trigger.
    /// </summary>
    private bool m_DidProvoke;

    protected override void OnValidate()
    {
        base.OnValidate();

        if (rangeProjectileInterval < 0.034f)
        {
            Debug.LogError("Muse Be circleProjectileInterval > 0.034f ");
        }
    }

    public override void Init()
    {
        m_DidProvoke = false;
        base.Init();
        SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(0);
        // Must run before InitAttack, because InitAttack branches on m_DamageState and uses the
        // phase set up here.
        SetByDamagedState();
        m_ItemDropHeight = 1;
        m_ItemDropSpeed = 5;
        m_NormalItemDropMaxHp = normalMaxHp;
        m_DamagedItemDropMaxHp = damagedMaxHp;
        objectPool.Reset();
        StopFireAllProjectile();
        InitAttack();
    }

    private void StopFireAllProjectile()
    {
        rangeProjectiles.StopFire();
        xFlameController.StopFire();
        circleProjectiles.StopFire();
    }

    protected override void InitAttack()
    {
        base.InitAttack();
        m_AttackIndex = 0;
        // The normal branch sets up only the ground and X flames; the damaged branch also
        // initialises the circle burst used by Attack2 and both breath emitters.
        if (m_DamageState == DamageState.Normal)
        {
            // 공격1
            m_Speed = speed;
            xFlameController.Init(xFlameInterval, xFlameCountAtOneTime,
            xFlameDurationTime);
            circleSpawnProjectiles.Init(0, groundFlameAngleRange,
                groundFlameCount, groundFlameDistance);
        }
        else
        {
            // 공격1
            m_Speed = speed * damagedSpeedRate;
            xFlameController.Init(xFlameInterval_Damaged, xFlameCountAtOneTime_Damaged,
            xFlameDurationTime_Damaged);
            circleSpawnProjectiles.Init(0, groundFlameAngleRange_Damaged,
                groundFlameCount_Damaged, groundFlameDistance_Damaged);

            // 공격2
            circleProjectiles.Init(rangeProjectileStartPosition,
                    circleProjectileSpeed, circleProjectileCount,
                    rotationSpeed: 0, attackInterval: 0, angle: -90,
                    isLookDirectionAtStart: true);
            linearProjectiles.Init(breathProjectileStartPosition, breathProjectileSpeed,
            breathProjectileLifeDistance);
            breathProjectiles2.Init(null, 90f, breathProjectile2Angle,
                breathProjectile2Speed, breathProjectile2Count, 0, 1);
        }
        // 공격2
        rangeProjectiles.Init(rangeProjectileStartPosition.transform,
            angle: 0, range: rangeProjectileRange,
                                      speed: rangeProjectileSpeed,
                         count: rangeProjectileCount,
                           interval: rangeProjectileInterval,
                     intervalCount: rangeProjectileIntervalCount);

        // Refreshed last so the follow-move gets the speed just chosen for the phase.
        m_FollowMove.Init(m_Speed, OnTargetArrivedEvent);
    }

    protected override void CheckAndSetDamagedMode()
    {
        // Only the normal phase reacts here: hit points in 0..1 start the explosion and a Die
        // state, which StartDie converts into the phase change.
        if (m_DamageState == DamageState.Normal && 0<= m_Hp && m_Hp <=1)
        {
            if (m_DamagedPointExplosion != null) m_DamagedPointExplosion.StartExplosion();
            invincible = true;
            SetState(State.Die);
        }
    }

    private void SetByDamagedState()
    {
        // Each branch refills hit points to the phase maximum, points m_Animator and
        // m_AnimationLoopUtil at that phase's objects, and selects the speed and pattern; the
        // damaged branch also fills the hp bar to max.
        if (m_DamageState == DamageState.Normal)
        {
            hp = normalMaxHp;
            m_Hp = hp;
            SceneSingleton<StageManager>.Instance.SetHpBar(gameObject, m_Hp);
            m_Animator = normalAnimator;
            m_AnimationLoopUtil = normalAnimationLoopUtil;
            m_Speed = speed;
            m_AttackPattern = attackPattern;
            if (damagedAnimator.isInitialized) damagedAnimator.SetTrigger(MetaData.k_Hash_Idle);
        }
        else
        {
            hp = damagedMaxHp;
            m_Hp = hp;
            SceneSingleton<StageManager>.Instance.SetHpBar(gameObject, m_Hp, false);
            SceneSingleton<StageManager>.Instance.hpBar.SetFillMax();
            m_Animator = damagedAnimator;
            m_AnimationLoopUtil = damagedAnimationLoopUtil;
            m_Speed = speed * damagedSpeedRate;
            m_AttackPattern = attackPattern_Damaged;
            if (damagedAnimator.isInitialized) normalAnimator.SetTrigger(MetaData.k_Hash_Idle);
        }

        // Common reset for both phases: upright rotation, Object sorting layer and idle, so a
        // switch made mid-move or in shadow mode starts from a neutral pose.
        m_Animator.transform.localRotation = Quaternion.identity;
        OnChangeSortingLayer(0);
        SetIdleAnimationAndDeActive();
    }

    protected override void SetAnimationDeActive()
    {
        // The animator being hidden is evaluated once with zero time before its object is
        // deactivated, so the idle trigger set just before takes effect; then only the current
        // phase's animator stays active.
        if (m_DamageState == DamageState.Normal)
        {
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
        // Hit reactions may interrupt only idling or moving.
        if (m_State == State.Idle || m_State == State.Move) return true;

        return false;
    }

    protected override void Update()
    {
        base.Update();
    }

    private void CheckNextPattern()
    {
        // Stops any follow movement first, so a move left running by Attack2 ends there.
        m_FollowMove.isFollow = false;

        if (IsDead()) return;

        // With the stage stopped or the player dead the boss idles, and OnFinishIdle calls back
        // here only once play resumes and the player lives.
        if (SceneSingleton<StageManager>.Instance.isPlaying == false
            || m_Player.IsDead() )
        {
            SetState(State.Idle);
            return;
        }

        // Wrap before reading; for example, with three entries the picks go 0, 1, 2, and then
        // index 3 resets to 0.
        if (m_AttackIndex >= m_AttackPattern.Length) m_AttackIndex = 0;

        switch (m_AttackPattern[m_AttackIndex])
        {
            case AttackPattern.Attack1:
                SetState(State.Attack);
                break;
            case AttackPattern.Attack2:
                SetState(State.Attack2);
                break;
            case AttackPattern.Attack3:
                SetState(State.Attack3);
                break;
            case AttackPattern.Attack4:
                SetState(State.Attack4);
                break;
            case AttackPattern.Idle:
                SetState(State.Idle);
                break;
        }
        m_AttackIndex++;
    }
    

    public override void WakeUp()
    {
        base.WakeUp();
        SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(1f);
        SetState(State.Provoke);
    }

    protected override void StartIdle()
    {
        if (m_DidProvoke) m_Animator.SetTrigger(MetaData.k_Hash_Idle2);
        else m_Animator.SetTrigger(MetaData.k_Hash_Idle);
    }

    protected override void StartDie()
    {
        m_FollowMove.isFollow = false;
        // Colliders are re-enabled and emitters stopped so nothing from the interrupted attack
        // keeps running.
        OnSetEnableBodyColliders(true);
        StopFireAllProjectile();
        m_Animator.transform.localRotation = Quaternion.identity;
        // A normal-phase death becomes the phase change: the phase moves to Damaged, reserved
        // states are cancelled and m_State is written directly to Provoke, so the damaged provoke
        // animation plays with the camera on the boss; OnFinishProvoke completes the switch.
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
    protected override IEnumerator ChangeToSolid()
    {
        // The boss turns solid 8 seconds after death. On normal difficulty the event scene calls
        // the dialogue when it ends; on other difficulties the dialogue starts directly, 12
        // seconds after death.
        yield return new WaitForSeconds(8f);
        SetState(State.Solid);
        if (Global.Instance.IsNormalDifficulty())
        {
            SceneSingleton<StageManager>.Instance.StartEnemyDieEventScene(StartStageClearDialogue);
        }
        yield return new WaitForSeconds(4);
        if (!Global.Instance.IsNormalDifficulty())
        {
            StartStageClearDialogue();
        }
    }

    public override void StartProvoke()
    {
        base.StartProvoke();
        m_DidProvoke = true;
        invincible = true;
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();

        invincible = false;
        // End of the transition provoke: the camera returns to the player, then the damaged stats
        // and emitters are applied.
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
        if (SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead())
        {
            CheckNextPattern();
        }
    }

    #region Attack1
    public void OnStartGroundFlame(int index)
    {
        if (index == 1)
        {
            circleSpawnProjectiles.SetValue(groundFlameStartAngle1);
            circleSpawnProjectiles.FireOneShot(groundFlameStartPosition1);
        }
        else
        {
            circleSpawnProjectiles.SetValue(groundFlameStartAngle2);
            circleSpawnProjectiles.FireOneShot(groundFlameStartPosition2);
        }
    }

    public override void OnFinishAttack()
    {
        base.OnFinishAttack();
        CheckNextPattern();
    }
    #endregion

    #region Attack2

    protected override void StartAttack2()
    {
        base.StartAttack2();
        m_AnimationLoopUtil.enabled = true;
    }

    public void OnChangeSortingLayer(int isShadowMode)
    {
        if (isShadowMode == 1)
        {
            for (int i = 0; i < changeableSortingLayerSpriteArray.Length; i++)
            {
                changeableSortingLayerSpriteArray[i].sortingLayerName = "Shadow";
            }
        }
        else
        {
            for (int i = 0; i < changeableSortingLayerSpriteArray.Length; i++)
            {
                changeableSortingLayerSpriteArray[i].sortingLayerName = "Object";
            }
        }
        // The sorting-order component runs only for exactly 0, so a value other than 0 or 1
        // selects the Object layer yet leaves the component disabled.
        m_Animator.GetComponent<SortingOrderChildWithOffset>().enabled = (isShadowMode == 0);
    }

    public void OnStartMove()
    {
        // Ignored while already following, so a repeated event does not pick a new target
        // mid-move.
        if (m_FollowMove.isFollow) return;

        // Target is the player position plus the FollowMove offset plus a random point within
        // moveTargetRandomRange; for example, player (2,0), offset (0,1) and random (0.5,-0.5)
        // give (2.5,0.5).
        Vector2 ran = Random.insideUnitCircle * moveTargetRandomRange;
        m_FollowMove.secondFixedTargetPosition = m_Player.transform.position;
        m_FollowMove.secondFixedTargetPosition.x += m_FollowMove.targetOffset.x + ran.x;
        m_FollowMove.secondFixedTargetPosition.y += m_FollowMove.targetOffset.y + ran.y;
        m_FollowMove.isFollow = true;
        // Faces the target with a 90 degree offset; OnTargetArrivedEvent sets the rotation upright
        // again.
        m_Animator.transform.localRotation = Utils.CalAngle(m_Animator.transform.position,
                                            m_FollowMove.secondFixedTargetPosition, 90f);
    }

    private void OnTargetArrivedEvent(bool isPriorityTarget)
    {
        m_AnimationLoopUtil.enabled = false;
        m_Animator.transform.localRotation = Quaternion.identity;
    }

    public void OnSetEnableBodyColliders(bool enabled)
    {
        for (int i = 0; i < bodyColliderArray.Length; i++)
        {
            bodyColliderArray[i].enabled = enabled;
        }
    }

    public void OnFireRangeProjectile()
    {
        // Aim is recomputed on each fire from the start point to the player's current position.
        rangeProjectiles.SetValue(Utils.CalAngleDegree(rangeProjectileStartPosition.position,
                        m_Player.transform.position));
        rangeProjectiles.StartFire();
        if (damagedState == DamageState.Damaged)
        {
            circleProjectiles.Attack();
        }
    }

    public override void OnFinishAttack2()
    {
        base.OnFinishAttack2();
        CheckNextPattern();
    }
    #endregion
    #region Attack3
    public void OnStartXFlames()
    {
        xFlameController.StartFire();
    }

    public override void OnFinishAttack3()
    {
        base.OnFinishAttack3();
        CheckNextPattern();
    }
    #endregion

    #region Attack4

    /// <summary>
    /// The fired projectile must be an EugenBreathProjectile; it is given this boss so its own
    /// event can call StartBreathProjectile2.
    /// </summary>
    public void OnFireBreathProjectile()
    {
        (linearProjectiles.StartFire(-90f, 0f) as EugenBreathProjectile).SetData(this);
    }

    public void StartBreathProjectile2(Transform startPosition)
    {
        // The breath projectile's transform becomes the origin, in place of the null passed in
        // InitAttack.
        breathProjectiles2.SetValue(startPosition);
        breathProjectiles2.StartFire();
    }

    public override void OnFinishAttack4()
    {
        base.OnFinishAttack4();
        CheckNextPattern();
    }
    #endregion


    protected override void Awake()
    {
        base.Awake();
        m_FollowMove = GetComponent<FollowMove>();
    }



    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Contact with the player while alive starts the player's pull-back from the boss
        // position.
        if (coll.gameObject.CompareTag("Player") && IsDead() == false)
        {
            m_Player.StartPullBack(transform.position);
        }
    }

    public void SetEventSceneSolid()
    {
        bodyTransform.gameObject.SetActive(false);
        eventSceneSolid.transform.position = bodyTransform.position;
        eventSceneSolid.SetActive(true);
    }
}
