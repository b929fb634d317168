/*
 * A boss enemy that cycles through idle, jump and dash attacks, leaving flames, scorch marks and
 * projectiles behind it. The big form, once killed, hands off to Blow3Controller, which spawns the
 * small forms. ProgressPattern advances an index through attackOrderArray each time an idle,
 * provoke, before-attack, attack or after-attack2 phase finishes. SetMovePattern must run before
 * StartAttack or StartAttack2, because SetTarget reads the pattern. The public On… methods are not
 * called from within this class; they drive jump following, traces, sounds and shakes when
 * triggered.
 */
using UnityEngine;

public class Blow : EnemyObject
{
    private const float k_ArrivedThreshold = 0.3f;
    /// <summary>
    /// Number of flames dropped per landing. The big form drops more, so its landing area burns
    /// wider.
    /// </summary>
    private const int k_BigBlowJumpRemainFlameCount = 7;
    private const int k_SmallBlowJumpRemainFlameCount = 4;
    /// <summary>
    /// Added to and subtracted from spreadLifeTime for each flame. With the default of 5, flames
    /// live for a random 0 to 10 seconds, so they burn out at staggered times.
    /// </summary>
    private const float k_FlameRemainRandomInterval = 5f;
    /// <summary>
    /// Flames spawn on an ellipse around the body. This is its horizontal radius before scaling;
    /// k_FlameEmitterYRate squashes the vertical axis.
    /// </summary>
    private const float k_FlameEmitterRadius = 0.95f;
    private const float k_FlameEmitterYRate = 0.3f;
    private const float k_CircleProjectileRotationSpeed = -1080f;
    private const float k_BigBlowShakeTime = 0.3f;
    private const float k_SmallBlowShakeTime = 0.1f;
    private const float k_SmallBlowStartExplosionSpeed = 10f;
    private const float k_MoveTraceScaleMin = 0.7f;
    private const float k_MoveTraceScaleMax = 1.4f;

    public enum MovePattern
    {
        ForwardAndForward = 0,
        BackwardAndForward = 1,
        ForwardAndBackward = 2,
        RandomTarget = 3
    }

    [Header("Blow")]
    public GameObject traceFlamePrefab;

    public GameObject spreadPrefab;

    public GameObject moveTracePrefab;

    public float jumpSpeed = 2f;

    public float spreadLifeTime = 5f;

    public ProjectileController projectileController;

    public float moveTraceLifeTime = 4f;

    public CircleProjectiles circleProjectiles;

    public float circleProjectileSpeed = 3f;

    public int circleProjectileCount = 8;

    public float attack2FlameInterval = 0.4f;

    public float attack2TraceInterval = 0.5f;

    public float attack2TargetRadius = 2f;

    public float attack2MoveDistance = 10f;

    public SpiralProjectiles spiralProjectiles;

    public float spiralProjectileSpeed = 3f;

    public float spiralProjectileInterval = 0.2f;

    public float spiralProjectileStartAngle = -90f;

    public float spiralProjectileAngleSpeed = 45f;

    public bool isBigBlow;

    public AudioClip[] jumpClipArray;

    public AudioClip dropClip;

    public AudioClip provokeJump1;

    public AudioClip provokeJump2;

    public AudioClip provokeBluster;

    public AudioClip blowExplosion1;

    public AudioClip blowExplosion2;

    public AudioClip attack2LoopClip;

    /// <summary>
    /// Sequence of states that ProgressPattern walks through, wrapping to the start. Init begins at
    /// index 3 when the array is longer than 3, so the first cycle skips the opening idles.
    /// </summary>
    public MovingObject.State[] attackOrderArray = new MovingObject.State[]
    {
        MovingObject.State.Idle,
        MovingObject.State.Idle,
        MovingObject.State.Idle,
        MovingObject.State.Attack,
        MovingObject.State.Attack,
        MovingObject.State.Attack,
        MovingObject.State.Attack,
        MovingObject.State.Attack,
        MovingObject.State.Idle,
        MovingObject.State.Idle,
        MovingObject.State.Idle,
        MovingObject.State.Attack2
    };

    private Rigidbody2D m_Rigidbody;

    private FollowMove m_FollowMove;

    /// <summary>
    /// Flipped on every OnCreateTraceAndAttack, so the circle attack alternates between Attack and
    /// Attack_Middle.
    /// </summary>
    private bool m_IsAttackMiddle;

