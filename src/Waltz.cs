/*
 * The tutorial boss that fires drums from two spawners. After StartPlay, every spawnCycle-th
 * finished idle asks a spawner for a drum, alternating left and right. Each idle end starts Attack
 * or Attack2 for whichever spawner has a placed drum. Dying clears both drums, and ten seconds
 * later the boss turns solid, shows the door key and clears the stage. The key stays unobtainable
 * until CanObtainKey is called.
 */
using System.Collections;
using UnityEngine;

public class Waltz : EnemyObject
{
    public AudioClip drumHitClip;
    public AudioClip solidClip;

    public TreeObstacle treeObstacle;
    public Animator gateDoorAnimator;

    public DrumSpawner drumSpawnerLeft;
    public DrumSpawner drumSpawnerRight;

    public GameObject removableObstacleObject;
    public GameObject plantBombIndicator;

    public DoorKey doorKey;

    public Transform checkPointBeforeObstacleTransform;
    public Transform checkPointBeforeEnemyTransform;
    public Transform checkPointBeforeRealBattleTransform;
    public Transform checkPointOutsideDoorTransform;
    public Transform checkPointInsideDoorTransform;

    public int spawnCycle = 5;

    private Rigidbody2D m_Rigidbody;

    private bool m_IsRealBattle;
    private int m_IdleCycleCount;
    private int m_AttackCycleCount;

    protected override void Awake()
    {
        base.Awake();

        m_Rigidbody = GetComponent<Rigidbody2D>();
    }

    public override void Init()
    {
        base.Init();

        m_ItemDropHeight = 1.1f;
        m_ItemDropSpeed = 5.5f;

        m_Rigidbody.simulated = true;
        treeObstacle.Init();

        // Disabling and then enabling each spawner runs its OnDisable and OnEnable again before
        // Init resets its state.
        drumSpawnerLeft.gameObject.SetActive(false);
        drumSpawnerLeft.gameObject.SetActive(true);
        drumSpawnerLeft.Init();

        drumSpawnerRight.gameObject.SetActive(false);
        drumSpawnerRight.gameObject.SetActive(true);
        drumSpawnerRight.Init();

        removableObstacleObject.SetActive(true);
    
        // Until StartPlay sets this flag, finished idles never spawn drums.
        m_IsRealBattle = false;
        m_IdleCycleCount = 0;
        m_AttackCycleCount = 0;
    }

    /// <summary>
    /// Hit reactions happen only while idle.
    /// </summary>
    protected override bool CanChangeHitState()
    {
        if (m_State == State.Idle)
            return true;

        return false;
    }

    public override void WakeUp()
    {
        base.WakeUp();

        this.SetState(State.Provoke);

    }

    public override void StartPlay()
    {
        base.StartPlay();

        invincible = false;
        m_IsRealBattle = true;

        // 첫 공격이 정확히 5초후에 나오도록 하기 위함
        m_IdleCycleCount = spawnCycle - 1;

        SetState(State.Idle);
    }

    protected override void StartDie()
    {
        base.StartDie();

        m_Rigidbody.simulated = false;
        removableObstacleObject.SetActive(false);
        // Each call affects only a drum that is still active and enabled.
        drumSpawnerLeft.DestoryDrum();
        drumSpawnerRight.DestoryDrum();

        StartCoroutine(ChangeToSolid());
    }

    protected override IEnumerator ChangeToSolid()
    {
        // The key is shown with its physics off, so CanObtainKey must run before it can be picked
        // up.
        yield return new WaitForSeconds(10);
        SetState(State.Solid);

        SoundManager.Instance.PlayEffect(solidClip);
        doorKey.gameObject.SetActive(true);
        doorKey.canObtain = false;

        SceneSingleton<TutorialManager>.Instance.ClearStage();
    }

    public override void StartProvoke()
    {
        if (IsDead())
            return;

        base.StartProvoke();
    }

    public override void OnFinishProvoke()
    {
        base.OnFinishProvoke();

        SetState(State.Attack);
    }

    public override void OnFinishIdle()
    {
        base.OnFinishIdle();

        if(m_IsRealBattle)
        {
            m_IdleCycleCount++;

            // spawnCycle must be non-zero, since the modulo would throw. Spawns go left on even
            // attack cycles and right on odd ones, so idle counts 5, 10 and 15 spawn left, right,
            // left.
            if (m_IdleCycleCount % spawnCycle == 0)
            {
                if (m_AttackCycleCount % 2 == 0)
                    SpawnDrumLeft();
                else
                    SpawnDrumRight();

                m_AttackCycleCount++;
            }
        }
        

		if (m_Player.IsDead())
			return;

		// A drum just requested is only Generating, so it gets hit on a later idle. The left
		// spawner wins when both have placed drums.
		if (drumSpawnerLeft.canHit)
			SetState(State.Attack);
		else if (drumSpawnerRight.canHit)
			SetState(State.Attack2);
    }

    protected override void StartAttack()
    {
		// Falling back to Idle stops the attack from starting when there is no placed drum to hit.
		if (!drumSpawnerLeft.canHit)
		{
			SetState(State.Idle);
			return;
		}

        base.StartAttack();

		drumSpawnerLeft.ActiveGuideLine();
        SoundManager.Instance.PlayEffect(attackClip);
    }

    protected override void StartAttack2()
    {
		if (!drumSpawnerRight.canHit)
		{
			SetState(State.Idle);
			return;
		}

        base.StartAttack2();

		drumSpawnerRight.ActiveGuideLine();
        SoundManager.Instance.PlayEffect(attackClip);
    }

    public override void OnFinishAttack()
    {
        if (IsDead())
            return;

        base.OnFinishAttack();

        SetState(State.Idle);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // A living boss pulls the player back on contact.
        if(coll.gameObject.CompareTag("Player") && IsDead() == false)
        {
            m_Player.StartPullBack(transform.position);
        }
    }

    public void SpawnDrumLeft(bool isForce = false)
    {
        drumSpawnerLeft.SpawnDrum(isForce);
    }

    public void SpawnDrumRight(bool isForce = false)
    {
        drumSpawnerRight.SpawnDrum(isForce);
    }

    void OnHitLeftDrum()
    {
		// OnHitDrum ignores the call unless the left drum is placed, but the hit sound plays
		// either way.
		drumSpawnerLeft.OnHitDrum();
        SoundManager.Instance.PlayEffect(drumHitClip);
    }

    void OnHitRightDrum()
    {
		drumSpawnerRight.OnHitDrum();
        SoundManager.Instance.PlayEffect(drumHitClip);
    }

    public void OpenGateDoor()
    {
        gateDoorAnimator.SetTrigger(MetaData.k_Hash_Active);
    }

    public void CanObtainKey()
    {
        doorKey.canObtain = true;
    }
}
