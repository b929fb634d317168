/*
 * Boss enemy that steps through the attackPattern list in a loop. CheckNextPattern reserves the
 * next pattern and sets an animation state. The public callbacks then use that reservation:
 * OnStartAction launches the matching spawner, OnFireBullet adds bullets, and the finish callbacks
 * call CheckNextPattern again. Idle steps wait through a countdown in Update instead. InitAttack
 * loads every spawner with normal or damaged values, and StopAllProjectiles halts them on init,
 * provoke and death.
 */
using System.Collections;
using UnityEngine;

public class Rotoers : EnemyObject
{
    /// <summary>
    /// The first eight values pick an attack. Idle2Sec and Idle5Sec are timed waits, and None means
    /// nothing is reserved.
    /// </summary>
    public enum AttackPattern : int
    {
        Attack1_ArmUp = 0,
        Attack2_FollowArm = 1,
        Attack3_ArmWhip = 2,
        Attack4_CircleArm = 3,
        Attack5BallProjectile = 4,
        Attack6_Tentacle = 5,
        Attack7_BlackTentacle = 6,
        Attack8_InkBall = 7,

        Idle2Sec = 8,
        Idle5Sec = 9,

        None = 10
    }

    [Header("Rotoers")]
    public ObjectPool objectPool;
    public GameObject rotoersArmObject;
    /// <summary>
    /// When set, death ends in the Solid state. Otherwise the body object is hidden.
    /// </summary>
    public bool useDieAnimation;

    public float bulletSpeed = 0.7f;
    public float bulletAngleGap = 15;
    public int bulletCount = 5;
    /// <summary>
    /// The _Damaged variants of fields are used whenever m_DamageState is not Normal.
    /// </summary>
    public int bulletCount_Damaged = 6;

    [Header("Common Bullet")]
    public Transform bulletPosition;
    public LinearProjectiles bulletProjectiles;

    /// <summary>
    /// This is the pattern sequence. After the last entry it restarts from the first, and entries
    /// may repeat.
    /// </summary>
    public AttackPattern[] attackPattern = new AttackPattern[0];

    /// <summary>
    /// This flag also changes the animation state used for attack 1, from Attack to Attack2.
    /// </summary>
    [Header("Attacak1 Arm Up")]
    public bool attack1WithBullet = false;
    public RandomInsideRotoersArmSpawner randomInsideRotoersArmSpanwer;
    public int attack1ArmCount = 3;
    public int attack1ArmCount_Damaged = 3;
    public float attack1Radius = 3;
    public float attack1Interval = 0.4f;
    public float attack1Interval_Damaged = 0.3f;

    [Header("Attacak2 follow Arm")]
    public Transform attack2TopLeftPosition;
    public Transform attack2BottomRightPosition;
    public float attack2FollowTime1 = 4;
    public float attack2FollowTime2 = 5.5f;
    public float attack2FollowSpeed1 = 1.45f;
    public float attack2FollowSpeed2 = 1.0f;

    [Header("Attacak3 Arm Whip")]
    public RotoersSideArmSpanwer rotoersSideArmSpawnerForAttack3;
    public int attack3ArmCount = 2;
    public int attack3ArmCount_Damaged = 2;
    public float attack3Interval = 0.5f;
    public float attack3Interval_Damaged = 0.5f;
    [Header("Attacak4 Arm Circle Attack")]
    public bool attack4WithBullet = false;
    public RotoersSideArmSpanwer rotoersSideArmSpawnerForAttack4;
    public int attack4ArmCount = 2;
    public int attack4ArmCount_Damaged = 2;
    public float attack4Interval = 0.3f;
    public float attack4Interval_Damaged = 0.2f;
    
    [Header("Attacak5 Ball Projectile")]
    public RotoersBallSpawner rotoersBallProjectileSpawner;
    public float attack5Speed = 2;
    public float attack5Speed_Damaged = 2;
    public int attack5BounceCount = 3;
    public int attack5BounceCount_Damaged = 4;

    [Header("Attacak6 Tentacle Spawn")]
    public RotoersTentacleSpawner rotoersTentacleSpawner;
    public int attack6TentacleMaxCount = 4;
    public int attack6TentacleMaxCount_Damaged = 5;
    public float attack6TentacleSpawnInterval = 0.3f;

    [Header("Attacak7 Black Tentacle Spawn")]
    public RotoersTentacleSpawner rotoersBlackTentacleSpawner;
    public int attack7BlackTentacleMaxCount = 4;
    public int attack7BlackTentacleMaxCount_Damaged = 5;
    public float attack7BlackTentacleSpawnInterval = 0.3f;
    