    private Vector3 m_Attack2Direction;

    private float m_Attack2FlameTimer;

    private float m_Attack2TraceTimer;

    /// <summary>
    /// Accumulates Time.deltaTime, not distance. attack2MoveDistance therefore works as the dash
    /// duration in seconds.
    /// </summary>
    private float m_Attack2MoveDistance;

    private int m_AttackOrder;

    private bool m_IsLastDie;

    private MovePattern m_MovePattern;

    /// <summary>
    /// Either 1 or -1. It multiplies the Attack2 translation, so ForwardAndBackward dashes away
    /// from the chosen target.
    /// </summary>
    private float m_Reverse;

    private Vector3 m_RandomTargetPosition;

    /// <summary>
    /// Counts every jump, and picks the next clip from jumpClipArray in rotation.
    /// </summary>
    private int totalJumpCount;

    /// <summary>
    /// Set by Blow3Controller on every form it spawns. The big form uses it to start the small
    /// forms when it dies.
    /// </summary>
    public Blow3Controller blow3Controller
    {
        get;

        set;
    }

    /// <summary>
    /// Spot a small form moves toward during BeforeAttack. Blow3Controller places it around the big
    /// form's death point.
    /// </summary>
    public Vector3 smallBlowStartPosition
    {
        get;

        set;
    }

    protected override void Awake()
    {
        base.Awake();
        m_Reverse = 1f;
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_FollowMove = GetComponent<FollowMove>();
    }

    public override void Init()
    {
        base.Init();
        projectileController.Init();
        InitAttack();
        m_Animator.speed = 1f;
        m_IsLastDie = false;
        m_Rigidbody.isKinematic = false;
        m_Rigidbody.simulated = true;
        // Starting the index at 3 skips the first three entries. With the default array, play
        // opens with five Attacks, then three Idles, then Attack2.
        m_AttackOrder = ((attackOrderArray.Length <= 3) ? 0 : 3);
        m_IsAttackMiddle = false;
        totalJumpCount = 0;
        if (!isBigBlow)
        {
            ChangeDamagedImage(isForce: false);
        }
    }

    protected override void InitAttack()
    {
        base.InitAttack();
        // Clamps the interval to at least 0.002, so the spiral fire interval is never zero or
        // negative.
        float interval = Mathf.Max(0.002f, spiralProjectileInterval);
        spiralProjectiles.Init(base.transform, spiralProjectileSpeed, interval, spiralProjectileStartAngle, spiralProjectileAngleSpeed, k_CircleProjectileRotationSpeed);
        spiralProjectiles.StopFire();
        // The arrival threshold scales with size. A localScale.x of 2 gives 0.6 units.
        m_FollowMove.Init(jumpSpeed, null, k_ArrivedThreshold * base.transform.localScale.x);
        // Following is off until OnStartJump. Jumps move toward the target only between
        // OnStartJump and OnFinishJump.
        m_FollowMove.isFollow = false;
        m_FollowMove.targetTransform = EnemyObject.m_PlayerObject.transform;
        circleProjectiles.Init(base.transform, circleProjectileSpeed, circleProjectileCount, k_CircleProjectileRotationSpeed);
    }

    /// <summary>
    /// Only the Idle state can be switched into a hit reaction, so attacks and dashes are not
    /// interrupted by hits.
    /// </summary>
    protected override bool CanChangeHitState()
    {
        if (m_State == MovingObject.State.Idle)
        {
            return true;
        }
        return false;
    }

    public override void WakeUp()
    {
        if (base.isActiveAndEnabled)
        {
            base.WakeUp();
            SetState(MovingObject.State.Provoke, isForce: false);
        }
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();
        // While the stage is not playing, the boss stays idle and the pattern does not advance.
        if (SceneSingleton<StageManager>.Instance.isPlaying)
        {
            ProgressPattern();
        }
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        ProgressPattern();
    }

    public override void OnFinishBeforeAttack()
    {
        base.OnFinishBeforeAttack();
        ProgressPattern();
    }

    protected override void StartAttack()
    {
        base.StartAttack();
        // Aims the jump: at the player, or at a random point for RandomTarget.
        SetTarget();
    }

    public override void OnFinishAttack()
    {
        base.OnFinishAttack();
        ProgressPattern();
    }

