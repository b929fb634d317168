/*
 * A boss enemy opens its fight with a timed falling-object phase, then cycles between walking a
 * point path and two attacks. StartPlay makes it invincible and starts the phase, and Update
 * counts down hBeamDuration while feeding fallingSpawner. FinishHBram then stops the spawner,
 * waits, runs a dialogue and hands off to the stage manager. After WakeUp and provoke, the Move
 * state walks pointMove targets and, every attackInterval seconds, picks Attack or Attack2 from
 * attackPattern. Attack fires fans of linear projectiles from two muzzles between animation
 * events, and InitAttack swaps in faster values once the damage state is Damaged.
 */
using UnityEngine;
using System.Collections;

public class KM78 : EnemyObject {
	public AudioClip stageAmbienceClip;
	public AudioClip dropClip;
	public AudioClip[] stepClipArray;
	public AudioClip[] machineGunClipArray;
	public AudioClip machineGunLoopClip;
	public AudioClip[] lazerClipArray;
		
	public GameObject itemObstacleObject;

	public bool canHitMotion = true;

	public FallingSpawner fallingSpawner;
	public Transform leftAttackPositionTransform;
	public Transform rightAttackPositionTransform;
	public ObjectPool objectPool;
	public LinearProjectiles linearProjectile;
	public PointMove pointMove;
	public GameObject attack2Mark;
	public GameObject[] damagedSteamObjectArray;

	[Header("H Beam")]
	public float hBeamMinFireInterval = 0.4f;
	public float hBeamMaxFireInterval = 1.2f;
	public float hBeamTargetRadius = 1.5f;
	public float hBeamFallingSpeed = 30;
	public float hBeamDuration = 15f;

	[Header("Attack")]
	public float attackInterval = 5f;
	[Header("true = attack1, false = attack2")]
	public bool[] attackPattern = {true, false, false};
	/// <summary>
	/// Starting value of m_ElapsedMoveTime after provoke; a larger value shortens the wait before
	/// the first attack.
	/// </summary>
	public float firstElpasedMovetime = 0;
	public float damagedSpeedRate = 1.5f;
	public float projectileSpeed = 2.5f;
	public float projectileSpeed_Damaged = 3f;
	public int projectileCount = 3;
	public int projectileCount_Damaged = 4;
	public float projectileAngleGap = 15f;
	public float projectileAngleGap_Damaged = 10f;
	public float projectileFireInterval = 0.5f;
	public float projectileFireInterval_Damaged = 0.2f;

	bool m_Attack2AfterAttack1;

	bool m_IsInHBeam = false;
	bool m_IsInProjectileFire;
	bool m_IsWakeUp;

	float m_HBeamTime;
	float m_ElapsedMoveTime;

	uint m_AttackCount;
	uint m_StepCount;

	/// <summary>
	/// Held as float although it is set from int fields; FireProjectile's loop compares its int
	/// counter against it.
	/// </summary>
	float m_ProjectileCount;
	float m_ProjectileAngleGap;
	float m_ProjectileFireInterval;
	float m_ElapsedAttackTime;

	bool m_CanPlayMusic = false;
	public override bool canPlayMusic {
		get {
			return m_CanPlayMusic;
		}
	}
	public override void Init ()
	{
		base.Init ();
		itemObstacleObject.SetActive (false);
		m_Animator.SetFloat (MetaData.k_Hash_MoveY, 0);
		// The body starts 10 units above its original position; SetPositionOriginal, started by
		// WakeUp, puts it back.
		transform.position = new Vector3 (m_OriginalPosition.x, m_OriginalPosition.y + 10f);
		m_ItemDropHeight = 1;
		m_ItemDropSpeed = 4;

		m_IsInHBeam = false;
		m_IsWakeUp = false;
		InitAttack ();

		m_AttackCount = 0;
		pointMove.Init (0);

		fallingSpawner.Init (EnemyObject.m_Player.transform);
		fallingSpawner.SetValues (hBeamMinFireInterval, hBeamMaxFireInterval, hBeamTargetRadius, hBeamFallingSpeed);

		linearProjectile.Reset ();
		// OnStopProjectile also starts attack3Clip looping, which the StopEffect3Loop call at the
		// end of Init silences again.
		OnStopProjectile ();

		m_StepCount = 0;

		m_CanPlayMusic = false;
		SceneSingleton<StageManager>.Instance.stageAmbienceClip = stageAmbienceClip;
		SoundManager.Instance.StopEffect3Loop ();
	}

