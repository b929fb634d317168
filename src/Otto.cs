/*
 * Runs a boss that walks a PointMove route and acts at each stop according to the stop's
 * attackPositionIndex. Index 0 or 1 starts Attack, 2 starts Attack2 and 3 starts Attack3.
 * InitAttack copies either the normal or the _Damaged tuning into the m_ fields that the attack
 * methods read, so damaged values take effect only after InitAttack runs again. The public OnStart
 * methods start and stop the spiral stream, fire side fans of LinearProjectiles and play sounds.
 * Each attack finish returns to Move unless the boss is dead.
 */
using UnityEngine;

public class Otto : EnemyObject 
{
	[Header ("Otto")]
	public AudioClip voiceClip;
	public AudioClip[] footstepClipArray;
	public AudioClip[] attackClipArray;

	public PointMove pointMove;
	public SpiralProjectiles spiralProjectiles;
	public LinearProjectiles linearProjectiles;

	public float fireProjectilesInterval = 0.1f;
	public float fireProjectilesInterval_Damaged = 0.08f;
	public float projectileSpeed = 4f;
	public float projectileSpeed_Damaged = 6f;
	public float projectileAngleSpeed = 30f;
	public Transform attackPositionTransform;
	public Transform leftSideAttackPosition1;
	public Transform leftSideAttackPosition2;
	public Transform rightSideAttackPosition1;
	public Transform rightSideAttackPosition2;
	public float sideProjectileSpeed1 = 3f;
	public float sideProjectileSpeed2 = 6f;
	public int sideProjectileCount1 = 4;
	public int sideProjectileCount1_Damaged = 5;
	public int sideProjectileCount2 = 3;
	public int sideProjectileCount2_Damaged = 4;
	public float sideProjectileAngleGap = -20f;
	public float sideProjectileAngleGap_Damaged = -20f;
	public float sideProjectilePositionGap = -.1f;
	public float sideProjectilePositionGap_Damaged = -.1f;
	public float sideLeftProjectileStartAngle1 = 30f;
	public float sideLeftProjectileStartAngle2 = 0f;
	public float sideRightProjectileStartAngle1 = -130f;
	public float sideRightProjectileStartAngle2 = -200f;
	public float damagedSpeedRate = 1.5f;

	uint m_FootStepIndex;
	int m_SideProjectileCount1;
	int m_SideProjectileCount2;
	float m_SideProjectileAngleGap;
	float m_SideprojectilePositionGap;

	/// <summary>
	/// Spiral start angle, passed to SpiralProjectiles.Init in both damage states.
	/// </summary>
	float m_ProjectileStartAngle = -90;


	public override void Init ()
	{
		base.Init ();

		// Item-drop height and speed for this boss, reapplied on every Init.
		m_ItemDropHeight = .7f;
		m_ItemDropSpeed = 5.5f;

		linearProjectiles.StopFire ();
		InitAttack ();
		pointMove.Init (0, null);
		// Resetting the index restarts the footstep clip sequence on every Init.
		m_FootStepIndex = 0;

		spiralProjectiles.StopFire ();
		spiralProjectiles.RemoveAllProjectile ();
	}

	protected override void InitAttack ()
	{
		base.InitAttack ();

		// Both branches set the same fields. With the defaults, the damaged spiral fires every
		// 0.08 s at speed 6 instead of every 0.1 s at speed 4, and the side fans have 5 and 4
		// shots instead of 4 and 3.
		if (DamageState.Normal == m_DamageState) {
			m_Speed = speed;
			spiralProjectiles.Init (attackPositionTransform, projectileSpeed, fireProjectilesInterval, m_ProjectileStartAngle,
			                        projectileAngleSpeed, 1000f);
			m_SideProjectileCount1 = sideProjectileCount1;
			m_SideProjectileCount2 = sideProjectileCount2;
			m_SideProjectileAngleGap = sideProjectileAngleGap;
			m_SideprojectilePositionGap = sideProjectilePositionGap;
		} else {
			m_Speed = speed * damagedSpeedRate;
			spiralProjectiles.Init (attackPositionTransform, projectileSpeed_Damaged, fireProjectilesInterval_Damaged, m_ProjectileStartAngle,
			                        projectileAngleSpeed, 1000f);
			m_SideProjectileCount1 = sideProjectileCount1_Damaged;
			m_SideProjectileCount2 = sideProjectileCount2_Damaged;
			m_SideProjectileAngleGap = sideProjectileAngleGap_Damaged;
			m_SideprojectilePositionGap = sideProjectilePositionGap_Damaged;
		}
	}

