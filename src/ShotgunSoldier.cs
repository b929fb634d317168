/*
 * A boss version of the electric soldier that also throws stick bombs and brings a group of
 * electric soldiers with it. Its cycle puts Attack2 after AfterAttack and before Idle, and moving
 * for too long leads straight to Attack. The spawned soldiers are placed during Init, start with
 * the boss and are killed when it dies.
 */
#pragma warning disable 0618

using UnityEngine;
using UnityEngine.Serialization;

public class ShotgunSoldier : ElectricSoldier
{
	public GameObject guideLine;
	
	public StickBombController stickBombController;
	
	public ElectricSoldierSpawner electricSoldierSpawner;

	public Transform attackPositionTransform;
	
	
	public int soliderSpawnCount;
	
	public float levelIncreaseStickBombCount = 0.5f;

	public int stickBombCount = 1;
	public float stickBombDistanceRange = 2.5f;
	
    public float spawnSoldierAttackDelay = 1.0f;
    public float spawnSoldierElectricShockTime = 2;
    
    public float spawnSoldierIdleTime = 1.0f;
    public float spawnSoldierIdleTimeInterval =  5.0f;
    public float spawnSoldierMinMoveTime = 2.0f;
    public float spawnSoldierMaxMoveTime = 10.0f;
    
    public float spawnSoldierNoticeTime = 0.5f;
    public float spawnSoldierNoticeRate = 1.0f;
    

	public override void Init()
	{
		// Both controllers are initialised before base.Init, because its InitAttack reads their
		// pool counts and sets their values. StartObjects comes last so the spawn count is already
		// set.
		stickBombController.Init();
		electricSoldierSpawner.Init();
		
		base.Init();
		
		electricSoldierSpawner.StartObjects(this);
	}

	protected override void InitAttack()
	{
		base.InitAttack();

		// Counts are capped by the pool size: asking for 5 bombs with 3 pooled throws 3.
		var tempStickBombCount = Mathf.Min(stickBombController.GetStickBombMaxCount(), stickBombCount);
		stickBombController.SetValues(tempStickBombCount, stickBombDistanceRange);

		var tempSoldierSpawnCount = Mathf.Min(electricSoldierSpawner.GetObjectCount(), soliderSpawnCount);
		electricSoldierSpawner.SetValues(tempSoldierSpawnCount);
	}

	public override void StartPlay()
	{
		base.StartPlay();
		
		electricSoldierSpawner.StartPlayObjects();
	}

	protected override void StartAttack()
	{
		base.StartAttack();
		
		if (guideLine != null)
		{
			guideLine.SetActive(true);
		}
	}

	public override void OnFinishAfterAttack()
	{
		if (IsDead())
		{
			return;
		}

		// Goes to Attack2 instead of Idle; the base OnFinishAfterAttack is not called.
		SetState(State.Attack2, false);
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

		SetState(State.Idle, false);
	}

	protected override void StartDie()
	{
		base.StartDie();
		
		electricSoldierSpawner.KillObjects();
	}

	public void OnStartStickBomb()
	{
		// Passes the boss position, the local offset of the attack point and the player's current
		// position.
		stickBombController.StartStickBombs(transform.position, attackPositionTransform.localPosition, m_Player.transform.position);
	}
	

	protected override void OnTargetHitTriggerEvent(GameObject targetObject)
	{
		// Contact hits the player directly, replacing the electrify-first behaviour.
		m_Player.OnHit(new HitInfo(1000, transform.position, Vector3.down, 2.0f));
	}


	protected override void Update()
	{
		// Replaces all the per-frame logic. base.Update is not called, so no axis-priority
		// steering runs, and the animator gets the cosine and sine of the raw heading.
		if (m_State != State.Move)
		{
			return;
		}

		if (m_MoveTime > m_MoveToIdleTime)
		{
			// 원래 상태로 돌리면 또 Move로 변경될 수 있으니 바로 공격 상태로 변경한다.
			
			SetState(State.Attack, false);
		}
		else
		{
			m_MoveTime += Time.deltaTime;
		
			m_Animator.SetFloat(MetaData.k_Hash_MoveX, Mathf.Cos(m_FollowMove.targetDirectionAngle * Mathf.Deg2Rad));
			m_Animator.SetFloat(MetaData.k_Hash_MoveY, Mathf.Sin(m_FollowMove.targetDirectionAngle * Mathf.Deg2Rad));
		}
	}
}
