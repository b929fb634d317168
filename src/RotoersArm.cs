/*
 * Drives one arm of Rotoers through its attack states. SetAttack binds the owning Rotoers, resets
 * HP, colour and scale and enters the given attack state, then SetAttack2Value or SetAttack34Value
 * places and faces the arm. In the Attack2 flow the arm chases a point beside the player during
 * BeforeAttack2 and grabs the player when its notice trigger fires. It carries the player until
 * the OnAttack2Damage animation event deals the hit, then retracts in AfterAttack2 and deactivates
 * itself. Hits go to the owning Rotoers first, and the Die, Attack, Attack3 and Attack4 finish
 * events end in Deactive.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Rotoers(Large)에서 사용하는 팔
/// </summary>
public class RotoersArm : EnemyObject
{
    /// <summary>
    /// Each entry is switched off in OnDisable, so these objects go inactive together with the arm.
    /// </summary>
    public GameObject[] deactiveTargetArray;

    /// <summary>
    /// SetAttack2Value points this trigger's callback at Attack2HitedToPlayer, which is what starts
    /// the grab.
    /// </summary>
    public NoticeTrigger attack2NoticeTrigger;
    /// <summary>
    /// While in Attack2 the caught player is pinned here each frame, and this object's active flag
    /// decides whether the player's body sprite is drawn.
    /// </summary>
    public Transform attack2CatchPosition;

    private Rotoers m_Rotoers;

    /// <summary>
    /// Captured in Awake. Right-facing arms use this scale and left-facing ones use the copy below
    /// with x negated, so (1,1,1) becomes (-1,1,1).
    /// </summary>
    private Vector3 m_DefaultScale;
    private Vector3 m_ReversXSCale;

    /// <summary>
    /// Beside the player during BeforeAttack2; StartAfterAttack2 then replaces only its x with the
    /// side edge and keeps the last y.
    /// </summary>
    private Vector3 m_Attack2GoalPosition;
    /// <summary>
    /// Seconds left to chase, counted down in Update and forced to zero if Rotoers dies.
    /// </summary>
    private float m_Attack2FollowTime;
    private float m_Attack2MoveSpeed;

    private bool m_Attack2IsRightSide;
    /// <summary>
    /// True from the grab until OnAttack2Damage; while set, Update keeps repositioning the player.
    /// </summary>
    private bool m_IsSuccessAttack2;

    public float attack2ArmLengthY = 1f; // attack2 중 공격에 사용하는 팔의 길이
    public float attack2ArmLengthX = 5f; // 공격 시
    public float attack2GoBackSpeed = 5f; // 공격 후 돌아갈 때 속도
    public float attack2MoveLimitY = 2f; // 돌아가기 전 최대로 이동할 수 있는 y축 Limit

    //======= Mono Override

    protected override void Awake()
    {
        base.Awake();
        // Must run before any SetAttack call, since every later facing change copies these cached
        // scales.
        m_DefaultScale = transform.localScale;
        m_ReversXSCale = m_DefaultScale;
        m_ReversXSCale.x *= -1f;
    }

    protected override void CheckAndSetDamagedMode()
    {
        // 데미지에 따른 모습 변화가 없으므로 체크하지 않는다.
    }

    //======= External Method

    public void SetAttack(Rotoers rotoers, State attackState)
    {
        // Stored first because SetAttack2Value, OnHit and Update all dereference it.
        m_Rotoers = rotoers;

        // The player reference is shared by all enemies, so the first arm to attack fills it from
        // the stage only if nothing has yet.
        if (EnemyObject.m_PlayerObject == null)
        {
            EnemyObject.m_PlayerObject = SceneSingleton<StageManager>.Instance.playerObject;
            EnemyObject.m_Player = EnemyObject.m_PlayerObject.GetComponent<Player>();
        }

        // Resets m_Hp from hp, the colour and the facing, so an arm reused after a previous attack
        // starts undamaged and right-facing.
        m_Hp = hp;
        SetNormalColor();
        transform.localScale = m_DefaultScale;

        SetState(attackState, true);
    }

    /// <summary>
    /// Must follow SetAttack, since it reads the Rotoers positions bound there.
    /// </summary>
    public void SetAttack2Value(float followTime, float moveSpeed, bool isRightSide)
    {
        m_Attack2FollowTime = followTime;
        m_Attack2MoveSpeed = moveSpeed;
        m_Attack2IsRightSide = isRightSide;

        // The right arm starts at the bottom-right corner's x and the left arm mirrors that x
        // around zero, so an edge at 8 gives -8. Either way y is random between the two corners' y
        // values.
        if (isRightSide)
        {
            transform.position = new Vector3
            (
                m_Rotoers.attack2BottomRightPosition.position.x,
                Random.Range(m_Rotoers.attack2TopLeftPosition.position.y, m_Rotoers.attack2BottomRightPosition.position.y)
            );
            transform.localScale = m_DefaultScale;
        }
        else
        {
            transform.position = new Vector3
            (
                -m_Rotoers.attack2BottomRightPosition.position.x,
                Random.Range(m_Rotoers.attack2TopLeftPosition.position.y, m_Rotoers.attack2BottomRightPosition.position.y)
            );
            transform.localScale = m_ReversXSCale;
        }

        // Arms the grab trigger for this run, pointing it at Attack2HitedToPlayer.
        attack2NoticeTrigger.Init(Attack2HitedToPlayer, true, 0f, 1f);
    }

    /// <summary>
    /// Only facing is set for Attack3 and Attack4; position is wherever the spawner placed the arm.
    /// </summary>
    public void SetAttack34Value(bool isRightSide)
    {
        if (isRightSide)
        {
            transform.localScale = m_DefaultScale;
        }
        else
        {
            transform.localScale = m_ReversXSCale;
        }
    }

    private void Attack2HitedToPlayer(GameObject targetObject)
    {
        // A grab only counts while the arm is still chasing, Rotoers is alive and the player is
        // alive and not invincible; any other contact is ignored.
        if (m_State != State.BeforeAttack2 || m_Rotoers.IsDead() || EnemyObject.m_Player.IsDead() || EnemyObject.m_Player.invincible)
        {
            return;
        }

        SetState(State.Attack2);

        SceneSingleton<TimeScaleManager>.Instance.StartNormalTime(); // Attack2 타이밍 바꾸지 않고 적용하려면 필요하다.

        // Input and the player's simulation are switched off so the per-frame repositioning in
        // Update is not fought by movement; OnAttack2Damage restores both.
        SceneSingleton<StageManager>.Instance.StopJoystick();
        EnemyObject.m_Player.SetSimulated(false);
        m_IsSuccessAttack2 = true;
    }

    /// <summary>
    /// Only a chasing arm may enter the Hit state; in every other state OnHit subtracts damage
    /// instead.
    /// </summary>
    protected override bool CanChangeHitState()
    {
        if (m_State == State.BeforeAttack2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rotoers가 Hit되도 임의 동작을 사용하길 원치않아 Rotoers에만 히트 판정
    /// </summary>
    public override bool OnHit(HitInfo info)
    {
        // Rotoers takes the hit first; if it rejects it, or the arm is already in Hit, the arm
        // ignores it.
        if (!m_Rotoers.OnHit(info) || m_State == State.Hit) // m_Rotoers를 Hit시킨 뒤 반환된 값이 false면 exit
        {
            return false;
        }

        SetHitColor(info.isContinuous, info.isPoison);

        // 임시 처리. Rotoers가 Hit 메세지를 받을 때와 Arm이 Hit 메세지를 받을 때는 state가 상이하다.
        // Arm에서 Hit 메시지가 발생하면 비정상이므로 Hit 메시지를 리턴한다.
        if (CanChangeHitState())
        {
            // CanChangeHitState only passes in BeforeAttack2, so that is the state recorded here.
            m_PrevHitState = m_State;
            SetState(State.Hit);
        }
        else
        {
            // The Hit-state branch above leaves m_Hp unchanged, so HP only drops here, while the
            // arm is not chasing.
            m_Hp -= info.damage;
        }

        if (m_Hp <= 0) // HP가 0이하면 죽는 조건을 체크한다.
        {
            // Even at zero HP the arm only dies in Attack, Attack3 or Attack4; in the Attack2
            // states it carries on with HP at or below zero.
            if (m_State == State.Attack || m_State == State.Attack3 || m_State == State.Attack4) // Attack 상태일 때만 CallMethod 체크
            {
                SetState(State.Die);
            }
        }

        return true;
    }

    protected override void Update()
    {
        base.Update(); // base의 reservedState를 체크해서 Hit 판정이 bypass되기 때문에 base에 대한 호출은 이 자리어야 한다.

        if ( State.Attack2 == m_State )
        {
            if ( m_IsSuccessAttack2 )
            {
                // Player x follows the catch point but is clamped 0.7 inside the map on each side.
                // With map min.x -9, a catch point at -9.5 pins the player at -8.3.
                float posX = attack2CatchPosition.position.x;
                posX = Mathf.Max( posX, SceneSingleton<StageManager>.Instance.mapBounds.min.x + 0.7f );
                posX = Mathf.Min( posX, SceneSingleton<StageManager>.Instance.mapBounds.max.x - 0.7f );

                EnemyObject.m_Player.transform.position = new Vector3( posX, attack2CatchPosition.position.y );
                // Hiding the catch point's object also hides the player, so the animation controls
                // visibility during the carry.
                EnemyObject.m_Player.bodySpriteRenderer.enabled = attack2CatchPosition.gameObject.activeSelf;
            }
        }
        else if (m_State == State.AfterAttack2)
        {
            // A retracting arm deactivates once within k_DieDropItemInterval of the goal; until
            // then it steps toward the goal at attack2GoBackSpeed units per second.
            if (Utils.IsArrived(transform.position, m_Attack2GoalPosition, k_DieDropItemInterval))
            {
                Deactive();
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, m_Attack2GoalPosition, attack2GoBackSpeed * Time.deltaTime);
            }
        }
        else if (m_State == State.BeforeAttack2)
        {
            m_Attack2FollowTime -= Time.deltaTime;

            if (m_Rotoers.IsDead()) // m_Rotoers가 죽으면 더 이상 공격하지 않도록 한다.
            {
                m_Attack2FollowTime = 0f;
            }

            // A timeout or a dead Rotoers gives up the chase and starts retracting without a grab.
            if (m_Attack2FollowTime <= 0f)
            {
                SetState(State.AfterAttack2);
            }
            else
            {
                // The goal is recomputed each frame from the player's current position, so the arm
                // keeps following.
                m_Attack2GoalPosition = EnemyObject.m_PlayerObject.transform.position;

                // A right arm aims attack2ArmLengthX to the right of the player but never left of
                // the area's left edge. With length 5 and edge -8, a player at -15 gives -10,
                // which is clamped to -8. The left arm mirrors this against the negated edge.
                if (m_Attack2IsRightSide)
                {
                    m_Attack2GoalPosition.x += attack2ArmLengthX;

                    // 공격 가능 범위 보다 넘어가면 원하는 위치가 아니라 허공을 공격하게 되므로, 가장자리로 맞추어 준다.
                    if (m_Attack2GoalPosition.x < m_Rotoers.attack2TopLeftPosition.position.x)
                    {
                        m_Attack2GoalPosition.x = m_Rotoers.attack2TopLeftPosition.position.x;
                    }
                }
                else
                {
                    m_Attack2GoalPosition.x -= attack2ArmLengthX;

                    // 공격 가능 범위 보다 넘어가면 원하는 위치가 아니라 허공을 공격하게 되므로, 가장자리로 맞추어 준다.
                    if (m_Attack2GoalPosition.x > -m_Rotoers.attack2TopLeftPosition.position.x)
                    {
                        m_Attack2GoalPosition.x = -m_Rotoers.attack2TopLeftPosition.position.x;
                    }
                }

                // Goal y sits attack2ArmLengthY above the player and is capped at
                // attack2MoveLimitY. A player at y 1.5 plus 1 gives 2.5, which is capped to 2.
                m_Attack2GoalPosition.y += attack2ArmLengthY;

                if (m_Attack2GoalPosition.y > attack2MoveLimitY)
                {
                    m_Attack2GoalPosition.y = attack2MoveLimitY;
                }

                transform.position = Vector3.MoveTowards(transform.position, m_Attack2GoalPosition, m_Attack2MoveSpeed * Time.deltaTime);
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        for (int i = 0; i < deactiveTargetArray.Length; i++)
        {
            deactiveTargetArray[i].SetActive(false);
        }
    }

    protected override void StartDie()
    {
        base.StartDie();
    }

    public override void OnFinishDie()
    {
        base.OnFinishDie();
        Deactive();
    }

    /// <summary>
    /// Setting the GameObject inactive also triggers OnDisable and its deactiveTargetArray cleanup.
    /// </summary>
    private void Deactive()
    {
        gameObject.SetActive(false);
    }

    public override void OnFinishAttack()
    {
        base.OnFinishAttack();
        Deactive();
    }

    //======= Animation Event

    public void OnAttack2Damage()
    {
        // Clearing the flag first stops Update from repositioning the player after release.
        m_IsSuccessAttack2 = false;

        EnemyObject.m_Player.bodySpriteRenderer.enabled = true;

        // Restores the input and simulation removed at the grab.
        SceneSingleton<StageManager>.Instance.PlayJoystick();
        EnemyObject.m_Player.SetSimulated(true);
        // Evade is off only around this one hit, so the player cannot evade it, and is switched
        // back on straight after.
        EnemyObject.m_Player.canEvade = false;
        EnemyObject.m_Player.OnHit(new HitInfo(1000, EnemyObject.m_Player.transform.position, Vector3.down, 10f));
        EnemyObject.m_Player.canEvade = true;
    }

    protected override void StartAttack2()
    {
        base.StartAttack2();
    }

    public override void OnFinishAttack2()
    {
        // A dead arm skips retracting.
        if (IsDead())
        {
            return;
        }

        base.OnFinishAttack2();
        SetState(State.AfterAttack2);
    }

    protected override void StartAfterAttack2()
    {
        base.StartAfterAttack2();

        // Only x is replaced and y stays where the chase left it, so the arm slides horizontally
        // to its own side's edge.
        if (m_Attack2IsRightSide)
        {
            m_Attack2GoalPosition.x = m_Rotoers.attack2BottomRightPosition.position.x;
        }
        else
        {
            m_Attack2GoalPosition.x = -m_Rotoers.attack2BottomRightPosition.position.x;
        }
    }

    public override void OnFinishAttack3()
    {
        base.OnFinishAttack3();
        Deactive();
    }

    public override void OnFinishAttack4()
    {
        base.OnFinishAttack4();
        Deactive();
    }

    //======= Physics

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag.Equals("Player") && !IsDead())
        {
            // Touching the player while alive starts the player's pull-back from the arm's
            // position.
            EnemyObject.m_Player.StartPullBack(transform.position);
        }
    }

    //======= Gizmo

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        // Shows the attack2MoveLimitY cap as a line from x -5 to 5 in the editor.
        Gizmos.DrawLine( new Vector3( -5f, attack2MoveLimitY ),  new Vector3( 5f, attack2MoveLimitY ) );
    }
}