	protected override bool CanChangeHitState ()
	{
		// A hit may change the state only while the boss is idling or moving.
		if (m_State == State.Idle || m_State == State.Move) {
			return true;
		}
		return false;
	}

	protected override void Update ()
	{
		base.Update ();

		OttoUpdate ();
	}

	protected virtual void OttoUpdate ()
	{
		if (m_State == State.Move) {
			if (Utils.IsArrived (pointMove.targetPos, transform.position, 0.01f)) {
				// The stop's attackPositionIndex selects the attack. Any other index re-enters
				// Move with its second argument true.
				if (pointMove.attackPositionIndex == 0 || pointMove.attackPositionIndex == 1) {
					SetState (State.Attack, false);
				} else if (pointMove.attackPositionIndex == 2) {
					SetState (State.Attack2, false);
				} else if (pointMove.attackPositionIndex == 3) {
					SetState (State.Attack3, false);
				} else {
					SetState (State.Move, true);
				}
				// The next target is chosen on arrival, before the attack runs, so the following
				// Move heads to the next stop.
				pointMove.GoNextTargetPos ();
			} else {
				transform.position = Vector3.MoveTowards (transform.position, pointMove.targetPos, m_Speed * Time.deltaTime);
			}
		}
	}

	public override void WakeUp ()
	{
		base.WakeUp ();

		SetState (State.Provoke, false);
	}

	protected override void StartDie ()
	{
		base.StartDie ();

		linearProjectiles.StopFire ();
		spiralProjectiles.StopFire ();

		StartCoroutine (ChangeToSolid ());
	}

	public void OnStartVoiceClip ()
	{
		SoundManager.Instance.PlayEffect (voiceClip);
	}

	/// <summary>
	/// Does not call base.StartProvoke. It sets invincibility, stops both projectile streams and
	/// fires the Provoke trigger itself, and when damaged it also calls ChangeDamagedImage(false).
	/// </summary>
	public override void StartProvoke ()
	{
		invincible = true;

		linearProjectiles.StopFire ();
		spiralProjectiles.StopFire ();

		m_Animator.SetTrigger (MetaData.k_Hash_Provoke);

		if (DamageState.Damaged == m_DamageState) {
			ChangeDamagedImage (false);
		}
	}

	public void OnStartProvokeClip ()
	{
		SoundManager.Instance.PlayEffect (provokeClip);
	}

	public override void OnFinishProvoke ()
	{
		base.OnFinishProvoke ();

		invincible = false;
		SetState (State.Move, false);
	}

	public override void OnFinishIdle ()
	{
		base.OnFinishIdle ();

		if (StageManager.Instance.isPlaying && !m_Player.IsDead ()) {
			SetState (State.Move, false);
		}
	}

	public void OnStartFootStepClip ()
	{
		if (footstepClipArray.Length == 0) {
			return;
		}

		// The index is incremented before use, so with three clips the order is 1, 2, 0, 1, and so
		// on. The modulo keeps the uint in range of the array.
		m_FootStepIndex++;
		SoundManager.Instance.PlayEffect (footstepClipArray[m_FootStepIndex % footstepClipArray.Length]);

		// Random.value lies in 0..1, so the voice plays on a fraction of footsteps equal to
		// k_DieDropItemInterval when that constant lies in that range.
		if (Random.value < k_DieDropItemInterval) {
			OnStartVoiceClip ();
		}
	}

	protected override void StartMove ()
	{
		// A dead player sends the boss to Idle instead of starting a move.
		if (m_Player.IsDead ()) {
			SetState (State.Idle, false);
			return;
		}
		base.StartMove ();
	}

	public virtual void OnStartProjectile ()
	{
		spiralProjectiles.StartFire ();
		OnStartAttackSound (3);
	}

	public void OnStopProjectile ()
	{
		spiralProjectiles.StopFire ();
		OnStartAttackSound (4);
	}

	public void OnStartAttackSound (int index)
	{
		// The guard lets attackClipArray hold fewer clips than the indices 3 and 4 used by
		// callers; missing clips are skipped.
		if (attackClipArray.Length > index) {
			SoundManager.Instance.PlayEffect (attackClipArray[index]);
		}
	}

