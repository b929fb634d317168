/*
 * A boss enemy that loops through a fixed list of animation states and fires projectile patterns
 * from two nose and two foot spawn points when animation events arrive. Init resets the pattern
 * index and hit counter, then calls InitAttack, which sets up every projectile emitter with either
 * the normal or the _Damaged values depending on m_DamageState. Each OnFinish callback hands
 * control to ProgressPattern, which sets the next state from attackOrderArray and moves a wrapping
 * index forward. The shooting map speed and the water wave sprites are switched to match the
 * damage state in InitAttack and reset on death.
 */
using UnityEngine;

/// <summary>
/// 보스 - 뚱뚱이 포
/// </summary>
public class BiggyPo : EnemyObject
{
    // 코 공격
    private const float k_NoseAttackAngle = 270.0f;

    /// <summary>
    /// Handed to StageManager on every Init call.
    /// </summary>
    public AudioClip stageAmbienceClip;

    /// <summary>
    /// The state sequence that ProgressPattern walks. The default six entries play Attack, Idle,
    /// Attack2, Attack, Idle, Attack3 and then wrap. The array must hold at least one entry,
    /// because ProgressPattern reads index m_AttackOrder with no length check.
    /// </summary>
    public MovingObject.State[] attackOrderArray = { MovingObject.State.Attack, MovingObject.State.Idle, MovingObject.State.Attack2, MovingObject.State.Attack, MovingObject.State.Idle, MovingObject.State.Attack3 };

    // 투사체 스폰 Transform
    public Transform attackPositionTransform;
    public ObjectPool objectPool;
    public Transform noseLeftPositionTransform;
    public Transform noseRightPositionTransform;
    public Transform footLeftPositionTransform;
    public Transform footRightPositionTransform;

    // 투사체 컨트롤러
    public ProjectileController projectileController;

    // 코 1 공격 - 원형 발사
    public ScatterProjectiles scatterProjectiles_Left;
    /// <summary>
    /// The two scatter emitters get identical settings except for the spawn transform, so both
    /// nostrils fire at the same moment.
    /// </summary>
    public ScatterProjectiles scatterProjectiles_Right;
    public float noseScatterRange = 120.0f;
    public int noseScatterCount = 20;
    public int noseScatterCount_Damaged = 30;
    public float noseScatterInterval = 0.12f;
    public float noseScatterInterval_Damaged = 0.12f;
    public float noseScatterSpeed = 2.0f;
    public float noseScatterSpeed_Damaged = 2.0f;

    // 코 1.5 공격 - 직진 원형 발사
    public CircleProjectiles circleProjectiles_Left;
    public CircleProjectiles circleProjectiles_Right;
    /// <summary>
    /// The angle offset from k_NoseAttackAngle for the circle emitters: left fires at 270 - 30 =
    /// 240 and right at 270 + 30 = 300, mirrored about 270.
    /// </summary>
    public float noseCircleAngle = 30.0f;
    public float noseCircleSpeed = 4.0f;
    public float noseCircleSpeed_Damaged = 5.0f;
    public int noseCircleCount = 11;
    public int noseCircleCount_Damaged = 15;
    public float noseCircleInterval = 0.1f;
    public float noseCircleInterval_Damaged = 0.1f;
    /// <summary>
    /// The interval count is not passed to Init. OnStartAttack_CircleProjectiles passes it to
    /// Attack_Interval each time the attack fires.
    /// </summary>
    public int noseCircleIntervalCount = 3;
    public int noseCircleIntervalCount_Damaged = 5;

    // 발 1 공격 - 범위 투사체
    public RangeProjectiles rangeProjectile_Left;
    public RangeProjectiles rangeProjectile_Right;
    public float footLinearRange = 60.0f;
    /// <summary>
    /// Applied with opposite signs, so the default -10 gives the left foot 270 - (-10) = 280 and
    /// the right foot 270 + (-10) = 260.
    /// </summary>
    public float footLinearAngle = -10.0f;
    public float footLinearSpeed = 10.0f;
    public float footLinearSpeed_Damaged = 10.0f;
    public int footLinearCount = 3;
    public int footLinearCount_Damaged = 4;
    public float footLinearInterval = 0.1f;
    public float footLinearInterval_Damaged = 0.1f;
    public int footLinearIntervalCount = 5;
    public int footLinearIntervalCount_Damaged = 8;

