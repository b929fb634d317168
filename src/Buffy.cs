/*
 * Runs a boss enemy through a cycle of provoke, jump attacks that chase the player, a move to a
 * fixed firing spot and a fan of straight projectiles. A damaged phase swaps spanners for pipes
 * and raises speed and counts. Animation events call the public On… methods, which advance the
 * cycle through SetState. The FollowMove component holds the movement target in
 * secondFixedTargetPosition, and its isFollow flag says whether the boss is moving. InitAttack
 * picks the per-phase values that the firing methods read later. m_IsMoveForProvoke marks the
 * damaged walk back to the provoke spot, which suppresses retargeting, guide lines, hit finishing
 * and jump projectiles.
 */
using UnityEngine;

[RequireComponent(typeof(FollowMove))]
public class Buffy : EnemyObject
{
	const float k_ProjectileStartAngle = 3.1415927f;
	[Header("Buffy")]
	public AudioClip provokePipeProkenClip;

	public Sprite pipeSprite;
	public Sprite spannerSprite;

	public float damagedSpeedRate = 1.5f;

	public GameObject pipeFloorObject;
	public SpriteRenderer[] spannerSpriteArray;
	public Transform moveBoundaryUpLeft;
	public Transform moveBoundaryRightDown;

	public int jumpAttackLimit = 2;

	public int jumpAttackLimit_Damaged = 2;

	public int spannerProjectileCount = 3;
	public int pipeProjectileCount = 5;

	public GameObject pipeProjectile;
	public GameObject spannerProjectile;

	public float spannerProjectileSpeed = 4.2f;
	public float pipeProjectileSpeed = 4.5f;

	public float spannerProjectileAngleInterval = 25;
	public float pipeProjectileAngleInterval = 21;

	public LinearProjectiles linearProjectile;
	public Transform attackPositionTransform;
	public Vector3 projectilePosition = new Vector3(0, 2.2f, 0);

	public int jumpProjectileCount = 6;

	public int jumpProjectileCount_Damaged = 8;

	public float jumpProjectileSpeed = 2;
	public float jumpProjectileSpeed_Damaged = 2;

	public SpiralProjectiles spiralProjectile;
	public Transform jumpAttackPosition;
	public CircleGuideLine circleGuideLine;

	public ObjectPoolController objectPool;

	private FollowMove m_FollowMove;
	/// <summary>
	/// Spot the damaged boss walks to before replaying its provoke; OnFinishAttack snaps it exactly
	/// here when the walk ends.
	/// </summary>
	Vector3 m_ProvokePosition = new Vector3(0, 0.316f, 0);
	int m_JumpAttackLimit;
	int m_JumpAttackCount;
	int m_ProjectileCount;
	float m_ProjectileAngleInterval;

	/// <summary>
	/// Serves as the travel time of one attack move: StartProvoke derives speed as distance divided
	/// by it, and OnShowCircleGuideLine derives distance as m_Speed times it. The 17f makes this
	/// float division, about 0.7647.
	/// </summary>
	readonly float k_AttackMoveDuration = 13/17f;

	bool m_IsMoveForProvoke;

	public override void Init()
	{
		base.Init();
		m_IsMoveForProvoke = false;
		SetPipesSpriteAndFloorActive(false);
		linearProjectile.Reset();
		InitAttack();
	}