	/// <summary>
	/// Picks normal or Damaged values; for example a speed of 2 with damagedSpeedRate 1.5 gives
	/// m_Speed 3, and the steam objects are shown only when Damaged.
	/// </summary>
	protected override void InitAttack ()
	{
		base.InitAttack ();
		if (m_DamageState == DamageState.Normal) {
			m_Speed = speed;
			linearProjectile.SetSpeed (projectileSpeed);
			m_ProjectileCount = projectileCount;
			m_ProjectileAngleGap = projectileAngleGap;
			m_ProjectileFireInterval = projectileFireInterval;
			SetActiveSteamObjects (false);
		} else {
			m_Speed = speed * damagedSpeedRate;
			linearProjectile.SetSpeed (projectileSpeed_Damaged);
			m_ProjectileCount = projectileCount_Damaged;
			m_ProjectileAngleGap = projectileAngleGap_Damaged;
			m_ProjectileFireInterval = projectileFireInterval_Damaged;
			SetActiveSteamObjects (true);
		}
	}

	void SetActiveSteamObjects (bool active)
	{
		for (int i = 0; i < damagedSteamObjectArray.Length; i++) {
			damagedSteamObjectArray [i].SetActive (active);
		}
	}

	/// <summary>
	/// Hit reactions need canHitMotion and an Idle or Move state, so attacks and provoke are not
	/// interrupted by a hit motion.
	/// </summary>
	protected override bool CanChangeHitState ()
	{
		if (!canHitMotion)
			return false;
		if (m_State == State.Idle || m_State == State.Move)
			return true;
		return false;
	}

	protected override void PostSetState ()
	{
		base.PostSetState ();
		// The Attack2 warning mark shows in Damaged state, except during Attack2 itself.
		attack2Mark.gameObject.SetActive (m_State != State.Attack2 && m_DamageState == DamageState.Damaged);
	}

	protected override void Update ()
	{
		base.Update ();
		// During the opening phase the rest of Update is skipped. The timer only runs while play
		// is on, and firing stops during a pause without using up the remaining time.
		if (m_IsInHBeam) {
			//H빔 중
			if (SceneSingleton<StageManager>.Instance.isPlaying) {
				if (m_HBeamTime > 0) {
					m_HBeamTime -= Time.deltaTime;
					fallingSpawner.StartFire (false);
				} else {
					// FinishHBram clears m_IsInHBeam before its first yield, so this branch starts
					// the coroutine only once.
					StartCoroutine (FinishHBram ());
				}
			} else {
				fallingSpawner.StopFire ();
			}
			return;	
		}

		//움직이는 상태임을 체크
		if (m_State == State.Move) {
			m_ElapsedMoveTime += Time.deltaTime;
			//가만히 있는 시간 체크
			if (m_ElapsedMoveTime > attackInterval) {
				m_ElapsedMoveTime = 0;
				// m_AttackCount wraps at attackPattern.Length, which keeps the index in range.
				if (attackPattern [m_AttackCount]) {
					SetState (State.Attack);
				} else {
					SetState (State.Attack2);
				}
				m_AttackCount += 1;
				if (m_AttackCount >= attackPattern.Length) {
					m_AttackCount = 0;
				}
			} else if (Utils.IsArrived (pointMove.targetPos, transform.position)) {
				 pointMove.GoNextTargetPos ();
				// MoveX is 1 when the new target lies to the right and -1 otherwise, so the walk
				// animation faces the next waypoint.
				m_Animator.SetFloat (MetaData.k_Hash_MoveX, (float)(transform.position.x < pointMove.targetPos.x ? 1 : -1));
			} else {
				transform.position = Vector3.MoveTowards (transform.position, pointMove.targetPos, m_Speed * Time.deltaTime);
			}
		}
		//공격 사격 체크
		else if (m_State == State.Attack && m_IsInProjectileFire) {
			// Subtracting the interval instead of zeroing keeps the leftover time, so volleys keep
			// a steady rate even with uneven frames.
			m_ElapsedAttackTime += Time.deltaTime;
			if (m_ElapsedAttackTime >= m_ProjectileFireInterval) {
				m_ElapsedAttackTime -= m_ProjectileFireInterval;
				FireProjectile ();
			}
		}
	}

