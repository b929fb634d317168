/*
 * An enemy that walks between points given by PointMove and picks its attack from the index of the
 * point it reaches. Points 0 and 1 lead to a projectile fan; points 2 and 3 lead to Attack2, which
 * electrifies the ground through BrockElectricLineController, then Attack3. After an attack it
 * walks again, or idles once the player is dead. Damaged mode raises the walk speed and swaps in
 * the damaged projectile settings in InitAttack. The public On… methods are not called from within
 * this class and fire projectiles, sounds and the ground thunder.
 */
using UnityEngine;

public class Brock : EnemyObject
{
    public AudioClip attack2ThunderClip;

    public Transform leftAttackPositionTransform;

    public Transform rightAttackPositionTransform;

    public ObjectPool objectPool;

    public LinearProjectiles linearProjectiles;

    public PointMove pointMove;

    public BrockElectricLineController electricLineController;

    /// <summary>
    /// Seconds between batches of ground lines switched on by the electric controller.
    /// </summary>
    private float m_ElectricSpeed = 0.04f;

    public float damagedSpeedRate = 1.5f;

    [Header("projectile balance")]
    public float projectileSpeed = 2.5f;

    public float projectileSpeed_Damaged = 3f;

    public int projectileCount = 3;

    public int projectileCount_Damaged = 4;

    public float projectileAngleGap = 10f;

    public float projectileAngleGap_Damaged = 10f;

    public float projectilePositionGap = 0.5f;

    public float projectilePositionGap_Damaged = 0.5f;

    public float projectileStartAngleAtSide = -90f;

    public float projectileStartAngleAtCenter1 = -80f;

    public float projectileStartAngleAtCenter2 = -100f;

    [Header("electric balance")]
    private float m_ProjectileCount;

    private float m_ProjectileAngleGap;

    private float m_projectilePositionGap;

    public override void Init()
    {
        base.Init();
        // Item drop height and speed are fixed here for this enemy.
        m_ItemDropHeight = 1f;
        m_ItemDropSpeed = 5.5f;
        m_Animator.SetFloat(MetaData.k_Hash_MoveY, 0f);
        InitAttack();
        pointMove.Init(0, null);
        electricLineController.Init(this);
        electricLineController.RemoveAll();
        linearProjectiles.StopFire();
        linearProjectiles.Reset();
    }

