/*
 * Runs a boss that chases the player, punches on arrival, fires timed stick-bomb volleys and earns
 * a laser attack by taking hits. Update adds up time while in Move or Attack3; once it reaches the
 * bomb interval the boss enters Attack2, otherwise a pending laser flag starts a laser approach.
 * FollowMove's arrival callback picks the next state, and animation events switch bomb firing on
 * and off and play sounds. If the player dies, the boss moves to the center and idles. On its own
 * death it turns into a solid form after timed waits and starts the clear dialogue.
 */
using System.Collections;
using UnityEngine;

public class Ulrich : EnemyObject
{
    /// <summary>
    /// Radius of the circle around the boss on which each volley's launch offset lies; the same
    /// offset also sets the throw direction in Update.
    /// </summary>
    private const float k_StickBombFirePositionRadius = 0.38f;    // 스틱밤이 퍼져서 뿌려지는 원의 반지름

    [Header("Ulrich")]
    public AudioClip intro1Clip;
    public AudioClip intro2Clip;
    public AudioClip intro3Clip;
    public AudioClip damagedPorovke2Clip;
    public AudioClip move1Clip;
    public AudioClip move2Clip;
    public AudioClip pascalLandingClip;
    public AudioClip pascalTakeoffClip;

    public StickBombController stickBombController;
    public Animator solidAnimator;

    private FollowMove m_FollowMove;

    /// <summary>
    /// Set by OnHit once enough hits land and cleared when the laser approach starts, so at most
    /// one laser is pending at a time.
    /// </summary>
    private bool m_IsHitLastTurn;                                  // 다음 턴이 레이저 어택이다

    /// <summary>
    /// Counts only while no laser is pending, and resets to zero when the flag is raised.
    /// </summary>
    private int m_Hitcount;                                        // 레이저 어택 하기 전까지 몇대 맞았는지

    /// <summary>
    /// Besides choosing Attack over a punch on arrival, this keeps FollowMove following outside
    /// Move in PostSetState.
    /// </summary>
    private bool m_IsMovingForLaserAttack;                          // 레이저 어택하기 위해서 움직이고 있는중이다
    /// <summary>
    /// While set, Update skips the attack timer and arrival leads to Idle instead of an attack.
    /// </summary>
    private bool m_IsMovingToCenter;                                // 어슐라가 죽으면 중앙으로 움직이게 체크한다

    private int m_StickBombFireCount;
    /// <summary>
    /// These three are copied from the Normal or Damaged inspector values in InitAttack.
    /// </summary>
    private float m_StickBombAttackInterval;
    private float m_StickBombFireInterval;
    private float m_StickBombFireElapsedTime;
    private bool m_IsInStickBombAttack;                            //StickBomb 어택중이다

    /// <summary>
    /// Grows only in Move and Attack3 and resets to 0 when Attack2 starts; a laser approach does
    /// not reset it.
    /// </summary>
    private float m_ElapsedTimeForAttack12;                         // Attack 1, 2 동안 진행된 시간

    [Header("Attack3 Punch Attack")]
    public float punchMinThreshold = 0.2f;
    public float punchMaxThreshold = 0.8f;

    [Header("Attack2 StickBomb Attack")]
    public float stickBombAttackInterval = 10f;
    public float stickBombAttackInterval_Damaged = 7f;
    public int stickBombFireCount = 1;
    public int stickBombFireCount_Damaged = 1;
    public float stickBombFireInterval = 0.2f;
    public float stickBombFireInterval_Damaged = 0.17f;
    public float stickbombMinDistanceRange = 7f;
    public float stickbombMaxDistanceRange = 13f;
    /// <summary>
    /// Probability (compared with Random.value) that the launch angle is negated, which puts the
    /// offset on the half circle with y at or below zero.
    /// </summary>
    public float stickFowardDirectionRate = 0.75f;

    [Header("Attack1 Laser Attack")]
    public int laserAttackPerHitCount = 2;

    [Header("Etc")]
    public float damagedSpeedRate = 1.5f;

