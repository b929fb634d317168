/*
 * A boss enemy that walks between points supplied by pointMove and, depending on which attack
 * position it reaches, either throws molotovs or sweeps a flame while it keeps walking. Update
 * drives the movement, the paced activation of groundFlameArray, the timed spawning of flame
 * projectiles and the molotov targeting countdown. Animation event methods such as OnThrowMolotov,
 * OnStartFlame, OnStartGroundFlame and OnEndFlame set the flags and timers that Update reads.
 * Flames fired outside Provoke get StartGroundFlame as their die callback, so each leaves a ground
 * flame where it ends. On death every soldier is hit for its current HP, and a delayed chain of
 * dialogue, explosions, the Solid state and an event scene follows.
 */
using UnityEngine;
using System;
using System.Collections;

public class Alfonzo : EnemyObject {
	public float attack2MoveSpeed = 0.7f;
	public float groundFlameMoveTime = 0.4f;					
	public float damagedSpeedRate = 1.2f;

	public float molotovSpeedRate = 1f;
	public float molotovTargettingTime = 1f;
	
	public float molotovMaxRange = 1.5f;
	public float molotovMinRange = 0.7f;
	
	public float flameInterval = 0.1f;
	public float flameSpeed = 1.5f;
	public float flameLifeTime = 0.7f;

	public float flameInterval_Damaged = 0.1f;
	public float flameSpeed_Damaged = 1.5f;
	public float flameLifeTime_Damaged = 1f;

	public AudioClip	groundFlameBigClip;
	public AudioClip	groundFlameSmallClip;
	public AudioClip	groundFlameLastClip;

	public AudioClip	flameLoopingClip;
	public AudioClip	flameStartClip;

	public AudioClip[]	footstepClipArray;

	public AudioClip[]	explosionClipArray;

	public Transform attack1PositionTransform;
	public ThrowProjectileController throwController;
	public ProjectileController projectileController;
	
	public PointMove	pointMove;
	
	public ElectricSoldier[] soldierArray;

	public GameObject[] groundFlameArray;
	public GameObject groundFlameObject;
	public GameObject flameObject;
	
	public Transform flameStartPoint;
	public Transform flameEndPoint;

	/// <summary>
	/// Landing point of the first molotov. It is fixed to the player's position when the targeting
	/// countdown runs out, or at throw time if the countdown is still running.
	/// </summary>
	private Vector3 m_MolotovTarget = Vector3.zero;
	/// <summary>
	/// Countdown started from molotovTargettingTime in StartAttack and StartAfterAttack2. While it
	/// is positive, the molotov target still follows the player.
	/// </summary>
	private float m_FlameTargettingTime = 0f;

	/// <summary>
	/// Flame settings that OnStartFlame uses only when it is called in the Provoke state.
	/// </summary>
	private float provokeFlameInterval = 0.08f;
	private float provokeFlameSpeed = 1.5f;
	private float provokeFlameLifeTime = 1.2f;

	/// <summary>
	/// Copied in by OnStartFlame and read by Update each frame while m_IsInFlameFire is set.
	/// </summary>
	private bool m_IsInFlameFire;
	private float m_FlameFireElapseTime;
	private float m_FlameInterval;
	private float m_FlameSpeed;
	private float m_FlameLifeTime;
	
	/// <summary>
	/// Stays false until the Attack2 walk reaches its point. Until then Update keeps moving the
	/// boss, and OnFinishAttack2 moves on to AfterAttack2 only once it is true.
	/// </summary>
	private bool m_IsArrivedAttack2Move = false;
	
	/// <summary>
	/// Incremented before use, so with 3 clips the steps play clips 1, 2, 0, 1 and so on.
	/// </summary>
	private uint m_FootStepIndex = 0u;

	private Vector3[] m_FlameAttackOriginalPosition;

	/// <summary>
	/// Counts only time spent walking in Attack2, so ground flames advance only while the boss
	/// moves. A pair is lit each time this passes groundFlameMoveTime.
	/// </summary>
	private float m_Attack2ElapsedTime;
	private int m_GroundFlameIndex;
	private bool m_IsInGrondFlame;

