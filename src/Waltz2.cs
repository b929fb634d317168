/*
 * A boss whose attacks run through a conveyor. While the boss is idle and the stage is playing,
 * Update reads the conveyor state each frame. It either orders a drum move for attack 1 once an
 * idle delay runs out, or enters attack 2 after enough hits. Animation events then fire the drums
 * as projectiles and end the attack states back in Idle. InitAttack copies the normal or damaged
 * tuning into private fields, and nothing attacks until StartPlay sets the started flag.
 */
using UnityEngine;

public class Waltz2 : EnemyObject
{
    public AudioClip convevyorClickClip;
    public ConveyorController conveyorController;
    public LinearProjectiles linearProjectile;
    public GameObject drumFlyObject;
    public GameObject rollDrumFlyObject;
    public HorizontalLoopMoveObject[] sawToothArray;

    public float attack1Delay = 2f;
    public float attack1Delay_Damaged = 2f;
    public float projectileSpeed = 3f;
    public float projectileSpeed_Damaged = 4f;
    public float rollProjectileSpeed = 3f;
    public float rollProjectileSpeed_Damaged = 3.5f;
    public int attack2Count = 1;
    public int attack2PerHitCount = 2;
    public int attack2DrumMinCount = 2;
    public int attack2DrumMaxCount = 4;
    public int attack2DrumMinCount_Damaged = 3;
    public int attack2DrumMaxCount_Damaged = 5;

    /// <summary>
    /// A fixed firing angle in degrees, used for every attack 2 drum no matter where the player is.
    /// </summary>
    readonly float k_Attack2Angle = -90f;

    /// <summary>
    /// Gates all attack logic in Update. Only StartPlay sets it, and Init clears it.
    /// </summary>
    bool m_IsStarted;
    /// <summary>
    /// The side picked at random for the current attack 1. It decides between the Attack and
    /// Attack3 states and between the left and right aim origins.
    /// </summary>
    bool m_IsLeftAttack;
    float m_Attack1Delay;
    /// <summary>
    /// Seconds spent idle with an idle conveyor. Reset when attack 1 is ordered and in InitAttack.
    /// </summary>
    float m_ElapsedIdleTime;
    float m_Attack1Angle;
    float m_ProjectileSpeed;
    float m_RollProjectileSpeed;
    int m_Attack2Count;
    /// <summary>
    /// Hits accepted since the last reset. Reaching attack2PerHitCount starts attack 2, and the
    /// count is cleared in InitAttack and after each attack 2.
    /// </summary>
    int m_HitCountForAttack;
    int m_Attack2DrumMinCount;
    int m_Attack2DrumMaxCount;

    public override void Init()
    {
        base.Init();

        m_ItemDropMinAngle = 240f;
        m_ItemDropMaxAngle = 300f;

        m_IsStarted = false;
        // Sawtooths go back to their start positions and stay frozen until StartPlay releases
        // them.
        RepositionSawtooths();
        InitAttack();
        // Clears drums, projectiles and the looping sound left from an earlier run.
        conveyorController.DeactiveDrums();
        linearProjectile.StopFire();
        linearProjectile.Reset();
        SoundManager.Instance.StopEffect3Loop();
    }

    protected override void InitAttack()
    {
        base.InitAttack();

        m_HitCountForAttack = 0;
        m_ElapsedIdleTime = 0;

        // The rest of the class reads these copies, so changes to the public tuning fields apply
        // only after InitAttack runs again.
        if (m_DamageState == DamageState.Normal)
        {
            m_Attack1Delay = attack1Delay;

            m_Attack2DrumMinCount = attack2DrumMinCount;
            m_Attack2DrumMaxCount = attack2DrumMaxCount;

            m_ProjectileSpeed = projectileSpeed;
            m_RollProjectileSpeed = rollProjectileSpeed;
        }
        else
        {
            m_Attack1Delay = attack1Delay_Damaged;

            m_Attack2DrumMinCount = attack2DrumMinCount_Damaged;
            m_Attack2DrumMaxCount = attack2DrumMaxCount_Damaged;

            m_ProjectileSpeed = projectileSpeed_Damaged;
            m_RollProjectileSpeed = rollProjectileSpeed_Damaged;
        }
    }