    /// <summary>
    /// Index into attackOrderArray for the next state. It is reset to 0 in Init, so every fight
    /// starts with the first entry.
    /// </summary>
    private int m_AttackOrder = 0;
    /// <summary>
    /// Counts calls to SetContinousHitColor. It is only reset in Init.
    /// </summary>
    private int m_ContinousHitCount = 0;

    /// <summary>
    /// Filled once, including inactive children. Until then ChangeWaterWaveImage does nothing.
    /// </summary>
    private ShootingMapWaterWaveSpriteChanger[] m_ShootingMapWaterWaveSpriteChangerArray;

    // 기본 사운드
    public AudioClip shoutClip;
    public AudioClip noseReady1Clip;
    public AudioClip noseReady2Clip;
    public AudioClip handReayClip;
    public AudioClip lazerReadyClip;
    public AudioClip lazerSteamClip;

    protected override void Awake()
    {
        base.Awake();
    }

    // 초기화
    public override void Init()
    {
        base.Init();
        m_ItemDropHeight = 1.0f;
        m_ItemDropSpeed = 7.0f;
        // The counters are reset before InitAttack, so the first ProgressPattern reads entry 0.
        m_ContinousHitCount = 0;
        m_AttackOrder = 0;
        InitAttack();
        projectileController.Init();
        // The lookup runs only on the first Init. Later calls reuse the cached array.
        if (m_ShootingMapWaterWaveSpriteChangerArray == null)
        {
            m_ShootingMapWaterWaveSpriteChangerArray = GetComponentsInChildren<ShootingMapWaterWaveSpriteChanger>(true);
        }
        SceneSingleton<StageManager>.Instance.stageAmbienceClip = stageAmbienceClip;
    }

    // 패턴 초기화
    protected override void InitAttack()
    {
        base.InitAttack();
        // 일반 상태
        if (m_DamageState == EnemyObject.DamageState.Normal)
        {
            // 코 공격 초기화
            scatterProjectiles_Left.Init(noseLeftPositionTransform, k_NoseAttackAngle, noseScatterRange, noseScatterCount, noseScatterInterval, noseScatterSpeed);
            scatterProjectiles_Right.Init(noseRightPositionTransform, k_NoseAttackAngle, noseScatterRange, noseScatterCount, noseScatterInterval, noseScatterSpeed);
            circleProjectiles_Left.Init(noseLeftPositionTransform, noseCircleSpeed, noseCircleCount, 0, noseCircleInterval, (k_NoseAttackAngle - noseCircleAngle), true);
            circleProjectiles_Right.Init(noseRightPositionTransform, noseCircleSpeed, noseCircleCount, 0, noseCircleInterval, (k_NoseAttackAngle + noseCircleAngle), true);
            // 발 공격 초기화
            rangeProjectile_Left.Init(footLeftPositionTransform, k_NoseAttackAngle - footLinearAngle, footLinearRange, footLinearSpeed, footLinearCount, footLinearInterval, footLinearIntervalCount);
            rangeProjectile_Right.Init(footRightPositionTransform, k_NoseAttackAngle + footLinearAngle, footLinearRange, footLinearSpeed, footLinearCount, footLinearInterval, footLinearIntervalCount);

            // The normal branch also restores GamePlay map speed and the original water images, so
            // a return to Normal undoes the damaged look.
            SceneSingleton<StageManager>.Instance.SetShootingMapSpeed(StageManager.ShootingMapSpeedState.GamePlay);
            ChangeWaterWaveImage(false);
        }
        // 공격을 받은 상황
        else
        {
            // 코 공격 초기화
            scatterProjectiles_Left.Init(noseLeftPositionTransform, k_NoseAttackAngle, noseScatterRange, noseScatterCount_Damaged, noseScatterInterval_Damaged, noseScatterSpeed_Damaged);
            scatterProjectiles_Right.Init(noseRightPositionTransform, k_NoseAttackAngle, noseScatterRange, noseScatterCount_Damaged, noseScatterInterval_Damaged, noseScatterSpeed_Damaged);
            circleProjectiles_Left.Init(noseLeftPositionTransform, noseCircleSpeed_Damaged, noseCircleCount_Damaged, 0, noseCircleInterval_Damaged, (k_NoseAttackAngle - noseCircleAngle), true);
            circleProjectiles_Right.Init(noseRightPositionTransform, noseCircleSpeed_Damaged, noseCircleCount_Damaged, 0, noseCircleInterval_Damaged, (k_NoseAttackAngle + noseCircleAngle), true);
            // 발 공격 초기화
            rangeProjectile_Left.Init(footLeftPositionTransform, k_NoseAttackAngle - footLinearAngle, footLinearRange, footLinearSpeed_Damaged, footLinearCount_Damaged, footLinearInterval_Damaged, footLinearIntervalCount_Damaged);
            rangeProjectile_Right.Init(footRightPositionTransform, k_NoseAttackAngle + footLinearAngle, footLinearRange, footLinearSpeed_Damaged, footLinearCount_Damaged, footLinearInterval_Damaged, footLinearIntervalCount_Damaged);

            // The damaged branch switches the map to EnemyDamaged speed and the changed water
            // images, alongside the denser projectile settings.
            SceneSingleton<StageManager>.Instance.SetShootingMapSpeed(StageManager.ShootingMapSpeedState.EnemyDamaged);
            ChangeWaterWaveImage(true);
        }
    }

