/*
 * Controls a boss that, after a provoke with the camera on it, walks a point path and picks an
 * attack from the index of each point it reaches. Index 0 is a slide toward the player, 1 a spiral
 * projectile burst and 2 a third attack. Each attack returns to Move, or to Idle when the player
 * is dead. The slide moves only while OnStartSlide has set isInSlide. Update then translates the
 * boss each frame until it passes a limit transform, drops falling projectiles, shakes the camera
 * and enters AfterAttack. Item drops are passed to otto2Controller.
 */
using UnityEngine;

public class SuperOtto : EnemyObject
{
	public AudioClip[] provokeClipArray;
	public AudioClip[] footStepClipArray;
	public AudioClip[] attack1ClipArray;
	public AudioClip[] attack2ClipArray;
	public AudioClip[] attack3ClipArray;

	public Otto2Controller otto2Controller;
	public Transform attackPositionTransform;
	public ObjectPool objectPool;
	public PointMove pointMove;
	
	public Transform slideLeftTopLimit;
	public Transform slideRightBottomLimit;
	public GameObject slideAttackHitArea;

	[Header ("Attack1 Slide")]
	public float slideMoveSpeed = 20f;
	public float slideAngleLimit = 90f;
	public FallingSpawner fallingSpanwer;
	public float fallingProjectileSpeed = 8f;
	public int fallingProjectileCount = 4;
	float m_FallingProjectileTargetRadius = 10f;
	public LinearProjectiles linearProjectiles;

	[Header ("Attack2 Spiral Projectile")]
	public SpiralProjectiles spiralProjectiles;
	public float projectileSpeed = 5f;
	public float projectileAngleSpeed = 15f;
	public float projectilesInterval = 0.1f;

	/// <summary>
	/// Index of the next footstep clip; it wraps to 0 once it reaches the array length, so three
	/// clips play 0, 1, 2, 0, 1.
	/// </summary>
	int m_FootStepSoundIndex = 0;

	bool m_IsInSlide = false;
	bool isInSlide
	{
		get { return m_IsInSlide; }
		// The setter also toggles slideAttackHitArea, so the slide hit area is active only while
		// sliding.
		set 
		{
			m_IsInSlide = value;
			slideAttackHitArea.SetActive (value);
		}
	}
	/// <summary>
	/// Set in CheckAndStartAttack1 from the player angle; read by the slide movement and the body
	/// rotation.
	/// </summary>
	Vector3 m_SlideDirection;

	public enum SOUND_CASE
	{
		provoke1, 
		provoke2, 
	}
	
	public void OnPlayProvokeSound(int index)
	{
		// An index at or past the array length plays nothing; the attack sound handlers below use
		// the same guard.
		if (provokeClipArray.Length > index)
		{
			SoundManager.Instance.PlayEffect(provokeClipArray[index]);
		}
	}
	
	public void OnPlayFootStepSound()
	{
		if (m_FootStepSoundIndex >= footStepClipArray.Length)
		{
			m_FootStepSoundIndex = 0;
		}
		SoundManager.Instance.PlayEffect(footStepClipArray[m_FootStepSoundIndex]);
		m_FootStepSoundIndex++;
	}
	
	public void OnPlayAttack1Sound(int index)
	{
		if (attack1ClipArray.Length > index)
		{
			SoundManager.Instance.PlayEffect(attack1ClipArray[index]);
		}
	}
	
	public void OnPlayAttack2Sound(int index)
	{
		if (attack2ClipArray.Length > index)
		{
			SoundManager.Instance.PlayEffect(attack2ClipArray[index]);
		}
	}
	
	public void OnPlayAttack3Sound(int index)
	{
		if (attack3ClipArray.Length > index)
		{
			SoundManager.Instance.PlayEffect(attack3ClipArray[index]);
		}
	}

	public void OnPlaySound(SOUND_CASE cs)
	{
		switch (cs)
		{
		case SOUND_CASE.provoke1:
			SoundManager.Instance.PlayEffect(provokeClip);
			break;
		// provoke2 plays damagedClip, not a clip from provokeClipArray.
		case SOUND_CASE.provoke2:
			SoundManager.Instance.PlayEffect(damagedClip);
			break;
		}
	}