    [Header("Attacak8 Ink Projectile")]
    public Transform attack8IntStartPosition;
    public LinearProjectiles linearProjectiles;
    public int attack8InkCount = 3;
    public int attack8InkCount_Damaged = 4;
    public float attack8InkSpeed = 1f;
    public float attack8InkSpeed_Damaged = 1.2f;
    public float attack8InkAngleGap = 0.3f;
    public float attack8InkMinLifeDistance = 1.5f;
    public float attack8InkMaxLifeDistance = 4f;

    /// <summary>
    /// This is set by whichever arrives first, the dialogue finishing or BeforeIdle finishing. The
    /// second one to arrive then calls base.OnFinishStageStartDialogue.
    /// </summary>
    private bool m_IsReadyStartStageDialogue;

    /// <summary>
    /// This is the next position in attackPattern. It is wrapped when read and advanced after every
    /// pick, idle steps included.
    /// </summary>
    private uint m_AttackIndex;
    /// <summary>
    /// OnStartAction, OnFireBullet, Update and OnFinishIdle all read this to know what the current
    /// state is for.
    /// </summary>
    private AttackPattern m_ReservedAttackPattern = AttackPattern.None;
    public AttackPattern reservedAttackPattern { get { return m_ReservedAttackPattern; } }

    /// <summary>
    /// Only idle patterns set this above zero, and OnFinishIdle tests it against zero.
    /// </summary>
    private float m_RemainIdleTime;

    public override void Init()
    {
        base.Init();

        // The HP bar stays hidden until WakeUp shows it.
        SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(0);

        m_ItemDropHeight = 3;
        m_ItemDropMaxAngle = 290;
        m_ItemDropMinAngle = 250;
        m_ItemDropSpeed = 20;

        m_IsReadyStartStageDialogue = false;

        m_ShowHitExplosion = false;

        // Pending spawns are stopped and the pool is reset before the sequence restarts at its
        // first entry.
        StopAllProjectiles();
        objectPool.Reset();

        m_AttackIndex = 0;
        m_ReservedAttackPattern = AttackPattern.None;

        InitAttack();
    }

    /// <summary>
    /// The first attempt (retryCount 0) opens in BeforeIdle, while retries go straight to Idle.
    /// </summary>
    protected override void SetInitAnimationState()
    {
        if (SceneSingleton<StageManager>.Instance.retryCount == 0)
        {
            SetState(State.BeforeIdle, true);
        }
        else
        {
            SetState(State.Idle, true);
        }
    }

    public override void OnFinishStageStartDialogue()
    {
        if (m_IsReadyStartStageDialogue)
        {
            base.OnFinishStageStartDialogue();
        }
        else
        {
            m_IsReadyStartStageDialogue = true;
        }
    }

    /// <summary>
    /// Both branches set up the same spawners. Counts, intervals and speeds come from the damaged
    /// fields when the damage state is not Normal. The attack 1 radius, tentacle intervals and
    /// bullet settings are shared.
    /// </summary>
    protected override void InitAttack()
    {
        base.InitAttack();

        if (m_DamageState == DamageState.Normal)
        {
            randomInsideRotoersArmSpanwer.Init(m_Player.transform, attack1ArmCount, attack1Radius, attack1Interval);

            rotoersSideArmSpawnerForAttack3.Init(m_Player.transform, attack3ArmCount, attack3Interval, State.Attack3);
            rotoersSideArmSpawnerForAttack4.Init(m_Player.transform, attack4ArmCount, attack4Interval, State.Attack4);

            rotoersBallProjectileSpawner.Init(attack5Speed, attack5BounceCount);

            rotoersTentacleSpawner.Init(attack6TentacleMaxCount, attack6TentacleSpawnInterval);

            rotoersBlackTentacleSpawner.Init(attack7BlackTentacleMaxCount, attack7BlackTentacleSpawnInterval);

            linearProjectiles.Init(attack8IntStartPosition, attack8InkSpeed, 0f, false);

            bulletProjectiles.Init(bulletPosition, bulletSpeed, 0f, true);
        }
        else
        {
            randomInsideRotoersArmSpanwer.Init(m_Player.transform, attack1ArmCount_Damaged, attack1Radius, attack1Interval_Damaged);

            rotoersSideArmSpawnerForAttack3.Init(m_Player.transform, attack3ArmCount_Damaged, attack3Interval_Damaged, State.Attack3);
            rotoersSideArmSpawnerForAttack4.Init(m_Player.transform, attack4ArmCount_Damaged, attack4Interval_Damaged, State.Attack4);

            rotoersBallProjectileSpawner.Init(attack5Speed_Damaged, attack5BounceCount_Damaged);

            rotoersTentacleSpawner.Init(attack6TentacleMaxCount_Damaged, attack6TentacleSpawnInterval);

            rotoersBlackTentacleSpawner.Init(attack7BlackTentacleMaxCount_Damaged, attack7BlackTentacleSpawnInterval);

            linearProjectiles.Init(attack8IntStartPosition, attack8InkSpeed_Damaged, 0f, false);

            bulletProjectiles.Init(bulletPosition, bulletSpeed, 0f, true);
        }
    }