    enum attac1State
    {
        StandBy,
        ConveyMove,
        AttackMotion
    }

    /// <summary>
    /// A hit may change the state only in Idle, so attacks and provoke are not cut short by hit
    /// reactions.
    /// </summary>
    protected override bool CanChangeHitState()
    {
        if (m_State == State.Idle)
            return true;
        else
            return false;
    }

    public override bool OnHit(HitInfo info)
    {
        // Only hits the base accepts count toward attack 2.
        if (base.OnHit(info))
        {
            m_HitCountForAttack++;
            return true;
        }
        else
            return false;
    }

    protected override void Update()
    {
        base.Update();

        if (!m_IsStarted)
            return;

        // Attacks are chosen only from Idle; the other states are advanced by animation events.
        if (state == State.Idle && SceneSingleton<StageManager>.Instance.isPlaying)
        {
            // When the conveyor reports attack 1 ready, the side picked earlier chooses Attack
            // (left) or Attack3 (right).
            if (conveyorController.state == ConveyorController.conveyState.ReadyAttack1)
            {
                if (m_IsLeftAttack)
                    SetState(State.Attack);
                else
                    SetState(State.Attack3);
            }
            else if (conveyorController.state == ConveyorController.conveyState.ReadyAttack2)
            {
                SetState(State.Attack2);
            }
            else if (conveyorController.state == ConveyorController.conveyState.Attack1Moving)
            {
                // Enough hits taken while the drums are still moving switch to attack 2 and reload
                // the attack 2 repeat count.
                if (m_HitCountForAttack >= attack2PerHitCount)
                {
                    SetState(State.BeforeAttack2);
                    m_Attack2Count = attack2Count;
                }
            }
            else if (conveyorController.state == ConveyorController.conveyState.Idle)
            {
                if (m_HitCountForAttack >= attack2PerHitCount)
                {
                    SetState(State.BeforeAttack2);
                    m_Attack2Count = attack2Count;
                }
                else
                {
                    // The idle delay must be exceeded, not just reached; with a delay of 2, the
                    // move is ordered on the first frame past 2 seconds.
                    m_ElapsedIdleTime += Time.deltaTime;
                    if (m_ElapsedIdleTime > m_Attack1Delay)
                    {
                        m_ElapsedIdleTime = 0;
                        // Random.value lies in [0,1], so each side is chosen about half the time.
                        m_IsLeftAttack = Random.value > 0.5f;
                        conveyorController.MoveForAttack1(m_IsLeftAttack);
                    }
                }
            }
        }
    }

    public override void WakeUp()
    {
        base.WakeUp();

        // Waking up goes straight into provoke.
        SetState(State.Provoke);
    }

    public override void StartPlay()
    {
        base.StartPlay();
        m_IsStarted = true;
        SetSawtoothCanMove(true);
    }

    protected override void StartDie()
    {
        base.StartDie();
        linearProjectile.StopFire();
        SetSawtoothCanMove(false);
        StartCoroutine(ChangeToSolid());
    }

    public override void StartProvoke()
    {
        // The boss is invincible for the whole provoke; OnFinishProvoke clears this.
        invincible = true;
        linearProjectile.StopFire();
        base.StartProvoke();
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        // Zoom returns to 1, the same value OnHitAttack2Drums restores after the 0.85 zoom of
        // StartBeforeAttack2.
        SceneSingleton<CameraManager>.Instance.Zoom(1f, 0.5f);
        invincible = false;
        SetState(State.Idle);
    }

    /// <summary>
    /// Freezes or releases every sawtooth and matches its animation speed to the same flag.
    /// </summary>
    void SetSawtoothCanMove(bool active)
    {
        for (int i = 0; i < sawToothArray.Length; i++)
        {
            sawToothArray[i].canMove = active;
            sawToothArray[i].SetAnimationSpeed(active);
        }
    }

