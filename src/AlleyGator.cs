/*
 * A stationary boss that waits in Idle and then plays the next entry of a repeating attack
 * pattern, returning to Idle after each attack. InitAttack sets up three spiral projectile
 * emitters and the idle length for the current damage state. Animation events start and stop the
 * emitters and their sounds. On death the emitters stop, then after delays the boss turns Solid,
 * the stage clear dialogue runs for the Main type, and the player obstacle is removed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Assertions;

public class AlleyGator : EnemyObject {
	public enum AttackPattern {
		Attack1,
		Attack2,
		Attack3,
		Idle,
	}

	/// <summary>
	/// Each entry uses up one idle period. An Idle entry just adds another wait before the next
	/// attack.
	/// </summary>
	public AttackPattern[] attackPattern = new AttackPattern[] {
		AttackPattern.Attack1, AttackPattern.Attack2, AttackPattern.Idle, AttackPattern.Attack3
	};
	
	public AttackPattern[] attackPattern_Damaged = new AttackPattern[] {
		AttackPattern.Attack1, AttackPattern.Attack2, AttackPattern.Attack3
	};
	
	public float attack1LeftMinStartAngle = -60f;
	public float attack1LeftMaxStartAngle = -30f;
	
	public float attack1LeftProjectileSpeed = 3f;
	public float attack1LeftProjectileSpeed_Damaged = 3.5f;

	public float attack1LeftSpeedDecreaseRate = 0.25f;
	public int attack1LeftParallelCount = 3;
	
	public float attack1LeftFireInterval = 0.3f;
	public float attack1LeftFireInterval_Damaged = 0.25f;
	
	public float attack1LeftAngleSpeed = -20f;
	public float attack1LeftAngleSpeed_Damaged = -17f;
	
	public float attack1RightStartAngle = -90f;
	
	public float attack1RightProjectileSpeed = 3.5f;
	public float attack1RightProjectileSpeed_Damaged = 4f;

	public float attack1RightSpeedDecreaseRate = 0.4f;
	public int attack1RightParallelCount = 2;
	
	public float attack1RightFireInterval = 0.05f;
	public float attack1RightFireInterval_Damaged = 0.04f;
	
	public float attack1RightAngleSpeed = 15f;
	public float attack1RightAngleSpeed_Damaged = 18f;
	
	public float attack2MinStartAngle = -105f;
	public float attack2MaxStartAngle = -75f;
	
	public float attack2ProjectileSpeed = 3.5f;
	public float attack2ProjectileSpeed_Damaged = 3.5f;

	public float attack2SpeedDecreaseRate = 0.12f;
	public int attack2ParallelCount = 4;
	public int attack2ParallelCount_Damaged = 4;
	
	public float attack2FireInterval = 0.07f;
	public float attack2FireInterval_Damaged = 0.06f;
	
	public float attack2AngleSpeed = 15f;
	public float attack2AngleSpeed_Damaged = 17f;
	
	public float idleDurationTime = 4f;
	public float idleDurationTime_Damaged = 2.5f;

	public AudioClip provokeEyeClip;
	public AudioClip provokeOutClip;
	
	public BaseDoorController elevatorController;

	public ObjectPoolController objectPool;
	
	public SpiralProjectiles attack1LeftProjectiles;
	public LoopSpiralProjectiles attack1RightProjectiles;
	public LoopSpiralProjectiles attack2Projectiles;
	
	public Transform attack1PositionLeft;
	public Transform attack1PositionRight;
	public Transform attack2Position;

	public GameObject playerObstacleInPlay;

	public AnimationLoopUtil animationLoop;
	
	/// <summary>
	/// Set in InitAttack together with resetting the index, so switching to the shorter damaged
	/// pattern never indexes past its end.
	/// </summary>
	private AttackPattern[] m_AttackPattern;
	private uint m_AttackIndex = 0u;

	private float m_ElapsedIdleTime;
	private float m_IdleDurationTime;
	
	/// <summary>
	/// In the editor it warns when any attack1 fire interval is below 0.033. Attack2 intervals are
	/// not checked.
	/// </summary>
	protected override void OnValidate() {
		base.OnValidate();
		
		if ( attack1LeftFireInterval < 0.033f || 
		   attack1LeftFireInterval_Damaged < 0.033f ||
		   attack1RightFireInterval < 0.033f ||
		   attack1RightFireInterval_Damaged < 0.033f
		    ) {
			Debug.LogWarning( "Must Be FireInterval > 0.033f" );
		}
	}
	
	public override void Init() {
		base.Init();
		
		m_ItemDropHeight = 2f;
		m_ItemDropMaxAngle = 290f;
		m_ItemDropMinAngle = 250f;
		m_ElapsedIdleTime = 0f;
		
		// Passing true also resets the object pool, so projectiles already in flight are removed.
		StopAllProjectiles( true );
		
		InitAttack();

		playerObstacleInPlay.SetActive( true );
		
		SetState( State.Provoke , false );

		// Slowed, looping animation until WakeUp restores normal speed and turns the loop off.
		animationLoop.enabled = true;
		m_Animator.speed = 0.5f;
	}

	private void StopAllProjectiles( bool removeToo ) {
		attack1LeftProjectiles.StopFire();
		attack1RightProjectiles.StopFire();
		attack2Projectiles.StopFire();

		if ( removeToo ) {
			objectPool.Reset();
		}
	}

	protected override void InitAttack() {
		base.InitAttack();

		m_AttackIndex = 0u;
		if ( m_DamageState == DamageState.Normal ) {
			m_AttackPattern = attackPattern;
			
			// The left emitter starts at angle 0 here; OnStartAttack1LeftProjectile sets a random
			// start angle each time it fires. The right emitter keeps a fixed start angle.
			attack1LeftProjectiles.Init( attack1PositionLeft, attack1LeftProjectileSpeed, attack1LeftFireInterval, 0f , attack1LeftAngleSpeed, 0f );
			attack1RightProjectiles.Init( attack1PositionRight , attack1RightProjectileSpeed , attack1RightFireInterval , attack1RightStartAngle , attack1RightAngleSpeed , 0f );
			
			attack1LeftProjectiles.SetParallelFireValue( attack1LeftParallelCount, attack1LeftSpeedDecreaseRate );
			attack1RightProjectiles.SetParallelFireValue( attack1RightParallelCount , attack1RightSpeedDecreaseRate);
			
			attack2Projectiles.Init( attack2Position, attack2ProjectileSpeed, attack2FireInterval, 0f , attack2AngleSpeed, 0f );
			attack2Projectiles.SetParallelFireValue( attack2ParallelCount , attack2SpeedDecreaseRate );

			m_IdleDurationTime = idleDurationTime;
		}
		else {
			m_AttackPattern = attackPattern_Damaged;
			
			attack1LeftProjectiles.Init( attack1PositionLeft, attack1LeftProjectileSpeed_Damaged, attack1LeftFireInterval_Damaged, 0f, attack1LeftAngleSpeed_Damaged, 0f );
			attack1RightProjectiles.Init( attack1PositionRight , attack1RightProjectileSpeed_Damaged , attack1RightFireInterval_Damaged , attack1RightStartAngle, attack1RightAngleSpeed_Damaged , 0f );
			
			attack1LeftProjectiles.SetParallelFireValue( attack1LeftParallelCount , attack1LeftSpeedDecreaseRate );
			attack1RightProjectiles.SetParallelFireValue( attack1RightParallelCount , attack1RightSpeedDecreaseRate );
			
			attack2Projectiles.Init( attack2Position, attack2ProjectileSpeed_Damaged, attack2FireInterval_Damaged, 0f , attack2AngleSpeed_Damaged, 0f );
			attack2Projectiles.SetParallelFireValue( attack2ParallelCount_Damaged , attack2SpeedDecreaseRate );

			m_IdleDurationTime = idleDurationTime_Damaged;
		}
	}
	
	/// <summary>
	/// Hit reactions happen only in Idle, never during provoke or an attack.
	/// </summary>
	protected override bool CanChangeHitState() {
		if ( m_State == State.Idle ) {
			return true;
		}
		
		return false;
	}

	protected override void Update() {
		base.Update();
		
		// The timer runs only in Idle while the stage plays and the player is alive. Subtracting
		// keeps the remainder. With 4 s and the default pattern, Attack fires after 4 s, Attack2
		// after the next idle, then one idle passes doing nothing, then Attack3, and the pattern
		// wraps.
		if ( m_State == State.Idle && SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead() ) {
			m_ElapsedIdleTime += Time.deltaTime;
			if ( m_ElapsedIdleTime > m_IdleDurationTime ) {
				m_ElapsedIdleTime -= m_IdleDurationTime;
					
				switch ( m_AttackPattern[m_AttackIndex] ) {
					case AttackPattern.Idle:
						break;

					case AttackPattern.Attack1:
						SetState( State.Attack , false );
						break;
						
					case AttackPattern.Attack2:
						SetState( State.Attack2 , false );
						break;
						
					case AttackPattern.Attack3:
						SetState( State.Attack3 , false );
						break;
				}
				
				++m_AttackIndex;
				if ( m_AttackIndex >= m_AttackPattern.Length ) {
					m_AttackIndex = 0u;
				}
			}
		}
	}

	public override void WakeUp() {
		base.WakeUp();
		SetState( State.Provoke , false );

		m_Animator.speed = 1f;
		animationLoop.enabled = false;

		SoundManager.Instance.PlayEffect3( provokeEyeClip );
	}

	public void OnPlayProvokeOutClip() {
		SoundManager.Instance.PlayEffect3( provokeOutClip );
	}

	public override void StartPlay() {
		base.StartPlay();
		m_Player.StartSecondaryWeapon();
	}

	protected override void StartDie() {
		base.StartDie();
		// Passing false stops firing but leaves projectiles already in flight.
		StopAllProjectiles( false );

		StartCoroutine( ChangeToSolid() );
	}

	/// <summary>
	/// 8 s after death the boss turns Solid. 4 s later the Main enemy starts the stage clear
	/// dialogue and the play obstacle is removed.
	/// </summary>
	protected override IEnumerator ChangeToSolid() {
		yield return new WaitForSeconds( 8f );
		
		SetState( State.Solid , false );

		yield return new WaitForSeconds( 4f );
		
		if ( m_EnemyType == EnemyType.Main ) {
			StartStageClearDialogue();	
		}

		playerObstacleInPlay.SetActive( false );
	}
	
	//DialogueObject.IScriptCallback 인터페이스
	public override void StartProvoke() {
		// Shows the body and stops the emitters before provoking. The damaged provoke uses its own
		// trigger and clip instead of the base provoke.
		bodyTransform.gameObject.SetActive( true );
		
		invincible = true;
		StopAllProjectiles( false );

		if ( m_DamageState == DamageState.Normal ) {
			base.StartProvoke();
		}
		else {
			m_Animator.SetTrigger( MetaData.k_Hash_Provoke_Damaged );
			SoundManager.Instance.PlayEffect( damagedClip );
			ChangeDamagedImage( false );
		}
	}

	public override void OnFinishProvoke() {
		base.OnFinishProvoke();
		invincible = false;
		
		SetState( State.Idle , false );
	}

	//애니메이션
	public void OnStartAttackClip() {
		SoundManager.Instance.PlayEffect3( attackClip );
	}
	
	public void OnStartAfterAttackClip() {
		SoundManager.Instance.PlayEffect3( afterAttackClip );
	}
	
	public void OnStartAttack2Clip() {
		SoundManager.Instance.PlayEffect3( attack2Clip );
	}
	
	public void OnStartAfterAttack2Clip() {
		SoundManager.Instance.PlayEffect3( afterAttack2Clip );
	}
	
	public void OnStartAttack3Clip() {
		SoundManager.Instance.PlayEffect3( attack3Clip );
	}
	
	public void OnStartAfterAttack3Clip() {
		SoundManager.Instance.PlayEffect3( afterAttack3Clip );
	}

	public void OnStartAttack1LeftProjectile() {
		// Each left volley starts at a random angle between attack1LeftMinStartAngle and
		// attack1LeftMaxStartAngle.
		attack1LeftProjectiles.SetStartAngle( UnityEngine.Random.Range( attack1LeftMinStartAngle , attack1LeftMaxStartAngle ) );
		attack1LeftProjectiles.StartFire();
	}	
	
	public void OnStopAttack1LeftProjectile() {
		attack1LeftProjectiles.StopFire();
	}

	public void OnStartAttack1RightProjectile() {
		attack1RightProjectiles.StartFire();
	}
	
	public void OnStopAttack1RightProjectile() {
		attack1RightProjectiles.StopFire();
	}

	public override void OnFinishAttack() {
		if ( IsDead() ) {
			return;
		}
		
		base.OnFinishAttack();
		
		SetState( State.Idle , false );
	}
	
	public void OnStartAttack2Projectile() {
		attack2Projectiles.SetStartAngle( UnityEngine.Random.Range( attack2MinStartAngle , attack2MaxStartAngle ) );
		attack2Projectiles.StartFire();
	}

	public void OnStopAttack2Projectile() {
		attack2Projectiles.StopFire();
	}
	
	public override void OnFinishAttack2() {
		if ( IsDead() ) {
			return;
		}
		
		base.OnFinishAttack2();
		
		SetState( State.Idle , false );
	}
	
	public override void OnFinishAttack3() {
		if ( IsDead() ) {
			return;
		}
		
		base.OnFinishAttack3();
		
		SetState( State.Idle , false );
	}

	/// <summary>
	/// Uses the elevator assigned here when one is set; otherwise it defers to the base class.
	/// </summary>
	public override BaseDoorController GetElevatorController( BaseDoorController controller ) {
		if ( elevatorController != null ) {
			return elevatorController;
		}

		return base.GetElevatorController( controller );
	}
}
