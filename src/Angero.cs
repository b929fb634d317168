/*
 * Drives a boss that cycles a list of action patterns: moves out to ±moveDistance and back to the
 * centre, plus two attacks, with thunder, spikes and an inhale field started from animation
 * events. A gig hit pins the boss at the centre, locks player controls and starts a tap contest.
 * Screen taps in OnScreenTouch race a per-round timer in Update, and whichever of the twitch or
 * escape tallies reaches its goal first ends the contest through FinishGigMode. That restores
 * controls and resumes the pattern. The damaged state switches to shuffled patterns and larger
 * counts, and death leads through a timed sequence to the clear dialogue.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Events;

public class Angero : EnemyObject 
{
    [Header("------------- Angero Inspector ----------------")]
    public AudioClip breathClip;
    public AudioClip gigSuccessCilp;
    public AudioClip gigHitClip;
    public AudioClip gigTwitchingClip;
    public AudioClip gigFireClip;
    public AudioClip gigMissClip;
    public AudioClip thunderStartClip;
    public AudioClip thunderStartLongClip;
    public AudioClip shakeClip;

    public float moveDistance;
    public AngeroThunderController thunderController;
    public PointEffector2D inhaleEffector;
    public SpikeController spikeController;
    public GigController gigController;

    public float dieEventCameraShakeTime = 5f;

    public int moveThunderCount = 1;
    public int moveThunderCount_Damaged = 2;

    public int thunderCount = 5;
    public int thunderCount_Damaged = 7;
    public int spikeDamage = 2000;
    public int touchCountForGigTwitch = 5;
    public int touchCountForGigTwitch_Damaged = 6;
    public float touchTime = 1f;
    public int twitchSuccessCount = 3;
    public int escapeSuccessCount = 3;
    public float fireProjectilesInterval = 0.1f;

    public ActionPattern[] actionPattern;
    public ActionPattern[] actionPattern_Damaged;

    /// <summary>
    /// Next entry of m_ActionPattern to play; CheckNextPattern wraps it to 0 past the end.
    /// </summary>
    [SerializeField]
    private int m_PatternIndex;
    private ActionPattern[] m_ActionPattern;
    private ActionPattern m_CurrentAction;

    private int m_ThunderCount;
    private int m_MoveThunderCount;
    private float m_MoveXGoal;
    private bool m_IsMoveBack;
    private bool m_IsGigTouchMode;
    private int m_TouchCount;
    private float m_TouchTime;
    private int m_TwitchCount;
    private int m_EscapeCount;
    private bool m_ArrivedMove;
    private int m_TouchCountForGigTwitch;
    private bool m_IsPauseMove;

    /// <summary>
    /// Length in seconds of the move animation, used to derive the move speed.
    /// </summary>
    private float m_MoveAnimationLength = 2.4f;

    private const float k_DefulatPositionX = 0f;
    private const float k_ItemDropMinSpeed = 17f;
    private const float k_ItemDropMaxSpeed = 23f;
    private const float k_ItemDropHeightMinSpeed = 1f;
    private const float k_ItemDropHeightMaxSpeed = 3f;

    public override void Init()
    {
        base.Init();

        // Item-drop angles are set between 250 and 290.
        m_ItemDropHeight = 2f;
        m_ItemDropMaxAngle = 290f;
        m_ItemDropMinAngle = 250f;

        // On a retry the idle phase is finished at once.
        if (SceneSingleton<StageManager>.Instance.retryCount > 0)
        {
            OnFinishIdle();
        }

        spikeController.OffSpike();
        thunderController.Init();
        gigController.Init();
        SceneSingleton<CameraManager>.Instance.SetDefaultOffSetY(2f);
        // Covers moveDistance slightly faster than the animation. With moveDistance 6, 6 / 2.4 *
        // 1.05 = 2.625 units/s, so the boss arrives after about 2.29 s of the 2.4 s clip.
        m_Speed = moveDistance / m_MoveAnimationLength * 1.05f;
        m_IsGigTouchMode = false;

        InitAttack();
    }

    protected override void InitAttack()
    {
        base.InitAttack();

        if (m_DamageState == DamageState.Damaged)
        {
            m_ThunderCount = thunderCount_Damaged;
            m_MoveThunderCount = moveThunderCount_Damaged;

            // Shuffled in place on every InitAttack, so the damaged order changes each time.
            actionPattern_Damaged.Shuffle();
            m_ActionPattern = actionPattern_Damaged;

            m_TouchCountForGigTwitch = touchCountForGigTwitch_Damaged;
        }
        else
        {
            m_ThunderCount = thunderCount;
            m_MoveThunderCount = moveThunderCount;
            m_ActionPattern = actionPattern;

            m_TouchCountForGigTwitch = touchCountForGigTwitch;
        }
    }

    /// <summary>
    /// Hit reactions are allowed only while moving.
    /// </summary>
    protected override bool CanChangeHitState()
    {
        if(m_State == State.Move)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each tap lowers the count. At zero a round is won: the timer and count are refilled and a
    /// twitch is added. With the defaults, 5 taps inside 1 s win a round and 3 won rounds win the
    /// contest.
    /// </summary>
    private void OnScreenTouch()
    {
        m_TouchCount--;
        if(m_TouchCount <= 0)
        {
            m_TouchTime = touchTime;
            m_TouchCount = m_TouchCountForGigTwitch;
            if(++m_TwitchCount >= twitchSuccessCount)
            {
                StartHit6_TwitchSuccess();
            }
            else
            {
                StartHit3_Twitch();
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_IsGigTouchMode)
        {
            // A dead player ends the contest as an escape, so the camera and controls are
            // restored.
            if (m_Player.isDead)
            {
                StartHit5_EscapeSuccess();
                return;
            }

            // The timer runs out only when a round's taps are not done in time, since
            // OnScreenTouch refills it on each won round. Every timeout adds an escape, and by
            // default 3 escapes end the contest.
            m_TouchTime -= Time.deltaTime;
            if (m_TouchTime <= 0f)
            {
                m_TouchTime = touchTime;
                m_TouchCount = m_TouchCountForGigTwitch;
                if (++m_EscapeCount >= escapeSuccessCount)
                {
                    StartHit5_EscapeSuccess();
                }
                else
                {
                    StartHit4_Escape();
                }
            }
        }
        else
        {
            if (m_State == State.Move && !m_IsPauseMove)
            {
                // Arrival within 0.01 units; OnFinishMove reads this flag to decide whether the
                // outward leg is over.
                m_ArrivedMove = Utils.IsArrived(m_MoveXGoal, transform.position.x, 0.01f);
                if (!m_ArrivedMove)
                {
                    transform.position = Utils.MoveTowardsX(transform.position, m_MoveXGoal, m_Speed * Time.deltaTime);
                }
            }
            else
            {
                return;
            }
        }
    }

    public void OnPlayBreathSound()
    {
        SoundManager.Instance.PlayEffect(breathClip);
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();
        
        m_Animator.SetTrigger(MetaData.k_Hash_IdleAfter);
    }

    public override void WakeUp()
    {
        base.WakeUp();

        // Waking goes straight into the provoke state.
        SetState(State.Provoke, false);
    }

    protected override void StartDie()
    {
        base.StartDie();

        spikeController.OffSpike();
        thunderController.Reset();

        OnInhaleEnd();
        gigController.Reset();

        StartCoroutine(ChangeToSolid());
    }

    /// <summary>
    /// Death sequence: 8 s, then the Solid state, 4 s more, then on normal difficulty a sound and a
    /// camera shake lasting dieEventCameraShakeTime before the clear dialogue.
    /// </summary>
    protected override IEnumerator ChangeToSolid()
    {
        yield return new WaitForSeconds(8f);
        SetState(State.Solid, false);
        yield return new WaitForSeconds(4f);

        if (Global.Instance.IsNormalDifficulty())
        {
            SoundManager.Instance.PlayEffect(shakeClip);
            SceneSingleton<CameraManager>.Instance.Shake(dieEventCameraShakeTime, 0.33f, 0.017f, true);
            yield return new WaitForSeconds(dieEventCameraShakeTime);
        }
        
        StartStageClearDialogue();
    }

    public void OnStartSpike()
    {
        spikeController.OnSpike();
    }

    public override void StartProvoke()
    {
        base.StartProvoke();

        thunderController.Reset();

        OnInhaleEnd();

        // Invincible for the whole provoke; OnFinishProvoke clears it.
        invincible = true;
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();

        invincible = false;

        OnInhaleEnd();

        // When damaged, play resumes at the first move entry of the shuffled list, so the first
        // action after provoke is a move whenever one exists.
        if (m_DamageState == DamageState.Damaged)
        {
            m_PatternIndex = 0;
            for (var i = 0; i < m_ActionPattern.Length; i++)
            {
                if (m_ActionPattern[i] == ActionPattern.MoveLeft || m_ActionPattern[i] == ActionPattern.MoveRight)
                {
                    m_PatternIndex = i;
                    break;
                }
            }

            // FinishGigMode also calls CheckNextPattern, so this starts the chosen action and
            // restores camera and controls.
            FinishGigMode();
        }
        else
        {
            m_PatternIndex = 0;
            FinishGigMode();
        }
    }

    public enum ActionPattern
    {
        MoveLeft,
        MoveRight,
        Attack1,
        Attack2,
    }

    private void CheckNextPattern()
    {
        // Stops the chain while dead or during the tap contest; FinishGigMode calls in again once
        // the contest ends.
        if (IsDead() || m_IsGigTouchMode)
        {
            return;
        }

        if (m_PatternIndex >= m_ActionPattern.Length)
        {
            m_PatternIndex = 0;
        }

        // Post-increment, so the index already points at the following entry while this action
        // runs.
        m_CurrentAction = m_ActionPattern[m_PatternIndex++];

        switch (m_CurrentAction)
        {
            case ActionPattern.MoveLeft:
                // The move goal is an absolute x, with the centre at 0.
                m_MoveXGoal = -moveDistance;
                m_IsMoveBack = false;
                m_Animator.SetFloat(MetaData.k_Hash_MoveX, -1);
                SetState(State.Move, false);
                break;
            case ActionPattern.MoveRight:
                m_MoveXGoal = +moveDistance;
                m_IsMoveBack = false;
                m_Animator.SetFloat(MetaData.k_Hash_MoveX, 1);
                SetState(State.Move, false);
                break;
            case ActionPattern.Attack1:
                // Outside play an attack is skipped and the next entry is tried at once.
                if (SceneSingleton<StageManager>.Instance.isPlaying)
                {
                    SetState(State.Attack, true);
                }
                else
                {
                    CheckNextPattern();
                }
                break;
            case ActionPattern.Attack2:
                if(SceneSingleton<StageManager>.Instance.isPlaying)
                {
                    SetState(State.Attack2, true);
                }
                else
                {
                    CheckNextPattern();
                }
                break;
        }
    }

    protected override void PostSetState()
    {
        base.PostSetState();

        // Every state change clears a pause left by OnPauseMove.
        m_IsPauseMove = false;
    }

    protected override void StartMove()
    {
        base.StartMove();

        m_ArrivedMove = false;
    }

    public void OnPauseMove(int pause)
    {
        // A value of 0 pauses the move, and any other value resumes it.
        m_IsPauseMove = pause == 0;
    }

    public void OnMoveGround()
    {
        thunderController.StartMoveGround(m_MoveThunderCount);
    }

    public void OnMoveThunder()
    {
        thunderController.StartMoveThunder(m_MoveThunderCount);
        SoundManager.Instance.PlayEffect(thunderStartClip);
    }

    public override void OnFinishMove()
    {
        if (IsDead())
        {
            return;
        }

        // An animation end that comes before the outward leg arrives is ignored; the return leg
        // always finishes.
        if(!m_ArrivedMove && !m_IsMoveBack)
        {
            return;
        }

        base.OnFinishMove();

        // When the outward leg is done, the boss heads back to x 0 and MoveX is flipped to face
        // the way back. After the return leg the next pattern starts.
        if(m_IsMoveBack == false)
        {
            m_MoveXGoal = 0f;
            m_IsMoveBack = true;
            SetState(State.Move, false);
            if (m_CurrentAction == ActionPattern.MoveLeft)
            {
                m_Animator.SetFloat(MetaData.k_Hash_MoveX, 1);
            }
            else
            {
                m_Animator.SetFloat(MetaData.k_Hash_MoveX, -1);
            }
        }
        else
        {
            CheckNextPattern();
        }
    }

    public void OnPlayThunderSound()
    {
        SoundManager.Instance.PlayEffect(thunderStartLongClip);
    }

    public void StartThunder()
    {
        // Skipped in Hit, which also covers the gig sequence because StartHit2_Gig sets that
        // state.
        if(m_State == State.Hit)
        {
            return;
        }


        thunderController.StartThunder(m_ThunderCount);
    }

    protected override void StartAttack()
    {
        base.StartAttack();

        SoundManager.Instance.PlayEffect(attackClip);
    }

    public override void OnFinishAttack()
    {
        // After death, attack-end events no longer advance the pattern.
        if(IsDead())
        {
            return;
        }

        base.OnFinishAttack();

        CheckNextPattern();
    }

    protected override void StartAttack2()
    {
        base.StartAttack2();

        SoundManager.Instance.PlayEffect(attack2Clip);
    }

    public override void OnFinishAttack2()
    {
        if (IsDead())
        {
            return;
        }

        base.OnFinishAttack2();

        CheckNextPattern();
    }

    public void OnInhaleStart()
    {
        inhaleEffector.gameObject.SetActive(true);
    }

    public void OnInhaleEnd()
    {
        inhaleEffector.gameObject.SetActive(false);
    }

    public void HitToGig()
    {
        // Outside play the gig is not started, and the boss goes straight back to its pattern.
        if(SceneSingleton<StageManager>.Instance.gameState != StageManager.GameState.Playing)
        {
            FinishGigMode();
            return;
        }

        SoundManager.Instance.PlayEffect(gigHitClip);
        SoundManager.Instance.PlayEffect3Loop(gigTwitchingClip);

        // Pins the boss at the centre x for the gig animation.
        transform.position = new Vector3(k_DefulatPositionX, transform.position.y);

        // Fresh contest: full tap count, full timer, and both tallies at zero.
        m_TouchCount = m_TouchCountForGigTwitch;
        m_TouchTime = touchTime;
        m_TwitchCount = 0;
        m_EscapeCount = 0;

        thunderController.Reset();
        OnInhaleEnd();

        // Locks player input, time-scale control, joystick and weapons for the contest;
        // FinishGigMode turns them back on during play.
        m_Player.SetUserControllerInteractable(false);
        SceneSingleton<TimeScaleManager>.Instance.interactable = false;
        SceneSingleton<StageManager>.Instance.floatingJoystick.interactable = false;
        SceneSingleton<WeaponManager>.Instance.StopWeapons();

        SceneSingleton<StageManager>.Instance.floatingJoystick.SetActivePrimaryWeapon(false);
        SceneSingleton<StageManager>.Instance.floatingJoystick.SetActiveSecondaryWeapon(false);

        StartHit2_Gig();

        SceneSingleton<CameraManager>.Instance.ChangeTarget(transform, 0.3f, 0f);
        SceneSingleton<CameraManager>.Instance.Zoom(1.3f, 0.3f);
    }

    private void StartHit2_Gig()
    {
        // Assigned directly to Hit, which blocks StartThunder and hit-state changes during the
        // sequence.
        m_State = State.Hit;

        m_Animator.SetTrigger(MetaData.k_Hash_IdleHit2_Gig);
        gigController.StartFireSuccess();
    }

    public void OnFinishHit2_Gig()
    {
        // Taps are routed to OnScreenTouch only once the gig animation ends; setting touch mode
        // afterwards starts Update's timer.
        SceneSingleton<StageManager>.Instance.StartScreenTouch(new Action(OnScreenTouch), true);

        StartHit3_Twitch();

        m_IsGigTouchMode = true;
    }

    private void StartHit3_Twitch()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_IdleHit3_Twitch);
        gigController.StartTwitch();
    }

    private void StartHit4_Escape()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_IdleHit4_Escape);
        gigController.StartEscape();
    }

    private void StartHit5_EscapeSuccess()
    {
        // Leaving touch mode first stops Update's timer and tap handling before the ending
        // animation plays.
        m_IsGigTouchMode = false;
        SceneSingleton<StageManager>.Instance.EndScreenTouch();
        SoundManager.Instance.StopEffect3();
        SoundManager.Instance.StopEffect3Loop();

        m_Animator.SetTrigger(MetaData.k_Hash_IdleHit5_EscapeSuccess);
        gigController.StartEscapeSuccess();
    }

    private void StartHit6_TwitchSuccess()
    {
        m_IsGigTouchMode = false;
        SceneSingleton<StageManager>.Instance.EndScreenTouch();
        SoundManager.Instance.StopEffect3();
        SoundManager.Instance.StopEffect3Loop();

        m_Animator.SetTrigger(MetaData.k_Hash_IdleHit6_TwitchSuccess);
        gigController.StartTwitchSuccess();
    }

    public void OnSpikeDamage()
    {
        // Hides the hit explosion only for this spike hit on itself, then turns it back on.
        m_ShowHitExplosion = false;
        OnHit(new HitInfo(spikeDamage, transform.position, Vector3.down, 0f));
        OnBombHitShake();
        m_ShowHitExplosion = true;
    }

    public void OnPlayGigSuccessSound()
    {
        SoundManager.Instance.PlayEffect(gigSuccessCilp);
    }

    public void OnFinishHit5_EscapeSuccess()
    {
        FinishGigMode();
    }

    public void OnFinishHit5_TwichSuccess()
    {
        FinishGigMode();
    }

    private void FinishGigMode()
    {
        SoundManager.Instance.StopEffect3();
        SoundManager.Instance.StopEffect3Loop();

        SceneSingleton<CameraManager>.Instance.ChangeTarget(m_Player.transform, 0.5f, 0f);
        SceneSingleton<CameraManager>.Instance.ZoomOut_BulletTime();

        gigController.Reset();
        CheckNextPattern();

        // Controls are restored only during play; the sounds, camera, gig reset and next pattern
        // above run regardless.
        if (SceneSingleton<StageManager>.Instance.gameState != StageManager.GameState.Playing)
        {
            return;
        }

        SceneSingleton<TimeScaleManager>.Instance.interactable = true;

        if (!m_Player.GetUserControllerInteractable())
        {
            m_Player.SetUserControllerInteractable(true);
        }

        if (!SceneSingleton<StageManager>.Instance.floatingJoystick.interactable)
        {
            SceneSingleton<StageManager>.Instance.floatingJoystick.interactable = true;
        }

        SceneSingleton<StageManager>.Instance.floatingJoystick.SetActivePrimaryWeapon(true);
        SceneSingleton<StageManager>.Instance.floatingJoystick.SetActiveSecondaryWeapon(true);
    }
}
