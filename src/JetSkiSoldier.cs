using System.Collections;
using UnityEngine;

/// <summary>
/// 제트스키 레이더 병사
/// </summary>
public class JetSkiSoldier : EnemyObject
{
    /// <summary>
    /// Idle wave scale runs from 0.7 at rest up to 1 at map speed.
    /// </summary>
    protected const float k_MinWave = 0.7f, k_MaxWave = 1;     // Scale 축소 확대 효과(MAX ~ MIN 까지 늘렸다 줄였다)
    protected const float k_MinSplash = 0.5f, k_MaxSplash = 1;   // 기존 0.5f 배율로 물기쁨 효과
    public float startMovePositionY = 3.7f;
    public int attackLoopCount = 2;               // 발사 게이지
    public float attackInterval = 1.5f;           // 발사 딜레이
    public int bulletCount = 3;                   // 한발당 발사체 갯수
    public float bulletInterval = 0.14f;          // n연발 간격
    public float bulletSpeed = 6.5f;              // 발사체 속도
    public float attackToDashDelay = 0.2f;
    public bool isDashStart = false;
    public float dashAccel = 5.0f;                // 돌진 추가 가속도
    public Transform jetSkiWaveTransform;               // Idle 물결 GameObject
    public Transform jetSkiSplashTransform;             // 물기쁨 효과 Transform(이건 공격시 작아짐)
    public GameObject jetSkiObject;                     // 비행 이펙트(껏다켯다)
    public GameObject jetSkiFireEffectObject;           // 발사시 Anchor, Rotate 등 각도만 바뀜
    public GameObject bulletPrefab;                     // 발사체 Prefab
    
    /// <summary>
    /// Static, so it is found once by the first soldier and shared by all later ones, including
    /// pooled copies.
    /// </summary>
    protected static ShootingMapEnemyController m_ShootingMapEnemyController;              // 맵 이동 속도 컨트롤러
    
    private Rigidbody2D m_Rigidbody;
    protected int m_FireCount;
    protected float m_MoveSpeed;              // AI가 체크하는 이동 속

    private bool m_IsDashMove = false;            // 대쉬 이동 여부

    protected override void Awake()
    {
        base.Awake();
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_DiePointExplosion = GetComponent<PointExplosion>();       // 폭발 처리
        m_DiePointExplosion.Init();
    }

    // 초기화
    public override void Init()
    {
        base.Init();
        m_ItemDropHeight = 0.3f;
        m_ItemDropSpeed = 3.5f;

        m_DamagedItemDropMaxHp = 0;
        // Items can drop until hp is gone, while the damaged drop threshold is zero.
        m_NormalItemDropMaxHp = (int) hp;

        if (m_ShootingMapEnemyController == null)
        {
            m_ShootingMapEnemyController = GetComponentInParent<ShootingMapEnemyController>();
        }

        // 초기화
        InitAttack();
        m_Rigidbody.simulated = true;
        jetSkiObject.SetActive(true);
        m_FireCount = 0;
        // Soldiers with isDashStart skip shooting and dash straight away from Idle.
        m_IsDashMove = isDashStart;
    }

    /// <summary>
    /// Left empty so soldiers never switch to a damaged mode.
    /// </summary>
    protected override void CheckAndSetDamagedMode()
    {
    }

    protected override void StartIdle()
    {
        base.StartIdle();

        if (m_IsDashMove)
        {
            SetState(State.Move);
            // 돌진 공격을 위한 소리는 attack2로 재생해야함.
            SoundManager.Instance.PlayEffect3(attack2Clip);

        } else
        {
            // 대쉬 이동이 아닌경우 입장 사운드 출력
            SoundManager.Instance.PlayEffect3(provokeClip);
        }
    }

    protected override void StartMove()
    {
        base.StartMove();
        // 플레이어 살아 있는 상태
        if (!m_Player.isDead)
        {
            if (!m_IsDashMove)
            {
                SetState(State.Attack);
            }
        }
        // 죽은 상태면 1초 후 다시 체크
        else
        {
            // While the player is dead the Move state is checked again every second until it can
            // go to Attack.
            Invoke("StartMove", 1.0f);
        }

    }

    // 적 공격 전
    protected override void StartAttack()
    {
        base.StartAttack();
        // The third argument is the repeat period in seconds, so attackInterval sets both the
        // first delay and the seconds between rounds; attackLoopCount only sets the number of rounds.
        InvokeRepeating("FireBullets", attackInterval, attackInterval);
    }

    // 특정 간격으로 반복 처리
    protected virtual void FireBullets()
    {
        // Skipped calls do not count, so the volley resumes once the player is alive again.
        if (m_Player.isDead)
        {
            return;
        }

        // 공격 시작시 사운드 실행
        SoundManager.Instance.PlayEffect3(attackClip);

        // 지정한 공격 실행 횟수 이하일 경우 connection 처리
        if (m_FireCount < attackLoopCount)
        {
            StartCoroutine(FireBullet());
            m_FireCount++;
        }
        // 실행이 종료되면 돌진 처리
        else
        {
            CancelInvoke("FireBullets");
            StartCoroutine(StartDash());
            SoundManager.Instance.PlayEffect3(afterAttackClip);
        }
    }

