/*
 * Runs a boss through a fixed loop of states. After provoke it walks to the next pointMove point,
 * fires attack2FireCount spiral volleys, then charges along pointAttackMove points until it
 * reaches an attack position, then returns to the volleys. When damaged it skips the walk, and
 * provoke leads straight to the charge. InitAttack takes speeds, spiral speed and direction count
 * from m_DamageState as it stands when that method runs. Each move and attack OnFinish handler
 * returns early once dead, so no new state starts after death.
 */
using UnityEngine;

public class Paluda : EnemyObject 
{
	public Transform attackPositionTransform;
	public ObjectPool objectPool;
	public SpiralProjectiles spiralProjectiles;
	public PointMove pointAttackMove;
	public PointMove pointMove;
	public GameObject trailPritlcleObject;
	public AudioClip beforeAttack2Clip;
	public AudioClip[] moveHitClips;
	public AudioClip[] rotateClips;
	public AudioClip rotateStartClip;
	public AudioClip recoverClip;
	public AudioClip unfoldClip;
	
	/// <summary>
	/// Volleys left in the current Attack2 round: loaded in OnFinishBeforeAttack2 and decremented
	/// in OnFinishAttack2.
	/// </summary>
	int m_AttackFireCount = 0;
	public float fireProjectilesInterval = 0.1f;
	public float projectileSpeed = 3f;
	public float projectileRotationSpeed = 720f;
	public float damagedProjectileSpeedRate = 1.2f;
	public float projectileAngleSpeed = 19f;
	public int attack2FireCount = 5;
	
	float m_AttackMoveSpeed = 0;
	public float attackMoveSpeed = 5f;
	float m_MovingDuration = 0;
	public float damagedSpeedRate = 1.5f;
	public float damagedAttackMoveSpeedRate = 1.5f;
	public float trailParticleIntervalTime = 2f;
	
	float m_ProjectileStartAngle = 0;
	
	public int projectileDirectionCount = 2;
	public int projectileDirectionCount_Damaged = 3;

	public override void WakeUp()
	{
		base.WakeUp();
		SetState (MovingObject.State.Provoke);
	}

	/// <summary>
	/// Only Attack, Idle and Move allow a hit state change; Provoke, Attack2 and every Before/After
	/// state return false.
	/// </summary>
	protected override bool CanChangeHitState ()
	{
		if (m_State == MovingObject.State.Attack || m_State == MovingObject.State.Idle || m_State == MovingObject.State.Move)
		{
			return true;
		}
		return false;
	}

	protected override void StartDie()
	{
		base.StartDie();
		spiralProjectiles.StopFire();
		StartCoroutine (ChangeToSolid ());
	}

	protected override void Awake()
	{
		base.Awake();
	}
	
	public override void Init()
	{
		base.Init();
		
		m_ItemDropHeight = 0.8f;
		
		InitAttack();
		
		pointAttackMove.Init (1);
		pointMove.Init (0);
		// Halts firing and removes any projectiles still alive, so a new fight starts with an
		// empty spiral.
		spiralProjectiles.StopFire ();
		spiralProjectiles.RemoveAllProjectile();
		CheckAndSetDamagedMode ();
	}

	protected override void InitAttack ()
	{
		base.InitAttack();
		
		// The damaged state scales movement: with speed 2 and damagedSpeedRate 1.5, m_Speed
		// becomes 3, and attackMoveSpeed 5 becomes 7.5.
		m_Speed = speed * (m_DamageState == DamageState.Damaged ? damagedSpeedRate : 1);
		m_AttackMoveSpeed = attackMoveSpeed * (m_DamageState == DamageState.Damaged ? damagedAttackMoveSpeedRate : 1);

		float projectileSpeedRate = m_DamageState == DamageState.Damaged ? damagedProjectileSpeedRate : 1;
		// The interval is floored at 0.002, so a setting of 0 or less still gives a positive fire
		// interval.
		float fireInterval = Mathf.Max (0.002f, fireProjectilesInterval);
		// Enum value 0 uses projectileDirectionCount (2); any other damage state uses
		// projectileDirectionCount_Damaged (3).
		spiralProjectiles.directionCount = (int)m_DamageState == 0 ? projectileDirectionCount : projectileDirectionCount_Damaged;
		spiralProjectiles.Init (attackPositionTransform, projectileSpeedRate * projectileSpeed, fireInterval, m_ProjectileStartAngle, projectileAngleSpeed, rotationSpeed:projectileRotationSpeed);
	}

