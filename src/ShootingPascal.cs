/*
 * Runs a flying boss that rises to a fixed height, hovers along animation curves, fires fireballs
 * when the player stays under it, and periodically charges a second attack that enough hits can
 * cancel. Update drives the Appear, Playing and Disappear phases. During Playing it adds up the
 * distance the map has scrolled, and OnHit uses that distance first to switch to the damaged state
 * and later to die. Public methods taking int flags switch the flames and fireballs and advance
 * states. Dying reports the win and starts a timed exit.
 */
using UnityEngine;
using System.Collections;

public class ShootingPascal : EnemyObject {
	/// <summary>
	/// Height where the rise ends and hovering begins; a retry snaps straight to it.
	/// </summary>
	const float k_StayPositionY = 3.2f;
	const float k_DisappearPositionY = 7f;

	/// <summary>
	/// Fraction of m_Speed used for the rise after death.
	/// </summary>
	const float k_DisappearSpeedRate = 0.2f;
	/// <summary>
	/// Horizontal tolerance given to Utils.IsArrived when checking whether the player is under the
	/// boss.
	/// </summary>
	const float k_FireballDetectRangeX = 0.6f;

	public enum AppearState {
		Appear,
		Playing,
		Disappear
	}

	[Header("Pascal Properties")]
	public AudioClip attack1ShotClip;
	public GameObject smokeTrail_Normal, smokeTrail_Damaged;
	public LinearProjectiles fireballProjectiles;
	public Transform fireballAttackPosition_Left, fireballAttackPosition_Right;
	public Transform failChargingExplosionTransform;
	public HitTrigger[] flameAttackTriggers;
	public ParticleSystem[] flameAttackParticleSystems;
	public HitTrigger bigFlameAttackTriggers;
	public ParticleSystem[] bigFlameAttackParticleSystems;
	public AnimationCurve flyingIdleMoveXCurve;
	public AnimationCurve flyingIdleMoveYCurve;
	public float curveTimeMultiply = 2;
	public float fireballAttackDetectTime = 1f;
	public int fireballAttackInterval = 3;
	public float fireballSpeed = 7;
	public float fireballSpeed_Damaged = 10;
	public float chargingAttackInterval = 8;
	public int chargingFailHitCount = 20;
	public float damgedDistance = 100;
	public float dieDistance = 200;
	
	AppearState m_AppearState;

	/// <summary>
	/// Map distance scrolled while Playing; OnHit compares it with damgedDistance and dieDistance.
	/// </summary>
	float m_MovingDistance;
	
	float m_FireballTimer;
	float m_ChargingAttackTimer;

	int m_FireballDetectCount;
	int m_HitCountWhenAttack2Charging;
	
	int m_ContinousHitCount;
	
	float m_FlyingIdleTime;
	float m_FlyingIdleTimer;
	Vector3 m_BasePosition;
	
	protected override void OnValidate()
	{
		base.OnValidate ();
	}

	protected override void Awake() {
		base.Awake ();

		// One hover loop lasts until the last key time of the X curve, and the Y curve is sampled
		// on the same timer and wraps at the same point.
		m_FlyingIdleTime = flyingIdleMoveXCurve[flyingIdleMoveXCurve.length - 1].time;
	}

	public override void Init() {
		base.Init ();

		m_MovingDistance = 0;
		m_AppearState = AppearState.Appear;
		
		OnSetFireflameActive (0);
		fireballProjectiles.Reset ();
		
		m_ContinousHitCount = 0;
		m_FlyingIdleTimer = 0;

		InitAttack ();

		// On a retry the rise is skipped. SetStayPosition places the boss at the stay height after
		// one frame, and the Appear branch of Update then finds y at or above it and switches to
		// Playing.
		if (SceneSingleton<StageManager>.Instance.retryCount > 0) {
			StartCoroutine(SetStayPosition());
		} else {
			SoundManager.Instance.PlayEffect(provokeClip);
		}
		
		OnBigSetFireflameActive (0);
	}
	
	IEnumerator SetStayPosition(){
		yield return null;
		
		transform.position = new Vector3 (transform.position.x, k_StayPositionY, transform.position.z);
		m_BasePosition = transform.position;
	}
	
	protected override void InitAttack() {
		base.InitAttack ();
		
		m_FireballDetectCount = 0;
		m_FireballTimer = 0;
		m_ChargingAttackTimer = 0;

		// The damage state picks the smoke trail and the fireball speed. OnHit calls InitAttack
		// again after switching to Damaged, which also restarts the attack timers.
		if(m_DamageState == DamageState.Normal) {
			smokeTrail_Normal.SetActive(true);
			smokeTrail_Damaged.SetActive(false);
			fireballProjectiles.SetSpeed(fireballSpeed);
		} else {
			smokeTrail_Normal.SetActive(false);
			smokeTrail_Damaged.SetActive(true);
			fireballProjectiles.SetSpeed(fireballSpeed_Damaged);
		}
	}

