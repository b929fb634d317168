/*
 * A ground enemy that slides along x toward the player and fires a three-shot volley on a timer.
 * Update drives the Idle, Move and Attack states, and gameplay runs only after StartPlay sets
 * m_IsStarted. Per-index entry points show a guide line for a shot and then fire it, each pairing
 * one attackTransformArray entry with the fire angle at the same index. When it dies, a dialogue
 * may run first; the object then turns Solid, and the stage-clear dialogue starts if no controller
 * is set or this was the last enemy to die.
 */
using UnityEngine;

public class RifleSoldier : EnemyObject
{
    [Header("Rifle Soldier")]
    public LinearProjectiles linearProjectiles;
    public float projectileSpeed = 20f;
    /// <summary>
    /// Degrees, one per attack transform: the same index selects both the spawn transform and the
    /// angle. OnValidate logs an error unless there are exactly three and the count matches
    /// attackTransformArray.
    /// </summary>
    public float[] projectileFireAngleArray = new float[3] { -125f, -90f, -55f };
    public Transform[] attackTransformArray;
    public float attackInterval = 3f;
    public GameObject guideLineNameObject;
    public ObjectPool objectPool;
    Rigidbody2D m_Rigidbody;
    /// <summary>
    /// Counts up only in Idle or Move and stops adding once it reaches attackInterval; the Idle
    /// branch of Update resets it to 0 when it starts an attack.
    /// </summary>
    float m_AttackTimer;
    bool m_IsStarted;
    /// <summary>
    /// Scale handed to every guide line shown by OnShowGuidLine.
    /// </summary>
    Vector3 m_GuideLineScale = new Vector3(0.27f, 30f);

    protected override void OnValidate()
    {
        base.OnValidate();
        if (projectileFireAngleArray.Length != 3)
        {
            Debug.LogError("projectileFireAngleArray Length is Must Be 3!!");
        }
        if (projectileFireAngleArray.Length != attackTransformArray.Length)
        {
            Debug.LogError("Must be same projectileFireAngleArray and projectileFireAngleArray length");
        }
    }

    public override void Init()
    {
        base.Init();
        m_Animator.SetFloat(MetaData.k_Hash_MoveY, 0f);
        m_ItemDropHeight = 0.3f;
        m_ItemDropSpeed = 5.5f;
        m_ItemDropMaxAngle = 290f;
        m_ItemDropMinAngle = 250f;
        m_Rigidbody.simulated = true;
        m_DamagedItemDropMaxHp = 0;
        m_NormalItemDropMaxHp = (int)hp;
        // Until StartPlay sets this, Update runs only the base update, so a freshly initialised
        // soldier neither moves nor attacks.
        m_IsStarted = false;
        InitAttack();
        // Stops any volley still in flight and resets the projectile group so a reused soldier
        // starts clean.
        linearProjectiles.StopFire();
        linearProjectiles.Reset();
    }

    public override void StartPlay()
    {
        base.StartPlay();
        m_IsStarted = true;
    }

    protected override void InitAttack()
    {
        base.InitAttack();
        m_Speed = speed;
        linearProjectiles.SetSpeed(projectileSpeed);
    }

    /// <summary>
    /// Only Idle and Move accept a hit state change; Attack and any other state return false.
    /// </summary>
    protected override bool CanChangeHitState()
    {
        if (m_State == MovingObject.State.Idle || m_State == MovingObject.State.Move)
        {
            return true;
        }
        return false;
    }