	protected override void InitAttack()
	{
		base.InitAttack();
		StopAllProjectiles();
		m_JumpAttackCount = 0;
		// Normal phase uses spanners and base speed, and any other state uses pipes and scaled
		// speed, so speed 3 with damagedSpeedRate 1.5 becomes 4.5.
		if (m_DamageState == DamageState.Normal)
		{
			m_Speed = speed;
			m_JumpAttackLimit = jumpAttackLimit;
			linearProjectile.nameObject = spannerProjectile;
			m_ProjectileCount = spannerProjectileCount;
			linearProjectile.SetValue(attackPositionTransform, spannerProjectileSpeed, 0);
			m_ProjectileAngleInterval = spannerProjectileAngleInterval;
			spiralProjectile.nameObject = spannerProjectile;
			spiralProjectile.Init(jumpAttackPosition, jumpProjectileSpeed, 0, -90, 0, 1000);
			spiralProjectile.SetDiretionCount(jumpProjectileCount);
		}
		else
		{
			m_Speed = speed * damagedSpeedRate;
			m_JumpAttackLimit = jumpAttackLimit_Damaged;
			linearProjectile.nameObject = pipeProjectile;
			m_ProjectileCount = pipeProjectileCount;
			linearProjectile.SetValue(attackPositionTransform, pipeProjectileSpeed, 0);
			m_ProjectileAngleInterval = pipeProjectileAngleInterval;
			spiralProjectile.nameObject = pipeProjectile;
			spiralProjectile.Init(jumpAttackPosition, jumpProjectileSpeed_Damaged, 0, -90, 0, 1000);
			spiralProjectile.SetDiretionCount(jumpProjectileCount_Damaged);
		}
	}

	public void OnPipesAndFloorActive()
	{
		SoundManager.Instance.PlayEffect(provokePipeProkenClip);
		SetPipesSpriteAndFloorActive(true);
	}

	/// <summary>
	/// Both branches loop over the same renderers, so pipe and spanner sprites are never mixed, and
	/// the floor object's visibility follows the flag.
	/// </summary>
	void SetPipesSpriteAndFloorActive(bool active)
	{
		if (active)
		{
			for (int i = 0; i < spannerSpriteArray.Length; ++i)
			{
				spannerSpriteArray[i].sprite = pipeSprite;
			}
		}
		else
		{
			for (int i = 0; i < spannerSpriteArray.Length; ++i)
			{
				spannerSpriteArray[i].sprite = spannerSprite;
			}
		}
		pipeFloorObject.SetActive(active);
	}

	/// <summary>
	/// A hit may interrupt the Move state, or an Attack only while the boss is standing still and
	/// not on the scripted provoke walk.
	/// </summary>
	protected override bool CanChangeHitState()
	{
		if (m_State == State.Move)
		{
			return true;
		}
		else if (m_State == State.Attack && !m_FollowMove.isFollow && !m_IsMoveForProvoke)
		{
			return true;
		}
		return false;
	}

	void OnTargetArrivedEvent(bool isPriorityTarget)
	{

	}

	/// <summary>
	/// Clears following on every state change, so a new state stays in place until an animation
	/// event calls OnFollowMoveStart.
	/// </summary>
	protected override void PostSetState()
	{
		base.PostSetState();
		m_FollowMove.isFollow = false;
	}

	public override void WakeUp()
	{
		base.WakeUp();
		SetState(State.Provoke, false);
	}

	void StopAllProjectiles()
	{
		linearProjectile.StopFire();
		spiralProjectile.StopFire();
	}

	/// <summary>
	/// Halts projectiles and movement so nothing keeps firing or sliding while the death sequence
	/// runs.
	/// </summary>
	protected override void StartDie()
	{
		base.StartDie();
		StopAllProjectiles();
		m_FollowMove.isFollow = false;
		StartCoroutine(ChangeToSolid());
	}

	/// <summary>
	/// Skips the base hit-finish handling while the boss walks to the provoke spot.
	/// </summary>
	public override void OnFinishHit()
	{
		if (m_IsMoveForProvoke)
		{
			return;
		}
		base.OnFinishHit();
	}