    void RepositionSawtooths()
    {
        for (int i = 0; i < sawToothArray.Length; i++)
        {
            sawToothArray[i].ResetPosition();
            sawToothArray[i].canMove = false;
        }
    }

    /// <summary>
    /// Animation event that aims attack 1 from the chosen conveyor end toward the player's current
    /// position. It must fire before OnHitAttack1Drum, which reads the angle.
    /// </summary>
    public void OnSetAttackAngle()
    {
        if (m_IsLeftAttack)
            m_Attack1Angle = Utils.CalAngleDegree(conveyorController.attack1LeftPosition.position, m_Player.transform.position);
        else
            m_Attack1Angle = Utils.CalAngleDegree(conveyorController.attack1RightPosition.position, m_Player.transform.position);
    }

    public void OnStartAttackSound()
    {
        SoundManager.Instance.PlayEffect(attackClip);
    }

    public void OnStartAfterAttackSound()
    {
        SoundManager.Instance.PlayEffect(afterAttackClip);
    }

    /// <summary>
    /// Every drum on the conveyor becomes a flying projectile at the stored angle and at this
    /// phase's speed; then the conveyor drums are hidden.
    /// </summary>
    public void OnHitAttack1Drum()
    {
        linearProjectile.SetSpeed(m_ProjectileSpeed);

        foreach (var item in conveyorController.drums)
        {
            linearProjectile.StartFire(drumFlyObject.name, item.transform, m_Attack1Angle, 1600f);
        }

        conveyorController.DeactiveDrums();
    }

    public override void OnFinishAttack()
    {
        // A dead boss ignores late animation events, so it is never set back to Idle.
        if (IsDead())
            return;

        base.OnFinishAttack();

        SetState(State.Idle);
    }

    protected override void StartBeforeAttack2()
    {
        base.StartBeforeAttack2();
        SceneSingleton<CameraManager>.Instance.Zoom(0.85f, 0.5f);
    }

    public void OnConveyButtonClick()
    {
        // Random.Range with ints excludes the maximum, so the defaults give 2 or 3 drums, or 3 or
        // 4 when damaged.
        conveyorController.OnConveyorButtonClick(Random.Range(m_Attack2DrumMinCount, m_Attack2DrumMaxCount));
        SoundManager.Instance.PlayEffect(convevyorClickClip);
    }

    public override void OnFinishBeforeAttack2()
    {
        if (IsDead())
            return;

        base.OnFinishBeforeAttack2();

        // If the conveyor isn't ready yet, the boss falls back to Idle, and Update enters Attack2
        // once the conveyor reports ReadyAttack2.
        if (conveyorController.state == ConveyorController.conveyState.ReadyAttack2)
            SetState(State.Attack2);
        else
            SetState(State.Idle);
    }

    public void OnStartAttack2Clip()
    {
        SoundManager.Instance.PlayEffect(attack2Clip);
    }

    /// <summary>
    /// Only drums named like the roll drum object are fired, at the fixed angle and this phase's
    /// roll speed; all drums are then hidden.
    /// </summary>
    public void OnHitAttack2Drums()
    {
        linearProjectile.SetSpeed(m_RollProjectileSpeed);

        foreach (var item in conveyorController.drums)
        {
            if (item.name == conveyorController.rollDrumStanObject.name)
                linearProjectile.StartFire(rollDrumFlyObject.name, item.transform, k_Attack2Angle, 0f);
        }

        conveyorController.DeactiveDrums();

        SceneSingleton<CameraManager>.Instance.Zoom(1f, 0.5f);
        SoundManager.Instance.PlayEffect(afterAttack2Clip);
    }

    public override void OnFinishAttack2()
    {
        if (IsDead())
            return;

        base.OnFinishAttack2();

        m_HitCountForAttack = 0;

        // Pre-decrement: with attack2Count set to 1, the first finish leaves 0 and returns to
        // Idle, while 2 repeats BeforeAttack2 once.
        if (--m_Attack2Count > 0)
            SetState(State.BeforeAttack2);
        else
            SetState(State.Idle);
    }
}