    protected override void Update()
    {
        base.Update();
        if (!m_IsStarted)
        {
            return;
        }
        if (m_State == MovingObject.State.Idle || m_State == MovingObject.State.Move)
        {
            // With attackInterval 3, about three seconds spent in Idle or Move must pass before
            // the Idle branch below can start an attack.
            if (m_AttackTimer < attackInterval)
            {
                m_AttackTimer += Time.deltaTime;
            }
        }
        if (m_State == MovingObject.State.Move)
        {
            // Only x follows the player, capped at m_Speed per second; y stays fixed.
            transform.position = new Vector3(Mathf.MoveTowards(transform.position.x, m_Player.transform.position.x, m_Speed * Time.deltaTime), transform.position.y);
            if (m_Player.transform.position.x > transform.position.x)
            {
                m_Animator.SetFloat(MetaData.k_Hash_MoveX, 1f);
            }
            else
            {
                m_Animator.SetFloat(MetaData.k_Hash_MoveX, -1f);
            }
            // Stops within 0.06 of the player's x, but Idle returns to Move only beyond 0.08; the
            // gap keeps small drifts from flipping the state every frame.
            if (Utils.IsArrived(transform.position.x, m_Player.transform.position.x, 0.06f))
            {
                SetState(MovingObject.State.Idle);
            }
        }
        if (m_State != MovingObject.State.Idle)
        {
            return;
        }
        if (m_Player.isDead)
        {
            return;
        }
        // Idle can switch to Move here and to Attack just below in the same frame; the Attack call
        // comes later.
        if (!Utils.IsArrived(transform.position.x, m_Player.transform.position.x, 0.08f))
        {
            SetState(MovingObject.State.Move);
        }
        if (m_AttackTimer >= attackInterval)
        {
            m_AttackTimer = 0f;
            SetState(MovingObject.State.Attack);
        }
    }

    protected override void StartDie()
    {
        base.StartDie();
        linearProjectiles.StopFire();
        m_Rigidbody.simulated = false;
    }

    public override void OnFinishDie()
    {
        base.OnFinishDie();
        // The die dialogue runs only for a nonzero enemy type that is either uncontrolled or the
        // controller's last dead enemy; every other case turns Solid at once.
        if (m_EnemyType != 0 && (m_EnemyController == null || m_EnemyController.lastDeadEnemyTransform == base.gameObject.transform))
        {
            if (m_EnemyController != null)
            {
                m_EnemyController.textBalloonTransform = textBalloonTransform;
            }
            // FinishEnemyDieDialogue moves to Solid once the dialogue ends, which leads to
            // OnFinishSolid.
            SceneSingleton<StageManager>.Instance.StartEnemyDieDialogue(FinishEnemyDieDialogue, finishWithActiveSkipButton: true);
        }
        else
        {
            SetState(MovingObject.State.Solid);
        }
    }

    void FinishEnemyDieDialogue()
    {
        SetState(MovingObject.State.Solid);
    }

    public override void OnFinishSolid()
    {
        base.OnFinishSolid();
        // Stage clear starts only for an uncontrolled soldier or the controller's last dead enemy,
        // so earlier deaths in a group end here silently.
        if (m_EnemyController == null || m_EnemyController.lastDeadEnemyTransform == base.gameObject.transform)
        {
            StartStageClearDialogue();
        }
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();
        if (SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead())
        {
            SetState(MovingObject.State.Move);
        }
    }

    /// <summary>
    /// index must be valid for both attackTransformArray and projectileFireAngleArray.
    /// </summary>
    public void OnFireProjectile(int index)
    {
        linearProjectiles.StartFire(attackTransformArray[index], projectileFireAngleArray[index]);
        SoundManager.Instance.PlayEffect(attackClip);
    }

    public override void OnFinishAttack()
    {
        // A soldier that died during the attack skips the base handler and does not go back to
        // Move.
        if (!IsDead())
        {
            base.OnFinishAttack();
            SetState(MovingObject.State.Move);
        }
    }

    public void OnShowGuidLine(int index)
    {
        if (!(guideLineNameObject == null))
        {
            GameObject objectForType = objectPool.GetObjectForType(guideLineNameObject.name);
            SquareGuideLine component = objectForType.GetComponent<SquareGuideLine>();
            // The guide line is rotated 90 degrees from the fire angle: a -90 shot gives 0, a -125
            // shot gives -35.
            component.ShowGuideLine(attackTransformArray[index].position, m_GuideLineScale, projectileFireAngleArray[index] + 90f);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Init and StartDie toggle m_Rigidbody.simulated, so it has to be fetched here first.
        m_Rigidbody = GetComponent<Rigidbody2D>();
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Player") && !IsDead())
        {
            // Touching the player while alive pushes the player back from this soldier's position.
            m_Player.StartPullBack(base.transform.position);
        }
    }
}
