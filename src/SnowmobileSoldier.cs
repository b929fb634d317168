/*
 * Runs an enemy on a snowmobile that rides with the scrolling map, stops to fire rounds of
 * bullets, then dashes with a speed that falls by dashAccel each second. Update picks a vertical
 * speed for the current state each frame, and LateUpdate scales the splash from that same speed.
 * The cycle runs Idle, Move, then Attack. InvokeRepeating calls FireBullets until attackLoopCount
 * rounds are done, then StartDash switches to the accelerating Move. With isDashStart set, the
 * soldier skips the attack and dashes from the start. The bullet controller is a static field
 * filled by the first Init that finds it null and shared by all instances.
 */
using UnityEngine;
using System.Collections;

public class SnowmobileSoldier : EnemyObject {
	protected const float k_MinSplash = 0.5f;
	protected const float k_MaxSplash = 1f;

	public float startMovePositionY = 3.7f;
	public int attackLoopCount = 2;
	public float attackInterval = 1.5f;
	public int bulletCount = 3;
	public float bulletInterval = 0.14f;
	public float bulletSpeed = 6.5f;
	public float attackToDashDelay = 0.2f;
	public float dashAccel = 5;
	public Transform splashTransform;
	public GameObject snowmobileObject;
	public GameObject fireEffectObject;
	public GameObject bulletPrefab;
	public bool isDashStart;

	Rigidbody2D m_Rigidbody;

	protected static ShootingMapEnemyController m_ShootingMapEnemyController;

	protected int m_FireCount;
	protected float m_MoveSpeed;
	bool m_IsDashMove;
	
	protected override void Awake() {
		base.Awake ();

		m_Rigidbody = GetComponent<Rigidbody2D>();

		m_DiePointExplosion = GetComponent<PointExplosion>();
		m_DiePointExplosion.Init();
	}

	public override void Init() {
		base.Init();

		m_ItemDropHeight = 0.3f;
		m_ItemDropSpeed = 3.5f;

		m_DamagedItemDropMaxHp = 0;
		m_NormalItemDropMaxHp = (int)hp;

		if (m_ShootingMapEnemyController == null) {
			m_ShootingMapEnemyController = GetComponentInParent<ShootingMapEnemyController> ();
		}

		InitAttack();
		
		m_Rigidbody.simulated = true;
		snowmobileObject.SetActive (true);
	
		m_FireCount = 0;
		m_IsDashMove = isDashStart;
	}

	/// <summary>
	/// Left empty, so the inherited damaged-mode switch never happens for this soldier.
	/// </summary>
	protected override void CheckAndSetDamagedMode() {
	}
	
	protected override void StartIdle()
	{
		base.StartIdle ();
		// A soldier that starts dashing goes straight from Idle to Move and plays the dash sound.
		if (m_IsDashMove) {
			SetState(State.Move);
			SoundManager.Instance.PlayEffect3(attack2Clip);
		} else {
			SoundManager.Instance.PlayEffect3(provokeClip);
		}
	}

	protected override void StartMove() {
		base.StartMove ();

		// While the player is dead, StartMove runs again every second through Invoke; a dashing
		// soldier stays in Move.
		if (!m_Player.isDead) {
			if (!m_IsDashMove) {
				SetState(State.Attack);
			}
		}else{
			Invoke("StartMove", 1);
		}
	}

	protected override void StartAttack() {
		base.StartAttack();

		// The third argument is the repeat period in seconds, so attackInterval sets both the first
		// delay and the seconds between rounds; the loop stops only when FireBullets cancels it.
		InvokeRepeating("FireBullets", attackInterval, attackInterval);
	}