	protected override void Update ()
	{
		base.Update();
		
		if (m_State == MovingObject.State.Attack)
		{
			if (Utils.IsArrived (pointAttackMove.targetPos, transform.position))
			{
				// A point with a non-negative attackPositionIndex ends the charge in AfterAttack.
				// Any other point only shakes the camera and plays a random impact clip, and the
				// charge goes on.
				if (pointAttackMove.attackPositionIndex >= 0)
				{
					SetState (MovingObject.State.AfterAttack);
				}
				else
				{
					SceneSingleton<CameraManager>.Instance.Shake(0.3f);
					SoundManager.Instance.PlayEffect (moveHitClips[Random.Range(0, moveHitClips.Length)]);
				}
				// The path advances in both cases, so the next charge after AfterAttack heads for
				// the following point.
				pointAttackMove.GoNextTargetPos ();
				// Presetting the timer to the interval makes the first moving frame spawn a trail:
				// 2 + deltaTime exceeds 2, and then the timer resets to 0.
				m_MovingDuration = trailParticleIntervalTime;
			}
			else
			{
				transform.position = Vector3.MoveTowards (transform.position, pointAttackMove.targetPos, m_AttackMoveSpeed * Time.deltaTime);
				m_MovingDuration += Time.deltaTime;
				if (m_MovingDuration > trailParticleIntervalTime)
				{
					m_MovingDuration = 0;
					var trailObject = objectPool.GetObjectForType(trailPritlcleObject.name);
					trailObject.transform.position = gameObject.transform.position;
					trailObject.transform.LookAt(-pointAttackMove.targetPos, Vector3.back);
				}
			}
		}
		else if (m_State == MovingObject.State.Move)
		{
			if (Utils.IsArrived (pointMove.targetPos, transform.position))
			{
				OnFinishMove ();
			}
			else
			{
				transform.position = Vector3.MoveTowards (transform.position, pointMove.targetPos, m_Speed * Time.deltaTime);
			}
		}
	}

	public override void StartProvoke()
	{
		base.StartProvoke ();
		CheckAndSetDamagedMode ();

		spiralProjectiles.StopFire ();

		// Invincible only for the provoke; OnFinishProvoke clears it.
		invincible = true;
	}
	
	public override void OnFinishProvoke ()
	{
		base.OnFinishProvoke ();

		invincible = false;

		// Damaged bosses skip the walk and go straight to the charge wind-up.
		if (m_DamageState == DamageState.Damaged)
		{
			SetState (MovingObject.State.BeforeAttack);
		}
		else
		{
			SetState (MovingObject.State.Move);
		}
	}

	public override void OnFinishIdle()
	{
		base.OnFinishIdle ();
		// Idle leads to a volley only while the stage is playing and the player lives; otherwise
		// this method sets no state.
		if (SceneSingleton<StageManager>.Instance.isPlaying && m_Player.IsDead () == false)
		{
			SetState (MovingObject.State.BeforeAttack2, true);
		}
	}

	protected override void StartMove()
	{
		base.StartMove();
		
		// Each walk targets the next pointMove point, which Update then moves toward at m_Speed.
		pointMove.GoNextTargetPos();
	}

	public override void OnFinishMove()
	{
		if (IsDead ()) return;

		base.OnFinishMove();
		SetState(MovingObject.State.BeforeAttack2, false);
	}