	public override void StartPlay ()
	{
		base.StartPlay ();
		// Invincibility set here lasts through the opening phase and provoke until OnFinishProvoke
		// clears it.
		invincible = true;
		StartHBeam ();
	}

	void StartHBeam ()
	{
		m_IsInHBeam = true;
		m_HBeamTime = hBeamDuration;
	}

	public override void WakeUp ()
	{
		base.WakeUp ();
		m_IsWakeUp = true;
		SetState (State.Provoke);
		StartCoroutine (SetPositionOriginal ());
	}

	public void OnPlayDropSound ()
	{
		SoundManager.Instance.PlayEffect (dropClip);
	}

	public void OnPlayProvokeSound ()
	{
		SoundManager.Instance.PlayEffect (provokeClip);
	}

	/// <summary>
	/// Moves the body from its raised Init position back to m_OriginalPosition at the end of the
	/// current frame.
	/// </summary>
	IEnumerator SetPositionOriginal ()
	{
		yield return new WaitForEndOfFrame ();
		transform.position = m_OriginalPosition;
	}

	public override void OnArrivedPlayerStartPosition ()
	{
		StartCoroutine (DisplayStartDialogue ());
	}

	/// <summary>
	/// Delays the base arrival handling, and so the start dialogue, by two seconds.
	/// </summary>
	IEnumerator DisplayStartDialogue ()
	{
		yield return new WaitForSeconds (2f);
		base.OnArrivedPlayerStartPosition ();
	}

	public override void OnFinishStageStartDialogue ()
	{
		StartCoroutine (SceneSingleton<StageManager>.Instance.DisplayStartPlay (true));
	}

	IEnumerator FinishHBram ()
	{
		m_IsInHBeam = false;
		fallingSpawner.StopFire ();

		// The player stays invincible through the three-second pause and the dialogue;
		// FinishStageStart2Dialogue clears it.
		EnemyObject.m_Player.invincible = true;
		yield return new WaitForSeconds (3f);

		SceneSingleton<StageManager>.Instance.StartStageStart2Dialogue (FinishStageStart2Dialogue);
	}

	void FinishStageStart2Dialogue ()
	{
		EnemyObject.m_Player.invincible = false;
		StartCoroutine (SceneSingleton<StageManager>.Instance.DisplayElevatorMapEnemyAppearance ());
	}

	protected override void StartDie ()
	{
		base.StartDie ();
		linearProjectile.StopFire ();
		OnStopProjectile ();
		SoundManager.Instance.StopEffect3Loop ();
		StartCoroutine (ChangeToSolid ());
	}

	protected override void StartSolid ()
	{
		base.StartSolid ();
		itemObstacleObject.SetActive (true);
	}

	public override void StartProvoke ()
	{
		invincible = true;
		linearProjectile.StopFire ();
		OnStopProjectile ();
		// In Normal state provoke also makes the player invincible until OnFinishProvoke; in
		// Damaged state it plays the damaged animation and sound instead.
		if (m_DamageState == DamageState.Normal) {
			m_Animator.SetTrigger (MetaData.k_Hash_Provoke);
			EnemyObject.m_Player.invincible = true;
		} else {
			m_Animator.SetTrigger (MetaData.k_Hash_Provoke_Damaged);

			SoundManager.Instance.PlayEffect (damagedClip);

			ChangeDamagedImage (false);
		}
		SoundManager.Instance.StopEffect3Loop ();
	}

	public override void OnFinishProvoke ()
	{
		base.OnFinishProvoke ();
		EnemyObject.m_Player.invincible = false;
		invincible = false;
		SetState (State.Move);
		// Movement resumes with the attack timer preset, stage music is enabled and the
		// attack3Clip loop starts again.
		m_ElapsedMoveTime = firstElpasedMovetime;
		m_CanPlayMusic = true;
		SceneSingleton<StageManager>.Instance.PlayStageMusic ();
		SoundManager.Instance.PlayEffect3Loop (attack3Clip);
	}