    protected override void StartAttack2()
    {
        base.StartAttack2();
        SetTarget();
        m_Attack2MoveDistance = 0f;
        m_Attack2FlameTimer = 0f;
        // The trace timer starts full, so the first frame of Update exceeds attack2TraceInterval
        // and leaves a trace at once. Flames wait a full attack2FlameInterval.
        m_Attack2TraceTimer = attack2TraceInterval;
        spiralProjectiles.StartFire();
        SoundManager.Instance.PlayEffect(attack2Clip);
        SoundManager.Instance.PlayEffect3Loop(attack2LoopClip);
    }

    protected override void StartAfterAttack2()
    {
        base.StartAfterAttack2();
        // Stops the loop started in StartAttack2 before the closing clip plays.
        SoundManager.Instance.StopEffect3();
        SoundManager.Instance.PlayEffect(afterAttack2Clip);
    }

    public override void OnFinishAfterAttack2()
    {
        base.OnFinishAfterAttack2();
        ProgressPattern();
    }

    /// <summary>
    /// The big form plays its damaged provoke animation with the camera on it, instead of a death
    /// animation. OnFinishDie then swaps in the small forms.
    /// </summary>
    protected override void StartDie()
    {
        if (isBigBlow)
        {
            SceneSingleton<CameraManager>.Instance.ChangeTarget(base.transform, 0.3f);
            m_Animator.SetTrigger(MetaData.k_Hash_Provoke_Damaged);
            SoundManager.Instance.PlayEffect(damagedClip);
        }
        else
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Die);
            SoundManager.Instance.PlayEffect(dieClip);
        }
        SoundManager.Instance.StopEffect3();
        spiralProjectiles.StopFire();
        m_FollowMove.isFollow = false;
        // Die reports whether this was the last remaining enemy. Only then do the explosion, the
        // solid fade and the animator resume run.
        m_IsLastDie = m_EnemyController.Die(base.transform, isEnemyDieFadeInOut, m_LastHitInfo);
        if (m_IsLastDie && m_DiePointExplosion != null)
        {
            m_DiePointExplosion.StartExplosion();
            StartCoroutine(ChangeToSolid());
            // Resumes the animator 8 seconds later. It may have been frozen by OnPauseAnimator
            // during the final explosion.
            Invoke("PlayAnimator", 8f);
        }
        if (m_CanItemDrop)
        {
            for (int i = 0; i < m_DieDropCount; i++)
            {
                // Staggers the drops 0.1 seconds apart; for example, three items fall at 0, 0.1
                // and 0.2 seconds.
                Invoke("DropDieItem", 0.1f * i);
            }
        }
        // Kinematic so the dead body is no longer pushed by physics.
        m_Rigidbody.isKinematic = true;
    }

    public override void OnFinishDie()
    {
        base.OnFinishDie();
        if (isBigBlow)
        {
            SceneSingleton<CameraManager>.Instance.ChangeTarget(EnemyObject.m_PlayerObject.transform, 0.7f);
            blow3Controller.StartSmallBlows();
            // The big form hides itself after the small forms start, leaving the camera on the
            // player.
            SetIdleAnimationAndDeActive();
        }
        else if (!m_IsLastDie)
        {
            // A small form that was not the last to die stops taking part in physics, so later
            // forms pass through its body.
            m_Rigidbody.simulated = false;
        }
    }

    /// <summary>
    /// Left empty, so the base implementation does not run for this enemy.
    /// </summary>
    protected override void CheckAndSetDamagedMode()
    {
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            if (!IsDead())
            {
                EnemyObject.m_Player.StartPullBack(base.transform.position);
            }
        }
        else if (coll.gameObject.CompareTag("Obstacle") && m_State == MovingObject.State.Attack2)
        {
            // Hitting an obstacle during the dash shakes the camera and picks a random point.
            // SetTarget recomputes m_Attack2Direction, so the dash bounces off in a new direction.
            JumpShake();
            SetTarget(true);
        }
    }

    protected override void Update()
    {
        if (IsDead())
        {
            return;
        }
        if (m_State == MovingObject.State.Attack2)
        {
            // Constant-speed dash along m_Attack2Direction, reversed when m_Reverse is -1.
            base.transform.Translate(m_Attack2Direction * m_Speed * m_Reverse * Time.deltaTime);
            m_Attack2FlameTimer += Time.deltaTime;
            if (m_Attack2FlameTimer > attack2FlameInterval)
            {
                m_Attack2FlameTimer = 0f;
                StartFlameTrail();
            }
            m_Attack2TraceTimer += Time.deltaTime;
            if (m_Attack2TraceTimer > attack2TraceInterval)
            {
                m_Attack2TraceTimer = 0f;
                StartMoveTrace();
            }
            m_Attack2MoveDistance += Time.deltaTime;
            // After attack2MoveDistance seconds of dashing, the spiral stops and the after-dash
            // phase begins.
            if (m_Attack2MoveDistance > attack2MoveDistance)
            {
                spiralProjectiles.StopFire();
                SetState(MovingObject.State.AfterAttack2);
            }
        }
        else if (m_State == MovingObject.State.BeforeAttack)
        {
            // Small forms slide from the big form's death point to their assigned spot at 10 units
            // per second.
            base.transform.position = Vector3.MoveTowards(base.transform.position, smallBlowStartPosition, k_SmallBlowStartExplosionSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Freezes the animator only for the final death, holding the pose until PlayAnimator runs.
    /// </summary>
    public void OnPauseAnimator()
    {
        if (m_IsLastDie)
        {
            m_Animator.speed = 0f;
        }
    }

    private void PlayAnimator()
    {
        m_Animator.speed = 1f;
    }

    private void CreateJumpTrace()
    {
        // Each landing leaves a scorch mark at the body's position, a ring of flames, and a camera
        // shake.
        StartSpread();
        int flameCount = k_SmallBlowJumpRemainFlameCount;
        if (isBigBlow)
        {
            flameCount = k_BigBlowJumpRemainFlameCount;
        }
        for (int i = 0; i < flameCount; i++)
        {
            StartFlameTrail();
        }
        JumpShake();
    }

    private void StartSpread()
    {
        Projectile projectile = projectileController.StartProjectile(spreadPrefab.name, base.transform.position, 0f, 0f, 0f, true, spreadLifeTime);
        projectile.transform.localScale = base.transform.localScale;
    }

    private void StartMoveTrace()
    {
        Projectile projectile = projectileController.StartProjectile(moveTracePrefab.name, base.transform.position, 0f, 0f, 0f, true, moveTraceLifeTime);
        // Each dash trace is randomly sized between 0.7 and 1.4 times the body's scale.
        projectile.transform.localScale = base.transform.localScale * UnityEngine.Random.Range(k_MoveTraceScaleMin, k_MoveTraceScaleMax);
    }

    public void OnCreateTraceAndAttack()
    {
        CreateJumpTrace();
        if (m_IsAttackMiddle)
        {
            circleProjectiles.Attack_Middle();
        }
        else
        {
            circleProjectiles.Attack();
        }
        m_IsAttackMiddle = !m_IsAttackMiddle;
    }

    private void StartFlameTrail()
    {
        // A random point on the unit circle, scaled by 0.95 × localScale.x. With a scale of 1, a
        // flame lands up to 0.95 units sideways and, after the y squash, up to 0.285 units
        // vertically.
        Vector3 flameOffset = Utils.RandomOnUnitCircle() * k_FlameEmitterRadius * base.transform.localScale.x;
        flameOffset = new Vector3(flameOffset.x, flameOffset.y * k_FlameEmitterYRate, 0f);
        projectileController.StartProjectile(traceFlamePrefab.name, base.transform.position + flameOffset, 0f, 0f, 0f, true, UnityEngine.Random.Range(spreadLifeTime - k_FlameRemainRandomInterval, spreadLifeTime + k_FlameRemainRandomInterval));
    }

    public void OnPlaySound_Vibration()
    {
        SoundManager.Instance.PlayEffect(blowExplosion1);
    }

    public void OnPlaySound_Explosion()
    {
        SoundManager.Instance.PlayEffect(blowExplosion2);
    }

    public void OnWhiteScreen()
    {
        CreateJumpTrace();
        SceneSingleton<StageManager>.Instance.whiteScreenBlink.SetActive(true);
        OnPlaySound_Explosion();
    }

    public void JumpShake()
    {
        float shakeTime = isBigBlow ? k_BigBlowShakeTime : k_SmallBlowShakeTime;
        SceneSingleton<CameraManager>.Instance.Shake(shakeTime);
    }

    public void OnStartJump()
    {
        m_FollowMove.isFollow = true;
        // Rotates through the jump clips; with three clips, jumps 0, 1, 2, 3 play clips 0, 1, 2,
        // 0.
        SoundManager.Instance.PlayEffect(jumpClipArray[totalJumpCount % jumpClipArray.Length]);
        totalJumpCount++;
    }

    public void OnFinishJump()
    {
        m_FollowMove.isFollow = false;
        SoundManager.Instance.PlayEffect(dropClip);
    }

    private void ProgressPattern()
    {
        if (IsDead())
        {
            return;
        }
        // Once the player is dead, the boss idles without consuming an entry from the order.
        if (EnemyObject.m_Player.IsDead())
        {
            SetState(MovingObject.State.Idle, isForce: false);
            return;
        }
        MovingObject.State state = attackOrderArray[m_AttackOrder];
        SetState(state, isForce: false);
        // The index advances after the state is set, so the next call reads the following entry,
        // wrapping to 0 at the end.
        m_AttackOrder++;
        if (m_AttackOrder >= attackOrderArray.Length)
        {
            m_AttackOrder = 0;
        }
    }

    public void SetMovePattern(MovePattern movePattern)
    {
        m_MovePattern = movePattern;
        switch (m_MovePattern)
        {
            case MovePattern.ForwardAndForward:
                // ForwardAndForward and RandomTarget both keep forward jumps and a forward dash.
                // The patterns differ only in which of the two phases is reversed, or, for
                // RandomTarget, in how SetTarget aims.
                m_FollowMove.SetForwardMove();
                m_Reverse = 1f;
                break;
            case MovePattern.ForwardAndBackward:
                m_FollowMove.SetForwardMove();
                m_Reverse = -1f;
                break;
            case MovePattern.BackwardAndForward:
                m_FollowMove.SetReverseMove();
                m_Reverse = 1f;
                break;
            case MovePattern.RandomTarget:
                m_FollowMove.SetForwardMove();
                m_Reverse = 1f;
                break;
        }
    }

    /// <summary>
    /// Picks the next jump and dash target: a random point inside playerAttackBounds for
    /// RandomTarget or on demand, otherwise the player.
    /// </summary>
    private void SetTarget(bool isRandomPosition = false)
    {
        if (m_MovePattern == MovePattern.RandomTarget || isRandomPosition)
        {
            Bounds playerAttackBounds = SceneSingleton<StageManager>.Instance.playerAttackBounds;
            // Only x and y are randomised; z stays 0.
            Vector3 randomTarget = new Vector3(UnityEngine.Random.Range(playerAttackBounds.min.x, playerAttackBounds.max.x), UnityEngine.Random.Range(playerAttackBounds.min.y, playerAttackBounds.max.y));
            m_RandomTargetPosition = randomTarget;
            // Clearing the transform makes FollowMove head for the fixed random position instead
            // of the player.
            m_FollowMove.targetTransform = null;
            m_FollowMove.secondFixedTargetPosition = randomTarget;
            m_Attack2Direction = Vector3.Normalize(randomTarget - base.transform.position);
        }
        else
        {
            m_FollowMove.targetTransform = EnemyObject.m_PlayerObject.transform;
            // The cross product with forward or back gives a vector perpendicular to the line to
            // the player in the XY plane, on a random side. Its length is attack2TargetRadius, so
            // the dash passes about 2 units beside the player rather than straight through.
            Vector3 sideOffset = Vector3.Cross(EnemyObject.m_PlayerObject.transform.position - base.transform.position, ((UnityEngine.Random.value < 0.5f) ? Vector3.forward : Vector3.back)).normalized * attack2TargetRadius;
            m_Attack2Direction = Vector3.Normalize(EnemyObject.m_PlayerObject.transform.position - base.transform.position + sideOffset);
        }
    }

    public void OnPlaySound_ProvokeJump1()
    {
        SoundManager.Instance.PlayEffect(provokeJump1);
    }

    public void OnPlaySound_ProvokeJump2()
    {
        SoundManager.Instance.PlayEffect(provokeJump2);
    }

    public void OnPlaySound_ProvokeBluster()
    {
        SoundManager.Instance.PlayEffect(provokeBluster);
    }

    private void OnDrawGizmosSelected()
    {
        if (m_MovePattern == MovePattern.RandomTarget)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(m_RandomTargetPosition, 0.3f);
        }
    }
}
