/*
 * A Toadie variant adds an inhale pull and a fan of fireballs whose landings spawn flares.
 * InitAttack recomputes fireball speed, range, spread, count and inhale force from the damage
 * state. Animation events switch the inhale effector and fire the fan, and ProgressPattern walks
 * attackOrderArray in a cycle. The inhale is switched off on init, provoke, the end of Attack3 and
 * death.
 */
using UnityEngine;

public class MrToadie : Toadie {

	public PointEffector2D inhaleEffector;
	public Transform fireThrowAttackPositionTransform;
	public FireFlareSpawner flareSpawner;
	public LinearProjectiles fireThrowProjectiles;

	//귀신불
	public float fireballSpeed = 7;
	public float fireballLifeDistance = 2;
	public float fireballAngle = 30;
	public int fireballCount = 5;
	public float damagedFireballIncreaseSpeed = 3;
	public float damagedFireballIncreaseLifeDistance = 0.7f;
	public float damagedFireballDecreaseAngle = 5f;
	public int damagedFireBallIncreaseCount = 2;

	//빨아들이기
	public float damagedInhaleIncreaseForce = 0.8f;
	float m_FireballAngle;
	int m_FireballCount;

	float m_OriginalInhaleForce;

	protected override void Awake ()
	{
		base.Awake ();
		// The inspector force is captured once so that Damaged adjustments are applied to it each
		// time rather than adding up.
		m_OriginalInhaleForce = inhaleEffector.forceMagnitude;
	}

	public override void Init ()
	{
		base.Init ();
		OnFinishInhale ();
		fireThrowProjectiles.StopFire ();
		fireThrowProjectiles.Reset ();
	}

	protected override void InitAttack ()
	{
		base.InitAttack ();
		float fireballSpeed = this.fireballSpeed + (m_DamageState == DamageState.Damaged ? damagedFireballIncreaseSpeed : 0);
		float fireballLifeDistance = this.fireballLifeDistance + (m_DamageState == DamageState.Damaged ? damagedFireballIncreaseLifeDistance : 0);
		m_FireballAngle = this.fireballAngle - (m_DamageState == DamageState.Damaged ? damagedFireballDecreaseAngle : 0);
		m_FireballCount = fireballCount + (m_DamageState == DamageState.Damaged ? damagedFireBallIncreaseCount : 0);

		fireThrowProjectiles.Init (fireThrowAttackPositionTransform, fireballSpeed, fireballLifeDistance);

		// In Damaged state damagedInhaleIncreaseForce is subtracted from the stored base
		// magnitude; for a PointEffector2D a negative magnitude attracts toward the source.
		inhaleEffector.forceMagnitude = m_OriginalInhaleForce - (m_DamageState == DamageState.Damaged ? damagedInhaleIncreaseForce : 0);
	}

	protected override void ProgressPattern ()
	{
		//지금 것 실행하고 우선순위 증가
		if (IsDead ())
			return;

		// Starts the current attack, then advances the order and wraps at the array end.
		State startAttackState = attackOrderArray [m_AttackOrder];
		SetState (startAttackState, true);

		m_AttackOrder += 1;

		if (m_AttackOrder >= attackOrderArray.Length) {
			m_AttackOrder = 0;
		}
	}

	public override void StartProvoke ()
	{
		base.StartProvoke ();
		OnFinishInhale ();
	}

	public override void OnFinishAttack3 ()
	{
		OnFinishInhale ();
		base.OnFinishAttack3 ();
	}

	//애니메이션에서 호출됨
	public override void OnFinishAttack4 ()
	{
		base.OnFinishAttack4 ();
		ProgressPattern ();
	}

	protected override void StartDie ()
	{
		base.StartDie ();
		OnFinishInhale ();
	}

	public void OnStartInhale ()
	{
		inhaleEffector.gameObject.SetActive (true);
	}

	public void OnFinishInhale ()
	{
		inhaleEffector.gameObject.SetActive (false);
	}

	//애니메이션용
	public void OnFireBalls ()
	{
		// The fan is centred on straight down: 5 fireballs 30 degrees apart give -150, -120, -90,
		// -60 and -30. Damaged defaults give 7 fireballs 25 degrees apart, from -165 to -15.
		float angle = -90 - (m_FireballCount - 1) * m_FireballAngle / 2;
		for (int i = 0; i < m_FireballCount; i++) {
			var projectile = fireThrowProjectiles.StartFire (angle + i * m_FireballAngle);
			// Each fireball that reaches its life distance calls FireThrowArrivedGround, which
			// spawns a flare at its transform.
			projectile.OnLifeDistanceDie = FireThrowArrivedGround;
		}
		SoundManager.Instance.PlayEffect (afterAttack3Clip);
	}

	void FireThrowArrivedGround (Projectile projectile)
	{
		flareSpawner.MakePlare (projectile.transform);
	}
}