	public override void OnFinishIdle ()
	{
		base.OnFinishIdle ();
		// Only resumes moving after WakeUp, while play is on and the player is alive.
		if (SceneSingleton<StageManager>.Instance.isPlaying && !EnemyObject.m_Player.IsDead () && m_IsWakeUp) {
			SetState (State.Move);
		}
	}

	protected override void StartMove ()
	{
		base.StartMove ();
		m_Animator.SetFloat (MetaData.k_Hash_MoveX, (float)(transform.position.x < pointMove.targetPos.x ? 1 : -1));
	}

	public void OnPlayStepSound ()
	{
		// Pre-increment makes the first step play index 1; with three clips the order is 1, 2, 0,
		// 1, and so on.
		SoundManager.Instance.PlayEffect (stepClipArray [++m_StepCount % stepClipArray.Length]);
	}

	public override void OnFinishMove ()
	{
		if (IsDead ())
			return;

		base.OnFinishMove ();

		if (EnemyObject.m_Player.isDead) {
			SetState (State.Idle);
			return;
		}
	}

	protected override void StartAttack ()
	{
		base.StartAttack ();

		//노말은 하나씩만, 어려움에는 공격메타로 했을 때 연속으로 공격메타 2개
		m_Attack2AfterAttack1 = !Global.Instance.IsNormalDifficulty ();
	}

	//애니메이션에서 호출됨	
	public void OnStartProjectile ()
	{
		m_IsInProjectileFire = true;
		// Presetting elapsed time to the interval makes Update fire a volley on the very next
		// frame.
		m_ElapsedAttackTime = m_ProjectileFireInterval;
		SoundManager.Instance.PlayEffect3Loop (machineGunLoopClip);
	}

	public void OnStopProjectile ()
	{
		m_IsInProjectileFire = false;
		SoundManager.Instance.PlayEffect3Loop (attack3Clip);
	}

	void FireProjectile ()
	{
		// The fan is centred on straight down (-90): with 3 projectiles and a gap of 15 the angles
		// are -105, -90 and -75. Damaged 4 and 10 give -105, -95, -85 and -75. Each angle is fired
		// from both muzzles.
		float angle = -90 - (m_ProjectileCount - 1) * m_ProjectileAngleGap / 2;
		for (int i = 0; i < m_ProjectileCount; i++) {
			float fireAngle = angle + i * m_ProjectileAngleGap;
			linearProjectile.StartFire (leftAttackPositionTransform, fireAngle);
			linearProjectile.StartFire (rightAttackPositionTransform, fireAngle);
		}
	}

	//index는 0,1,2
	public void OnPlayMachineGunSound(int index){
		SoundManager.Instance.PlayEffect (machineGunClipArray [index]);
	}

	public override void OnFinishAttack ()
	{
		if (IsDead ())
			return;	

		base.OnFinishAttack ();

		if (EnemyObject.m_Player.isDead) {
			SetState (State.Idle);
			return;
		}

		if (m_Attack2AfterAttack1) {
			// Clearing the flag before switching means only one extra Attack2 follows each Attack.
			m_Attack2AfterAttack1 = false;
			SetState (State.Attack2);
		} else {
			SetState (State.Move);
		}
	}

	public void OnPlayLazerSound (int index)
	{
		SoundManager.Instance.PlayEffect (lazerClipArray [index]);
	}

	public override void OnFinishAttack2 ()
	{
		if (IsDead ())
			return;	
		
		base.OnFinishAttack2 ();

		if (EnemyObject.m_Player.isDead) {
			SetState (State.Idle);
			return;
		}

		SetState (State.Move);
	}

	void OnCollisionEnter2D (Collision2D coll)
	{
		if (coll.gameObject.CompareTag ("Player") && !IsDead ()) {
			// Touching the living boss pushes the player back from a point one unit above its
			// position.
			EnemyObject.m_Player.StartPullBack (transform.position + Vector3.up);
		}
	}
}