    // n발사 처리 (하위 클래스에서 오버라이딩)
    protected virtual IEnumerator FireBullet()
    {
        for (int i = 0; i < bulletCount; i++)
        {
            jetSkiFireEffectObject.SetActive(true);
            m_ShootingMapEnemyController.StartProjectile(bulletPrefab.name, jetSkiFireEffectObject.transform, -90.0f, bulletSpeed);
            yield return new WaitForSeconds(bulletInterval);
        }
    }

    // 돌진 시작
    protected IEnumerator StartDash()
    {
        // 잠시 대기
        yield return new WaitForSeconds(attackToDashDelay);

        // 살아 있는 상태면 돌진
        if (!m_Player.isDead)
        {
            m_IsDashMove = true;

            // The dash starts at the downward map speed and Update then adds dashAccel every
            // second.
            m_Speed = -SceneSingleton<StageManager>.Instance.shootingMapSpeed;              // 맵 이동 속도 + Inspector 설정 speed의 가속도
            SetState(State.Move);
        }
        // 죽었으면 죽은 상태에서 플레이어 다시 체크
        else
        {
            // Restarts itself every attackToDashDelay seconds until the player is alive.
            StartCoroutine(StartDash());
        }
    }

    // 죽었을 때
    protected override void StartDie()
    {
        base.StartDie();

        // Stops repeating fire and pending dash coroutines so nothing shoots or moves after death.
        CancelInvoke();
        StopAllCoroutines();

        // 포인트 획득
        if(GetType() == typeof(JetSkiSoldier) && isDashStart)
            Singleton<StageScoreManager>.Instance.AddDashJetSkiSoldierKillCount();

        // 물리 비활성화
        m_Rigidbody.simulated = false;
        jetSkiObject.SetActive(false);
        // 폭파 효과
        SceneSingleton<ExplosionManager>.Instance.StartHitExplosion(transform.position);
        SceneSingleton<ExplosionManager>.Instance.StartFragments(transform.position);
        // 포인트 획득 효과
        m_DiePointExplosion.StartExplosion();
    }

    // Die 애니매이션이 끝났을 때 비활성화 처리
    public override void OnFinishDie()
    {
        base.OnFinishDie();
        OnDeactive();
    }

    // 부딫혔을 때(일반 프리팹)
    private void OnCollisionEnter2D(Collision2D coll)
    {
        // 충돌체가 플레이어일 경우
        if (coll.gameObject.CompareTag("Player"))
        {
            // Any contact with the player sends a 1000-damage hit, even while this soldier is
            // dying.
            m_Player.OnHit(new HitInfo(1000, transform.position, Vector3.zero, 0));
        }
    }

    // Shooting Map Speed에 따른 속도 갱신
    protected override void Update()
    {
        // 멈춤
        if (SceneSingleton<StageManager>.Instance.shootingMapSpeed == 0)
        {
            return;
        }
        // 초기화
        m_MoveSpeed = 0;
        // Idle 상태면 기존 x축에 Map Speed를 더한만큼 Y굿도 늘려야함(y축 스피드 0인 상태에서 x만 갱신해주면 됨)
        switch (m_State)
        {
            // Idle 상태에서 일정 위치보다 낮아지면 Move 상태
            case State.Idle:
                // 근접 보스보다 아래로 갈 경우는 Move 상태로 변경(Update 떄문에 1번만 실행될 것임)
                if (transform.position.y <= startMovePositionY)
                {
                    // Runs each frame while y is at or below the threshold, but the state change
                    // moves it out of Idle so it fires once.
                    SetState(State.Move);
                }

                break;
            // AI 처리
            case State.Move:
                // 대쉬 이동 상태면 추가 가속 시작
                if (m_IsDashMove)
                {
                    // 계속 가속
                    m_Speed += -dashAccel * Time.deltaTime;
                    // 포지션에 반영
                    m_MoveSpeed = m_Speed;
                }
                // 일반 이동 상태
                else
                {
                    // Outside dashing the soldier drifts with the map, so it keeps its place on
                    // screen.
                    m_MoveSpeed = -SceneSingleton<StageManager>.Instance.shootingMapSpeed;      // 맵 이동 속도 + Inspector 설정 speed의 가속도
                }
                    
                break;
            // 나머지 상태
            default:
                // 기본 이동거리인 맵 속도와 일치하도록 음수로 설정
                m_MoveSpeed = -SceneSingleton<StageManager>.Instance.shootingMapSpeed;
                break;
        }
        // Movement is applied only on y; a negative value moves the soldier down.
        transform.Translate(0, m_MoveSpeed * Time.deltaTime, 0);
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        UpdateSplashScale();
    }

    /// <summary>
    /// 물결 Scale 갱신
    /// </summary>
    protected virtual void UpdateSplashScale()
    {
        // 물결도 Y축 Map
        jetSkiWaveTransform.localScale = new Vector3(jetSkiWaveTransform.localScale.x,
            Utils.MapInterval(-m_MoveSpeed, SceneSingleton<StageManager>.Instance.shootingMapSpeed, 0, k_MinWave, 1), jetSkiWaveTransform.localScale.z);

        // Splash scale shrinks to 0.5 at map speed and grows to 1 at rest.
        jetSkiSplashTransform.localScale = new Vector3(jetSkiSplashTransform.localScale.x,
            Utils.MapInterval(-m_MoveSpeed, SceneSingleton<StageManager>.Instance.shootingMapSpeed, 0, k_MinSplash, 1), jetSkiSplashTransform.localScale.z);
    }
}
