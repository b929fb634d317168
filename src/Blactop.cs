using System.Collections;
using UnityEngine;

/// <summary>
/// 콘크리트 캐리어
/// </summary>
[RequireComponent(typeof(PointMove))]
public class Blactop : EnemyObject
{
    // 처리한 게이지 상태에 따른 아이템 드롭 설정
    private const float k_BombHitItemDropRate = 0.4f;
    private const float k_ContinuousHitItemDropRate = 0.2f;

    public Transform attackPositionTransform;          // 투사체 스폰 Transform
    public Transform attackPositionVerticalWaveTransform;          // 투사체 스폰 Transform
    public GameObject damagedSteamGroup;               // Hit 시 연기 활성화
    public GameObject projectileControllerObject;      // 투사체 처리 Object

    private ProjectileController m_ProjectileController;       		// 투사체 컨트롤러
    private CircleRotateStayGoProjectiles m_SawProjectiles;       	// 팽이형 투사체 컨트롤러
    private MultiCircleSpawnProjectiles m_MultiCircleSpawnProjectiles;        // x쪽 연쇄 폭발 컨트롤러
    private VerticalWaveSpawnProjectiles m_VerticalWaveSpawnProjectiles;      // Y축 wave 폭발 컨트롤러
    private PointMove m_PointMove;                  // 자동 위치 이동
    /// <summary>
    /// One flag for each of three points, passed to PointMove.Init with start index 0.
    /// </summary>
    public bool[] loopForwardArray = { true, true, false };

    // 연쇄 투사체 설정 1
    [Header("Jump Attack 1")]
    public float[] jumpAttackDistanceArray;        // 연쇄 폭발 투사체 위치
    /// <summary>
    /// The three jump attack arrays are passed together to one Init, so they are meant to match in
    /// length.
    /// </summary>
    public int[] jumpAttackFireCountArray;         // 연쇄 폭발 투사체 횟수
    public float[] jumpAttackIntervalArray;        // 연쇄 폭발 발사간 주기

    //연쇄 공격 레이저- 데미지버전
    public float[] jumpAttackDistanceArray_Damaged;        // 연쇄 폭발 투사체 위치
    public int[] jumpAttackFireCountArray_Damaged;         // 연쇄 폭발 투사체 횟수
    public float[] jumpAttackIntervalArray_Damaged;        // 연쇄 폭발 발사간 주기

    // Move 관련
    public float damagedSpeedRate = 1.5f;           // Hit 시 이동속도 증가치

    // Wave 폭발 : 중심 기준 양쪽으로 개수별로 Interval의 거리만큼 벌어지면 서로 겹치지않게 폭발 횟수*2 만큼의 투사체 스폰
    [Header("Jump Attack 2")]
    public float spawnDistanceX = 1.0f;             // 폭발 간 Interval 거리
    public int maxWidthCount = 5;                   // 좌, 우 폭발 개수 제한

    public float spawnDistanceY = 1.5f;             // 폭발 간 Interval 거리
    public float spawnDistanceY_Damaged = 1.1f;             // 폭발 간 Interval 거리
    public int waveSpawnCount = 4;                  // 최대 폭발 회수
    public int waveSpawnCount_Damaged = 6;                  // 최대 폭발 회수
    public float waveSpawnInterval = 0.2f;          // 폭발 간 간격 시간
    public float waveSpawnInterval_Damaged = 0.1f;          // 폭발 간 간격 시간

    // 팽이 설정
    [Header("Saw Attack")]
    public float sawFirstMoveTime = 1.0f;          // 첫 이동 시간
    public float sawGroupRotationTime = 2.0f;      // 회전 시간
    public float sawGroupStayTime = 1.0f;          // 정지 시간
    public float sawGroupRotationSpeed = 2.0f;     // 회전 속도
    public float sawMoveSpeed = 4.0f;              // 팽이 이동 속도
    /// <summary>
    /// Saws are spaced evenly around a full turn, e.g. 6 saws are 60 degrees apart and 12 are 30.
    /// </summary>
    public int sawCount = 6;                       // 팽이 갯수(360도 내에서 360/sawCount 만큼 각도마다 설정)
    public int sawCount_Damaged = 12;                       // 팽이 갯수(360도 내에서 360/sawCount 만큼 각도마다 설정)

    protected override void Awake()
    {
        base.Awake();
        m_ProjectileController = projectileControllerObject.GetComponent<ProjectileController>();
        m_SawProjectiles = projectileControllerObject.GetComponent<CircleRotateStayGoProjectiles>();
        m_MultiCircleSpawnProjectiles = projectileControllerObject.GetComponent<MultiCircleSpawnProjectiles>();
        m_VerticalWaveSpawnProjectiles = projectileControllerObject.GetComponent<VerticalWaveSpawnProjectiles>();
        m_PointMove = GetComponent<PointMove>();
    }