	/// <summary>
	/// The boss is invincible from here until OnFinishProvoke.
	/// </summary>
	public override void StartProvoke()
	{
		invincible = true;
		m_FollowMove.Init(m_Speed, OnTargetArrivedEvent, 0.01f);
		if (m_DamageState == DamageState.Normal)
		{
			base.StartProvoke();
			SoundManager.Instance.PlayEffect(provokeClip);
		}
		else
		{
			// The first damaged pass sets up the walk: with a distance of 3.06, the speed is 3.06
			// / 0.7647 ≈ 4.0, so arrival takes one attack-move duration. A later call with the
			// flag still set clears it and plays the damaged provoke.
			if (!m_IsMoveForProvoke)
			{
				ChangeDamagedImage(false);
				m_IsMoveForProvoke = true;
				m_FollowMove.secondFixedTargetPosition = m_ProvokePosition;
				m_FollowMove.ChangeSpeed(Vector3.Distance(transform.position, m_ProvokePosition) / k_AttackMoveDuration);
				SetState(State.Attack, true);
			}
			else
			{
				m_IsMoveForProvoke = false;
				m_Animator.SetTrigger(MetaData.k_Hash_Provoke_Damaged);
				SoundManager.Instance.PlayEffect(damagedClip);
			}
		}
	}

	/// <summary>
	/// After provoking, the normal phase opens with jump attacks and the damaged phase opens with
	/// the projectile fan.
	/// </summary>
	public override void OnFinishProvoke()
	{
		base.OnFinishProvoke();
		invincible = false;
		if (m_DamageState == DamageState.Normal)
		{
			SetState(State.Attack, false);
		}
		else
		{
			SetState(State.Attack2, false);
		}
	}

	public override void OnFinishIdle()
	{
		base.OnFinishIdle();
		if (StageManager.Instance.isPlaying && !m_Player.IsDead())
		{
			SetState(State.Attack, false);
		}
	}

	protected override void StartMove()
	{
		m_FollowMove.secondFixedTargetPosition = projectilePosition;
		base.StartMove();
	}

	/// <summary>
	/// The boss fires only when it ends within 0.2 of projectilePosition; otherwise no new state is
	/// set here. The damaged phase uses Attack3 and the normal phase Attack2.
	/// </summary>
	public override void OnFinishMove()
	{
		if (IsDead())
		{
			return;
		}
		base.OnFinishMove();
		m_FollowMove.isFollow = false;
		if (Utils.IsArrived(transform.position, projectilePosition, 0.2f))
		{
			if (m_DamageState == DamageState.Damaged)
			{
				SetState(State.Attack3, false);
			}
			else
			{
				SetState(State.Attack2, false);
			}
		}
	}

	/// <summary>
	/// The animation event passes an int, and only 1 marks a real attack move that plays the attack
	/// sound.
	/// </summary>
	public void OnFollowMoveStart(int isAttackMove)
	{
		m_FollowMove.isFollow = true;
		if (isAttackMove == 1)
		{
			SoundManager.Instance.PlayEffect(attackClip);
		}
	}

	public void OnFollowMoveStop()
	{
		m_FollowMove.isFollow = false;
	}

	/// <summary>
	/// Spiral shots fire only outside normal difficulty and never during the provoke walk.
	/// </summary>
	public void OnStartJumpProjectile()
	{
		if (!m_IsMoveForProvoke && !Global.Instance.IsNormalDifficulty())
		{
			spiralProjectile.FireOneShot();
		}
	}

	public void OnAttackLandingSound()
	{
		SoundManager.Instance.PlayEffect(afterAttackClip);
	}

	protected override void StartAttack()
	{
		base.StartAttack();
		if (!m_IsMoveForProvoke)
		{
			SetAttackTargetPosition();
		}
	}

	public void OnShowCircleGuideLine()
	{
		if (m_IsMoveForProvoke)
		{
			return;
		}
		// Predicts the landing point: MoveTowards stops at the target or after m_Speed × duration,
		// matching how far one attack move travels.
		Vector3 targetPosition = Vector3.MoveTowards(transform.position, m_FollowMove.secondFixedTargetPosition, m_Speed * k_AttackMoveDuration);
		targetPosition.y = targetPosition.y - 0.32f;
		circleGuideLine.ShowGuideLine(targetPosition, new Vector3(3.5f, 3.5f));
	}

