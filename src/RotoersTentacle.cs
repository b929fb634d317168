/*
 * Tentacle enemy that, after a provoke animation, repeatedly chases a point beside the player and
 * jumps at it. Init, called by the spawner on each reuse, randomises speed, resets the jump and
 * follow flags, and sets up the required FollowMove with OnTargetArrivedEvent as its arrival
 * callback. It also keeps the tentacle invincible until provoke ends. During Move, the OnStartMove
 * and OnStopMove events switch following on and off, and arriving switches to Attack, where
 * OnStartJump and OnStopJump slide it sideways. After Move or Attack it drops to Idle when the
 * stage stops or the player dies.
 */
using UnityEngine;

/// <summary>
/// Rotoers의 Tentacle 오브젝트
/// </summary>
[RequireComponent(typeof(FollowMove))]
public class RotoersTentacle : EnemyObject
{
    private FollowMove m_FollowMove;
    private Vector3 m_OriginalBodyScale;
    private Vector3 m_InversBodyScale;
    /// <summary>
    /// Either +1 or -1, set while following; the jump reuses the last value.
    /// </summary>
    private int m_DirectionX;

    /// <summary>
    /// True between the OnStartJump and OnStopJump events, and cleared on attack start so a stale
    /// flag cannot move a new attack.
    /// </summary>
    private bool m_IsInJump;

    public float jumpMoveSpeed = 3f;

    public float speedRandomRate = 0.2f;
    public float moveTargetOffsetX = 1.5f;
    public float moveTargetOffsetY = -0.3f;
    public float moveTargetRandomOffsetY = 1.5f;
    public float moveThreshold = 0.6f;

    //======= External

    public override void Init()
    {
        // Adds up to speedRandomRate extra speed: a speed of 3 with 0.2 gives 3 to 3.6.
        m_Speed = speed + (speed * Random.value * speedRandomRate);
        m_OriginalPosition = transform.position;

        base.Init();

        m_IsInJump = false;
        // Following stays off until the first OnStartMove event.
        m_FollowMove.isFollow = false;
        m_FollowMove.Init(m_Speed, OnTargetArrivedEvent, moveThreshold);
        invincible = true;
        m_ShowHitExplosion = false;
    }

    //======= Method

    protected override void SetInitAnimationState()
    {
        SetState(State.Provoke, true);

        // Auto Play가 세팅되어 있지 않고 재사용되기 때문에 비활성화 된 timescale이 다시 work 되지 않아서 애니메이션이 start 되지 않음.
        m_Animator.Play(0, 0, 0f);
    }

    protected override void CheckAndSetDamagedMode()
    {
        // HP변화에 따른 모습 변화가 없으므로 체크하지 않는다.
    }

    //======= Animation Event(BehaviourState)

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        // The tentacle only becomes hittable once provoke finishes.
        invincible = false;
        SetState(State.Move);
    }

    protected override void Update()
    {
        base.Update();

        if (m_State == State.Move) //Physics 에니메이션에 의해 튕기는 동안, root motion에 의해 움직임
        {
            // Facing flips toward the player only while following, and the direction recorded here
            // also steers the later jump.
            if (m_FollowMove.isFollow)
            {
                // moveTarget에 따라 바라보는 방향 조절
                if (EnemyObject.m_PlayerObject.transform.position.x < transform.position.x)
                {
                    bodyTransform.localScale = m_InversBodyScale;
                    m_DirectionX = -1;
                }
                else
                {
                    bodyTransform.localScale = m_OriginalBodyScale;
                    m_DirectionX = 1;
                }
            }
        }
        else if (m_State == State.Attack && m_IsInJump)
        {
            // The jump slides along local x at jumpMoveSpeed in the last recorded facing.
            transform.Translate(jumpMoveSpeed * Time.deltaTime * m_DirectionX, 0f, 0f);
        }
    }

    private void OnTargetArrivedEvent(bool isPriorityTarget)
    {
        // isPriorityTarget is ignored, so any arrival starts the attack.
        SetState(State.Attack);
        // 도달하면 Attack
    }

    //======= Animation Event(Follow Move)

    public void OnStartMove()
    {
        // Ignored when another state is reserved, so a pending change is not overridden by a fresh
        // target.
        if (m_State == State.Move && m_ReservedState == State.None)
        {
            m_FollowMove.isFollow = true;
            m_FollowMove.targetTransform = null;
            m_FollowMove.secondFixedTargetPosition = EnemyObject.m_PlayerObject.transform.position;
            // The target is frozen at the player's position when this event fires, offset
            // vertically by moveTargetOffsetY plus a random amount up to moveTargetRandomOffsetY
            // either way; -0.3 and 1.5 give -1.8 to 1.2.
            m_FollowMove.secondFixedTargetPosition.y += (moveTargetOffsetY + Random.Range(-moveTargetRandomOffsetY, moveTargetRandomOffsetY)); // 랜덤성 부여
            // The horizontal offset depends on the tentacle's side of x 0, not the player's: left
            // of 0 it aims moveTargetOffsetX left of the player, otherwise that far right.
            m_FollowMove.secondFixedTargetPosition.x += (transform.position.x < 0f) ? -moveTargetOffsetX : moveTargetOffsetX;
        }
    }

    public void OnStopMove()
    {
        if (m_State == State.Move && m_ReservedState == State.None)
        {
            m_FollowMove.isFollow = false;
        }
    }

    protected override void StartDie()
    {
        base.StartDie();
        m_FollowMove.isFollow = false;
    }

    public override void OnFinishDie()
    {
        base.OnFinishDie();
        OnDeactive();
    }

    public override void OnFinishMove()
    {
        if (IsDead())
        {
            return;
        }

        base.OnFinishMove();

        if (!SceneSingleton<StageManager>.Instance.isPlaying || EnemyObject.m_Player.IsDead()) // 타협
        {
            SetState(State.Idle);
        }
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();

        if (SceneSingleton<StageManager>.Instance.isPlaying && !EnemyObject.m_Player.IsDead() && !IsDead()) // 타협
        {
            SetState(State.Move, true);
        }
    }

    public void SetDie()
    {
        // Forces death whatever the current HP; KillEveryTentacle uses it.
        m_Hp = 0;
        SetState(State.Die);
    }

    protected override void StartAttack()
    {
        base.StartAttack();
        m_IsInJump = false;
    }

    public void OnStartJump()
    {
        m_IsInJump = true;
    }

    public void OnStopJump()
    {
        m_IsInJump = false;
    }

    public override void OnFinishAttack()
    {
        if (IsDead())
        {
            return;
        }

        base.OnFinishAttack();

        if (!SceneSingleton<StageManager>.Instance.isPlaying || EnemyObject.m_Player.IsDead()) // 타협
        {
            SetState(State.Idle);
        }
        else
        {
            SetState(State.Move);
        }
    }

    //======= Mono Override

    protected override void Awake()
    {
        base.Awake();

        m_FollowMove = GetComponent<FollowMove>();

        m_OriginalBodyScale = bodyTransform.localScale;
        m_InversBodyScale = m_OriginalBodyScale;
        m_InversBodyScale.x *= -1;
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag.Equals("Player") && !IsDead())
        {
            // Touching the player while alive starts the player's pull-back from the tentacle's
            // position.
            EnemyObject.m_Player.StartPullBack(transform.position);
        }
    }
}
