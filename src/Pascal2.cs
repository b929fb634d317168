/*
 * Drives a boss enemy through a repeating list of moves and attacks, and uses faster, denser
 * settings when its damage state is not Normal. CheckNextPattern picks each step. Timed moves end
 * in Update, moves to a fixed spot end in the FollowMove arrival callback, and attacks end through
 * finish callbacks that call CheckNextPattern again. Hits taken outside Attack4 are counted, and
 * reaching topAttackPerHitCount turns the next step into a flight to attack4AttackPosition for the
 * sweeping top attack. Attack1 sends six pooled pinpanels out in lockstep, fires from them one at
 * a time in shuffled order, then recalls them.
 */
using UnityEngine;
using System.Collections;

public class Pascal2 : EnemyObject
{
	public enum AttackPattern
	{
		Attack1,
		Attack2,
		Attack3,
		Idle,
		Move5Sec,
		Move2Sec
	}
	/// <summary>
	/// Step list walked by m_AttackIndex. InitAttack uses attackPattern_Damaged in its place when
	/// the damage state is not Normal.
	/// </summary>
	public AttackPattern[] attackPattern = new AttackPattern[]{AttackPattern.Move5Sec, AttackPattern.Attack1, AttackPattern.Idle, AttackPattern.Move2Sec, AttackPattern.Attack1};
	public AttackPattern[] attackPattern_Damaged = new AttackPattern[]{AttackPattern.Move5Sec, AttackPattern.Attack1, AttackPattern.Idle, AttackPattern.Move2Sec, AttackPattern.Attack1};
	/// <summary>
	/// Speed multiplier in the damaged state; for example, a speed of 4 becomes 6.
	/// </summary>
	public float damagedSpeedRate = 1.5f;

	public enum SOUND_CASE
	{
		provoke,
		attack3_1,
		attack3_2,
		attack3_3,
		damagedProvoke1,
		damagedProvoke2,
		landing
	}

	public AudioClip damagedClip2;
	public AudioClip landingClip;
	public AudioClip takeoffClip;
	public AudioClip beforeAttack3Clip;
	public AudioClip[] attack4ClipArray;
	public AudioClip[] attack2ClipArray;
	public AudioClip[] attack1ClipArray;

	[Header("--- Pascal2 ---")]
	public AudioClip eventSceneAmbienceClip;
	public GameObject eventSceneFlagmentGroup;
	public ObjectPool objectPool;
	public GameObject[] damagedEffectArray;


	// Attack1
	private const int k_PinpanelCount = 6;

	[Header("Attack1 Pinpanel Projectile")]
	public SpiralProjectiles spiralProjectiles;
	public GameObject		pinpanelNameObject;

	public Transform		pinpanelStartCenterPosition;
	public Transform[]		pinpanelStartPositionArray;
	public Transform[]		pinpanelAttackPositionArray;
	public Transform[]		pinpanelBackPositionArray;

	/// <summary>
	/// The outward point lies beyond each start position by this multiple of its offset from the
	/// center. With rate 7, a start at (1,0) and a center at (0,0) give (8,0).
	/// </summary>
	public float			pinpanelStartDistanceRate = 7f;
	/// <summary>
	/// Half the side of the square around each attack position where the pinpanel's attack point is
	/// picked at random.
	/// </summary>
	public float			pinpanelAttackRandomRange = 2f;

	public int				pinpanelProjectileCount = 6;
	public int				pinpanelProjectileCount_Damaged = 8;
	public float			pinpanelProjectileSpeed = 3f;
	public float			pinpanelProjectileSpeed_Damaged = 4f;

	/// <summary>
	/// Seconds between shots from consecutive pinpanels during the fire phase of Attack1.
	/// </summary>
	public float			pinpanelProjectileInterval = 0.3f;



	// Attack2
	[Header("Attack2 Pinpanel Laser Attack")]
	public Transform		attack2AttackPosition;
	public Transform[]		attack2ExplosionPisitionArray;