	public override void Init()
	{
		base.Init ();
		// Slide state is reset first, so the hit area is off and the animator speed and body
		// rotation are restored.
		StopSlide ();
		InitAttack ();
		
		pointMove.Init (0);
		spiralProjectiles.StopFire ();
		objectPool.Reset ();
	}

	public override void DropItem(int damage, Vector3 dropPosition)
	{
		// The given dropPosition is ignored; the drop uses this transform's position.
		otto2Controller.DropItem (damage, transform.position);
	}
	
	public override void DropDieItems()
	{
		otto2Controller.DropDieItems ();
	}
	
	protected override void InitAttack()
	{
		base.InitAttack();
		
		m_Speed = speed;
		fallingSpanwer.Init (m_Player.transform);
		fallingSpanwer.SetValues (m_FallingProjectileTargetRadius, fallingProjectileSpeed);
		// The spiral starts at -90 with a fixed rotationSpeed of 1500.
		spiralProjectiles.Init (attackPositionTransform, projectileSpeed, projectilesInterval, -90, projectileAngleSpeed, rotationSpeed: 1500f);
	}

	protected override bool CanChangeHitState ()
	{
		// Only Idle and Move allow a hit state change, so each attack, the slide included, plays
		// through when hit.
		if (m_State == MovingObject.State.Idle || m_State == MovingObject.State.Move)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Empty override, so calls to it change nothing for this enemy.
	/// </summary>
	protected override void CheckAndSetDamagedMode ()
	{}

	protected override void Update ()
	{
		base.Update ();

		if (m_State == MovingObject.State.Move)
		{
			if (Utils.IsArrived (pointMove.targetPos, transform.position))
			{
				// The index of the point just reached picks the attack: 0 tries a slide, 1 starts
				// Attack2, 2 starts Attack3. Any other index only moves on.
				int targetPointIndex = pointMove.attackPositionIndex;
				if (targetPointIndex == 0) // 슬라이드 공격
				{
					CheckAndStartAttack1 ();
				}
				else if (targetPointIndex == 1) // 투사체 공격
				{
					SetState (MovingObject.State.Attack2);
				}
				else if (targetPointIndex == 2)
				{
					SetState (MovingObject.State.Attack3);
				}
				
				// Advancing after the choice means the next Move heads for the following point.
				pointMove.GoNextTargetPos ();
			}
			else
			{
				transform.position = Vector3.MoveTowards (transform.position, pointMove.targetPos, m_Speed * Time.deltaTime);
			}
		}
		else if (m_State == MovingObject.State.Attack && isInSlide)
		{
			// Sliding needs both the Attack state and isInSlide; in the Attack state alone, before
			// OnStartSlide, the boss stays in place.
			transform.Translate(m_SlideDirection * slideMoveSpeed * Time.deltaTime);
			// 범위를 벗어났다면 슬라이딩을 정지 하고 떨어지는 투사체(fallingSpanwer)를 발싸
			if (slideLeftTopLimit.position.x > transform.position.x && m_SlideDirection.x < 0
			    || slideRightBottomLimit.position.x < transform.position.x && m_SlideDirection.x > 0
			    || slideLeftTopLimit.position.y < transform.position.y && m_SlideDirection.y > 0
			    || slideRightBottomLimit.position.y > transform.position.y && m_SlideDirection.y < 0)
			{
				// The slide ends only on passing a limit on the side it is heading for. For
				// example, moving left (x < 0) with x below slideLeftTopLimit's x ends it; a limit
				// behind the boss is ignored.
				StopSlide ();
				StartFallingProjectile ();
				SceneSingleton<CameraManager>.Instance.Shake (0.7f);
				SetState (MovingObject.State.AfterAttack);
				
				OnPlayAttack1Sound(2);
			}
		}
	}
	
	public override void WakeUp()
	{
		base.WakeUp();
		SetState (MovingObject.State.Provoke);
	}

	protected override void StartDie ()
	{
		base.StartDie ();
		StopSlide ();
		spiralProjectiles.StopFire ();
		StartCoroutine (ChangeToSolid ());
	}

	public override void StartProvoke()
	{
		// Invincibility is set before base.StartProvoke runs and cleared in OnFinishProvoke.
		invincible = true;
		base.StartProvoke ();

		// The camera follows the boss during the provoke and returns to the player when the
		// provoke ends.
		SceneSingleton<CameraManager>.Instance.ChangeTarget (transform, 0.5f);
	}
	
	public override void OnFinishProvoke ()
	{
		base.OnFinishProvoke ();
		invincible = false;
		SetState (MovingObject.State.Move);
		SceneSingleton<CameraManager>.Instance.ChangeTarget (m_Player.transform, 0.5f);
	}

	public override void OnFinishIdle()
	{
		base.OnFinishIdle ();
		if (SceneSingleton<StageManager>.Instance.isPlaying && m_Player.IsDead () == false)
		{
			SetState (MovingObject.State.Move);
		}
	}

	protected override void StartMove ()
	{
		base.StartMove ();
	}

	void CheckAndStartAttack1 ()
	{
		// 플레이어 방향이 허용 각도 안이면 공격 아니면 이동
		float directionAngle = Utils.DirectionToAngle (m_Player.transform.position - transform.position);
		// Adding 360 and taking the remainder maps the angle into 0–360, so -45 becomes 315.
		directionAngle += 360f;
		directionAngle %= 360f;
		// With slideAngleLimit 90 the bounds are 0 and 180. Angles strictly between them fall back
		// to Move and all others slide: 315 slides, 90 does not.
		if (directionAngle > (270 + slideAngleLimit) % 360
		    && directionAngle < (270 - slideAngleLimit) % 360)
		{
			SetState (MovingObject.State.Move);
		}
		else
		{
			SetState (MovingObject.State.Attack);
		}
		// The direction is stored in both branches but is only used by a slide.
		m_SlideDirection = Utils.AngleToDirection (directionAngle);
	}
	
	void StartFallingProjectile ()
	{
		for (int i = 0; i < fallingProjectileCount; i++)
		{
			var fallingProjectile = (SuperOttoFallingProjectile)fallingSpanwer.Fire (Vector3.zero);
			// Only the first projectile in the volley plays its land clip, so four landings give
			// one sound.
			fallingProjectile.SetValue (linearProjectiles, i == 0);
		}
	}

	public void OnStartSlide ()
	{
		isInSlide = true;
		// Animator speed 0 holds the pose during the slide; StopSlide puts it back to 1.
		m_Animator.speed = 0;
		// The body turns to the slide angle plus 90 degrees about the z axis; StopSlide resets it
		// to identity.
		bodyTransform.rotation = Quaternion.AngleAxis (90 + Utils.DirectionToAngle (m_SlideDirection), Vector3.forward);
	}
	
	void StopSlide ()
	{
		isInSlide = false;
		m_Animator.speed = 1;
		bodyTransform.rotation = Quaternion.identity;
	}

	public override void OnFinishAttack()
	{
		if (IsDead ()) return;

		base.OnFinishAttack();
		SetState(MovingObject.State.AfterAttack);
	}
	
	public override void OnFinishAfterAttack()
	{
		if (IsDead ()) return;
		
		base.OnFinishAfterAttack();
		
		// A dead player sends the boss to Idle; otherwise it walks on. Attack2 and Attack3 end the
		// same way.
		if (m_Player.isDead)
		{
			SetState(MovingObject.State.Idle);
		}
		else
		{
			SetState(MovingObject.State.Move);
		}
	}

	protected override void StartAttack2()
	{
		base.StartAttack2();
	}

	public void OnStartProjectile ()
	{
		spiralProjectiles.StartFire ();
	}

	public void OnStopProjectile ()
	{
		spiralProjectiles.StopFire ();
	}

	public override void OnFinishAttack2()
	{
		if (IsDead ()) return;

		base.OnFinishAttack2();
		if (m_Player.isDead)
		{
			SetState(MovingObject.State.Idle);
		}
		else
		{
			SetState(MovingObject.State.Move);
		}
	}
	
	protected override void StartAttack3()
	{
		base.StartAttack3();
	}
	
	public override void OnFinishAttack3()
	{
		if (IsDead ()) return;

		base.OnFinishAttack3();
		if (m_Player.isDead)
		{
			SetState(MovingObject.State.Idle);
		}
		else
		{
			SetState(MovingObject.State.Move);
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
	}

	void OnCollisionEnter2D (Collision2D coll)
	{
		if (coll.gameObject.CompareTag ("Player") && IsDead () == false)
		{
			// Touching the living boss pulls the player back from the boss's position.
			m_Player.StartPullBack (transform.position);
		}
	}
}