	protected override void StartIdle() {
		if(m_DamageState == DamageState.Normal) {
			m_Animator.SetTrigger(MetaData.k_Hash_Idle);
		} else {
			m_Animator.SetTrigger(MetaData.k_Hash_Die);
		}
	}

	public override void OnFinishIdle() {
		base.OnFinishIdle ();
	}

	public void OnFinishJetpackDestroy() {
		OnFinishIdle ();
	}

	public void OnStartFireball(int index) {
		// Index 1 fires from the left point and plays the shot sound; any other index fires from
		// the right point without a sound.
		if(index == 1) {
			fireballProjectiles.StartFire (fireballAttackPosition_Left, -90);
			SoundManager.Instance.PlayEffect(attack1ShotClip);
		} else {
			fireballProjectiles.StartFire (fireballAttackPosition_Right, -90);
		}
	}

	protected override void StartAttack() {
		base.StartAttack ();
		
		SoundManager.Instance.PlayEffect(attackClip);
	}
	
	public override void OnFinishAttack() {
		base.OnFinishAttack();
		
		SetState (State.Idle);
	}

	protected override void StartAttack2() {
		base.StartAttack2();
		
		m_HitCountWhenAttack2Charging = 0;
		
		SoundManager.Instance.PlayEffect(attack2Clip);
	}
	
	public void OnCheckHitCount()
	{
		// Once the hits counted during the charge reach chargingFailHitCount, the charge is cut
		// off: the score manager records it and the state jumps to AfterAttack2.
		if (m_HitCountWhenAttack2Charging >= chargingFailHitCount) {
			Singleton<StageScoreManager>.Instance.AddStopShootingPascalLaserCount();
			SetState (State.AfterAttack2, true);
		}
	}
	
	public override void OnFinishAttack2() {
		base.OnFinishAttack2();
		
		SetState(State.Idle);
	}
	
	public void OnSetFireflameActive(int active)
	{
		// Any nonzero argument turns the flames on. Turning them off only stops triggering and
		// particle looping, and it leaves the trigger objects active.
		bool isOn = (active != 0);
		for (int i  = 0; i < flameAttackTriggers.Length; i++) {
			flameAttackTriggers[i].canTrigger = isOn;
			// The particle array is indexed by the trigger count, so it needs at least as many
			// entries as flameAttackTriggers.
			flameAttackParticleSystems[i].loop = isOn;
			
			if(isOn) {
				flameAttackTriggers[i].gameObject.SetActive(true);
			}
		}
	}
	
	public void OnBigSetFireflameActive(int active)
	{
		bool isOn = (active != 0);
		bigFlameAttackTriggers.canTrigger = isOn;
		for (int i  = 0; i < bigFlameAttackParticleSystems.Length; i++) {
			bigFlameAttackParticleSystems[i].loop = isOn;
		}
		
		if(isOn) {
			bigFlameAttackTriggers.gameObject.SetActive(true);
			SoundManager.Instance.PlayEffect(afterAttack2Clip);
		}
	}

	public void OnFailEffect() {
		SceneSingleton<ExplosionManager>.Instance.StartTrailExplosion (failChargingExplosionTransform.position, 2, 0);
		SceneSingleton<CameraManager>.Instance.Shake (0.4f, 0.8f, 0.017f, true);

		SoundManager.Instance.PlayEffect (damagedHitClip);
	}
	
	public override void OnFinishAfterAttack2() {
		base.OnFinishAfterAttack2();
		
		SetState(State.Idle);
	}

	protected override void StartDie() {
		base.StartDie ();
		
		fireballProjectiles.StopFire ();

		SceneSingleton<StageManager>.Instance.WinGame(isEnemyDieFadeInOut, m_LastHitInfo, transform);

		// After the win is reported, the coroutine waits 5 s, starts the exit rise, hides both
		// smoke trails 3 s later, and opens the dialogue 1 s after that.
		StartCoroutine (DisplayStageClearDialogue ());
	}

	IEnumerator DisplayStageClearDialogue() {
		yield return new WaitForSeconds (5);

		m_AppearState = AppearState.Disappear;

		yield return new WaitForSeconds (3);

		smokeTrail_Normal.SetActive(false);
		smokeTrail_Damaged.SetActive(false);

		yield return new WaitForSeconds (1f);

		StartStageClearDialogue ();
	}
	