	protected override void Awake() {
		base.Awake();

		m_Animator.SetFloat(MetaData.k_Hash_MoveY, -1f);

		// One saved world position per entry of groundFlameArray, at the same index.
		m_FlameAttackOriginalPosition = new Vector3[groundFlameArray.Length];
		for ( var i = 0 ; i < groundFlameArray.Length; ++i ) {
			m_FlameAttackOriginalPosition[i] = groundFlameArray[i].transform.position;
		}
	}

	public override void Init() {
		base.Init();
		
		m_ItemDropHeight = 0.8f;
		m_ItemDropSpeed = 4.5f;

		m_FootStepIndex = 0u;

		InitAttack();
		
		pointMove.Init(0, null);
		
		m_IsInFlameFire = false;

		m_IsInGrondFlame = false;

		projectileController.Reset();
		
		for ( var i = 0 ; i < soldierArray.Length ; ++i ) {
			soldierArray[i].Init();
		}		
	}

	protected override void InitAttack() {
		base.InitAttack();

		// In the damaged state, with speed 2 and damagedSpeedRate 1.2, the walking speed becomes
		// 2.4.
		if ( m_DamageState == DamageState.Normal ) {
			m_Speed = speed;
		}
		else {
			m_Speed = speed * damagedSpeedRate;
		}
	}

	/// <summary>
	/// Hit reactions are allowed only while idling or walking.
	/// </summary>
	protected override bool CanChangeHitState() {
		if ( m_State == State.Idle || m_State == State.Move ) {
			return true;
		}
		
		return false;
	}

	public void OnStartFootStepClip() {
		// Returns early on an empty array, which also avoids a modulo by zero below.
		if ( footstepClipArray.Length == 0 ) {
			return;
		}
		
		m_FootStepIndex++;
		SoundManager.Instance.PlayEffect( footstepClipArray[m_FootStepIndex % footstepClipArray.Length] );
	}

