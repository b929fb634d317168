/*
 * Drives a boss that walks between PointMove targets and attacks each time it arrives. Reaching
 * target index 0 starts Attack2, any other target starts Attack, and finishing either attack
 * returns to Move, where StartMove picks the next target. The public OnStartAttack_ methods fire
 * the attacks through the CircleProjectiles and RandomInsideCircleProjectiles components on
 * projectileControllerObject. InitAttack scales move and projectile speed by the damage state, and
 * PostSetState shows steam while the boss is damaged. On death at normal difficulty, a timed
 * coroutine turns it solid, plays a background event and then shows the stage-clear dialogue.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(PointMove))]
public class Octopolar : EnemyObject
{
	const float k_BombHitItemDropRate = 0.4f;
	const float k_ContinuousHitItemDropRate = 0.2f;

	public int fireProjectilesCount = 2;
	public Transform attackPositionTransform;
	public bool[] loopForwardArray = new bool[] { true, true, false };
	public float damagedSpeedRate = 1.5f;
	public float damagedCircleProjectilesSpeedRate = 1.2f;
	public GameObject damagedSteamGroup;
	public GameObject projectileControllerObject;

	public bool useJumpBullet = false;
	public int jumpBulletCount = 10;
	public float jumpBulletSpeed = 10f;

	public float circleProjectileSpeed = 3f;
	public float circleProjectileRotationSpeed = 360f;
	public int circleProjectileCount = 9;
	public float circleProjectileAttackInterval = 0.5f;
	public float circleProjectileAngle = 0f;

	public int randomProjectileCount = 8;
	public float randomProjectileRadius = 2f;
	public float randomProjectileInterval = 0.18f;

	public OctopolarEventBg octopolarEventBg;
	public Transform bgEventCameraTargetTransform;

	public AudioClip iceSaw1Clip;
	public AudioClip iceSaw2Clip;

	/// <summary>
	/// Fetched in Awake, the first three from projectileControllerObject, so Init and the attack
	/// callbacks rely on Awake having run.
	/// </summary>
	ProjectileController m_ProjectileController;
	CircleProjectiles m_CircleProjectiles;
	RandomInsideCircleProjectiles m_RandomInsideCircleProjectiles;
	PointMove m_PointMove;


	protected override void Awake ()
	{
		base.Awake ();

		m_ProjectileController = projectileControllerObject.GetComponent<ProjectileController> ();
		m_CircleProjectiles = projectileControllerObject.GetComponent<CircleProjectiles> ();
		m_RandomInsideCircleProjectiles = projectileControllerObject.GetComponent<RandomInsideCircleProjectiles> ();
		m_PointMove = GetComponent<PointMove> ();
	}

	public override void Init ()
	{
		base.Init ();

		damagedSteamGroup.SetActive (false);
		InitAttack ();
		m_ProjectileController.Init ();
		m_PointMove.Init (0, loopForwardArray);
	}

	protected override void InitAttack ()
	{
		base.InitAttack ();

		// Example: with speed 2 while Damaged, m_Speed is 2 × 1.5 = 3, and circle projectiles move
		// at 3 × 1.2 = 3.6 instead of 3.
		m_Speed = speed * (m_DamageState == DamageState.Damaged ? damagedSpeedRate : 1f);
		float circleProjectileSpeedRate = m_DamageState == DamageState.Damaged ? damagedCircleProjectilesSpeedRate : 1f;
		float projectileSpeedWithSpeedRate = circleProjectileSpeed * circleProjectileSpeedRate;

		m_CircleProjectiles.Init (attackPositionTransform, projectileSpeedWithSpeedRate, circleProjectileCount
			, circleProjectileRotationSpeed, circleProjectileAttackInterval, circleProjectileAngle, false);

		// Random-circle shots are centred on the player's transform, so m_PlayerObject must be set
		// before InitAttack runs.
		m_RandomInsideCircleProjectiles.Init (m_PlayerObject.transform, randomProjectileCount,
		                                      randomProjectileRadius, randomProjectileInterval);
	}

	protected override bool CanChangeHitState ()
	{
		if (m_State == State.Move) {
			return true;
		}
		return false;
	}

	public override void WakeUp ()
	{
		base.WakeUp ();

		SetState (State.Provoke, false);
	}

	public override void OnFinishIdle ()
	{
		base.OnFinishIdle ();

		if (StageManager.Instance.isPlaying && !m_Player.IsDead ()) {
			SetState (State.Move, false);
		}
	}

	protected override void StartMove ()
	{
		base.StartMove ();

		m_PointMove.GoNextTargetPos ();
	}

	protected override void StartDie ()
	{
		base.StartDie ();

		// Normal difficulty uses this class's ChangeToSolid, with the background event and stage
		// clear; other difficulties use the base version.
		if (Global.Instance.IsNormalDifficulty ()) {
			StartCoroutine (ChangeToSolid ());
		} else {
			StartCoroutine (base.ChangeToSolid ());
		}
	}

	/// <summary>
	/// Timeline after death: Solid after 8 s, the camera pans and zooms to the event target 3 s
	/// later, and the event background appears 1 s after that, about 12 s in all.
	/// </summary>
	protected override IEnumerator ChangeToSolid ()
	{
		yield return new WaitForSeconds (8f);
		SetState (State.Solid, false);

		yield return new WaitForSeconds (3f);
		CameraManager.Instance.ChangeTarget (bgEventCameraTargetTransform, 0.5f, 0f);
		CameraManager.Instance.Zoom (1.3f, k_BombHitItemDropRate);

		yield return new WaitForSeconds (1f);
		octopolarEventBg.gameObject.SetActive (true);
		// FinishEventScene runs when OctopolarEventBg.OnFinishAnimation fires. It returns the
		// camera to the player and starts the stage-clear dialogue 2 s later.
		octopolarEventBg.Init (FinishEventScene);
	}

	void FinishEventScene ()
	{
		CameraManager.Instance.ChangeTarget (m_Player.transform, 0.5f, 0f);
		CameraManager.Instance.Zoom (1, 0.3f);

		octopolarEventBg.gameObject.SetActive (false);
		StartCoroutine (DisplayStageClearDialogue ());
	}

	IEnumerator DisplayStageClearDialogue ()
	{
		yield return new WaitForSeconds (2f);
		StartStageClearDialogue ();
	}

	public override void StartProvoke ()
	{
		base.StartProvoke ();

		invincible = true;
	}

	public override void OnFinishProvoke ()
	{
		base.OnFinishProvoke ();

		invincible = false;
		SetState (State.Move, false);
	}

	protected override void StartAttack ()
	{
		base.StartAttack ();

		SoundManager.Instance.PlayEffect (attackClip);
	}

	public override void OnFinishAttack ()
	{
		// A dead boss must not be put back into Move, so the method returns before the base call.
		if (IsDead ()) {
			return;
		}
		base.OnFinishAttack ();
		SetState (State.Move, false);
	}

	protected override void StartAttack2 ()
	{
		base.StartAttack2 ();

		SoundManager.Instance.PlayEffect (attack2Clip);
	}

	public override void OnFinishAttack2 ()
	{
		if (IsDead ()) {
			return;
		}
		base.OnFinishAttack2 ();
		SetState (State.Move, false);
	}

	public void OnStartAttack_CircleProjectiles ()
	{
		// The two sounds alternate, one per volley, spaced by circleProjectileAttackInterval. With
		// fireProjectilesCount 3 and interval 0.5, iceSaw1 plays at 0 s, iceSaw2 at 0.5 s and
		// iceSaw1 again at 1 s.
		m_CircleProjectiles.Attack_MiddleInterval (fireProjectilesCount);

		for (int i = 0; i < fireProjectilesCount; ++i) {
			if (i % 2 == 0) {
				Invoke ("PlaySound_FirstCircleProjectiles", circleProjectileAttackInterval * i);
			} else {
				Invoke ("PlaySound_SecondCircleProjectiles", circleProjectileAttackInterval * i);
			}
		}
	}

	void PlaySound_FirstCircleProjectiles ()
	{
		SoundManager.Instance.PlayEffect (iceSaw1Clip);
	}

	void PlaySound_SecondCircleProjectiles ()
	{
		SoundManager.Instance.PlayEffect (iceSaw2Clip);
	}

	public void OnStartAttack_RandomInsideCircleProjectiles ()
	{
		m_RandomInsideCircleProjectiles.AttackWithInterval ();

		SoundManager.Instance.PlayEffect (afterAttack2Clip);

		if (useJumpBullet) {
			m_CircleProjectiles.AttackOneShot (jumpBulletCount, jumpBulletSpeed);
		}
	}

	protected override void PostSetState ()
	{
		base.PostSetState ();

		if (m_DamageState == DamageState.Normal) {
			return;
		}

		if (m_State == State.Provoke || m_State == State.Solid || m_State == State.Attack2) {
			damagedSteamGroup.SetActive (false);
		} else {
			damagedSteamGroup.SetActive (true);
		}
	}

	protected override void Update ()
	{
		base.Update ();

		if (m_State == State.Move) {
			// Arrival within 0.01 units picks the next state. Otherwise the boss moves toward the
			// target at m_Speed units per second, scaled by Time.deltaTime.
			if (Utils.IsArrived (m_PointMove.targetPos, transform.position, 0.01f)) {
				// If the player has died, the boss idles instead of attacking, and OnFinishIdle
				// resumes Move only while the stage is playing and the player is alive.
				if (m_Player.IsDead ()) {
					SetState (State.Idle, false);
				} else if (m_PointMove.targetIndex == 0) {
					SetState (State.Attack2, false);
				} else {
					SetState (State.Attack, false);
				}
			} else {
				transform.position = Vector3.MoveTowards (transform.position, m_PointMove.targetPos, m_Speed * Time.deltaTime);
			}
		}
	}

	void OnCollisionEnter2D (Collision2D coll)
	{
		if (coll.gameObject.CompareTag ("Player") && !IsDead ()) {
			m_Player.StartPullBack (transform.position);
		}
	}

	/// <summary>
	/// A light camera shake now, then a stronger one 0.5 s later through Invoke by method name.
	/// </summary>
	public void OnJumpShake ()
	{
		CameraManager.Instance.Shake (0.6f, 0.3f, 0.017f, true);
		Invoke ("JumpSecondShake", 0.5f);
	}

	void JumpSecondShake ()
	{
		CameraManager.Instance.Shake (2f, 0.3f, 0.017f, true);
	}
}