	public override void OnFinishAttack ()
	{
		if (IsDead ()) {
			return;
		}

		base.OnFinishAttack ();
		SetState (State.Move, false);
	}

	public void OnStartSideAttackReadySound ()
	{
		SoundManager.Instance.PlayEffect (attack2Clip);
	}

	public void OnStartLeftProjectile (int fireIndex)
	{
		FireSideProjectile (true, fireIndex);
	}

	public void OnStartRightProjectile (int fireIndex)
	{
		FireSideProjectile (false, fireIndex);
	}

	/// <summary>
	/// Fires a fan of fireCount linear projectiles from one of four side positions. Each shot is
	/// offset by m_SideprojectilePositionGap in x, mirrored by positionSymbol, and by its negation
	/// in y, and is turned by m_SideProjectileAngleGap, also mirrored. With the defaults, left side
	/// and fireIndex 0 gives four shots at x offsets 0, −0.1, −0.2, −0.3, y offsets 0, 0.1, 0.2,
	/// 0.3 and angles 30, 10, −10, −30. The right side gives x offsets 0, 0.1, 0.2, 0.3 and angles
	/// −130, −110, −90, −70.
	/// </summary>
	void FireSideProjectile (bool isLeft, int fireIndex)
	{
		Transform attackPosition;
		float projectileStartAngle;
		float positionSymbol;
		int fireCount;

		if (isLeft) {
			// Any fireIndex other than 0 uses the second position, speed, count and sound.
			if (fireIndex == 0) {
				attackPosition = leftSideAttackPosition1;
				projectileStartAngle = sideLeftProjectileStartAngle1;
				// The speed is set once before the loop, so every shot in this fan shares it.
				linearProjectiles.SetSpeed (sideProjectileSpeed1);
				fireCount = m_SideProjectileCount1;

				SoundManager.Instance.PlayEffect (afterAttack2Clip);
			} else {
				attackPosition = leftSideAttackPosition2;
				projectileStartAngle = sideLeftProjectileStartAngle2;
				linearProjectiles.SetSpeed (sideProjectileSpeed2);
				fireCount = m_SideProjectileCount2;

				SoundManager.Instance.PlayEffect (afterAttack3Clip);
			}

			positionSymbol = 1;
		} else {
			if (fireIndex == 0) {
				attackPosition = rightSideAttackPosition1;
				projectileStartAngle = sideRightProjectileStartAngle1;
				linearProjectiles.SetSpeed (sideProjectileSpeed1);
				fireCount = m_SideProjectileCount1;

				SoundManager.Instance.PlayEffect (afterAttack2Clip);
			} else {
				attackPosition = rightSideAttackPosition2;
				projectileStartAngle = sideRightProjectileStartAngle2;
				linearProjectiles.SetSpeed (sideProjectileSpeed2);
				fireCount = m_SideProjectileCount2;

				SoundManager.Instance.PlayEffect (afterAttack3Clip);
			}

			positionSymbol = -1;
		}

		Vector3 position;
		for (int i = 0; i < fireCount; ++i) {
			position = attackPosition.position;
			position.x += i * m_SideprojectilePositionGap * positionSymbol;
			position.y += i * -m_SideprojectilePositionGap;

			linearProjectiles.StartFire (position, projectileStartAngle, 1000f);
			projectileStartAngle += m_SideProjectileAngleGap * positionSymbol;
		}
	}

	public override void OnFinishAttack2 ()
	{
		if (IsDead ()) {
			return;
		}

		base.OnFinishAttack ();
		SetState (State.Move, false);
	}

	public override void OnFinishAttack3 ()
	{
		if (IsDead ()) {
			return;
		}

		base.OnFinishAttack ();
		SetState (State.Move, false);
	}

	protected override void Awake ()
	{
		base.Awake ();

		// Initial animator blend values MoveY −1 and MoveX 0, set once in Awake.
		m_Animator.SetFloat (MetaData.k_Hash_MoveY, -1f);
		m_Animator.SetFloat (MetaData.k_Hash_MoveX, 0f);
	}

	void OnCollisionEnter2D (Collision2D coll)
	{
		// Touching the living boss pushes the player back from the boss's position.
		if (coll.gameObject.CompareTag ("Player") && !IsDead ()) {
			m_Player.StartPullBack (transform.position);
		}
	}
}