    protected override void InitAttack()
    {
        base.InitAttack();
        // Copies the normal or damaged balance values into working fields. FireProjectile reads
        // only the working copies, so stats change whenever InitAttack runs.
        if (m_DamageState == EnemyObject.DamageState.Normal)
        {
            m_Speed = speed;
            linearProjectiles.SetSpeed(projectileSpeed);
            m_ProjectileCount = projectileCount;
            m_ProjectileAngleGap = projectileAngleGap;
            m_projectilePositionGap = projectilePositionGap;
        }
        else
        {
            // With the defaults, the damaged walk is 1.5 times the base speed.
            m_Speed = speed * damagedSpeedRate;
            linearProjectiles.SetSpeed(projectileSpeed_Damaged);
            m_ProjectileCount = projectileCount_Damaged;
            m_ProjectileAngleGap = projectileAngleGap_Damaged;
            m_projectilePositionGap = projectilePositionGap_Damaged;
        }
    }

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
        if (m_State == MovingObject.State.Move)
        {
            // Arrival uses a 0.01-unit tolerance. The target is advanced right after choosing the
            // attack, so the next Move starts toward the following point.
            if (Utils.IsArrived(pointMove.targetPos, base.transform.position, 0.01f))
            {
                if (pointMove.attackPositionIndex == 0 || pointMove.attackPositionIndex == 1)
                {
                    SetState(MovingObject.State.Attack);
                }
                else if (pointMove.attackPositionIndex == 2 || pointMove.attackPositionIndex == 3)
                {
                    SetState(MovingObject.State.Attack2);
                }
                pointMove.GoNextTargetPos();
                return;
            }
            // Feeds the animator 1 or -1 so the walk faces the target horizontally.
            m_Animator.SetFloat(MetaData.k_Hash_MoveX, ((base.transform.position.x < pointMove.targetPos.x) ? 1 : (-1)));
            base.transform.position = Vector3.MoveTowards(base.transform.position, pointMove.targetPos, m_Speed * Time.deltaTime);
        }
    }

    public override void WakeUp()
    {
        base.WakeUp();
        SetState(MovingObject.State.Provoke, isForce: false);
    }

    protected override void StartDie()
    {
        base.StartDie();
        linearProjectiles.StopFire();
        electricLineController.StopEletric();
        StartCoroutine(ChangeToSolid());
    }

    public override void StartProvoke()
    {
        // No damage can be taken during the provoke. OnFinishProvoke lifts this, then starts
        // moving.
        invincible = true;
        // Stops projectiles and ground lines left over from an earlier attack.
        linearProjectiles.StopFire();
        electricLineController.StopEletric();
        base.StartProvoke();
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        invincible = false;
        SetState(MovingObject.State.Move, isForce: false);
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();
        // Idle ends in walking only while the stage plays and the player is alive; otherwise Brock
        // stays idle.
        if (SceneSingleton<StageManager>.Instance.isPlaying && !EnemyObject.m_Player.IsDead())
        {
            SetState(MovingObject.State.Move, isForce: false);
        }
    }

    protected override void StartMove()
    {
        base.StartMove();
        m_Animator.SetFloat(MetaData.k_Hash_MoveX, ((base.transform.position.x < pointMove.targetPos.x) ? 1 : (-1)));
    }

    public void OnPlayAttack1Sound()
    {
        SoundManager.Instance.PlayEffect(attackClip);
    }

    public void OnPlayAfterAttack1Sound()
    {
        SoundManager.Instance.PlayEffect(afterAttackClip);
    }

    public override void OnFinishAttack()
    {
        // An attack ending after death changes no state.
        if (IsDead())
        {
            return;
        }
        base.OnFinishAttack();
        if (EnemyObject.m_Player.isDead)
        {
            SetState(MovingObject.State.Idle, isForce: false);
        }
        else
        {
            SetState(MovingObject.State.Move, isForce: false);
        }
    }

    public override void OnFinishAttack3()
    {
        // Attack3 ends the same way as Attack, returning to Move. This completes the sequence
        // Attack2, Attack3, Move.
        OnFinishAttack();
    }

    public void OnFireCenterProjectile(int index)
    {
        // An even index fires from the right, an odd one from the left. Indices 0 and 1 use the
        // first center angle, and larger ones the second. Index 2, for example, fires right at
        // -100 degrees.
        FireProjectile(index % 2, (index <= 1) ? projectileStartAngleAtCenter1 : projectileStartAngleAtCenter2);
    }

    public void OnFireSideProjectile(int isLeft)
    {
        FireProjectile(isLeft, projectileStartAngleAtSide);
    }

    private void FireProjectile(int isLeft, float startAngle)
    {
        Transform attackPositionTransform = null;
        int side = 0;
        // Zero means the right-side muzzle; any other value means the left side.
        if (isLeft == 0)
        {
            attackPositionTransform = rightAttackPositionTransform;
            side = 1;
        }
        else
        {
            attackPositionTransform = leftAttackPositionTransform;
            // Mirrors the angle around straight down: a becomes -a - 180. So -80 turns into -100,
            // and -90 stays -90.
            startAngle -= (startAngle + 90f) * 2f;
            side = -1;
        }
        Vector3 position = default(Vector3);
        // Each shot steps diagonally outward and turns further outward. On the right, with 3
        // shots, a gap of 0.5 and a start of -90, shots leave at offsets (0,0), (0.5,0.5) and
        // (1,1) with angles -90, -80 and -70. The left side mirrors the x offsets and the angle
        // steps.
        for (int i = 0; i < m_ProjectileCount; i++)
        {
            position = attackPositionTransform.position;
            position.x += i * m_projectilePositionGap * side;
            position.y += i * m_projectilePositionGap;
            linearProjectiles.StartFire(position, startAngle);
            startAngle += m_ProjectileAngleGap * side;
        }
    }

    protected override void StartAttack2()
    {
        base.StartAttack2();
        // Orders the ground lines by distance from Brock's current spot, so the thunder spreads
        // outward from where he stands.
        electricLineController.SortCloseEletricLine();
    }

    public void OnPlayAttack2Sound()
    {
        SoundManager.Instance.PlayEffect(attack2Clip);
    }

    public void OnPlayAfterAttack2Sound()
    {
        SoundManager.Instance.PlayEffect(afterAttack2Clip);
    }

    public void OnStartGroundThunder()
    {
        electricLineController.StartElectric(m_ElectricSpeed);
        SoundManager.Instance.PlayEffect(attack2ThunderClip);
    }

    public override void OnFinishAttack2()
    {
        if (IsDead())
        {
            return;
        }
        base.OnFinishAttack2();
        if (EnemyObject.m_Player.isDead)
        {
            SetState(MovingObject.State.Idle, isForce: false);
        }
        else
        {
            SetState(MovingObject.State.Attack3, isForce: false);
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Player") && !IsDead())
        {
            EnemyObject.m_Player.StartPullBack(base.transform.position);
        }
    }
}