	protected override void Update() {
		base.Update();

		// Movement runs in Move, and in Attack2 only until arrival. After that Attack2 stands
		// still while the flame keeps firing.
		if ( m_State == State.Move || (m_State == State.Attack2 && !m_IsArrivedAttack2Move) ) {
			if ( Utils.IsArrived( pointMove.targetPos , transform.position , 0.01f ) ) {
				if ( m_Player.isDead ) {
					SetState( State.Idle , false );
					m_IsInGrondFlame = false;
					return;
				}

				// Attack positions 0 and 1 lead to the molotov attack, 2 and 3 to BeforeAttack2.
				// Any other index changes no state but still advances the target.
				if ( pointMove.attackPositionIndex == 0 || pointMove.attackPositionIndex == 1 ) {
					SetState( State.Attack , false );
				}
				else if ( pointMove.attackPositionIndex == 2 || pointMove.attackPositionIndex == 3 ) {		 
					SetState( State.BeforeAttack2 , false );
				}

				// The target advances after the next state is chosen, so the following walk heads
				// to the next point.
				pointMove.GoNextTargetPos();
				// m_State is read after the SetState call above, so the arrival flag depends on
				// whether the boss is still in Attack2.
				if ( m_State == State.Attack2 ) {
					m_IsArrivedAttack2Move = true;
				}
			}
			else {
				if ( m_State == State.Attack2 ) {
					// Attack2 walks at attack2MoveSpeed and accumulates the time that paces the
					// ground flames.
					transform.position = Vector3.MoveTowards( transform.position , pointMove.targetPos , attack2MoveSpeed * Time.deltaTime );
					m_Attack2ElapsedTime += Time.deltaTime;
				}
				else {
					transform.position = Vector3.MoveTowards( transform.position , pointMove.targetPos , m_Speed * Time.deltaTime );
				}
			}
		}

		// Subtracting keeps the remainder, and each tick lights up to two more flames. With 6
		// flames the index goes 2, 4, 6, which plays the big, small and last clips in that order.
		// OnStartGroundFlame presets the elapsed time so the first pair lights on the next Update.
		if ( m_IsInGrondFlame && m_Attack2ElapsedTime >= groundFlameMoveTime ) {
			m_Attack2ElapsedTime -= groundFlameMoveTime;
			
			for ( var i = 0 ; i < 2 ; ++i ) {
				if ( m_GroundFlameIndex >= groundFlameArray.Length ) {
					break;
				}

				groundFlameArray[m_GroundFlameIndex].gameObject.SetActive( true );
				m_GroundFlameIndex++;
			}

			if ( m_GroundFlameIndex >= groundFlameArray.Length ) {
				m_IsInGrondFlame = false;
			}

			if ( m_GroundFlameIndex <= 2 ) {
				SoundManager.Instance.PlayEffect( groundFlameBigClip );
			}
			else if ( m_GroundFlameIndex >= groundFlameArray.Length ) {
				SoundManager.Instance.PlayEffect( groundFlameLastClip );
			}
			else {
				SoundManager.Instance.PlayEffect( groundFlameSmallClip );
			}

			SceneSingleton<CameraManager>.Instance.Shake( 0.25f, 0.2f, 0.017f, true );
		}

		// At most one flame spawns per frame. With an interval of 0.1 and a 0.25 s frame, one
		// flame spawns and 0.15 carries over, so the next frame spawns another.
		if ( m_State == State.Provoke || m_State == State.Attack3 || m_State == State.Attack2 ) {
			if ( m_IsInFlameFire ) {
				m_FlameFireElapseTime += Time.deltaTime;
				if ( m_FlameFireElapseTime >= m_FlameInterval ) {
					m_FlameFireElapseTime -= m_FlameInterval;
					
					// Flames fly in the direction from the start point to the end point and spawn
					// at the end point.
					var angle = Utils.CalAngleDegree( flameStartPoint.position, flameEndPoint.position );
					var flame = projectileController.StartSimpleLifeTimeProjectile( flameObject.name, (Vector3)flameEndPoint.position, angle, m_FlameSpeed, m_FlameLifeTime ) as AlfonzoFlame;
					// Provoke flames get no callback, which also disables their collider in
					// AlfonzoFlame.
					if ( m_State == State.Provoke ) {
						flame.SetStartDieCallback( null );
					}
					else {
						flame.SetStartDieCallback( StartGroundFlame );
					}
				}
			}
		}
        else if (m_State == State.Attack || m_State == State.AfterAttack2 ) {
			// When the countdown reaches zero, the player's position at that moment becomes the
			// molotov target.
			if ( m_FlameTargettingTime > 0f ) {
				m_FlameTargettingTime -= Time.deltaTime;
				if ( m_FlameTargettingTime <= 0f ) {
				    m_MolotovTarget = m_Player.transform.position;
				}
			}
		}
	}

	public override void WakeUp() {
		base.WakeUp();
		SetState( State.Provoke , false );
	}

	protected override void StartDie() {
		// Stops the looping flame audio on effect channel 3. The cleared flags below stop Update
		// from spawning flames or lighting ground flames.
		SoundManager.Instance.StopEffect3Loop();
		SoundManager.Instance.StopEffect3();

		base.StartDie();
		m_IsInFlameFire = false;
		m_IsInGrondFlame = false;

		StartCoroutine( ChangeToSolid() );

		for ( var i = 0 ; i < soldierArray.Length ; ++i ) {
			soldierArray[i].OnHit( new HitInfo( (int)soldierArray[i].currentHp ) );
		}
	}

	/// <summary>
	/// Waits 11 s, then starts the death dialogue with StartEventScene as its completion callback.
	/// </summary>
	protected override IEnumerator ChangeToSolid() {
		yield return new WaitForSeconds( 11f );
		SceneSingleton<StageManager>.Instance.StartEnemyDieDialogue( StartEventScene , true );
	}

	private void StartEventScene() {
		StartCoroutine( DisplayEventScene() );
	}