	// Attack3
	[Header("Attack3 Projectile Attack")]
	public GameObject			projectileNameObject;
	public CircleStartLinearProjectiles circleStartLinearProjectile;
	public Transform[]			projectileStartPositionArray;

	public float				projectileSpeed = 3f;
	public float				projectileSpeed_Damaged = 4f;
	public int					projectileCount = 8;


	// Attack4
	[Header("Attack4 Projectile Top Attack")]
	public Transform				attack4AttackPosition;
	public ContinuousLinearProjectiles continuousLinearProjectiles;
	public float					topProjectileSpeed = 3f;
	public float					topProjectileSpeed_Damaged = 4f;
	public float					topProjectileFireInterval = 0.15f;
	public float					topFireMoveSpeed = 1f;
	/// <summary>
	/// Accumulated sweep travel after which the animation loop is released. With speed 1 and
	/// distance 10 this takes about ten seconds, whatever the bounces.
	/// </summary>
	public float					topFireMoveDistance = 10f;
	public Transform				topMoveLeftLimit;
	public Transform				topMoveRightimit;
	/// <summary>
	/// Tolerance on x for treating a side limit as reached.
	/// </summary>
	private readonly float			k_TopFireMoveTheshold = 0.03f;
	public int						topAttackPerHitCount = 2;


	private AttackPattern[]			m_AttackPattern;
	private FollowMove				m_FollowMove;
	private AnimationLoopUtil		m_AnimationLoopUtil;

	private PinpanelMoveController[]m_PinpanelMoveControllerArray;
	/// <summary>
	/// Index of the next step, wrapped to zero in CheckNextPattern once it passes the end.
	/// </summary>
	private uint					m_AttackIndex;

	/// <summary>
	/// Seconds left in a timed move. OnHit zeroes it so the move ends on the next Update.
	/// </summary>
	private float					m_RemainMoveTime;

	private bool					m_DidWakeUp;

	/// <summary>
	/// Counts pinpanel arrivals in the current leg; the leg completes when all six have arrived.
	/// </summary>
	private int						m_PinpanelArrivedCount;
	private bool					m_IsInPinpnelProjectileFire;
	private int						m_PinpanelProjectileFireIndex;
	private float					m_ElapsedPinpanelProjectileFireTime;

	/// <summary>
	/// Permutation of 0..5, shuffled in place before each volley, so each pinpanel fires exactly
	/// once per volley in random order.
	/// </summary>
	private int[]					m_PinpanelAttackOrderArray;

	/// <summary>
	/// Last value passed to OnChangeSortingOrder. It starts at 0, so a first call with 0 changes
	/// nothing.
	/// </summary>
	private int						m_IsJumpingMode;

	private bool					m_IsMoveForAttack2 = false;

	private int						m_HitCountForAttack4 = 0;
	private bool					m_IsMoveForAttack4 = false;
	/// <summary>
	/// Adds speed times time rather than actual displacement, so it keeps growing while pinned at a
	/// limit.
	/// </summary>
	private float					m_TopFireMovingDistance;
	private Transform				m_TopFireMoveTarget;


	/// <summary>
	/// All seven cases are handled. provokeClip, attack3Clip, afterAttack3Clip and damagedClip are
	/// not declared in this class.
	/// </summary>
	public void OnPlaySound(SOUND_CASE cs)
	{
		switch (cs)
		{
		case SOUND_CASE.landing:
			SoundManager.Instance.PlayEffect(landingClip);
			break;
		case SOUND_CASE.provoke:
			SoundManager.Instance.PlayEffect(provokeClip);
			break;
		case SOUND_CASE.attack3_1:
			SoundManager.Instance.PlayEffect(beforeAttack3Clip);
			break;
		case SOUND_CASE.attack3_2:
			SoundManager.Instance.PlayEffect(attack3Clip);
			break;
		case SOUND_CASE.attack3_3:
			SoundManager.Instance.PlayEffect(afterAttack3Clip);
			break;
		case SOUND_CASE.damagedProvoke1:
			SoundManager.Instance.PlayEffect(damagedClip);
			break;
		case SOUND_CASE.damagedProvoke2:
			SoundManager.Instance.PlayEffect(damagedClip2);
			break;
		}
	}