    public override void Init()
    {
        base.Init();
        damagedSteamGroup.SetActive(false);
        InitAttack();
        m_ProjectileController.Init();
        // Pooled projectile controllers are reset so volleys from an earlier life do not carry
        // over.
        m_MultiCircleSpawnProjectiles.Reset();
        m_VerticalWaveSpawnProjectiles.Reset();
        m_SawProjectiles.Reset();

        m_PointMove.Init(0, loopForwardArray);
    }

    protected override void InitAttack()
    {
        base.InitAttack();
        // InitAttack runs from Init and again on damage changes, so the projectile controller is
        // reset each time too.
        m_ProjectileController.Init();

        // 일반 상태
        if (m_DamageState == EnemyObject.DamageState.Normal)
        {
            // 기본 이동 속도 유지
            m_Speed = speed;
            // 연쇄 폭파 초기화
            m_MultiCircleSpawnProjectiles.Init(attackPositionTransform, jumpAttackDistanceArray, jumpAttackFireCountArray, jumpAttackIntervalArray);
            // 팽이 공격 초기화
            m_SawProjectiles.Init(attackPositionTransform, sawFirstMoveTime, sawGroupRotationTime, sawGroupRotationSpeed, sawGroupStayTime, sawMoveSpeed, sawCount);
            // Wave 공격 초기화
            m_VerticalWaveSpawnProjectiles.Init(attackPositionVerticalWaveTransform, spawnDistanceX, maxWidthCount, spawnDistanceY, waveSpawnCount, waveSpawnInterval);
        }
        // 공격을 받은 상태
        else
        {
            // 데미지를 받았을 때는 특정 배율만큼 속도가 더 빨라짐.
            m_Speed = speed * damagedSpeedRate;
            // 연쇄 폭파 초기화
            m_MultiCircleSpawnProjectiles.Init(attackPositionTransform, jumpAttackDistanceArray_Damaged, jumpAttackFireCountArray_Damaged, jumpAttackIntervalArray_Damaged);
            // 팽이 공격 초기화
            m_SawProjectiles.Init(attackPositionTransform, sawFirstMoveTime, sawGroupRotationTime, sawGroupRotationSpeed, sawGroupStayTime, sawMoveSpeed, sawCount_Damaged);
            // Wave 공격 초기화
            
            m_VerticalWaveSpawnProjectiles.Init(attackPositionVerticalWaveTransform, spawnDistanceX, maxWidthCount, spawnDistanceY_Damaged, waveSpawnCount_Damaged, waveSpawnInterval_Damaged);
        }
    }

    // Hit 상태 애니매니션으로 변경 가능
    protected override bool CanChangeHitState()
    {
        // Move 상태 Hit = Idle 상태 이동
        if (m_State == State.Move)
        {
            return true;
        }
        return false;
    }

    // 잠 깸 상태로 만들기
    public override void WakeUp()
    {
        base.WakeUp();
        SetState(State.Provoke);
    }

    // Idle 끝났을 때
    public override void OnFinishIdle()
    {
        base.OnFinishIdle();
        // 플레이어가 살아있으면 Move 상태
        if (SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead())
        {
            SetState(State.Move);
        }
    }

    // Move 상태가 되었을 때
    protected override void StartMove()
    {
        base.StartMove();
        m_PointMove.GoNextTargetPos();
    }

    // 사망하였을 때
    protected override void StartDie()
    {
        base.StartDie();

        // ChangeToSolid is overridden below with longer waits before the death dialogue.
        StartCoroutine(ChangeToSolid());
    }

    // 솔리드 상태로 변경하는 시간 조금 늦게
    protected override IEnumerator ChangeToSolid()
    {
        // 지정된 시간이 지나면 Solid 상태로 설정하고.
        yield return new WaitForSeconds(8.0f);
        // Becomes Solid 8 seconds after death starts, then the dialogue starts 4 seconds later.
        SetState(State.Solid);

        // solid 이후 잠시 기다립니다.
        yield return new WaitForSeconds(4.0f);

        // 연출이 완료되면 대사 실행(그 안에서 이벤트 진입까지 처리됨.)
        SceneSingleton<StageManager>.Instance.StartEnemyDieDialogue(StartEventScene, true);
    }

    // 에너미가 사라진 후에 이벤트 씬 시작.
    private void StartEventScene()
    {
        // 노어말 난이도인경우에만 이벤트 처리.
        if (Global.Instance.IsNormalDifficulty()) {
            // On normal difficulty the event scene runs first and the stage clear dialogue follows
            // as its callback.
            SceneSingleton<StageManager>.Instance.StartEnemyDieEventScene(StartStageClearDialogue);
        } else {
            // 어떤 상황에라도 대사가 출력되면 클리어 패널 출력 처리.
            StartStageClearDialogue();
        }
    }