	/// <summary>
	/// Order: the explosions start, 0.3 s later the boss turns Solid, and 2 s after that the event
	/// scene starts and ends in the stage clear dialogue.
	/// </summary>
	private IEnumerator DisplayEventScene() {
		StartExplosion();
		yield return new WaitForSeconds( 0.3f );
		SetState( State.Solid , false );

		yield return new WaitForSeconds( 2f );
		SceneSingleton<StageManager>.Instance.StartEnemyDieEventScene( StartStageClearDialogue );
	}

	private void StartExplosion() {
		StartCoroutine( Explosion( 0	 ) );
	}

	/// <summary>
	/// Chains itself for indices 0 and 1, waiting k_DieDropItemInterval between them. explosionInfo
	/// therefore needs at least two entries, while the clip index wraps by modulo.
	/// </summary>
	private IEnumerator Explosion( int index ) {
		var explosionInfo = m_DiePointExplosion.explosionInfo[index];
		SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion( explosionInfo.positionTransform.position, explosionInfo.scale, 0 );
		if ( explosionInfo.isShake ) {
			SceneSingleton<CameraManager>.Instance.Shake( explosionInfo.shakeTime, explosionInfo.shakeIntensity, 0.017f, true );
		}

		SoundManager.Instance.PlayEffect( explosionClipArray[index % explosionClipArray.Length] );

		yield return new WaitForSeconds( k_DieDropItemInterval );
		index++;
		if ( index < 2 ) {
			StartCoroutine( Explosion( index ) );
		}
	}

	//DialogueObject.IScriptCallback 인터페이스
	public override void StartProvoke() {
		base.StartProvoke();

		// Invincible for the whole provoke, with both flame flags cleared.
		invincible = true;
		m_IsInFlameFire = false;
		m_IsInGrondFlame = false;

		if ( m_DamageState == DamageState.Normal ) {
			SoundManager.Instance.PlayEffect( provokeClip );
		}
		else {
			SoundManager.Instance.PlayEffect( damagedClip );
		}
	}

	public override void OnFinishProvoke() {
		base.OnFinishProvoke();
		invincible = false;

		SetState( State.Move , false );
	}
	
	public override void StartPlay() {
		base.StartPlay();

		for ( var i = 0 ; i < soldierArray.Length ; ++i ) {
			soldierArray[i].StartPlay();
		}
	}

	public override void OnFinishIdle() {
		base.OnFinishIdle();

		// Starts walking again only while the stage is playing and the player is alive; otherwise
		// the boss stays idle.
		if ( SceneSingleton<StageManager>.Instance.isPlaying && !m_Player.IsDead() ) {
			SetState( State.Move , false );
		}
	}

	protected override void StartAttack() {
		base.StartAttack();
		
		m_FlameTargettingTime = molotovTargettingTime;
		
		SoundManager.Instance.PlayEffect( attackClip );
	}

	/// <summary>
	/// Throws two molotovs: one at the target and one at a random offset from it.
	/// </summary>
	public void OnThrowMolotov() {
		if ( m_FlameTargettingTime > 0f ) {
			m_MolotovTarget = m_Player.transform.position;
		}

		throwController.StartThrow( molotovSpeedRate, attack1PositionTransform.position, m_MolotovTarget );
		
		// Example: a circle point of (0.2, -0.5) scaled by 1.5 gives (0.3, -0.75). Its x becomes
		// max(0.3, 0.7) = 0.7, and if the target x is 2 it flips to -0.7, so the second molotov
		// lands toward smaller x. The y offset is kept as it is.
		Vector3 targetPosition = UnityEngine.Random.insideUnitCircle * molotovMaxRange;
		targetPosition.x = Mathf.Max( Mathf.Abs( targetPosition.x ), molotovMinRange );
		if ( m_MolotovTarget.x > 0f ) {
			targetPosition.x *= -1;
		}

		throwController.StartThrow( molotovSpeedRate, attack1PositionTransform.position, m_MolotovTarget + targetPosition );
		SoundManager.Instance.PlayEffect( afterAttackClip );
	}
	