	/// <summary>
	/// Clamps the target into the rectangle: upLeft caps y from above and x from below, rightDown
	/// the reverse. A player at (10, 5) with bounds (-4, 3) and (4, -2) gives (4, 3).
	/// </summary>
	void SetAttackTargetPosition()
	{
		m_FollowMove.secondFixedTargetPosition = m_PlayerObject.transform.position + m_FollowMove.targetOffset;
		m_FollowMove.ChangeSpeed(m_Speed);
		m_FollowMove.secondFixedTargetPosition.y = Mathf.Min(m_FollowMove.secondFixedTargetPosition.y, moveBoundaryUpLeft.position.y);
		m_FollowMove.secondFixedTargetPosition.y = Mathf.Max(m_FollowMove.secondFixedTargetPosition.y, moveBoundaryRightDown.position.y);
		m_FollowMove.secondFixedTargetPosition.x = Mathf.Max(m_FollowMove.secondFixedTargetPosition.x, moveBoundaryUpLeft.position.x);
		m_FollowMove.secondFixedTargetPosition.x = Mathf.Min(m_FollowMove.secondFixedTargetPosition.x, moveBoundaryRightDown.position.x);
	}

	/// <summary>
	/// Each finished jump retargets the player and counts up; when the count reaches
	/// m_JumpAttackLimit (for example 2), the count resets and the boss moves to its firing spot.
	/// </summary>
	public override void OnFinishAttack()
	{
		if (IsDead())
		{
			return;
		}
		base.OnFinishAttack();
		if (m_IsMoveForProvoke)
		{
			transform.position = m_ProvokePosition;
			SetState(State.Provoke, false);
		}
		else
		{
			if (m_Player.isDead)
			{
				SetState(State.Idle, false);
			}
			else
			{
				SetAttackTargetPosition();
				m_JumpAttackCount++;
				if (m_JumpAttackCount >= m_JumpAttackLimit)
				{
					m_JumpAttackCount = 0;
					SetState(State.Move, false);
				}
			}
		}
	}

	protected override void StartAttack2()
	{
		base.StartAttack2();
		SoundManager.Instance.PlayEffect(attack2Clip);
	}

	protected override void StartAttack3()
	{
		base.StartAttack3();
		SoundManager.Instance.PlayEffect(attack2Clip);
	}

	public void OnAttack2PuchSound()
	{
		SoundManager.Instance.PlayEffect(afterAttack2Clip);
	}

	/// <summary>
	/// Centers the fan on -90 degrees. Three spanners 25 apart start at -90 - 2*25*0.5 = -115,
	/// giving -115, -90 and -65. Five pipes 21 apart span -132 to -48.
	/// </summary>
	public void OnStartProjectile()
	{
		float startAngle = -90f - (m_ProjectileCount - 1) * m_ProjectileAngleInterval * 0.5f;

		for (int i = 0; i < m_ProjectileCount; ++i)
		{
			float angle = startAngle + i * m_ProjectileAngleInterval;
			linearProjectile.StartFire(angle, 1000);
		}
	}

	public override void OnFinishAttack2()
	{
		if (IsDead())
		{
			return;
		}
		base.OnFinishAttack2();
		if (m_Player.isDead)
		{
			SetState(State.Idle, false);
		}
		else
		{
			SetState(State.Attack, false);
		}
	}

	/// <summary>
	/// Like Attack2, this returns to jump attacks, or to Idle once the player is dead.
	/// </summary>
	public override void OnFinishAttack3()
	{
		if (IsDead())
		{
			return;
		}
		base.OnFinishAttack2();
		if (m_Player.isDead)
		{
			SetState(State.Idle, false);
		}
		else
		{
			SetState(State.Attack, false);
		}
	}

	/// <summary>
	/// RequireComponent ensures FollowMove exists, so later code uses m_FollowMove without null
	/// checks.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_FollowMove = GetComponent<FollowMove>();
	}
}