	protected override void StartBeforeAttack2()
	{
		base.StartBeforeAttack2();
		SoundManager.Instance.PlayEffect (beforeAttack2Clip);
	}

	public override void OnFinishBeforeAttack2()
	{
		if (IsDead ()) return;

		base.OnFinishBeforeAttack2();
		// The round counter is loaded before Attack2 starts, and each finished Attack2 uses one.
		m_AttackFireCount = attack2FireCount;
		SetState(MovingObject.State.Attack2, false);

		SoundManager.Instance.PlayEffect (rotateStartClip);
	}

	protected override void StartAttack2()
	{
		base.StartAttack2();
		SoundManager.Instance.PlayEffect (attack2Clip);
		
		spiralProjectiles.StartFire();
		SoundManager.Instance.PlayEffect (rotateClips[Random.Range(0, rotateClips.Length)]);
	}

	public void OnPlayRotateSound()
	{
		SoundManager.Instance.PlayEffect (rotateClips[Random.Range(0, rotateClips.Length)]);
		SoundManager.Instance.PlayEffect (rotateStartClip);
	}
	
	public override void OnFinishAttack2()
	{
		if (IsDead ()) return;
	
		base.OnFinishAttack2();
		m_AttackFireCount--;
		
		// With attack2FireCount 5, Attack2 runs five times: the counter goes 4, 3, 2, 1 and
		// repeats each time, then 0 stops. A value of 0 or less still gives one volley.
		if (m_AttackFireCount > 0)
		{
			// 지속수만큼 발사하지 않았다면 반복
			SetState(MovingObject.State.Attack2, true);
		}
		else
		{
			spiralProjectiles.StopFire();
			SetState(MovingObject.State.AfterAttack2, false);
		}
	}

	protected override void StartAfterAttack2()
	{
		base.StartAfterAttack2 ();
		SoundManager.Instance.PlayEffect (afterAttack2Clip);
	}
	
	public override void OnFinishAfterAttack2()
	{
		if (IsDead ()) return;

		base.OnFinishAfterAttack2();
		// A dead player sends the boss to Idle instead of into the charge wind-up.
		if (m_Player.IsDead ())
		{
			SetState(MovingObject.State.Idle);
		}
		else
		{
			SetState(MovingObject.State.BeforeAttack);
		}
	}
	
	public override void OnFinishBeforeAttack()
	{
		if (IsDead ()) return;

		base.OnFinishBeforeAttack();
		SetState(MovingObject.State.Attack);
	}
	
	public void OnPlayRecoverSound()
	{
		SoundManager.Instance.PlayEffect (recoverClip);
	}

	protected override void StartBeforeAttack()
	{
		base.StartBeforeAttack ();

		SoundManager.Instance.PlayEffect (unfoldClip);
	}

	protected override void StartAttack()
	{
		base.StartAttack();
		SoundManager.Instance.PlayEffect (rotateClips[Random.Range(0, rotateClips.Length)]);
	}
	
	protected override void StartAfterAttack()
	{
		base.StartAfterAttack ();
		SoundManager.Instance.PlayEffect (afterAttackClip);
	}

	public override void OnFinishAttack()
	{
		if (IsDead ()) return;

		base.OnFinishAttack();
		// Attack loops on itself; only Update reaching an attack position moves it on to
		// AfterAttack.
		SetState(MovingObject.State.Attack, true);
	}
	
	public override void OnFinishAfterAttack()
	{
		if (IsDead ()) return;

		base.OnFinishAfterAttack();
		if (m_Player.IsDead ())
		{
			SetState(MovingObject.State.Idle);
		}
		else
		{
			// In this class Move is entered only from OnFinishProvoke, so after that the loop
			// alternates volleys and charges.
			SetState(MovingObject.State.BeforeAttack2, true);
		}
	}
}