    // 바로 시작
    public override void StartProvoke()
    {
        base.StartProvoke();
        // Set after the base call, unlike BiggyPo, and cleared again when the entrance ends.
        invincible = true;
    }

    // Provoke 끝났을 때
    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();
        invincible = false;
        // Provoke 끝나면 Move 상태
        SetState(State.Move);
    }

    // 적 공격 전
    protected override void StartAttack()
    {
        base.StartAttack();
    }

    // 공격이 끝났을 때
    public override void OnFinishAttack()
    {
        // 죽은 상태면 바로 종료
        if (IsDead())
        {
            return;
        }
        base.OnFinishAttack();
        SetState(State.Move);
    }

    // 지점 연쇄 폭발 - 연쇄 + 웨이브
    public void OnStartJumpAttack()
    {
        // 0번 지점일 경우 wave 발사
        if (m_PointMove.targetIndex == 0) {
            m_VerticalWaveSpawnProjectiles.Fire();
            SoundManager.Instance.PlayEffect(attackClip);

        } else {
            // 연쇄 폭파 메소드 실행
            m_MultiCircleSpawnProjectiles.Fire();
        }
        // The after-attack sound plays for both kinds of jump attack.
        SoundManager.Instance.PlayEffect(afterAttackClip);
        OnJumpShake();
    }

    // 카메라 진동
    private void OnJumpShake() {
        SceneSingleton<CameraManager>.Instance.Shake(0.6f, 0.3f, 0.017f, true);
        // A second stronger shake follows half a second later.
        Invoke("JumpSecondShake", 0.5f);
    }

    // 두 번째 카메라 진동
    private void JumpSecondShake() { SceneSingleton<CameraManager>.Instance.Shake(2.0f, 0.3f, 0.017f, true); }

    // 공격2 구분 끝
    public override void OnFinishAttack2()
    {
        if (IsDead())
        {
            return;
        }
        base.OnFinishAttack2();
        SetState(State.Move);
    }

    // 데미지 첫지점 팽이 발사.
    public void OnStartSawAttack()
    {
        m_SawProjectiles.Fire();
        SoundManager.Instance.PlayEffect(attack2Clip);
    }
    // 데미지 첫 지점의 끝나는 시점에서 실행.
    public void OnStartAfterAttack2Sound() {
        SoundManager.Instance.PlayEffect(afterAttack2Clip);
    }
    // 상태 변경 후 증기 표시 처리
    protected override void PostSetState()
    {
        base.PostSetState();
        // 노말 상태면
        if (m_DamageState == EnemyObject.DamageState.Normal)
        {
            return;
        }
        // Provoke, Sold, Attack 면
        if (m_State == State.Provoke || m_State == State.Solid || m_State == State.Attack)
        {
            damagedSteamGroup.SetActive(false);
        }
        // 아니면 증기 활성화
        else
        {
            damagedSteamGroup.SetActive(true);
        }
    }

    /// <summary>
    /// AI가 처리한 코드에 따라 움직임
    /// </summary>
    protected override void Update()
    {
        // 상위 클래스 처리
        base.Update();

        switch (m_State)
        {
            // 페턴 후 이동 상태
            case MovingObject.State.Move:
                // 다음 목표지점 도착했으면
                if (Utils.IsArrived(m_PointMove.targetPos, transform.position, 0.01f))
                {
                    // 목표지점 도착했을 때 플레이어가 죽은 상태면 IDLE 상태로 전환
                    if (m_Player.IsDead())
                    {
                        SetState(State.Idle);
                    }
                    // 플레이어가 살아 있어면 다음 지점으로 변경
                    else
                    {
                        // 팽이 : 중앙지점(1번 인덱스) 왔을 때 팽이 공격(재생 시 Idle 상태)
                        // Wave + 연쇄 : 좌우측 끝 지점(2, 0 인덱스) 도착 시 연쇄 폭발(재생 시 Idle 상태)
                        if (m_PointMove.targetIndex == 2 || m_PointMove.targetIndex == 0)
                        {
                            SetState(State.Attack);
                        }
                        else
                        {
                            SetState(State.Attack2);
                        }
                    }
                }
                // 목표지점 도착 전이면 이동 처리
                else
                {
                    // 목표로 이동
                    transform.position = Vector3.MoveTowards(transform.position, m_PointMove.targetPos, m_Speed * Time.deltaTime);
                }
                break;
        }
    }

    // 부딫혔을 떄(일반 프리팹)
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            if (IsDead() == false)
            {
                // 플레이어 당김 현상
                m_Player.StartPullBack(transform.position);
            }
        }
    }
}
