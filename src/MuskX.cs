/*
 * Runs a boss cycle on top of the base enemy state machine. The boss moves sideways between
 * PointMove targets, pausing in Idle at each one. Once the notice trigger fires more than
 * attackNoticeCount times, it snorts a wind attack. Once enough sideways travel time builds up, it
 * dives down to a fixed height above the elevator, then climbs back to where the dive began. Back
 * sparks run only while it is idle, provoked, hit or moving sideways, and the damaged state raises
 * its speeds and projectile count.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(PointMove))]
public class MuskX : EnemyObject
{
    public enum MoveState
    {
        Left,
        Right,
        Up,
        Down
    }

    private const float k_MinBackSparkDelay = 0.1f;
    private const float k_MaxBackSparkDelay = 3f;

    private const float k_MaxDownSpeed = 10f;
    private const float k_RushTargetOffsetY = 2f;
    private const float k_MinMoveTimeForRush = 2f;
    private const float k_MaxForceMagnitude = 50f;

    private const float k_ItemDropMinSpeed = 4f;
    private const float k_ItemDropMaxSpeed = 8f;

    private const float k_ItemDropHeightMinSpeed = 1f;
    private const float k_ItemDropHeightMaxSpeed = 2f;

    public ElectricityController electricityController;
    public Transform backSparkGroupTransform;
    public GameObject rushParticleEffectObject;
    public GameObject damagedSteam;

    public AudioClip rushClip;

    public float downSpeed = 4f;
    public float upSpeed = 1.5f;
    public float downSpeedIncreaseRate = 1.5f;
    public float damagedSpeedRate = 1.5f;
    public int attackNoticeCount = 3;
    public float attackNoticeTime = 0.5f;
    public float attackNoticeRate = 1f;
    public float moveTimeForRush = 8f;
    public float snortingTime = 2f;
    
    public int projectileCount = 12;
    public int projectileCount_Damaged = 16;
    public float projectileSpeed = 2f;
    
    public CircleProjectiles circleProjectiles;
    
    private NoticeTrigger m_NoticeTrigger;
    private PointMove m_PointMove;
    private SnortingWindController m_SnortingWindController;

    private MoveState m_MoveState;
    private bool m_IsBackSparkState;
    private float m_DownSpeed;
    private float m_UpSpeed;
    /// <summary>
    /// The dive's start point, recorded in StartAttack2, which is also the point the Up move climbs
    /// back to.
    /// </summary>
    private Vector3 m_RushStartPosition;
    private Vector3 m_RushTargetPosition;
    private int m_NoticeTriggerCount;
    /// <summary>
    /// Sideways travel time counted toward the next dive; it resets to zero when a dive starts.
    /// </summary>
    private float m_MoveTime;
    /// <summary>
    /// The dive threshold, never below 2 seconds: moveTimeForRush 8 gives 8, and 1 gives 2.
    /// </summary>
    private float m_MoveTImeForRush;

    protected override void Awake()
    {
        base.Awake();

        m_PointMove = GetComponent<PointMove>();
        m_NoticeTrigger = GetComponentInChildren<NoticeTrigger>();
        m_SnortingWindController = GetComponentInChildren<SnortingWindController>();
    }

    public override void Init()
    {
        base.Init();

        m_ItemDropHeight = k_ItemDropHeightMinSpeed;
        m_ItemDropMinAngle = 240f;
        m_ItemDropMaxAngle = 300f;
        
        m_MoveState = MoveState.Left;

        InitAttack();

        if (circleProjectiles != null)
        {
            circleProjectiles.StopFire();
            circleProjectiles.RemoveAllProjectiles();
        }

        m_PointMove.Init(0);
        electricityController.Init();
        FinishBackSparks();
        m_IsBackSparkState = false;

        m_NoticeTrigger.Init(OnNoticeTriggerEvent, true, attackNoticeTime, attackNoticeRate);
        m_NoticeTriggerCount = 0;

        m_SnortingWindController.Init(OnSnortingFinishEvent, snortingTime);

        // The dive target's y is fixed at 2 units above the elevator; StartAttack2 only replaces
        // its x with the boss's current x.
        m_RushTargetPosition = new Vector3(0f, SceneSingleton<StageManager>.Instance.elevatorController.transform.position.y + k_RushTargetOffsetY, 0f);

        // On normal difficulty the first dive waits the full threshold; otherwise the count starts
        // at 100, which already passes the default threshold of 8, so the first sideways step
        // starts a dive.
        if (Global.Instance.IsNormalDifficulty())
        {
            m_MoveTime = 0f;
        }
        else
        {
            m_MoveTime = 100f;
        }
        
        rushParticleEffectObject.SetActive(false);
        damagedSteam.SetActive(false);
    }

    protected override void InitAttack()
    {
        base.InitAttack();

        m_DownSpeed = downSpeed;
        m_UpSpeed = upSpeed;
        m_Speed = speed;
        // When damaged, all three speeds scale by damagedSpeedRate, so downSpeed 4 at rate 1.5
        // becomes 6, and the projectile ring uses projectileCount_Damaged instead of
        // projectileCount.
        if (m_DamageState == DamageState.Damaged)
        {
            m_DownSpeed *= damagedSpeedRate;
            m_UpSpeed *= damagedSpeedRate;
            m_Speed *= damagedSpeedRate;

            if (circleProjectiles != null)
            {
                circleProjectiles.Init(transform, projectileSpeed, projectileCount_Damaged);
            }
        }
        else
        {
            if (circleProjectiles != null)
            {
                circleProjectiles.Init(transform, projectileSpeed, projectileCount);
            }
        }

        m_MoveTImeForRush = Mathf.Max(k_MinMoveTimeForRush, moveTimeForRush);
        // The force comes from the value saved in SnortingWindController.Awake, capped at 50, so
        // repeated InitAttack calls never build on an earlier change.
        m_SnortingWindController.forceMagnitude = Mathf.Min(k_MaxForceMagnitude, m_SnortingWindController.originalForceMagnitude);
    }

    protected override bool CanChangeHitState()
    {
        // Hit reactions interrupt only Idle or sideways movement, so attacks, dives and climbs run
        // to the end; && binds tighter than ||.
        if (m_State == State.Idle || m_State == State.Move && (m_MoveState == MoveState.Left || m_MoveState == MoveState.Right))
        {
            return true;
        }

        return false;
    }

    public override bool OnHit(HitInfo info)
    {
        bool isHit = base.OnHit(info);

        // A hit that is not continuous cancels a running snort; FinishWinds clears the active flag
        // first, so OnSnortingFinishEvent does not fire again for that snort.
        if (isHit && !info.isContinuous)
        {
            rushParticleEffectObject.SetActive(false);
            if (m_SnortingWindController.isActive)
            {
                m_SnortingWindController.FinishWinds();
                SetState(State.AfterAttack);
            }
        }

        return isHit;
    }

    public override void WakeUp()
    {
        base.WakeUp();

        SetState(State.Provoke);
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();

        // The boss resumes moving only while the stage is playing and the player is alive;
        // otherwise it stays idle.
        if (StageManager.Instance.isPlaying && !m_Player.IsDead())
        {
            SetState(State.Move);
        }
    }

    protected override void StartDie()
    {
        base.StartDie();
        
        if (circleProjectiles != null)
        {
            circleProjectiles.StopFire();
        }

        StartCoroutine(ChangeToSolid());
        electricityController.SetDeactiveElectricity();
        rushParticleEffectObject.SetActive(false);
        m_SnortingWindController.FinishWinds();
        damagedSteam.SetActive(false);
    }

    public override void StartProvoke()
    {
        base.StartProvoke();

        if (circleProjectiles != null)
        {
            circleProjectiles.StopFire();
        }
        
        // The boss cannot be hurt while provoked; OnFinishProvoke clears this before moving on.
        invincible = true;
        rushParticleEffectObject.SetActive(false);
        m_SnortingWindController.FinishWinds();
        // The steam shows only in the damaged state.
        damagedSteam.SetActive(m_DamageState == DamageState.Damaged);
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();

        invincible = false;
        SetState(State.Move);
    }

    protected override void StartMove()
    {
        if (m_MoveState == MoveState.Down)
        {
            m_Animator.SetFloat(MetaData.k_Hash_MoveX, 0f);
            m_Animator.SetFloat(MetaData.k_Hash_MoveY, -1f);
            rushParticleEffectObject.SetActive(true);
            SoundManager.Instance.PlayEffect(rushClip);
        }
        else if (m_MoveState == MoveState.Up)
        {
            m_Animator.SetFloat(MetaData.k_Hash_MoveX, 0f);
            m_Animator.SetFloat(MetaData.k_Hash_MoveY, 1f);
        }
        else
        {
            // The boss faces -1 when the current PointMove target lies left of it, and 1
            // otherwise.
            m_Animator.SetFloat(MetaData.k_Hash_MoveX, m_PointMove.targetPos.x < transform.position.x ? -1f : 1f);
            m_Animator.SetFloat(MetaData.k_Hash_MoveY, 0f);
        }

        base.StartMove();
    }

    protected override void StartAttack()
    {
        base.StartAttack();

        SoundManager.Instance.PlayEffect(attackClip);
    }

    public override void OnFinishAttack()
    {
        if (IsDead())
        {
            return;
        }

        base.OnFinishAttack();

        // The winds' own timer later calls OnSnortingFinishEvent, which leads to AfterAttack and
        // then Idle.
        m_SnortingWindController.StartWinds();
    }

    private void OnSnortingFinishEvent()
    {
        if (!IsDead())
        {
            SetState(State.AfterAttack);
        }
    }

    public override void OnFinishAfterAttack()
    {
        if (IsDead())
        {
            return;
        }

        base.OnFinishAfterAttack();

        SetState(State.Idle);
    }

    protected override void StartAttack2()
    {
        base.StartAttack2();

        // Each dive sequence begins at base down speed, scaled by the damaged rate when damaged;
        // OnFinishRush then multiplies it by 1.5 per call up to 10, e.g. 4, 6, 9, 10.
        m_DownSpeed = m_DamageState == DamageState.Damaged ? downSpeed * damagedSpeedRate : downSpeed;
        m_RushStartPosition = transform.position;
        // Only x follows the boss, so the dive drops straight down to the fixed height.
        m_RushTargetPosition = new Vector3(transform.position.x, m_RushTargetPosition.y, 0f);

        SoundManager.Instance.PlayEffect(attack2Clip);
    }

    public override void OnFinishAttack2()
    {
        if (IsDead())
        {
            return;
        }

        base.OnFinishAttack2();

        // Attack2 is the wind-up; when it ends, the boss switches to the Down move that Update
        // drives.
        m_MoveState = MoveState.Down;
        SetState(State.Move);

        SoundManager.Instance.PlayEffect(afterAttack2Clip);
    }

    public void OnFinishRush()
    {
        m_DownSpeed *= downSpeedIncreaseRate;
        if (m_DownSpeed > k_MaxDownSpeed)
        {
            m_DownSpeed = k_MaxDownSpeed;
        }
    }

    protected override void StartAfterAttack2()
    {
        base.StartAfterAttack2();

        rushParticleEffectObject.SetActive(false);
        RushShake();
    }

    public override void OnFinishAfterAttack2()
    {
        if (IsDead())
        {
            return;
        }

        base.OnFinishAfterAttack2();

        // After landing, the Up move climbs back to m_RushStartPosition at m_UpSpeed.
        m_MoveState = MoveState.Up;
        SetState(State.Move);
    }

    protected override void PostSetState()
    {
        base.PostSetState();

        // The flag keeps the spark coroutine from restarting on every SetState within the
        // qualifying states; it starts only when the boss enters them and stops only when it
        // leaves.
        if (m_State == State.Idle || m_State == State.Provoke || (m_State == State.Move && (m_MoveState == MoveState.Left || m_MoveState == MoveState.Right)) || m_State == State.Hit)
        {
            if (!m_IsBackSparkState)
            {
                m_IsBackSparkState = true;
                StartBackSparks();
            }
        }
        else if (m_IsBackSparkState)
        {
            m_IsBackSparkState = false;
            FinishBackSparks();
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_State == State.Move)
        {
            if (m_MoveState == MoveState.Down)
            {
                if (Utils.IsArrived(m_RushTargetPosition, transform.position))
                {
                    // Arrival ends the dive through AfterAttack2, which shakes the camera and then
                    // sends the boss back up.
                    SetState(State.AfterAttack2);
                }
                else
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_RushTargetPosition, m_DownSpeed * Time.deltaTime);
                }
            }
            else if (m_MoveState == MoveState.Up)
            {
                if (Utils.IsArrived(m_RushStartPosition, transform.position))
                {
                    // Resetting to Left makes the next Move sideways again; the PointMove target
                    // stays where it was.
                    m_MoveState = MoveState.Left;

                    SetState(State.Idle);
                }
                else
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_RushStartPosition, m_UpSpeed * Time.deltaTime);
                }
            }
            else
            {
                if (Utils.IsArrived(m_PointMove.targetPos, transform.position))
                {
                    // On arrival the boss pauses in Idle and advances to the next point; move time
                    // builds only while it travels.
                    SetState(State.Idle);
                    m_PointMove.GoNextTargetPos();
                }
                else
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_PointMove.targetPos, m_Speed * Time.deltaTime);

                    m_MoveTime += Time.deltaTime;
                    if (m_MoveTime > m_MoveTImeForRush)
                    {
                        m_MoveTime = 0f;
                        // The threshold is reloaded here, so a changed moveTimeForRush applies
                        // from the next cycle.
                        m_MoveTImeForRush = Mathf.Max(k_MinMoveTimeForRush, moveTimeForRush);
                        SetState(State.Attack2);
                    }
                }
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Player") && !IsDead())
        {
            // Touching the boss mid-dive deals 1000 damage; any other contact only pulls the
            // player back.
            if (m_State == State.Move && m_MoveState == MoveState.Down)
            {
                HitInfo info = new HitInfo(1000, transform.position);
                m_Player.OnHit(info);
            }
            else
            {
                m_Player.StartPullBack(transform.position);
            }
        }
    }

    private void OnNoticeTriggerEvent(GameObject targetObject)
    {
        if (m_Player.IsDead())
        {
            return;
        }

        // Notices count only in Idle or sideways movement; with attackNoticeCount 3 the attack
        // fires on the fourth, and the count then resets. Notices in other states leave the count
        // unchanged.
        if (m_State == State.Idle || m_State == State.Move && (m_MoveState == MoveState.Left || m_MoveState == MoveState.Right))
        {
            ++m_NoticeTriggerCount;
            if (m_NoticeTriggerCount > attackNoticeCount)
            {
                SetState(State.Attack);
                m_NoticeTriggerCount = 0;
            }
        }
    }

    protected override void SetItemDropMotion()
    {
        base.SetItemDropMotion();

        // The drop speed is random between 4 and 8, and the height speed between 1 and 2.
        m_ItemDropMotionInfo.SetMotion(m_ItemDropHeight, Random.Range(k_ItemDropMinSpeed, k_ItemDropMaxSpeed), Random.Range(k_ItemDropHeightMinSpeed, k_ItemDropHeightMaxSpeed), m_ItemDropMinAngle, m_ItemDropMaxAngle);
    }

    public void OnActiveElectricity()
    {
        electricityController.SetActiveElectricity();
    }

    private void StartBackSparks()
    {
        StartCoroutine("DisplayBackSparks");
    }

    /// <summary>
    /// Each child spark turns on with a 50% chance, one every 0.1 seconds. After a random pause of
    /// 0.1 to 3 seconds the routine starts itself again by name, and lit sparks stay on until
    /// FinishBackSparks.
    /// </summary>
    private IEnumerator DisplayBackSparks()
    {
        for (int i = 0; i < backSparkGroupTransform.childCount; i++)
        {
            if (Random.value < 0.5f)
            {
                backSparkGroupTransform.GetChild(i).gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(k_MinBackSparkDelay);
        }

        yield return new WaitForSeconds(Random.Range(k_MinBackSparkDelay, k_MaxBackSparkDelay));
        StartBackSparks();
    }

    private void FinishBackSparks()
    {
        // Starting the coroutine by name in StartBackSparks is what lets it be stopped here by the
        // same name.
        StopCoroutine("DisplayBackSparks");

        for (int i = 0; i < backSparkGroupTransform.childCount; i++)
        {
            backSparkGroupTransform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void RushShake()
    {
        SceneSingleton<CameraManager>.Instance.Shake(0.8f, 1f, 0.017f);
    }

    public void Attack2Shake()
    {
        // The lighter shake also fires the projectile ring when one is assigned.
        SceneSingleton<CameraManager>.Instance.Shake(0.2f, 1f, 0.017f);

        if (circleProjectiles != null)
        {
            circleProjectiles.Attack();
        }
    }
}