	/// <summary>
	/// For the index-based sound helpers, an index at or past the array length plays nothing.
	/// </summary>
	public void OnPlayAttack4Sound(int index)
	{
		if (attack4ClipArray.Length <= index)
			return;

		SoundManager.Instance.PlayEffect(attack4ClipArray[index]);
	}

	public void OnPlayAttack2Sound(int index)
	{
		if (attack2ClipArray.Length <= index)
			return;
		
		SoundManager.Instance.PlayEffect(attack2ClipArray[index]);
	}

	public void OnPlayAttack1Sound(int index)
	{
		if (attack1ClipArray.Length <= index)
			return;

		SoundManager.Instance.PlayEffect(attack1ClipArray[index]);
	}

	/// <summary>
	/// Attack1 indexes the start and attack arrays 0..5, so any other length is logged as an error.
	/// </summary>
	protected override void OnValidate()
	{
		base.OnValidate();
		if(pinpanelStartPositionArray.Length != k_PinpanelCount)
		{
			Debug.LogError("Must Be pinpanelStartPositionArray.Length is " + k_PinpanelCount);
		}
		if(pinpanelAttackPositionArray.Length != k_PinpanelCount)
		{
			Debug.LogError("Must Be pinpanelAttackPositionArray.Length is " + k_PinpanelCount);
		}
		if(topProjectileFireInterval < 0.033f)
		{
			Debug.LogWarning("Must Be topProjectileFireInterval > 0.033f");
		}
	}

	public override void Init()
	{
		base.Init();
		m_FollowMove.targetTransform = m_PlayerObject.transform;
		InitAttack();

		OnChangeSortingOrder(0);
		StopPinpanel();
		continuousLinearProjectiles.StopFire();

		objectPool.Reset();

		// Cleared so that OnFinishIdle does not advance the pattern until WakeUp runs.
		m_DidWakeUp = false;
		m_AnimationLoopUtil.enabled = true;

		CancelReservedState();
		m_Animator.SetTrigger(MetaData.k_Hash_Provoke);
		m_State = State.Provoke;

		// Built only once; later Inits keep the last shuffled order, which is still a permutation.
		if(m_PinpanelAttackOrderArray == null || m_PinpanelAttackOrderArray.Length == 0)
		{
			m_PinpanelAttackOrderArray = new int[k_PinpanelCount];
			for(int i = 0; i < k_PinpanelCount; i++)
			{
				m_PinpanelAttackOrderArray[i] = i;
			}
		}

		eventSceneFlagmentGroup.SetActive(false);
	}

	protected override void InitAttack()
	{
		base.InitAttack();
		// Each call restarts the pattern from its first step and clears the hit count and move
		// flags.
		m_AttackIndex = 0;

		m_HitCountForAttack4 = 0;

		m_IsMoveForAttack2 = false;
		m_IsMoveForAttack4 = false;

		// Any state other than Normal uses the damaged values and shows damagedEffectArray.
		if(m_DamageState == DamageState.Normal)
		{
			m_Speed = speed;
			m_AttackPattern = attackPattern;
			spiralProjectiles.SetDiretionCount(pinpanelProjectileCount);
			spiralProjectiles.SetSpeed(pinpanelProjectileSpeed);

			circleStartLinearProjectile.SetValue(null, projectileSpeed, projectileCount);

			continuousLinearProjectiles.SetValue(topProjectileSpeed, topProjectileFireInterval);

			for(int i = 0; i < damagedEffectArray.Length; i++)
			{
				damagedEffectArray[i].SetActive(false);
			}
		}
		else
		{
			m_Speed = speed * damagedSpeedRate;
			m_AttackPattern = attackPattern_Damaged;
			spiralProjectiles.SetDiretionCount(pinpanelProjectileCount_Damaged);
			spiralProjectiles.SetSpeed(pinpanelProjectileSpeed_Damaged);

			circleStartLinearProjectile.SetValue(null, projectileSpeed_Damaged, projectileCount);

			continuousLinearProjectiles.SetValue(topProjectileSpeed_Damaged, topProjectileFireInterval);

			for(int i = 0; i < damagedEffectArray.Length; i++)
			{
				damagedEffectArray[i].SetActive(true);
			}
		}
		
		// Re-registered with the chosen speed; arrivals are reported to OnTargetArrivedEvent.
		m_FollowMove.Init(m_Speed, OnTargetArrivedEvent, 0.01f);
	}