    /// <summary>
    /// Returns true only while in Idle.
    /// </summary>
    protected override bool CanChangeHitState()
    {
        if (m_State == State.Idle)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks the next pattern, reserves it and sets the matching state. This runs after provoke,
    /// after each attack, after idle ends and when an idle countdown runs out.
    /// </summary>
    void CheckNextPattern()
    {
        if (IsDead())
        {
            return;
        }

        // Cleared first, so every non-idle pattern leaves the idle time at zero.
        m_RemainIdleTime = 0;

        // When play is stopped or the player is dead, the reservation is cleared and the boss
        // idles. If OnFinishIdle then runs, the None reservation makes it try again.
        if (SceneSingleton<StageManager>.Instance.isPlaying == false || m_Player.IsDead())
        {
            m_ReservedAttackPattern = AttackPattern.None;
            SetState(State.Idle, true);
            return;
        }

        invincible = false;

        // With 3 entries, the pick at index 2 leaves the index at 3, and the next call wraps it to
        // 0.
        if (m_AttackIndex >= attackPattern.Length)
        {
            m_AttackIndex = 0;
        }

        AttackPattern nextPattern = attackPattern[m_AttackIndex];

        // Patterns that fire bullets, or use Attack2-style animations, set State.Attack2. The rest
        // set State.Attack. Both lead back here through OnFinishAttack2 or OnFinishAttack.
        switch (nextPattern)
        {
            case AttackPattern.Attack1_ArmUp:
                m_ReservedAttackPattern = AttackPattern.Attack1_ArmUp;
                if (attack1WithBullet)
                {
                    SetState(State.Attack2, false);
                }
                else
                {
                    SetState(State.Attack, false);
                }
                break;
            case AttackPattern.Attack2_FollowArm:
                m_ReservedAttackPattern = AttackPattern.Attack2_FollowArm;
                SetState(State.Attack, false);
                break;
            case AttackPattern.Attack3_ArmWhip:
                m_ReservedAttackPattern = AttackPattern.Attack3_ArmWhip;
                SetState(State.Attack, false);
                break;
            case AttackPattern.Attack4_CircleArm:
                m_ReservedAttackPattern = AttackPattern.Attack4_CircleArm;
                if (attack4WithBullet)
                {
                    SetState(State.Attack2, false);
                }
                else
                {
                    SetState(State.Attack, false);
                }
                break;
            case AttackPattern.Attack5BallProjectile:
                m_ReservedAttackPattern = AttackPattern.Attack5BallProjectile;
                SetState(State.Attack2, false);
                break;
            case AttackPattern.Attack6_Tentacle:
                m_ReservedAttackPattern = AttackPattern.Attack6_Tentacle;
                SetState(State.Attack, false);
                break;
            case AttackPattern.Attack7_BlackTentacle:
                m_ReservedAttackPattern = AttackPattern.Attack7_BlackTentacle;
                SetState(State.Attack, false);
                break;
            case AttackPattern.Attack8_InkBall:
                m_ReservedAttackPattern = AttackPattern.Attack8_InkBall;
                SetState(State.Attack2, false);
                break;
            // Idle steps set their wait time and enter Idle, and Update counts the time down.
            case AttackPattern.Idle2Sec:
                m_ReservedAttackPattern = AttackPattern.Idle2Sec;
                m_RemainIdleTime = 2.0f;
                SetState(State.Idle, false);
                break;
            case AttackPattern.Idle5Sec:
                m_ReservedAttackPattern = AttackPattern.Idle5Sec;
                m_RemainIdleTime = 5.0f;
                SetState(State.Idle, false);
                break;
        }

        m_AttackIndex++;
    }

    protected override void Update()
    {
        base.Update();

        // Only idle patterns count down here. At zero or below, the next pattern is picked. For
        // Idle2Sec that is after about 2 seconds of frames.
        if (m_ReservedAttackPattern == AttackPattern.Idle2Sec || m_ReservedAttackPattern == AttackPattern.Idle5Sec)
        {
            m_RemainIdleTime -= Time.deltaTime;

            if (m_RemainIdleTime <= 0)
            {
                CheckNextPattern();
            }
            return;
        }
    }

    /// <summary>
    /// Waking shows the HP bar and enters Provoke. OnFinishProvoke then starts the pattern loop.
    /// </summary>
    public override void WakeUp()
    {
        base.WakeUp();

        SceneSingleton<StageManager>.Instance.hpBar.SetAlpha(1);
        SetState(State.Provoke, false);
    }

    public void OnFinishBeforeIdle()
    {
        SetState(State.Idle, false);

        if (m_IsReadyStartStageDialogue)
        {
            base.OnFinishStageStartDialogue();
        }
        else
        {
            m_IsReadyStartStageDialogue = true;
        }
    }

    /// <summary>
    /// Only stops further spawning and firing. Tentacles already spawned are removed only in
    /// StartDie.
    /// </summary>
    void StopAllProjectiles()
    {
        randomInsideRotoersArmSpanwer.StopAttack();

        rotoersSideArmSpawnerForAttack3.StopAttack();
        rotoersSideArmSpawnerForAttack4.StopAttack();

        rotoersBallProjectileSpawner.StopFire();
        rotoersTentacleSpawner.StopSpawn();
        rotoersBlackTentacleSpawner.StopSpawn();

        linearProjectiles.StopFire();
        bulletProjectiles.StopFire();
    }

    protected override void StartDie()
    {
        base.StartDie();

        StopAllProjectiles();

        // Tentacles already out are killed here in addition to stopping the spawners.
        rotoersTentacleSpawner.KillEveryTentacle();
        rotoersBlackTentacleSpawner.KillEveryTentacle();
        StartCoroutine(ChangeToSolid());
    }

    /// <summary>
    /// After 8 seconds the boss turns solid or its body is hidden. After 4 more seconds, 12 in
    /// total, a Main enemy starts the stage clear dialogue.
    /// </summary>
    protected override IEnumerator ChangeToSolid()
    {
        yield return new WaitForSeconds(8.0f);

        if (useDieAnimation)
        {
            SetState(State.Solid, false);
        }
        else
        {
            bodyTransform.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(4.0f);

        if (m_EnemyType == EnemyType.Main)
        {
            StartStageClearDialogue();
        }
    }

    /// <summary>
    /// Provoke makes the boss invincible and clears the reservation and idle time. That way no
    /// pending idle countdown or action callback acts on the old pattern.
    /// </summary>
    public override void StartProvoke()
    {
        invincible = true;

        m_ReservedAttackPattern = AttackPattern.None;
        m_RemainIdleTime = 0;

        StopAllProjectiles();

        // In the damaged state, the damaged provoke trigger and damaged clip are used instead of
        // base.StartProvoke.
        if (m_DamageState == DamageState.Normal)
        {
            base.StartProvoke();
        }
        else
        {
            m_Animator.SetTrigger(MetaData.k_Hash_Provoke_Damaged);
            SoundManager.Instance.PlayEffect(damagedClip);
        }
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();

        invincible = false;

        // m_AttackIndex is not reset, so the sequence resumes where it stopped before the provoke.
        CheckNextPattern();
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();

        // While an idle step still has time left, the end of the idle animation is ignored and
        // Update's countdown decides.
        if (m_ReservedAttackPattern == AttackPattern.None || m_RemainIdleTime == 0)
        {
            CheckNextPattern();
        }
    }

    /// <summary>
    /// Starts the reserved attack. Idle and None reservations do nothing here.
    /// </summary>
    public void OnStartAction()
    {
        switch (m_ReservedAttackPattern)
        {
            case AttackPattern.Attack1_ArmUp:
                SpawnAttack1();
                break;
            case AttackPattern.Attack2_FollowArm:
                SpawnAttack2();
                break;
            case AttackPattern.Attack3_ArmWhip:
                SpawnAttack3();
                break;
            case AttackPattern.Attack4_CircleArm:
                SpawnAttack4();
                break;
            case AttackPattern.Attack5BallProjectile:
                SpawnAttack5();
                break;
            case AttackPattern.Attack6_Tentacle:
                SpawnAttack6();
                break;
            case AttackPattern.Attack7_BlackTentacle:
                SpawnAttack7();
                break;
            case AttackPattern.Attack8_InkBall:
                SpawnAttack8();
                break;
        }
    }

    /// <summary>
    /// Only attack 1 and attack 4 fire bullets, and only when their WithBullet flag is set.
    /// </summary>
    public void OnFireBullet()
    {
        switch (m_ReservedAttackPattern)
        {
            case AttackPattern.Attack1_ArmUp:
                if (attack1WithBullet)
                {
                    FireBullet();
                }
                break;
            case AttackPattern.Attack2_FollowArm:
                break;
            case AttackPattern.Attack3_ArmWhip:
                break;
            case AttackPattern.Attack4_CircleArm:
                if(attack4WithBullet)
                {
                    FireBullet();
                }
                break;
            case AttackPattern.Attack5BallProjectile:
                break;
            case AttackPattern.Attack6_Tentacle:
                break;
            case AttackPattern.Attack7_BlackTentacle:
                break;
            case AttackPattern.Attack8_InkBall:
                break;
        }
    }

    void FireBullet()
    {
        // The local bulletCount hides the field, so the field is read through this.
        int bulletCount = (m_DamageState == DamageState.Normal) ? (this.bulletCount) : (this.bulletCount_Damaged);

        // Centres the fan on -90. With 5 bullets and a gap of 15, the start is -120 and shots go
        // at -120, -105, -90, -75 and -60.
        float angle = -90 - ((bulletCount - 1) * bulletAngleGap * 0.5f);

        for (int i = 0; i < bulletCount; i++)
        {
            bulletProjectiles.StartFire(angle + i * bulletAngleGap, 0f);
        }
    }

    void SpawnAttack1()
    {
        randomInsideRotoersArmSpanwer.AttackWithInterval();
    }

    /// <summary>
    /// Spawns two pooled arms that both start in BeforeAttack2. Each gets its own follow time and
    /// speed, plus a true or false flag.
    /// </summary>
    void SpawnAttack2()
    {
        GameObject obj = objectPool.GetObjectForType(rotoersArmObject.name);
        RotoersArm arm = obj.GetComponent<RotoersArm>();
        arm.SetAttack(this, State.BeforeAttack2);
        arm.SetAttack2Value(attack2FollowTime1, attack2FollowSpeed1, true);

        obj = objectPool.GetObjectForType(rotoersArmObject.name);

        arm = obj.GetComponent<RotoersArm>();
        arm.SetAttack(this, State.BeforeAttack2);
        arm.SetAttack2Value(attack2FollowTime2, attack2FollowSpeed2, false);
    }

    void SpawnAttack3()
    {
        rotoersSideArmSpawnerForAttack3.AttackWithInterval();
    }

    void SpawnAttack4()
    {
        rotoersSideArmSpawnerForAttack4.AttackWithInterval();
    }

    void SpawnAttack5()
    {
        rotoersBallProjectileSpawner.StartFire();
    }

    void SpawnAttack6()
    {
        rotoersTentacleSpawner.StartSpawn();
    }

    /// <summary>
    /// Attack 7 starts both the ordinary and the black tentacle spawners.
    /// </summary>
    void SpawnAttack7()
    {
        rotoersTentacleSpawner.StartSpawn();
        rotoersBlackTentacleSpawner.StartSpawn();
    }

    void SpawnAttack8()
    {
        int inkCount = (m_DamageState == DamageState.Normal) ? (attack8InkCount) : (attack8InkCount_Damaged);

        // Uses the same centring as FireBullet. With 3 inks and a gap of 0.3, the angles are
        // -90.3, -90 and -89.7.
        float spawnStartAngle = -90 - ((inkCount - 1) * attack8InkAngleGap * 0.5f);

        for (int i = 0; i < inkCount; i++)
        {
            // SetValue runs before each StartFire, so every ink gets its own random value between
            // the min and max life distance.
            linearProjectiles.SetValue(Random.Range(attack8InkMinLifeDistance, attack8InkMaxLifeDistance));
            linearProjectiles.StartFire(spawnStartAngle + i * attack8InkAngleGap, 0f);
        }
    }

    protected override void StartAttack()
    {
        base.StartAttack();
    }

    /// <summary>
    /// Finishing either attack state moves on to the next pattern.
    /// </summary>
    public override void OnFinishAttack()
    {
        base.OnFinishAttack();

        CheckNextPattern();
    }

    protected override void StartAttack2()
    {
        base.StartAttack2();
    }

    public override void OnFinishAttack2()
    {
        base.OnFinishAttack2();

        CheckNextPattern();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// While the boss is alive, touching it pulls the player back from the boss's position.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            if (!IsDead())
            {
                m_Player.StartPullBack(transform.position);
            }
        }
    }
}
