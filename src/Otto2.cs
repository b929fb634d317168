/*
 * Extends Otto for a pair of bosses that share one health pool in Otto2Controller and act
 * together. Finishing Attack2 or Attack3 picks the left or right slide route and waits in Idle.
 * When the primary instance sees both waiting, it puts both into Attack4, and each slides through
 * its route points. When the shared pool runs out, ChangeSuperOtto sends each Otto to
 * superOttoChangePosition; once both are there and idle, the primary tells the controller to swap
 * in SuperOtto. The waiting flags are read across the pair through otherOtto, and OnFinishIdle
 * keeps an Otto idle while any of them is set.
 */
using UnityEngine;

public class Otto2 : Otto
{
	public AudioClip[] attack4ClipArray;
	public Otto2Controller otto2Controller;
	public Transform[] attack4LeftMovePointArray;
	public Transform[] attack4RightMovePointArray;
	public GameObject slideAttackHitArea;
	public Transform superOttoChangePosition;

	public float attack4SlideSpeed = 13;
	public float moveSpeedForChangePosition = 4;
	public float animationSpeedForChangePosition = 3;

	Transform[] m_Attack4MovePointArray;
	int m_Attack4MoveIndex;
	bool m_IsMovingForSuperOttoChange;
	bool m_IsInAttack4Moving;

	/// <summary>
	/// The setter keeps the slide hit area active exactly while the Otto is sliding.
	/// </summary>
	bool isInAttack4Moving
	{
		get
		{
			return m_IsInAttack4Moving;
		}

		set
		{
			m_IsInAttack4Moving = value;
			slideAttackHitArea.SetActive (value);
		}
	}

	public bool isPrimaryOtto
	{
		private get;
		set;
	}

	public Otto2 otherOtto
	{
		private get;
		set;
	}

	public bool isWaitingAttack4
	{
		get;
		private set;
	}

	public bool isWaitingChangeSuperOtto
	{
		get;
		private set;
	}

	protected override void OnValidate ()
	{
		base.OnValidate ();

		if (attack4RightMovePointArray == null || attack4RightMovePointArray.Length == 0) {
			Debug.LogError ("attack4RightMovePointArray is null");
		}
		if (attack4LeftMovePointArray == null || attack4LeftMovePointArray.Length == 0) {
			Debug.LogError ("attack4LeftMovePointArray is null");
		}
	}

	/// <summary>
	/// Empty override, so calling this on an Otto2 changes nothing.
	/// </summary>
	protected override void CheckAndSetDamagedMode ()
	{
	}

	public override void Init ()
	{
		base.Init ();

		m_Animator.speed = 1f;
		m_IsMovingForSuperOttoChange = false;

		isInAttack4Moving = false;
		isWaitingAttack4 = false;
		isWaitingChangeSuperOtto = false;

		RotationBody (null);
	}