	protected virtual void FireBullets() {
		if (m_Player.isDead) {
			return;
		}

		// The attack sound plays only before the first round.
		if (m_FireCount == 0) {
			SoundManager.Instance.PlayEffect3(attackClip);
		}

		// Example: attackLoopCount 2 with a 1.5 s interval fires rounds at 1.5 s and 3 s, and the
		// call at 4.5 s cancels the loop and starts the dash. Calls made while the player is dead
		// return early and are not counted.
		if (m_FireCount < attackLoopCount) {
			StartCoroutine(FireBullet());
			m_FireCount++;
		}else{
			CancelInvoke("FireBullets");
			StartCoroutine(StartDash());
			SoundManager.Instance.PlayEffect3(afterAttackClip);
		}
	}

	protected virtual IEnumerator FireBullet() {
		SoundManager.Instance.PlayEffect(attackClip);

		// Each round fires bulletCount bullets bulletInterval apart through the shared controller,
		// which is keyed by the prefab's name. By default that is 3 bullets, with 0.28 s from the
		// first to the last.
		for (int i = 0; i < bulletCount; i++) {
			fireEffectObject.SetActive(true);

			m_ShootingMapEnemyController.StartProjectile(bulletPrefab.name, fireEffectObject.transform, -90, bulletSpeed);

			yield return new WaitForSeconds(bulletInterval);
		}
	}

	protected IEnumerator StartDash() {
		yield return new WaitForSeconds(attackToDashDelay);

		// If the player is dead after the delay, the coroutine starts itself again and waits
		// another delay.
		if (!m_Player.isDead) {
			m_IsDashMove = true;
			m_Speed = -SceneSingleton<StageManager>.Instance.shootingMapSpeed;
			SetState(State.Move);
		} else {
			StartCoroutine(StartDash());
		}
	}

	protected override void StartDie() {
		base.StartDie();

		// Cancelling invokes and coroutines stops pending rounds, retries and dashes from acting
		// on the dead soldier.
		CancelInvoke ();
		StopAllCoroutines ();

		m_Rigidbody.simulated = false;
		snowmobileObject.SetActive (false);

		SceneSingleton<ExplosionManager>.Instance.StartHitExplosion(transform.position);
		SceneSingleton<ExplosionManager>.Instance.StartFragments(transform.position);
		
		m_DiePointExplosion.StartExplosion();
	}

	public override void OnFinishDie() {
		base.OnFinishDie();

		OnDeactive ();
	}

	void OnCollisionEnter2D(Collision2D coll) {
		if(coll.gameObject.CompareTag("Player")) {
			m_Player.OnHit(new HitInfo(1000, transform.position, Vector3.zero, 0));
		}
	}

	protected override void Update() {
		// A stopped map freezes all movement, including the dash.
		if(SceneSingleton<StageManager>.Instance.shootingMapSpeed == 0) {
			return;
		}

		// Reset each frame so the splash in LateUpdate uses the speed actually applied in this
		// frame.
		m_MoveSpeed = 0;
		
		switch(m_State) {
		case State.Idle:
			if(transform.position.y <= startMovePositionY) {
				SetState(State.Move);
			}
			break;

		case State.Move:
			if(m_IsDashMove) {
				m_Speed += -dashAccel * Time.deltaTime;
				m_MoveSpeed = m_Speed;
			} else {
				m_MoveSpeed = -SceneSingleton<StageManager>.Instance.shootingMapSpeed;
			}
			break;

		default:
			m_MoveSpeed = -SceneSingleton<StageManager>.Instance.shootingMapSpeed;
			break;
		}

		transform.Translate(0, m_MoveSpeed * Time.deltaTime, 0);
	}

	protected override void LateUpdate() {
		base.LateUpdate();

		UpdateSplashScale ();
	}

	protected virtual void UpdateSplashScale() {
		// The splash's y scale comes from Utils.MapInterval, given -m_MoveSpeed, the range from
		// shootingMapSpeed to 0, and the 0.5 to 1 splash limits.
		splashTransform.localScale = new Vector3(splashTransform.localScale.x, Utils.MapInterval(-m_MoveSpeed, SceneSingleton<StageManager>.Instance.shootingMapSpeed, 0, k_MinSplash, k_MaxSplash), splashTransform.localScale.z);
	}
}
