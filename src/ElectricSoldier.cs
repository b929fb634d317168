/*
 * Drives an enemy that chases the player and shocks them on contact, cycling through Move, Attack,
 * AfterAttack and Idle. Update counts time spent moving and sets FollowMove's axis priority and
 * the animator direction. The notice-trigger and arrival callbacks switch the soldier to Attack.
 * Timers started with Invoke by method name link Attack to AfterAttack and Idle back to Move. The
 * first touch electrifies the player, and a touch while they are already electrified hits them.
 * Values from SetValue must be set before Init, because Init rolls the random timings from them.
 */
#pragma warning disable 0168

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElectricSoldier : EnemyObject
{
	protected const float k_SpeedRandomRange = 0.3f;
	protected const float k_MinAttackDelay = 0.2f;
	protected const float k_ArrivedThreshold = 0.2f;
	protected const float k_MaxSpeed = 1.5f;
	protected const float k_MinIdleTime = 1.0f;

	protected static readonly Color m_ElecColor = new Color(0.05f, 0.9f, 1.0f);
	
	public EventTrigger eventTrigger;
	
	[Header("Electric Soldier")]
	public float attackDelay = 1.0f;
	public float electricShockTime = 1.7f;

	
	public float idleTime = 2.0f;
	public float idleTimeInterval = 2.0f;
	public float minMoveTime = 3.0f;
	public float maxMoveTime = 10.0f;
	
	public float noticeTime = 0.5f;
	public float noticeRate = 1.0f;

	protected NoticeTrigger m_NoticeTrigger;
	protected FollowMove m_FollowMove;
	protected Rigidbody2D m_Rigidbody;
	protected Collider2D m_Collider;
	protected Collider2D m_PlayerCollider;

	/// <summary>
	/// Working copies rolled in InitAttack from the public tuning fields, so each soldier gets its
	/// own timing.
	/// </summary>
	protected float m_AttackDelay;
	protected float m_MoveToIdleTime;
	protected float m_IdleToMoveTime;
	
	/// <summary>
	/// Seconds spent in the current Move state. StartMove resets it, and Update compares it with
	/// m_MoveToIdleTime.
	/// </summary>
	protected float m_MoveTime;

	/// <summary>
	/// Set while touching an obstacle during an upward heading. It forces X-axis priority in Update
	/// until the contact ends.
	/// </summary>
	protected bool m_IsCollideUpperObstacle;
	
	
	protected override void Awake()
	{
		base.Awake();

		m_NoticeTrigger = GetComponentInChildren<NoticeTrigger>();
		m_FollowMove = GetComponent<FollowMove>();
		m_Rigidbody = GetComponent<Rigidbody2D>();
		m_Collider = GetComponent<Collider2D>();
	}

	public override void Init()
	{
		base.Init();

		m_ItemDropHeight = k_SpeedRandomRange;
		m_ItemDropSpeed = 3.5f;
		m_DamagedItemDropMaxHp = 0;
		m_NormalItemDropMaxHp = (int)hp;

		if (m_PlayerObject != null)
		{
			m_PlayerCollider = m_PlayerObject.GetComponent<Collider2D>();
		}
		

		// InitAttack runs before the FollowMove setup below because m_Speed, which is passed to
		// FollowMove.Init, is rolled there.
		InitAttack();
		
		eventTrigger.Init(OnTargetHitTriggerEvent);
		
		m_NoticeTrigger.Init(OnNoticeTriggerEvent, true, noticeTime, noticeRate);
		
		m_FollowMove.Init(m_Speed, OnTargetArrivedEvent, k_ArrivedThreshold);
		m_FollowMove.targetTransform = m_PlayerObject.transform;

		m_Rigidbody.simulated = true;

		m_IsCollideUpperObstacle = false;

		// Re-enables collisions with the player so that an ignore left on from an earlier
		// pull-back does not carry into this run.
		IgnoreColliderWithPlayer(false);
	}

	/// <summary>
	/// Copies the boss's spawn tuning into this soldier. It must come before Init, whose InitAttack
	/// reads these fields.
	/// </summary>
	public void SetValue(ShotgunSoldier bossEnemy)
	{
		attackDelay = bossEnemy.spawnSoldierAttackDelay;
		electricShockTime = bossEnemy.spawnSoldierElectricShockTime;
		idleTime = bossEnemy.spawnSoldierIdleTime;
		idleTimeInterval = bossEnemy.spawnSoldierIdleTimeInterval;
		minMoveTime = bossEnemy.spawnSoldierMinMoveTime;
		maxMoveTime = bossEnemy.spawnSoldierMaxMoveTime;
		noticeTime = bossEnemy.spawnSoldierNoticeTime;
		noticeRate = bossEnemy.spawnSoldierNoticeRate;
	}

	protected override void InitAttack()
	{
		base.InitAttack();
		
		// Example of the idle roll: idleTime 2 and idleTimeInterval 2 give a range of 1 to 3
		// seconds, and any roll under k_MinIdleTime is raised to 1.
		m_MoveToIdleTime = Random.Range(minMoveTime, maxMoveTime);
		m_IdleToMoveTime = Mathf.Max(k_MinIdleTime, Random.Range(idleTime - idleTimeInterval * 0.5f, idleTime + idleTimeInterval * 0.5f));

		m_AttackDelay = Mathf.Max(k_MinAttackDelay, attackDelay);
		// Random.Range gives -0.15 to 0.15, and the clamp to 0..k_MaxSpeed turns negative draws
		// into 0, so m_Speed ends between speed and speed + 0.15.
		m_Speed = speed + Mathf.Clamp(Random.Range(-k_SpeedRandomRange * 0.5f, k_SpeedRandomRange * 0.5f), 0, k_MaxSpeed);
	}
	
	/// <summary>
	/// A hit state may interrupt only Idle or Move; every other state returns false.
	/// </summary>
	protected override bool CanChangeHitState()
	{
		if(m_State == State.Idle || m_State == State.Move)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Empty override, so the base damaged-mode check does nothing for this soldier.
	/// </summary>
	protected override void CheckAndSetDamagedMode()
	{

	}
	
	protected override void PostSetState()
	{
		base.PostSetState();

		// Leaving Move for any state stops FollowMove, so only StartMove turns following back on.
		if (m_State != State.Move)
		{
			m_FollowMove.isFollow = false;
		}
	}

	public override void StartPlay()
	{
		base.StartPlay();
		
		SetState(State.Move, false);
	}

	public override void OnFinishIdle()
	{
		base.OnFinishIdle();

		// No move is scheduled once the stage has stopped or the player is dead, so the soldier
		// stays idle.
		if (SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead())
		{
			// Invoked by name, so renaming SetMoveState would break this call and the CancelInvoke
			// calls that target it.
			Invoke("SetMoveState", m_IdleToMoveTime);
		}
	}

	protected virtual void SetMoveState()
	{
		// The player may have died during the idle wait, so this checks again and falls back to
		// idle.
		if (m_Player.IsDead())
		{
			StartIdle();
		}
		else
		{
			SetState(State.Move, false);
		}
	}

	protected override void StartMove()
	{
		base.StartMove();
		
		m_MoveTime = 0;
		m_FollowMove.isFollow = true;
	}

	protected override void StartAttack()
	{
		base.StartAttack();
		
		// Cancels a pending idle-to-move switch so it cannot fire mid-attack and pull the soldier
		// back into Move.
		CancelInvoke("SetMoveState");
		
		SoundManager.Instance.PlayEffect(attackClip);
	}

	public override void OnFinishAttack()
	{
		// A finish call after death is ignored, so no AfterAttack timer is scheduled for a dead
		// soldier.
		if (IsDead())
		{
			return;
		}
		
		base.OnFinishAttack();

		// m_AttackDelay is at least k_MinAttackDelay, so there is always a pause before
		// AfterAttack.
		Invoke("SetAfterAttackState", m_AttackDelay);
	}

	protected virtual void SetAfterAttackState()
	{
		if (IsDead())
		{
			return;
		}

		SetState(State.AfterAttack, false);
	}

	protected override void StartAfterAttack()
	{
		base.StartAfterAttack();

		SoundManager.Instance.PlayEffect(afterAttackClip);
	}

	public override void OnFinishAfterAttack()
	{
		if (IsDead())
		{
			return;
		}
		
		base.OnFinishAfterAttack();

		SetState(State.Idle, false);
	}

	protected override void StartDie()
	{
		base.StartDie();
		
		// Both pending state timers are cancelled so neither can change a dead soldier's state,
		// and physics simulation is switched off.
		CancelInvoke("SetMoveState");
		CancelInvoke("SetAfterAttackState");
		m_Rigidbody.simulated = false;
	}
	
	public override void OnFinishDie()
	{
		base.OnFinishDie();
		
		// The death dialogue runs only for the last enemy that died, or when there is no
		// controller. It never runs for an assistant. Otherwise the soldier goes straight to Solid.
		if (m_EnemyType != EnemyType.Assistant 
		    && (m_EnemyController == null || m_EnemyController.lastDeadEnemyTransform == gameObject.transform))
		{
			if (m_EnemyController != null)
			{
				// Passes this soldier's balloon transform to the controller before the dialogue
				// starts.
				m_EnemyController.textBalloonTransform = textBalloonTransform;
			}
			SceneSingleton<StageManager>.Instance.StartEnemyDieDialogue(FinishEnemyDieDialogue, true);
		}
		else
		{
			SetState(State.Solid, false);
		}
    }
	
	private void FinishEnemyDieDialogue()
	{
		SetState(State.Solid, false);
	}
	
	public override void OnFinishSolid()
	{
		base.OnFinishSolid();
		
		// Uses the same last-death rule as OnFinishDie: the stage-clear dialogue starts only from
		// the soldier recorded as the last to die, or from any soldier with no controller.
		if(m_EnemyType != EnemyType.Assistant)
		{
			if (m_EnemyController == null || m_EnemyController.lastDeadEnemyTransform == gameObject.transform)
			{
				StartStageClearDialogue();
			}
		}
	}
	
	private void IgnoreColliderWithPlayer(bool value)
	{
		Physics2D.IgnoreCollision(m_Collider, m_PlayerCollider, value);
	}

	/// <summary>
	/// Lets the player pass through during the pull-back, then restores collisions after
	/// m_Player.pullBackTime seconds.
	/// </summary>
	private IEnumerator IgnoreCollisionTemporaryWithPlayer()
	{
		IgnoreColliderWithPlayer(true);
		yield return new WaitForSeconds(m_Player.pullBackTime);
		IgnoreColliderWithPlayer(false);
	}

	protected virtual void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.CompareTag("Player"))
		{
			// Pushes the player back toward a point one unit above their current position.
			m_Player.StartPullBack(m_Player.transform.position + Vector3.up);
			StartCoroutine(IgnoreCollisionTemporaryWithPlayer());
		}
		else if (coll.gameObject.CompareTag("Obstacle"))
		{
			// targetDirectionAngle is in degrees, and a positive sine means the heading points
			// upward, so only an obstacle met while moving up sets the flag.
			if (Mathf.Sin(m_FollowMove.targetDirectionAngle * Mathf.Deg2Rad) > 0.0f)
			{
				m_IsCollideUpperObstacle = true;
			}
		}
	}

	protected virtual void OnCollisionExit2D(Collision2D coll)
	{
		if (coll.gameObject.CompareTag("Player"))
		{
			StopCoroutine(IgnoreCollisionTemporaryWithPlayer());
			IgnoreColliderWithPlayer(false);
		}

		if (coll.gameObject.CompareTag("Obstacle"))
		{	
			// Any obstacle exit clears the flag, even if another obstacle is still being touched.
			m_IsCollideUpperObstacle = false;
		}
	}

	protected virtual void OnNoticeTriggerEvent(GameObject targetObject)
	{
		if (m_Player.IsDead())
		{
			return;
		}
		
		// Noticing the player starts an attack only from Idle or Move, so it cannot restart an
		// attack already in progress.
		if (m_State == State.Idle || m_State == State.Move)
		{
			SetState(State.Attack, false);
		}
	}

	protected virtual void OnTargetHitTriggerEvent(GameObject targetObject)
	{
		// First contact electrifies the player for electricShockTime; contact while they are still
		// electrified sends a hit instead.
		if (!m_Player.isElec)
		{
			m_Player.StartElec(electricShockTime, m_ElecColor);
		}
		else
		{
			m_Player.OnHit(new HitInfo(1000, transform.position, Vector3.zero, 0.0f));
		}
	}

	/// <summary>
	/// Called by FollowMove once the soldier is within k_ArrivedThreshold of its target; arrivals
	/// after death are ignored.
	/// </summary>
	protected virtual void OnTargetArrivedEvent(bool isPriorityTarget)
	{
		if (IsDead())
		{
			return;
		}
		
		if (m_Player.IsDead())
		{
			SetState(State.Idle, false);
		}
		else
		{
			SetState(State.Attack, false);
		}
	}
	
	protected override void Update()
	{
		base.Update();

		if (m_State != State.Move)
		{
			return;
		}

		// A soldier moves for at most m_MoveToIdleTime seconds and then switches to Idle.
		if (m_MoveTime > m_MoveToIdleTime)
		{
			SetState(State.Idle, false);
		}
		else
		{
			m_MoveTime += Time.deltaTime;

			
			// The vertical position FollowMove is actually steering toward, including its offset.
			var playerYPosition = m_FollowMove.targetTransform.position.y + m_FollowMove.targetOffset.y;
			
			if (m_FollowMove.directionType == FollowMove.DirectionType.Four)
			{
				
				// Four-way priority: an upper obstacle forces the X axis so the soldier slides
				// sideways. Otherwise the Y axis comes first unless the soldier is already in the
				// band from the target height to one unit above it. With a target y of 2, the
				// soldier moves on Y at 1.5 or 3.2, and on X at 2.5.
				if (m_IsCollideUpperObstacle)
				{
					m_FollowMove.fourDirectionPriorityType = FollowMove.FourDirectionPriorityType.AxisX;
				}
				else if (transform.position.y < playerYPosition || transform.position.y > playerYPosition + 1.0f)
				{
				
					m_FollowMove.fourDirectionPriorityType = FollowMove.FourDirectionPriorityType.AxisY;
				}
				else
				{
					m_FollowMove.fourDirectionPriorityType = FollowMove.FourDirectionPriorityType.AxisX;
				}

				
				Utils.SetAnimatorMoveXYByDegree4Direction(m_Animator, m_FollowMove.targetDirectionAngle);
			}
			else if (m_FollowMove.directionType == FollowMove.DirectionType.Eight)
			{
				// Eight-way steering uses targetAngle, mapped onto the four animator directions.
				Utils.SetAnimatorMoveXYByDegree8To4Direction(m_Animator, m_FollowMove.targetAngle);
			}
			else
			{
				// Any other direction type writes the cosine and sine of the raw angle to the
				// animator.
				m_Animator.SetFloat(MetaData.k_Hash_MoveX, Mathf.Cos(m_FollowMove.targetAngle * Mathf.Deg2Rad));
				m_Animator.SetFloat(MetaData.k_Hash_MoveY, Mathf.Sin(m_FollowMove.targetAngle * Mathf.Deg2Rad));
			}
		}
	}
}