    /// <summary>
    /// The intro shows only on Normal difficulty on the first attempt, and it hides the HP and time
    /// bars until WakeUp. InitAttack runs last so speed and bomb values match the current damage
    /// state.
    /// </summary>
    public override void Init()
    {
        base.Init();

        if (IsShowIntro())
        {
            CancelReservedState();
            m_Animator.SetTrigger(MetaData.k_Hash_Intro);
            SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(0);
            SceneSingleton<TimeScaleManager>.Instance.SetTimeBarAlpha(0);
        }

        solidAnimator.gameObject.SetActive(false);
        stickBombController.Init();

        m_IsInStickBombAttack = false;
        m_ElapsedTimeForAttack12 = 0;
        m_IsHitLastTurn = false;
        m_IsMovingForLaserAttack = false;
        m_IsMovingToCenter = false;
        m_Hitcount = 0;

        m_FollowMove.targetTransform = m_PlayerObject.transform;
        InitAttack();
    }

    public override void OnFinishStageStartDialogue()
    {
        // With the intro, a second intro animation plays; without it, the second start dialogue
        // begins at once.
        if (IsShowIntro())
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Intro2);
        }
        else
        {
            OnFinishIntro2();
        }
    }

    public void OnFinishIntro2()
    {
        // 스테이지 시작 다이얼로그 2
        SceneSingleton<StageManager>.Instance.StartStageStart2Dialogue();
    }

    /// <summary>
    /// Damaged values scale speed by damagedSpeedRate (speed 2 × 1.5 = 3) and swap in the faster
    /// bomb timing. FollowMove is then re-initialised with that speed, this class's arrival
    /// callback and a 0.01 stopping threshold.
    /// </summary>
    protected override void InitAttack()
    {
        base.InitAttack();
        // 공격 패턴 초기화

        if (m_DamageState == DamageState.Normal)
        {
            m_Speed = speed;
            m_StickBombAttackInterval = stickBombAttackInterval;
            m_StickBombFireCount = stickBombFireCount;
            m_StickBombFireInterval = stickBombFireInterval;
        }
        else
        {
            m_Speed = speed * damagedSpeedRate;
            m_StickBombAttackInterval = stickBombAttackInterval_Damaged;
            m_StickBombFireCount = stickBombFireCount_Damaged;
            m_StickBombFireInterval = stickBombFireInterval_Damaged;
        }

        stickBombController.SetValues(1, 0);
        m_FollowMove.Init(m_Speed, OnTargetArrivedEvent, 0.01f);
    }
    /// <summary>
    /// Hits interrupt only Idle and Move, so attacks and provoke animations play through.
    /// </summary>
    protected override bool CanChangeHitState()
    {
        if (m_State == State.Idle || m_State == State.Move)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Example: interval 10, elapsed 9.9, a 0.2 s frame makes 10.1, so Attack2 starts and the timer
    /// resets. The laser check runs only when no volley is due, so a due volley goes first. Because
    /// this also runs in Attack3, either branch can cut a punch short.
    /// </summary>
    private void CheckAttack12Start()
    {
        if (m_ElapsedTimeForAttack12 >= m_StickBombAttackInterval)
        {
            m_ElapsedTimeForAttack12 = 0;
            SetState(State.Attack2);
        }
        else
        {
            if (m_IsHitLastTurn)
            {
                MoveToLaserAttackPosition();
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_State == State.Attack3)
        {
            m_ElapsedTimeForAttack12 += Time.deltaTime;
            CheckAttack12Start();
        }
        else if (m_State == State.Move)
        {
            // Feeds the follow direction angle to the animator's four-way movement parameters
            // every Move frame.
            Utils.SetAnimatorMoveXYByDegree4Direction(m_Animator, m_FollowMove.targetDirectionAngle);

            if (m_IsMovingToCenter)
            {
                // Heading to the center after the player's death, so no attacks are started.
                return;
            }

            if (m_Player.isDead)
            {
                MoveToCenter();
            }
            else
            {
                m_ElapsedTimeForAttack12 += Time.deltaTime;
                CheckAttack12Start();
            }
        }
        else if (m_State == State.Attack2 && m_IsInStickBombAttack)
        {

            // Subtracting the interval keeps leftover time: interval 0.2 and 0.25 accumulated
            // fires once and leaves 0.05.
            m_StickBombFireElapsedTime += Time.deltaTime;
            if (m_StickBombFireElapsedTime >= m_StickBombFireInterval)
            {
                m_StickBombFireElapsedTime -= m_StickBombFireInterval;

                Vector3 startPosition = GetStickBombStartPosition();

                // All bombs in one volley share the same offset. The target is the boss position
                // plus the offset times a random 7–13, so with radius 0.38 bombs land about 2.66
                // to 4.94 units away.
                for (int i = 0; i < m_StickBombFireCount; i++)
                {
                    stickBombController.StartStickBombs(transform.position, startPosition, transform.position + startPosition * Random.Range(stickbombMinDistanceRange, stickbombMaxDistanceRange));
                }
            }
        }
    }

    /// <summary>
    /// The angle is drawn between 0 and π, giving a point on the upper half circle. It is negated
    /// with probability stickFowardDirectionRate. For example, π/2 gives (0, 0.38), or (0, -0.38)
    /// when negated.
    /// </summary>
    private Vector3 GetStickBombStartPosition()
    {
        Vector3 result = Vector3.zero;
        float angle = Random.Range(0, Mathf.PI);
        if (Random.value <= stickFowardDirectionRate)
        {
            angle = -angle;
        }
        result.x = Mathf.Cos(angle) * k_StickBombFirePositionRadius;
        result.y = Mathf.Sin(angle) * k_StickBombFirePositionRadius;

        return result;
    }

    /// <summary>
    /// Only hits the base accepts are counted, and none while a laser is pending. With
    /// laserAttackPerHitCount 2, the second hit raises the flag and resets the count.
    /// </summary>
    public override bool OnHit(HitInfo info)
    {
        bool success = base.OnHit(info);

        if (success)
        {
            if (!m_IsHitLastTurn)
            {
                m_Hitcount++;
                if (m_Hitcount >= laserAttackPerHitCount)
                {
                    m_IsHitLastTurn = true;
                    m_Hitcount = 0;
                }
            }
        }
        return success;
    }

    /// <summary>
    /// Shows the HP bar that Init hid. Both branches enter Provoke; without the intro,
    /// provokeDurationTime is then set to 3 seconds.
    /// </summary>
    public override void WakeUp()
    {
        // StartProvoke
        base.WakeUp();

        SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(1);
        if (IsShowIntro())
        {
            SetState(State.Provoke);
        }
        else
        {
            SetState(State.Provoke);
            provokeDurationTime = 3f;
        }
    }

    /// <summary>
    /// True only on Normal difficulty with retryCount 0, meaning the first attempt.
    /// </summary>
    private bool IsShowIntro()
    {
        if (!Global.Instance.IsNormalDifficulty())
        {
            return false;
        }

        if (SceneSingleton<StageManager>.Instance.retryCount == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stops following so the body stays put, then begins the timed change to the solid form.
    /// </summary>
    protected override void StartDie()
    {
        base.StartDie();
        m_FollowMove.isFollow = false;
        StartCoroutine(ChangeToSolid());
    }

    /// <summary>
    /// Waits 8 seconds, then goes Solid. On Normal difficulty the solid animator is shown but
    /// frozen for 4 more seconds before it plays. The clear dialogue starts after that wait, and
    /// its completion stops the loop helper.
    /// </summary>
    protected override IEnumerator ChangeToSolid()
    {
        yield return new WaitForSeconds(8f);
        SetState(State.Solid);
        
        if (Global.Instance.IsNormalDifficulty())
        {
            solidAnimator.gameObject.SetActive(true);
            solidAnimator.enabled = false;
        }

        yield return new WaitForSeconds(4f);
        if(Global.Instance.IsNormalDifficulty())
        {
            solidAnimator.enabled = true;
        }
        SceneSingleton<StageManager>.Instance.StartStageClearDialogue(OnEnemyStageClearDialogueComplete);
    }

    private void OnEnemyStageClearDialogueComplete()
    {
        solidAnimator.GetComponent<AnimationLoopUtil>().enabled = false;
    }

    /// <summary>
    /// When the boss is right of x = 0, the solid child's local x is mirrored (1.5 becomes -1.5).
    /// The text balloon then follows the solid child's TextBalloonPosition.
    /// </summary>
    protected override void StartSolid()
    {
        base.StartSolid();
        if (transform.position.x > 0)
        {
            solidAnimator.transform.localPosition = new Vector3(-solidAnimator.transform.localPosition.x, solidAnimator.transform.localPosition.y);
        }
        textBalloonTransform = solidAnimator.transform.Find("TextBalloonPosition");
    }

    /// <summary>
    /// Sound hooks that play one clip each through the SoundManager.
    /// </summary>
    public void OnPlayIntro2Sound()
    {
        SoundManager.Instance.PlayEffect(intro2Clip);
    }

    public void OnPlayIntro3Sound()
    {
        SoundManager.Instance.PlayEffect(intro3Clip);
    }

    public void OnPlayDamagedProvoke2Sound()
    {
        SoundManager.Instance.PlayEffect(damagedPorovke2Clip);
    }

    /// <summary>
    /// The boss stays invincible until OnFinishProvoke. In Normal state the intro picks the Provoke
    /// trigger with intro1Clip, otherwise Provoke2 with damagedPorovke2Clip. In Damaged state it
    /// uses Provoke with damagedClip.
    /// </summary>
    public override void StartProvoke()
    {
        invincible = true;
        if (m_DamageState == DamageState.Normal)
        {
            if (IsShowIntro())
            {
                m_Animator.SetTrigger(MetaData.k_Hash_Provoke);
                SoundManager.Instance.PlayEffect(intro1Clip);
            }
            else
            {
                m_Animator.SetTrigger(MetaData.k_Hash_Provoke2);
                SoundManager.Instance.PlayEffect(damagedPorovke2Clip);
            }
        }
        else
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Provoke);
            SoundManager.Instance.PlayEffect(damagedClip);
        }
    }

    /// <summary>
    /// Ends invincibility and resumes chasing.
    /// </summary>
    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        invincible = false;
        SetState(State.Move);
    }

    /// <summary>
    /// Restarts a forced Move toward the player only while the stage is playing and the player is
    /// alive; otherwise the boss stays idle.
    /// </summary>
    public override void OnFinishIdle()
    {
        base.OnFinishIdle();
        if (SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead())
        {
            m_IsMovingToCenter = false;
            SetState(State.Move, true);
        }
    }

    /// <summary>
    /// Priority order: a finished center move leads to Idle, a dead player sends the boss to the
    /// center, a laser approach starts Attack, and any other arrival starts the Attack3 punch.
    /// </summary>
    private void OnTargetArrivedEvent(bool isPriorityTarget)
    {
        if (IsDead())
        {
            return;
        }

        if(m_IsMovingToCenter)
        {
            SetState(State.Idle);
        }
        else if (m_Player.IsDead())
        {
            MoveToCenter();
        }
        else
        {
            if (m_IsMovingForLaserAttack)
            {
                SetState(State.Attack);
            }
            else
            {
                SetState(State.Attack3);
            }
        }
    }

    /// <summary>
    /// The flag is set before the forced Move so that StartMove takes the center branch with a null
    /// target.
    /// </summary>
    private void MoveToCenter()
    {
        m_IsMovingToCenter = true;
        SetState(State.Move, true);
    }

    /// <summary>
    /// Type 1 plays move1Clip; any other value plays move2Clip.
    /// </summary>
    public void OnPlayMoveSound(int type)
    {
        if (type == 1)
        {
            SoundManager.Instance.PlayEffect(move1Clip);
        }
        else
        {
            SoundManager.Instance.PlayEffect(move2Clip);
        }
    }

    /// <summary>
    /// A dead boss does not move, and a dead player turns a normal move into a center move.
    /// </summary>
    protected override void StartMove()
    {
        if (IsDead())
        {
            return;
        }

        if (!m_IsMovingToCenter && m_Player.isDead)
        {
            MoveToCenter();
            return;
        }

        base.StartMove();
        // Laser and center moves stop at a 0.01 threshold with no target transform. Punch
        // approaches chase the player and stop at a random 0.2–0.8 distance, so punch range varies
        // each time.
        if (m_IsMovingForLaserAttack || m_IsMovingToCenter)
        {
            m_FollowMove.ChangeThreshold(0.01f);
            m_FollowMove.targetTransform = null;
        }
        else
        {
            m_FollowMove.ChangeThreshold(Random.Range(punchMinThreshold, punchMaxThreshold));
            m_FollowMove.targetTransform = m_PlayerObject.transform;
        }
        m_FollowMove.isFollow = true;
    }

    protected override void StartHit()
    {
        base.StartHit();
        // Stops sliding toward the target while the hit reaction plays.
        m_FollowMove.isFollow = false;
    }

    protected override void PostSetState()
    {
        base.PostSetState();
        // Following stops on any change away from Move unless a laser approach is underway.
        if (m_State != State.Move && !m_IsMovingForLaserAttack)
        {
            m_FollowMove.isFollow = false;
        }
    }

    /// <summary>
    /// Clears the pending flag first so OnHit starts counting toward the next laser.
    /// </summary>
    private void MoveToLaserAttackPosition()
    {
        m_IsHitLastTurn = false;
        m_IsMovingForLaserAttack = true;

        SetState(State.Move, true);
    }

    public void OnPlayLazerSound()
    {
        SoundManager.Instance.PlayEffect(afterAttackClip);
    }

    protected override void StartAttack()
    {
        base.StartAttack();

        // Both laser flags are cleared when the laser actually starts.
        m_IsHitLastTurn = false;
        m_IsMovingForLaserAttack = false;
        SoundManager.Instance.PlayEffect(attackClip);
    }

    /// <summary>
    /// After Attack, Attack2 and Attack3 the boss returns to Move unless it died during the
    /// animation.
    /// </summary>
    public override void OnFinishAttack()
    {
        if (IsDead())
        {
            return;
        }
        base.OnFinishAttack();
        SetState(State.Move);
    }

    /// <summary>
    /// Called by an animation event; 1 starts firing and any other value stops it. Presetting the
    /// elapsed time to the interval makes the first volley fire on the next Update.
    /// </summary>
    public void OnStickBombSwitch(int isStart)
    {
        m_IsInStickBombAttack = isStart == 1;
        m_StickBombFireElapsedTime = m_StickBombFireInterval;
    }

    public void OnPlayAttack2Sound()
    {
        SoundManager.Instance.PlayEffect(afterAttack2Clip);
    }

    protected override void StartAttack2()
    {
        base.StartAttack2();
        SoundManager.Instance.PlayEffect(attack2Clip);

        // The bomb attack is done standing still.
        m_FollowMove.isFollow = false;
    }

    public override void OnFinishAttack2()
    {
        if (IsDead())
        {
            return;
        }
        base.OnFinishAttack2();
        SetState(State.Move);
    }

    protected override void StartAttack3()
    {
        base.StartAttack3();
        // The punch is done standing still.
        m_FollowMove.isFollow = false;
    }

    public void OnPlayAttack3Sound()
    {
        SoundManager.Instance.PlayEffect(attack3Clip);
    }

    public override void OnFinishAttack3()
    {
        if (IsDead())
        {
            return;
        }

        base.OnFinishAttack3();
        SetState(State.Move);
    }

    protected override void Awake()
    {
        base.Awake();
        // FollowMove must sit on the same GameObject; Init and InitAttack rely on this cached
        // reference.
        m_FollowMove = GetComponent<FollowMove>();
    }

    /// <summary>
    /// Touching the player pushes them back from the boss position unless the boss is dead.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            if (IsDead())
            {
                return;
            }
            m_Player.StartPullBack(transform.position);
        }
    }
}