	public override void OnFinishAttack() {
		// A death that lands mid-animation must not send the boss back to Move.
		if ( IsDead() ) {
			return;
		}
		
		base.OnFinishAttack();
		
		SetState( State.Move , false );
	}

	protected override void StartBeforeAttack2() {
		base.StartBeforeAttack2();
		
		SoundManager.Instance.PlayEffect( attack2Clip );
	}
	
	public override void OnFinishBeforeAttack2() {
		if ( IsDead() ) {
			return;
		}

		base.OnFinishBeforeAttack2();

		SetState( State.Attack2 , false );
	}

	/// <summary>
	/// Presets the elapsed time to one full step, so Update lights the first pair at once.
	/// </summary>
	public void OnStartGroundFlame() {
		m_IsInGrondFlame = true;
		m_Attack2ElapsedTime = groundFlameMoveTime;

		m_GroundFlameIndex = 0;
	}

	/// <summary>
	/// Resets the arrival flag so Update walks the boss toward the next point while flaming.
	/// </summary>
	protected override void StartAttack2() {
		OnStartFlame();

		base.StartAttack2();
		
		m_IsArrivedAttack2Move = false;
	}
	
	public override void OnFinishAttack2() {
		if ( IsDead() ) {
			return;
		}

		base.OnFinishAttack2();
		
		// Before arrival, finishing the animation leaves the boss in Attack2.
		if ( m_IsArrivedAttack2Move ) {
			SetState( State.AfterAttack2 , false );

			OnEndFlame();
			OnStartFlameEndClip();
		}
	}

	public void OnStartFlameEndClip() {
		SoundManager.Instance.PlayEffect( afterAttack2Clip );
	}

	protected override void StartAfterAttack2() {
		base.StartAfterAttack2();
		
		m_FlameTargettingTime = molotovTargettingTime;
	}
	
	public override void OnFinishAfterAttack2() {
		if ( IsDead() ) {
			return;
		}

		base.OnFinishAfterAttack2();

		SetState( State.Move , false );
	}

	public void OnStartFlameLoopingClip() {
	}
	
	/// <summary>
	/// Picks the provoke, normal or damaged flame values and starts the looping clip that
	/// OnEndFlame and StartDie stop.
	/// </summary>
	public void OnStartFlame() {
		m_IsInFlameFire = true;
		m_FlameFireElapseTime = 0f;
		
		if ( m_State == State.Provoke ) {
			m_FlameInterval = provokeFlameInterval;
			m_FlameSpeed = provokeFlameSpeed;
			m_FlameLifeTime = provokeFlameLifeTime;
		}
		else if ( m_DamageState == DamageState.Normal ) {
			m_FlameInterval = flameInterval;
			m_FlameSpeed = flameSpeed;
			m_FlameLifeTime = flameLifeTime;
		}
		else {
		    m_FlameInterval = flameInterval_Damaged;
		    m_FlameSpeed = flameSpeed_Damaged;
		    m_FlameLifeTime = flameLifeTime_Damaged;
		}

		SoundManager.Instance.PlayEffect( flameStartClip );
		SoundManager.Instance.PlayEffect3Loop( flameLoopingClip );
	}
	
	public void OnEndFlame() {
		m_IsInFlameFire = false;

		SoundManager.Instance.StopEffect3Loop();
		SoundManager.Instance.StopEffect3();
	}

	/// <summary>
	/// Takes a pooled object by the name of groundFlameObject and places its GroundFlame where the
	/// flame projectile ended.
	/// </summary>
	private void StartGroundFlame( Vector3 position ) {
		var projectile = projectileController.GetObject( groundFlameObject.name );
        var scissors = projectile.GetComponent<GroundFlame>();
		scissors.Init( position );
	}

	/// <summary>
	/// While alive, touching the player pushes the player back from the boss's position.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll) {
		if (coll.gameObject.CompareTag("Player"))
		{
			if ( !IsDead() ) {
				m_Player.StartPullBack( transform.position );
			} 
		}
	}
}