	public override bool OnHit (HitInfo info)
	{
		// Damage accepted by the base class is also taken from the controller's shared pool, which
		// is what triggers the SuperOtto change.
		if (base.OnHit (info)) {
			otto2Controller.DecreaseHp (info.damage);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Does not call base.StartDie. It only stops both streams, clears the Attack4 flags and
	/// straightens the body, which lets ChangeSuperOtto reuse it.
	/// </summary>
	protected override void StartDie ()
	{
		linearProjectiles.StopFire ();
		spiralProjectiles.StopFire ();

		isWaitingAttack4 = false;
		isInAttack4Moving = false;

		RotationBody (null);
	}

	public override void DropItem (int damage, Vector3 dropPosition)
	{
		// Drops are delegated to the controller at this Otto's own position; the dropPosition
		// argument is not used.
		otto2Controller.DropItem (damage, transform.position);
	}

	protected override void OttoUpdate ()
	{
		if (m_State == State.Move) {
			if (m_IsMovingForSuperOttoChange) {
				if (Utils.IsArrived (superOttoChangePosition.position, transform.position, 0.01f)) {
					SetState (State.Idle, false);
					m_IsMovingForSuperOttoChange = false;
					isWaitingChangeSuperOtto = true;
				} else {
					transform.position = Vector3.MoveTowards (transform.position, superOttoChangePosition.position,
					                                          moveSpeedForChangePosition * Time.deltaTime);
				}
			} else {
				if (Utils.IsArrived (pointMove.targetPos, transform.position, 0.01f)) {
					if (pointMove.attackPositionIndex == 0 || pointMove.attackPositionIndex == 1) {
						SetState (State.Attack, false);
					} else if (pointMove.attackPositionIndex == 2) {
						SetState (State.Attack2, false);
					} else if (pointMove.attackPositionIndex == 3) {
						SetState (State.Attack3, false);
					} else {
						SetState (State.Move, true);
					}
					pointMove.GoNextTargetPos ();
				} else {
					transform.position = Vector3.MoveTowards (transform.position, pointMove.targetPos, m_Speed * Time.deltaTime);
				}
			}
		} else if (m_State == State.Attack4) {
			if (isInAttack4Moving) {
				// Reaching a route point advances the index. After the last point, the animator
				// resumes, sliding stops and the body faces left or right depending on whether x
				// is below 0. At intermediate points, the camera shakes and the body turns toward
				// the next point.
				if (Utils.IsArrived (m_Attack4MovePointArray [m_Attack4MoveIndex].position, transform.position, 0.01f)) {
					m_Attack4MoveIndex++;
					if (m_Attack4MoveIndex >= m_Attack4MovePointArray.Length) {
						m_Animator.speed = 1;
						isInAttack4Moving = false;
						RotationBody (null);
						bodyTransform.localScale = transform.position.x < 0 ?
                            new Vector3 (-1, 1, 1) : Vector3.one;
					} else {
						CameraManager.Instance.Shake (0.5f);
						RotationBody (m_Attack4MovePointArray [m_Attack4MoveIndex]);
					}
					OnPlayAttack4Sound (2);
				} else {
					transform.position = Vector3.MoveTowards (transform.position, m_Attack4MovePointArray [m_Attack4MoveIndex].position,
					                                          attack4SlideSpeed * Time.deltaTime);
				}
			}
		} else if (m_State == State.Idle && isPrimaryOtto) {
			if (isWaitingAttack4 && otherOtto.isWaitingAttack4) {
				SetAttack4State ();
				otherOtto.SetAttack4State ();
			} else if (isWaitingChangeSuperOtto && otherOtto.isWaitingChangeSuperOtto) {
				otto2Controller.ArrivedSuperOttoChangePosition ();
			}
		}
	}

	public override void OnFinishIdle ()
	{
		// While waiting for Attack4 or for the SuperOtto change, the end of Idle must not start a
		// new move.
		if (!isWaitingAttack4 && !m_IsMovingForSuperOttoChange && !isWaitingChangeSuperOtto) {
			base.OnFinishIdle ();
		}
	}

	public override void OnStartProjectile ()
	{
		if (m_IsMovingForSuperOttoChange) {
			return;
		}

		base.OnStartProjectile ();
	}

	public override void OnFinishAttack2 ()
	{
		if (IsDead ()) {
			return;
		}
		m_Attack4MovePointArray = attack4LeftMovePointArray;
		isWaitingAttack4 = true;
		SetState (State.Idle, false);
	}

	public override void OnFinishAttack3 ()
	{
		if (IsDead ()) {
			return;
		}
		m_Attack4MovePointArray = attack4RightMovePointArray;
		isWaitingAttack4 = true;
		SetState (State.Idle, false);
	}

	public void OnAttack4StartSlide ()
	{
		// Freezing the animator holds the slide pose while OttoUpdate moves the body along the
		// route at attack4SlideSpeed.
		m_Animator.speed = 0;
		isInAttack4Moving = true;
		RotationBody (m_Attack4MovePointArray [0]);
	}

	public void SetAttack4State ()
	{
		// The primary calls this on both instances. It resets the route index so each slide starts
		// from the first point.
		m_Attack4MoveIndex = 0;
		isInAttack4Moving = false;
		isWaitingAttack4 = false;
		SetState (State.Attack4, false);
	}

	void RotationBody (Transform targetPos)
	{
		// Scale is reset first so a mirrored scale left from the end of a slide does not combine
		// with the new rotation.
		bodyTransform.localScale = Vector3.one;

		if (targetPos == null) {
			bodyTransform.rotation = Quaternion.identity;
		} else {
			// Adds 90 degrees to the angle Utils.CalAngleDegree gives from this Otto to the
			// target, then rotates about the z axis.
			bodyTransform.rotation = Quaternion.AngleAxis (90 + Utils.CalAngleDegree (transform.position, targetPos.position), Vector3.forward);
		}
	}

	public override void OnFinishAttack4 ()
	{
		if (IsDead ()) {
			return;
		}
		base.OnFinishAttack4 ();
		bodyTransform.localScale = Vector3.one;

		if (m_Player.IsDead ()) {
			SetState (State.Idle, false);
		} else {
			SetState (State.Move, false);
		}
	}

	void OnCollisionEnter2D (Collision2D coll)
	{
		// No pull-back on the player while sliding.
		if (isInAttack4Moving) {
			return;
		}

		if (coll.gameObject.CompareTag ("Player") && !IsDead ()) {
			m_Player.StartPullBack (transform.position);
		}
	}

	public void ChangeSuperOtto ()
	{
		// Stops attacks through StartDie, speeds up the animator and cancels any reserved state
		// before forcing Move. OttoUpdate then steers the Otto to superOttoChangePosition.
		StartDie ();
		m_Animator.speed = animationSpeedForChangePosition;

		m_IsMovingForSuperOttoChange = true;

		CancelReservedState ();
		linearProjectiles.StopFire ();
		spiralProjectiles.StopFire ();

		SetState (State.Move, true);
	}

	public void OnPlayAttack4Sound (int index)
	{
		if (attack4ClipArray.Length > index) {
			SoundManager.Instance.PlayEffect (attack4ClipArray[index]);
		}
	}
}