    // Hit 상태 애니매니션으로 변경 불가
    protected override bool CanChangeHitState()
    {
        // Returns false in every case, so whenever the base class consults this check, the boss
        // never switches into the Hit state.
        return false;
    }

    // 잠 깸 상태로 만들기
    public override void WakeUp()
    {
        base.WakeUp();
        // Provoke plays first. Its finish callback clears invincibility and starts the pattern
        // loop.
        SetState(State.Provoke);
    }

    // 사망하였을 때
    protected override void StartDie()
    {
        base.StartDie();

        // Puts the original water images back before the solid-state coroutine starts.
        ChangeWaterWaveImage(false);
        StartCoroutine(ChangeToSolid());
    }

    // 등장 구분 시작
    public override void StartProvoke()
    {
        // 보스 등장시 무적 상태로 변환
        invincible = true;
        // invincible is set before the base call so it covers the whole entrance. OnFinishProvoke
        // clears it.
        base.StartProvoke();
    }

    // 등장 구분 끝
    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        invincible = false;
        // 구분 끝 시 모드 체크
        ProgressPattern();
    }

    // 가만히 있는 구분 끝
    public override void OnFinishIdle()
    {
        base.OnFinishIdle();
        // 플레이 중이고 플레이어가 살아있는 상태라면 다음 패턴으로 넘어감
        if (SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead())
        {
            // If play has stopped or the player is dead, nothing schedules another step and the
            // boss stays idle.
            ProgressPattern();
        }
    }

    // 공격 구분 끝
    public override void OnFinishAttack()
    {
        base.OnFinishAttack();
        // 공격 끝 시 다음 패턴 진행
        ProgressPattern();
    }

    // 공격2 구분 끝
    public override void OnFinishAttack2()
    {
        base.OnFinishAttack2();
        // 공격 구분 끝 시 모드 체크
        ProgressPattern();
    }

    // 공격3 구분 끝
    public override void OnFinishAttack3()
    {
        base.OnFinishAttack3();
        // 공격 구분 끝 시 모드 체크
        ProgressPattern();
    }

    // 다음 패턴으로 진행 처리
    private void ProgressPattern()
    {
        // 죽은 상태면 다음 패턴으로 넘어가지 않음
        if (IsDead())
        {
            // A dead boss must not enter another attack state from a finishing animation.
            return;
        }
        // 기존 페턴 구분으로 설정 - 배열에서 기존 인덱스 번호로 바로 상태 설정
        State nextPatternState = attackOrderArray[m_AttackOrder];

        // The state is set before the index advances, so the index always points at the entry to
        // play next.
        SetState(nextPatternState, true);

        // 다음 패턴 설정을 위해 순서 + 1
        m_AttackOrder++;
        // 기존 패턴 순서 번호가 배열수 보다 커지면 0으로 초기화
        if (m_AttackOrder >= attackOrderArray.Length)
        {
            // With six entries, the index goes from 5 to 6 after the last step and is reset to 0
            // here.
            m_AttackOrder = 0;
        }
    }

    // 지속적으로 공격에 맞았을 때 표시
    protected override void SetContinousHitColor()
    {
        // The base colour effect runs only on every third call: hits 1 and 2 show nothing, hit 3
        // shows it, then hit 6, and so on.
        m_ContinousHitCount++;
        // 3번 맞아야 이펙트 노출
        if (m_ContinousHitCount % 3 == 0)
        {
            base.SetContinousHitColor();
        }
    }

    // 부딫혔을 때 (일반 프리팹)
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            if (IsDead() == false)
            {
                // Contact damage applies only while the boss is alive. The HitInfo uses the boss
                // position as its origin.
                m_Player.OnHit(new HitInfo(1000, transform.position, Vector3.zero, 10));
            }
        }
    }

    /// <summary>
    /// 공격 실행 - 코 1 공격(원형 발사) (Animation Event)
    /// </summary>
    public void OnStartAttack_ScatterProjectiles()
    {
        scatterProjectiles_Left.Attack();
        scatterProjectiles_Right.Attack();
        // Both nostrils fire together and the sound plays once for the pair.
        SoundManager.Instance.PlayEffect3(attackClip);
    }
    /// <summary>
    /// 공격 실행 - 코 1.5 공격(직진 원형 발사) (Animation Event)
    /// </summary>
    public void OnStartAttack_CircleProjectiles()
    {
        if (m_DamageState == EnemyObject.DamageState.Normal)
        {
            // The damage state is read here at fire time, so a change after InitAttack still picks
            // the matching interval count.
            circleProjectiles_Left.Attack_Interval(noseCircleIntervalCount);
            circleProjectiles_Right.Attack_Interval(noseCircleIntervalCount);
        }
        else
        {
            circleProjectiles_Left.Attack_Interval(noseCircleIntervalCount_Damaged);
            circleProjectiles_Right.Attack_Interval(noseCircleIntervalCount_Damaged);
        }
        // This attack uses the inherited afterAttackClip rather than a clip field declared here.
        SoundManager.Instance.PlayEffect3(afterAttackClip);
    }
    /// <summary>
    /// 공격 실행 - 발 1 공격(범위 투사체 공격) (Animation Event)
    /// </summary>
    public void OnStartAttack_FootLinearProjectiles()
    {
        rangeProjectile_Left.StartFire();
        rangeProjectile_Right.StartFire();
        SoundManager.Instance.PlayEffect3(attack2Clip);
    }

    private void ChangeWaterWaveImage(bool needChange)
    {
        // Guards against calls that arrive before Init has cached the changers.
        if (m_ShootingMapWaterWaveSpriteChangerArray == null)
        {
            return;
        }
        int count = m_ShootingMapWaterWaveSpriteChangerArray.Length;

        // true applies the changed sprite to each changer and false restores the original, with
        // the same loop over the cached array.
        if (needChange)
        {
            for (int index = 0; index < count; index++)
            {
                m_ShootingMapWaterWaveSpriteChangerArray[index].SetChangedImage();
            }
        }
        else
        {
            for (int index = 0; index < count; index++)
            {
                m_ShootingMapWaterWaveSpriteChangerArray[index].SetOriginalImage();
            }
        }
    }

    /// <summary>
    /// The sound handlers below each play exactly one clip through PlayEffect3 and touch no other
    /// state.
    /// </summary>
    public void OnPlayShoutSound()
    {
        SoundManager.Instance.PlayEffect3(shoutClip);
    }

    public void OnPlayReady1Sound()
    {
        SoundManager.Instance.PlayEffect3(noseReady1Clip);
    }

    public void OnPlayReady2Sound()
    {
        SoundManager.Instance.PlayEffect3(noseReady2Clip);
    }

    public void OnPlayHandReadySound()
    {
        SoundManager.Instance.PlayEffect3(handReayClip);
    }

    public void OnPlayHandEndSound()
    {
        // Plays the inherited afterAttack2Clip; no clip field declared here is used for this
        // sound.
        SoundManager.Instance.PlayEffect3(afterAttack2Clip);
    }

    public void OnPlayLazerReadySound()
    {
        SoundManager.Instance.PlayEffect3(lazerReadyClip);
    }

    public void OnPlayLazerSteamSound()
    {
        SoundManager.Instance.PlayEffect3(lazerSteamClip);
    }

    public void OnPlayLazerSound()
    {
        // The final laser sound uses the inherited attack3Clip.
        SoundManager.Instance.PlayEffect3(attack3Clip);
    }
}