	public override bool OnHit(HitInfo info) {
		bool isHit = base.OnHit (info);
		
		// A hit counts here only if the base class accepted it, the boss is hovering, and the
		// stage is playing.
		if (isHit && m_AppearState == AppearState.Playing && SceneSingleton<StageManager>.Instance.gameState == StageManager.GameState.Playing) {
	
			if(m_State == State.Idle) {
				// Example: with damgedDistance 100 and dieDistance 200, an idle hit at 150
				// switches to Damaged. At 250, a hit while still Normal switches to Damaged, and
				// the next idle hit calls StartDie.
				if(m_DamageState == DamageState.Normal && m_MovingDistance > damgedDistance) {
					m_DamageState = DamageState.Damaged;
					InitAttack();

					SceneSingleton<ExplosionManager>.Instance.StartHitExplosion(transform.position);
					SceneSingleton<ExplosionManager>.Instance.StartFragments(transform.position);
					SceneSingleton<CameraManager>.Instance.Shake (0.4f, 0.8f, 0.017f, true);

					SoundManager.Instance.PlayEffect (hitClip);
				} else if(m_MovingDistance > dieDistance) {
					StartDie();
				} 
				
			} else if(m_State == State.Attack2) {
				// Hits taken during the charge are tallied for OnCheckHitCount.
				m_HitCountWhenAttack2Charging++;
			}
		}
		
		return isHit;
	}
	
	protected override void SetContinousHitColor()
	{
		// Only every third continuous hit (the 3rd, 6th, 9th) reaches the base color change; Init
		// resets the counter.
		++m_ContinousHitCount;
		if(m_ContinousHitCount % 3 == 0){
			base.SetContinousHitColor();
		}
	}

	protected override void Update() {
		if(m_AppearState == AppearState.Appear) {
			// While rising, the boss moves up by m_Speed per second and keeps the hover base in
			// step until it reaches the stay height.
			transform.Translate (0, m_Speed * Time.deltaTime, 0);
			m_BasePosition = transform.position;
			
			if(transform.position.y >= k_StayPositionY) {
				m_AppearState = AppearState.Playing;
			}

		}else if(m_AppearState == AppearState.Playing && SceneSingleton<StageManager>.Instance.gameState == StageManager.GameState.Playing) {

			// Because shootingMapSpeed is negated, a negative map speed makes the distance grow.
			m_MovingDistance += -SceneSingleton<StageManager>.Instance.shootingMapSpeed * Time.deltaTime;
			
			// The timers, the attack choice and the hover run only while the boss is idle and both
			// the player and the boss are alive.
			if(m_State == State.Idle && !m_Player.isDead && !IsDead()) {
				m_FireballTimer += Time.deltaTime;
				m_ChargingAttackTimer += Time.deltaTime;
				if(m_FireballTimer >= fireballAttackDetectTime) {
					m_FireballTimer = 0;
					
					// Every fireballAttackDetectTime seconds, the player's x is compared with the
					// boss's. With the defaults of 1 s and 3, the third check that finds the
					// player within 0.6 units starts the fireball attack. A missed check does not
					// clear the count.
					if(Utils.IsArrived(transform.position.x, m_Player.transform.position.x, k_FireballDetectRangeX)) {
						m_FireballDetectCount++;
						if(m_FireballDetectCount >= fireballAttackInterval) {
							m_FireballDetectCount = 0;
							SetState(State.Attack);
						}
					}
				}
				
				// The charge timer runs alongside the fireball timer; if both thresholds pass in
				// the same frame, Attack2 is set after Attack.
				if(m_ChargingAttackTimer >= chargingAttackInterval) {
					m_ChargingAttackTimer = 0;
					SetState(State.Attack2);
				}
				
				// Dividing by curveTimeMultiply slows the hover, so with 2 a curve one unit long
				// takes 2 seconds. On wrap, subtracting the loop length keeps the leftover time.
				m_FlyingIdleTimer += Time.deltaTime / curveTimeMultiply;
				if(m_FlyingIdleTimer > m_FlyingIdleTime) {
					m_FlyingIdleTimer = m_FlyingIdleTimer - m_FlyingIdleTime;
				} 
				
				// The curves give an offset from m_BasePosition, so the hover stays centred on the
				// base and does not drift.
				transform.position = m_BasePosition + new Vector3(flyingIdleMoveXCurve.Evaluate(m_FlyingIdleTimer), flyingIdleMoveYCurve.Evaluate(m_FlyingIdleTimer), 0);
			}
			
		} else if (m_AppearState == AppearState.Disappear) {
			// After death the boss rises at one fifth of m_Speed.
			transform.Translate (0, m_Speed * k_DisappearSpeedRate * Time.deltaTime, 0);
			m_BasePosition = transform.position;
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll) {
		if(coll.gameObject.CompareTag("Player") && !IsDead()) {
			// Touching the player deals a 1000-damage hit while the boss is alive.
			m_Player.OnHit(new HitInfo(1000, transform.position));
		}
	}
}