	public override bool OnHit(HitInfo info)
	{
		// In AfterAttack, hits are rejected before base processing.
		if(m_State == State.AfterAttack)
			return false;

		bool result = base.OnHit(info);
		if(result)
		{
			// A landed hit outside Attack4 and its approach adds to the count. With
			// topAttackPerHitCount 2, the second such hit makes the next CheckNextPattern head for
			// Attack4.
			if(!m_IsMoveForAttack4)
			{
				if(m_State != State.Attack4)
				{
					m_HitCountForAttack4++;
					m_RemainMoveTime = 0f;
				}
			}
		}
		return result;
	}

	protected override bool CanChangeHitState()
	{
		// Returns true only for Idle and Move; every other state returns false.
		switch(m_State)
		{
		case State.Idle:
		case State.Move:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs after death. After 8 s the boss goes to Idle. On normal difficulty it shows the event
	/// group, loops the ambience and leaves Solid to DialogeFunction. Otherwise it sets Solid 4 s
	/// later, before the stage-clear dialogue starts.
	/// </summary>
	protected override IEnumerator ChangeToSolid()
	{
		yield return new WaitForSeconds(8f);
		SetState(State.Idle);
		if(Global.Instance.IsNormalDifficulty())
		{
			eventSceneFlagmentGroup.SetActive(true);
			SoundManager.Instance.PlayEffect3Loop(eventSceneAmbienceClip);
		}

		yield return new WaitForSeconds(4f);
		if(!Global.Instance.IsNormalDifficulty())
			SetState(State.Solid);

		StartStageClearDialogue();
	}

	public override void DialogeFunction()
	{
		SetState(State.Solid);
	}

	public override void OnFinishSolid()
	{
		base.OnFinishSolid();

		StageManager.Instance.dialogueController.NextDialogue();
	}

	protected override void Update()
	{
		base.Update();

		if(m_State == State.Move)
		{
			Utils.SetAnimatorMoveXYByDegree8Direction(m_Animator, m_FollowMove.targetDirectionAngle);

			// Moves toward the Attack2 or Attack4 spot have no timer and end only in
			// OnTargetArrivedEvent.
			if(m_IsMoveForAttack2 || m_IsMoveForAttack4)
				return;
			
			m_RemainMoveTime -= Time.deltaTime;
			if(m_RemainMoveTime <= 0f)
			{
				CheckNextPattern();
			}
		}
		else if(m_State == State.Attack)
		{
			// Elapsed time accumulates, and each interval fires from the next pinpanel.
			// Subtracting the interval keeps any leftover. With 0.3 s and six pinpanels, shots
			// come at 0.3 to 1.8 s and the recall comes at about 2.1 s.
			if(m_IsInPinpnelProjectileFire)
			{
				m_ElapsedPinpanelProjectileFireTime += Time.deltaTime;
				if(pinpanelProjectileInterval <= m_ElapsedPinpanelProjectileFireTime)
				{
					if(m_PinpanelProjectileFireIndex >= m_PinpanelAttackOrderArray.Length)
					{
						m_IsInPinpnelProjectileFire = false;

						for(int i = 0; i < k_PinpanelCount; i++)
						{
							m_PinpanelMoveControllerArray[i].GoBackPosition();
						}
						OnPlayAttack1Sound(5);
					}
					else
					{
						m_ElapsedPinpanelProjectileFireTime -= pinpanelProjectileInterval;
						// Indexed through the shuffled order array, so the firing order differs
						// from the spawn order.
						spiralProjectiles.SetAttacakPosition(m_PinpanelMoveControllerArray[m_PinpanelAttackOrderArray[m_PinpanelProjectileFireIndex]].transform);
						spiralProjectiles.FireOneShot();
						OnPlayAttack1Sound(2);
						m_PinpanelProjectileFireIndex++;
					}
				}
			}
		}
		else if(m_State == State.Attack4)
		{
			if(continuousLinearProjectiles.isInFire)
			{
				// Slides toward the current limit while the top fire lasts.
				transform.position = Vector3.MoveTowards(transform.position, m_TopFireMoveTarget.position, topFireMoveSpeed * Time.deltaTime);
				m_TopFireMovingDistance += topFireMoveSpeed * Time.deltaTime;
				if(topFireMoveDistance <= m_TopFireMovingDistance)
				{
					m_AnimationLoopUtil.enabled = false;
				}

				// Turns at each limit within the threshold. For example, heading left with the
				// limit at x = -5, reaching x = -4.98 gives -5.01 <= -5 and flips the target to
				// the right limit.
				if(m_TopFireMoveTarget == topMoveLeftLimit)
				{
					if(transform.position.x - k_TopFireMoveTheshold <= topMoveLeftLimit.position.x)
					{
						m_TopFireMoveTarget = topMoveRightimit;
					}
				}
				else if(m_TopFireMoveTarget == topMoveRightimit)
				{
					if(transform.position.x + k_TopFireMoveTheshold >= topMoveRightimit.position.x)
					{
						m_TopFireMoveTarget = topMoveLeftLimit;
					}
				}
			}
		}
	}




	void CheckNextPattern()
	{
		// Following is turned off first so each branch turns back on only what it needs.
		m_FollowMove.isFollow = false;
		m_FollowMove.useSpeedYRate = false;
		if(IsDead())
			return;

		if(!StageManager.Instance.isPlaying || m_Player.IsDead())
		{
			SetState(State.Idle);
			return;
		}

		// Wraps before reading; with five entries, index 5 becomes 0.
		if(m_AttackIndex >= m_AttackPattern.Length)
			m_AttackIndex = 0;

		// This detour returns before the increment, so the pattern resumes at the same step
		// afterwards.
		if(m_HitCountForAttack4 >= topAttackPerHitCount)
		{
			m_HitCountForAttack4 = 0;
			m_IsMoveForAttack4 = true;
			// The player target is cleared in favour of the fixed position; StartAttack4 restores
			// the player target.
			m_FollowMove.targetTransform = null;
			m_FollowMove.secondFixedTargetPosition = attack4AttackPosition.position;
			m_FollowMove.isFollow = true;
			SetState(State.Move);
			return;
		}

		switch(m_AttackPattern[m_AttackIndex])
		{
		case AttackPattern.Attack1:
			SetState(State.Attack);
			break;
		case AttackPattern.Attack2:
			m_IsMoveForAttack2 = true;
			m_FollowMove.targetTransform = null;
			m_FollowMove.secondFixedTargetPosition = attack2AttackPosition.position;
			m_FollowMove.isFollow = true;
			SetState(State.Move);
			break;
		case AttackPattern.Attack3:
			SetState(State.Attack3, true);
			break;
		// Timed follows of the player. If arrival fires first, OnTargetArrivedEvent starts
		// Attack3.
		case AttackPattern.Move2Sec:
			m_RemainMoveTime = 2f;
			m_FollowMove.isFollow = true;
			m_FollowMove.useSpeedYRate = true;
			SetState(State.Move);
			break;
		case AttackPattern.Move5Sec:
			m_RemainMoveTime = 5f;
			m_FollowMove.isFollow = true;
			m_FollowMove.useSpeedYRate = true;
			SetState(State.Move);
			break;
		case AttackPattern.Idle:
			SetState(State.Idle);
			break;
		}
		m_AttackIndex++;
	}


	/// <summary>
	/// Setting m_DidWakeUp lets OnFinishIdle continue the pattern from now on.
	/// </summary>
	public override void WakeUp()
	{
		base.WakeUp();
		m_DidWakeUp = true;
		m_AnimationLoopUtil.enabled = false;
		invincible = true;
	}

	public void OnPlayTakeoffSound() 
	{
		SoundManager.Instance.PlayEffect(takeoffClip);
	}

	/// <summary>
	/// Stops the looping effect, returns the body to its ground layer and stops following before
	/// the solid sequence begins.
	/// </summary>
	protected override void StartDie()
	{
		base.StartDie();
		SoundManager.Instance.StopEffect3Loop();

		OnChangeSortingOrder(0);
		m_FollowMove.isFollow = false;

		StartCoroutine(ChangeToSolid());
	}

	/// <summary>
	/// Cancels every moving or firing part of an attack and stays invincible until OnFinishProvoke
	/// resumes the pattern.
	/// </summary>
	public override void StartProvoke()
	{
		invincible = true;

		OnChangeSortingOrder(0);
		SoundManager.Instance.StopEffect3Loop();
		m_FollowMove.isFollow = false;
		m_IsMoveForAttack2 = false;
		m_IsMoveForAttack4 = false;
		continuousLinearProjectiles.StopFire();

		StopPinpanel();

		m_Animator.SetTrigger(MetaData.k_Hash_Provoke_Damaged);
		SoundManager.Instance.PlayEffect(damagedClip);
		ChangeDamagedImage(false);
	}

	public override void OnFinishProvoke()
	{
		base.OnFinishProvoke();

		invincible = false;
		CheckNextPattern();
	}

	public override void OnFinishIdle()
	{
		base.OnFinishIdle();

		// Idle never advances the pattern before WakeUp or after death.
		if(m_DidWakeUp && !IsDead())
		{
			CheckNextPattern();
		}
	}

	/// <summary>
	/// Acts only in the Move state. In the damaged state an Attack2 approach goes to AfterAttack2
	/// instead of Attack2. A plain timed move that arrives launches Attack3.
	/// </summary>
	private void OnTargetArrivedEvent(bool isPriorityTarget)
	{
		if(IsDead() || m_State != State.Move)
			return;

		if(!StageManager.Instance.isPlaying || m_Player.IsDead())
		{
			SetState(State.Idle);
			return;
		}

		if(m_IsMoveForAttack2)
		{
			m_FollowMove.targetTransform = m_PlayerObject.transform;
			m_IsMoveForAttack2 = false;
			if(m_DamageState == DamageState.Normal)
			{
				SetState(State.Attack2);
			}
			else
			{
				SetState(State.AfterAttack2);
			}
		}
		else if(m_IsMoveForAttack4)
		{
			SetState(State.Attack4);
		}
		else
		{
			SetState(State.Attack3, true);
		}
	}

	/// <summary>
	/// isJumpUp acts as a flag. 0 moves body renderers from "EnemyProjectile" to "Object", any
	/// other value does the reverse, and renderers on other layers are left alone.
	/// </summary>
	public void OnChangeSortingOrder(int isJumpUp)
	{
		if(m_IsJumpingMode == isJumpUp)
			return;

		m_IsJumpingMode = isJumpUp;

		if(isJumpUp == 0)
		{
			for(int i = 0; i < m_BodySpriteRendererArray.Length; i++)
			{
				if(m_BodySpriteRendererArray[i].sortingLayerName == "EnemyProjectile")
				{
					m_BodySpriteRendererArray[i].sortingLayerName = "Object";
				}
			}
		}
		else
		{
			for(int i = 0; i < m_BodySpriteRendererArray.Length; i++)
			{
				if(m_BodySpriteRendererArray[i].sortingLayerName == "Object")
				{
					m_BodySpriteRendererArray[i].sortingLayerName = "EnemyProjectile";
				}
			}
		}
	}







	private void StopPinpanel()
	{
		m_IsInPinpnelProjectileFire = false;
		// The array exists only after the first Attack1.
		if(m_PinpanelMoveControllerArray != null)
		{
			for(int i = 0; i < m_PinpanelMoveControllerArray.Length; i++)
			{
				m_PinpanelMoveControllerArray[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The six pinpanels come from the pool once and are reused. Each one flies out to a point
	/// beyond its start, then to a random point near its attack position, and keeps a back position
	/// for GoBackPosition.
	/// </summary>
	public void OnStartAttack1Pinpanel()
	{
		m_PinpanelArrivedCount = 0;
		m_AnimationLoopUtil.enabled = true;
		if(m_PinpanelMoveControllerArray == null || m_PinpanelMoveControllerArray.Length == 0)
		{
			m_PinpanelMoveControllerArray = new PinpanelMoveController[k_PinpanelCount];

			GameObject go;
			for(int i = 0; i < k_PinpanelCount; i++)
			{
				go = objectPool.GetObjectForType(pinpanelNameObject.name);
				m_PinpanelMoveControllerArray[i] = go.GetComponent<PinpanelMoveController>();
				m_PinpanelMoveControllerArray[i].Init(PinpanelArrivedToGaol);
			}
		}

		Vector3[] targetPos;

		Vector3 offset = Vector3.zero;
		for(int i = 0; i < k_PinpanelCount; i++)
		{
			targetPos = new Vector3[2];
			targetPos[0] = pinpanelStartPositionArray[i].position + (pinpanelStartPositionArray[i].position - pinpanelStartCenterPosition.position) * pinpanelStartDistanceRate;

			// For example, with range 2 an attack position at (3,1) yields a point in x 1..5, y
			// -1..3.
			offset.x = Random.Range(-pinpanelAttackRandomRange, pinpanelAttackRandomRange);
			offset.y = Random.Range(-pinpanelAttackRandomRange, pinpanelAttackRandomRange);
			targetPos[1] = pinpanelAttackPositionArray[i].position + offset;

			m_PinpanelMoveControllerArray[i].StartMove(pinpanelStartCenterPosition.position, targetPos, pinpanelBackPositionArray[i].position);
		}
	}

	/// <summary>
	/// Only the sixth arrival acts, which keeps the panels in lockstep. All six share the same leg
	/// count, so the first false from SetNextPosition means the legs are done, starts the fire
	/// phase and ends the loop.
	/// </summary>
	private void PinpanelArrivedToGaol(bool isBackMove)
	{
		m_PinpanelArrivedCount++;
		if(m_PinpanelArrivedCount >= k_PinpanelCount)
		{
			m_PinpanelArrivedCount = 0;
			// A completed return ends the volley by releasing the animation loop.
			if(isBackMove)
			{
				m_AnimationLoopUtil.enabled = false;
				OnPlayAttack1Sound(5);
			}
			else
			{
				for(int i = 0; i < k_PinpanelCount; i++)
				{
					if(!m_PinpanelMoveControllerArray[i].SetNextPosition())
					{
						m_IsInPinpnelProjectileFire = true;
						m_PinpanelProjectileFireIndex = 0;
						m_ElapsedPinpanelProjectileFireTime = 0f;
						Utils.ShuffleArray(m_PinpanelAttackOrderArray);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Expects the array filled by OnStartAttack1Pinpanel. The end of AfterAttack then resumes the
	/// pattern.
	/// </summary>
	public override void OnFinishAttack()
	{
		base.OnFinishAttack();
		for(int i = 0; i < k_PinpanelCount; i++)
		{
			m_PinpanelMoveControllerArray[i].gameObject.SetActive(false);
		}
		SetState(State.AfterAttack);
	}

	public override void OnFinishAfterAttack()
	{
		base.OnFinishAfterAttack();

		CheckNextPattern();
	}





	/// <summary>
	/// Three explosions per position, each jittered within ±0.2 on x and y, then one camera shake.
	/// </summary>
	public void OnLaserExplosionStart()
	{
		Vector3 position = Vector3.zero;
		float range = 0.2f;
		for(int i = 0; i < attack2ExplosionPisitionArray.Length; i++)
		{
			for(int j = 0; j < 3; j++)
			{
				position = attack2ExplosionPisitionArray[i].position;
				position.x += Random.Range(-range, range);
				position.y += Random.Range(-range, range);
				ExplosionManager.Instance.StartStickBombExplosion(position);
			}
		}
		CameraManager.Instance.ShakeDown(0.4f, 0.4f);
	}

	public override void OnFinishAttack2()
	{
		base.OnFinishAttack2();

		CheckNextPattern();
	}




	public void OnStartProjectile(int index)
	{
		// index must fall inside projectileStartPositionArray; each shot aims at the player's
		// current transform.
		circleStartLinearProjectile.FireOneShot(projectileStartPositionArray[index], m_Player.transform);
	}

	public override void OnFinishAttack3()
	{
		base.OnFinishAttack3();

		CheckNextPattern();
	}




	protected override void StartAttack4()
	{
		base.StartAttack4();
		// The counter restarts here, and OnHit does not add to it while in Attack4.
		m_HitCountForAttack4 = 0;

		m_AnimationLoopUtil.enabled = true;
		m_FollowMove.targetTransform = m_PlayerObject.transform;

		m_IsMoveForAttack4 = false;

		m_TopFireMovingDistance = 0f;
		// The first sweep direction is a coin flip.
		m_TopFireMoveTarget = (Random.value > 0.5f) ? topMoveLeftLimit : topMoveRightimit;
	}

	public void OnFireTopProjectile()
	{
		// The loop started here is stopped by OnStopTopProjectile, which then plays clip index 2.
		continuousLinearProjectiles.StartFire();
		// Sound
		if(attack4ClipArray.Length > 1)
		{
			SoundManager.Instance.PlayEffect3Loop(attack4ClipArray[1]);
		}
	}

	public void OnStopTopProjectile()
	{
		continuousLinearProjectiles.StopFire();
		// Releases the animation loop as well, just as the sweep does at topFireMoveDistance.
		m_AnimationLoopUtil.enabled = false;
		SoundManager.Instance.StopEffect3Loop();
		OnPlayAttack4Sound(2);
	}

	public override void OnFinishAttack4()
	{
		base.OnFinishAttack4();

		CheckNextPattern();
	}

	protected override void Awake()
	{
		base.Awake();

		m_FollowMove = GetComponent<FollowMove>();
		m_AnimationLoopUtil = gameObject.GetComponent<AnimationLoopUtil>();
	}





	/// <summary>
	/// On contact, a living boss pushes the player back from its position.
	/// </summary>
	private void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.gameObject.CompareTag("Player"))
		{
			if(!IsDead())
			{
				m_Player.StartPullBack(transform.position);
			}
		}
	}

	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		for(int i = 0; i < k_PinpanelCount; i++)
		{
			// Each box spans 2×range per side, matching the random offset in
			// OnStartAttack1Pinpanel.
			Gizmos.DrawWireCube(pinpanelAttackPositionArray[i].position, new Vector3(pinpanelAttackRandomRange * 2f, pinpanelAttackRandomRange * 2f));
		}
	}
}
