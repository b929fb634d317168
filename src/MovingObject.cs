/*
 * Base for animated characters built on BaseObject, adding a state machine and hit tinting.
 * SetState usually only reserves a state, which LateUpdate applies unless
 * m_InWaitingAnimatorChange holds it back. Die, Solid and Provoke are applied at once.
 * SetStateImmediately dispatches to a virtual Start method for the state, which fires the matching
 * Animator trigger, then calls PostSetState. The empty OnFinish and other virtual methods are
 * hooks for subclasses. OnHit lowers hp, starts a color-flash coroutine and moves to Die at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingObject : BaseObject
{
    /// <summary>
    /// None marks an empty reservation. It has no case in SetStateImmediately, so it never fires a
    /// trigger.
    /// </summary>
    public enum State
    {
        Idle,
        Provoke,
        Move,
        Hit,
        Die,
        Solid,
        BeforeAttack,
        Attack,
        BeforeAttack2,
        AfterAttack,
        Attack2,
        AfterAttack2,
        Attack3,
        Attack4,
        None,
        BeforeIdle
    }

    //////////////////////////////////////////////////////////////////////////////////////
    // public ///////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////

    public Transform bodyTransform;
    public State state
    { 
        get {
            return m_State;
        }
    }
    /// <summary>
    /// Set in Awake to the child named "TextBalloonPosition" when one exists, otherwise to this
    /// object's own transform.
    /// </summary>
    public Transform textBalloonTransform { get; set; }

    [Header("MovingObject Properties")]

    public float speed = 1.0f;

    //////////////////////////////////////////////////////////////////////////////////////
    // protected ////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////

    protected SpriteRenderer m_SpriteRenderer;
    protected SpriteRenderer[] m_BodySpriteRendererArray;
    /// <summary>
    /// Holds each body renderer's color as read in Awake, in the same order as
    /// m_BodySpriteRendererArray. SetNormalColor restores from this, so colors set later are not
    /// kept.
    /// </summary>
    protected Color[] m_BodySpriteColorArray;

    protected Animator m_Animator;
    /// <summary>
    /// Position at Awake. Init moves the object back here on each reuse.
    /// </summary>
    protected Vector3 m_OriginalPosition;

    [SerializeField]
    protected State m_State;
    /// <summary>
    /// The state waiting for LateUpdate; None means nothing is pending.
    /// </summary>
    protected State m_ReservedState = State.None;

    protected float m_Speed;

    /// <summary>
    /// While true, LateUpdate keeps the reserved state pending. It only starts false here.
    /// </summary>
    protected bool m_InWaitingAnimatorChange = false;

    //////////////////////////////////////////////////////////////////////////////////////
    // private //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////

    private const float k_HitColorDelay = 0.2f;
    private const float k_ContinousHitColorDelay = 0.12f;
    private const float k_PoisonHitColorDelay = 0.2f;
    /// <summary>
    /// Magenta. SetPoisonHitColor changes its alpha to match each renderer.
    /// </summary>
    private Color m_PoisonHitcolor = new Color(1.0f, 0.0f, 1.0f);

    //////////////////////////////////////////////////////////////////////////////////////
    // public functions  ////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////

    protected override void OnValidate()
    {
        base.OnValidate();
    }

    protected override void Awake()
    {
        base.Awake();

        m_Animator = GetComponent<Animator>();

        // Passing true includes inactive children. bodyTransform needs at least one
        // SpriteRenderer, because index 0 is read next.
        m_BodySpriteRendererArray = bodyTransform.GetComponentsInChildren<SpriteRenderer>(true);
        m_SpriteRenderer = m_BodySpriteRendererArray[0];

        m_BodySpriteColorArray = new Color[m_BodySpriteRendererArray.Length];
        for (int i = 0; i < m_BodySpriteRendererArray.Length; i++)
        {
            m_BodySpriteColorArray[i] = m_BodySpriteRendererArray[i].color;
        }
        m_OriginalPosition = transform.position;

        Transform textBalloonPosition = transform.Find("TextBalloonPosition");
        if (textBalloonPosition != null)
        {
            textBalloonTransform = textBalloonPosition;
        }
        else
        {
            textBalloonTransform = transform;
        }
    }

    public override void Init()
    {
        // SetState is forced to Idle, so the Idle trigger fires again even when the object is
        // already Idle.
        base.Init();
        
        SetNormalColor();
        SetInitAnimationState();
        transform.position = m_OriginalPosition;

        m_Speed = speed;
    }

    protected virtual void SetInitAnimationState()
    {
        SetState(State.Idle, true);
    }

    public virtual void WakeUp()
    {
    }

    public virtual void StartPlay()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void LateUpdate()
    {
        // Applying in LateUpdate means several SetState calls in one frame collapse into the last
        // one.
        if (m_ReservedState == State.None || m_InWaitingAnimatorChange)
        {
            return;
        }
        SetStateImmediately(m_ReservedState);
    }

    protected void CancelReservedState()
    {
        m_ReservedState = State.None;
    }

    public virtual void SetState(State state, bool isForce = false)
    {
        // A repeat of the current or already reserved state is ignored unless forced. Example:
        // SetState(Move) twice in one frame reserves Move once. A forced repeat reserves it again
        // and replays the trigger.
        if (state == m_ReservedState || state == m_State)
        {
            if (!isForce)
            {
                return;
            }
        }

        // These bypass the reservation. SetStateImmediately also clears any pending state, so a
        // reserved Move, for instance, is dropped.
        if (state == State.Die || state == State.Solid || state == State.Provoke)
        {
            SetStateImmediately(state);
            return;
        }
        
        // A later call before LateUpdate replaces this reservation.
        m_ReservedState = state;

    }


    
    protected void SetStateImmediately(State state)
    {
        // Cleared before the Start method runs, so a Start override that calls SetState can
        // reserve a follow-up state that is kept.
        m_ReservedState = State.None;

        m_State = state;
        switch (m_State)
        {
            case State.BeforeIdle:
                StartBeforeIdle();
                break;
            case State.Idle:
                StartIdle();
                break;
            case State.Provoke:
                StartProvoke();
                break;
            case State.Move:
                StartMove();
                break;
            case State.Hit:
                StartHit();
                break;
            case State.Die:
                StartDie();
                break;
            case State.Solid:
                StartSolid();
                break;
            case State.BeforeAttack:
                StartBeforeAttack();
                break;
            case State.Attack:
                StartAttack();
                break;
            case State.AfterAttack:
                StartAfterAttack();
                break;
            case State.BeforeAttack2:
                StartBeforeAttack2();
                break;
            case State.Attack2:
                StartAttack2();
                break;
            case State.AfterAttack2:
                StartAfterAttack2();
                break;
            case State.Attack3:
                StartAttack3();
                break;
            case State.Attack4:
                StartAttack4();
                break;
        }

        // Runs after the trigger for every state change, including None.
        PostSetState();
    }

    protected virtual void PostSetState()
    {
    }

    protected virtual void StartBeforeIdle()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_BeforeIdle);
    }

    protected virtual void StartIdle()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Idle);
    }

    public virtual void OnFinishIdle()
    {
    }

    public virtual void StartProvoke()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Provoke);
    }

    public virtual void OnFinishProvoke()
    {
    }

    protected virtual void StartMove()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Move);
    }

    public virtual void OnFinishMove()
    {
    }

    protected virtual void StartBeforeAttack()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_BeforeAttack);
    }

    public virtual void OnFinishBeforeAttack()
    {
    }

    protected virtual void StartAttack()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Attack);
    }

    public virtual void OnFinishAttack()
    {
    }

    protected virtual void StartAfterAttack()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_AfterAttack);
    }

    public virtual void OnFinishAfterAttack()
    {
    }

    protected virtual void StartBeforeAttack2()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_BeforeAttack2);
    }

    public virtual void OnFinishBeforeAttack2()
    {
    }

    protected virtual void StartAttack2()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Attack2);
    }

    public virtual void OnFinishAttack2()
    {
    }

    protected virtual void StartAfterAttack2()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_AfterAttack2);
    }

    public virtual void OnFinishAfterAttack2()
    {
    }

    protected virtual void StartAttack3()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Attack3);
    }

    public virtual void OnFinishAttack3()
    {
    }

    protected virtual void StartAttack4()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Attack4);
    }

    public virtual void OnFinishAttack4()
    {
    }


    public virtual bool IsDead()
    {
        // Solid counts as dead too, as does any hp at or below zero, even before the Die state is
        // applied.
        if (m_State == State.Die || m_State == State.Solid || m_Hp <= 0 || m_ReservedState == State.Die)
        {
            return true;
        }

        return false;
    }

    public override bool OnHit(HitInfo info)
    {
        // A hit rejected by IsHit changes nothing and returns false.
        if (!IsHit(info))
        {
            return false;
        }

        SetHitColor(info.isContinuous, info.isPoison);

        m_Hp -= info.damage;
        // Hp is clamped at zero. Example: hp 3 taking 5 damage gives -2, which becomes 0.
        if (m_Hp < 0)
        {
            m_Hp = 0;
        }

        m_HitDirection = info.direction;
        ++m_HitCount;


        // Takes the inspector value speed, not the runtime m_Speed.
        m_HitSpeed = speed;

        if (m_Hp <= 0)
        {
            // Die goes through SetState, which applies it at once.
            SetState(State.Die);
        }
      
        return true;
    }

    protected virtual void SetHitColor(bool isContinuous, bool isPoison)
    {
        // Continuous wins when a hit is both continuous and poison.
        if (isContinuous)
        {
            StartCoroutine(BlinkContinousHitColor());
        }
        else if (isPoison)
        {
            StartCoroutine(PoisonHitColor());
        }
        else
        {
            StartCoroutine(BlinkHitColor());
        }
    }

    protected virtual void StartHit()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Hit);
    }

    public virtual void OnFinishHit()
    {
    }

    protected override void StartDie()
    {
        base.StartDie();

        m_Animator.SetTrigger(MetaData.k_Hash_Die);
    }

    public virtual void OnFinishDie()
    {
    }

    protected virtual void StartSolid()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Solid);
    }

    public virtual void OnFinishSolid()
    {
    }

    protected virtual void SetNormalColor()
    {
        for (int i = 0; i < m_BodySpriteRendererArray.Length; i++)
        {
            m_BodySpriteRendererArray[i].color = m_BodySpriteColorArray[i];
        }
    }

    protected virtual void SetHitColor()
    {
        for (int i = 0; i < m_BodySpriteRendererArray.Length; i++)
        {
            m_BodySpriteRendererArray[i].color = Color.red;
        }   
    }

    protected virtual void SetContinousHitColor()
    {
        for (int i = 0; i < m_BodySpriteRendererArray.Length; i++)
        {
            m_BodySpriteRendererArray[i].color = Color.red;
        }
    }

    protected virtual void SetPoisonHitColor()
    {
        for (int i = 0; i < m_BodySpriteRendererArray.Length; i++)
        {
            // Keeps each renderer's own alpha, so parts that are faded or hidden stay that way
            // while tinted magenta.
            m_PoisonHitcolor.a = m_BodySpriteRendererArray[i].color.a;
            m_BodySpriteRendererArray[i].color = m_PoisonHitcolor;
        }
    }
	
    public virtual void SetHideColor()
    {
        for (int i = 0; i < m_BodySpriteRendererArray.Length; i++)
        {
            m_BodySpriteRendererArray[i].color = Color.clear;
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////
    // private functions ////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////

    protected IEnumerator BlinkHitColor()
    {
        // Cancelling first drops the pending restore from an earlier hit, so a new hit gets its
        // full tint time. SetNormalColor is named by string for Invoke, so renaming that method
        // breaks the restore without a compile error.
        CancelInvoke("SetNormalColor");
        yield return new WaitForEndOfFrame();
        SetHitColor();
        Invoke("SetNormalColor", k_HitColorDelay);
    }

    protected IEnumerator PoisonHitColor()
    {
        CancelInvoke("SetNormalColor");
        yield return new WaitForEndOfFrame();
        SetPoisonHitColor();
        Invoke("SetNormalColor", k_PoisonHitColorDelay);
    }

    protected IEnumerator BlinkContinousHitColor()
    {
        CancelInvoke("SetNormalColor");
        yield return new WaitForEndOfFrame();
        SetContinousHitColor();
        Invoke("SetNormalColor", k_ContinousHitColorDelay);
    }
}
