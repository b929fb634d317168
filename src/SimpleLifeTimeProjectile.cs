/*
 * Moves a projectile straight ahead until its lifetime runs out or it touches something tagged
 * targetTagName, which is hit through BaseObject.OnHit. Subclasses can override Init, SetRotation,
 * Update and StartDie. m_IsDead stops movement once dying.
 */
using UnityEngine;

public class SimpleLifeTimeProjectile : MonoBehaviour
{
	public string targetTagName = "Player";

	protected bool m_IsDead;

	private Vector3 m_Direction;
	private float m_Speed;
	private float m_LifeTime;

	private float m_AngleDegree;

	public virtual void Init(float angleDegree, float speed, float lifeTime)
	{
		m_Direction = Vector3.up;
		m_Speed = speed;
		m_LifeTime = lifeTime;
		m_IsDead = false;
		m_AngleDegree = angleDegree;
		SetRotation(angleDegree);
	}

	protected virtual void SetRotation(float angleDegree)
	{
		// Local up is the travel direction, so subtracting 90 measures angleDegree from +x: 90
		// gives no rotation and the projectile heads up.
		transform.rotation = Quaternion.AngleAxis(angleDegree - 90, Vector3.forward);
	}

	protected virtual void Update()
	{
		if (m_IsDead)
			return;

		// Translate works in local space, so an m_Direction of up follows the rotation set in
		// Init.
		transform.Translate(m_Direction * m_Speed * Time.deltaTime);

		// Lifetime
		m_LifeTime -= Time.deltaTime;
		if (m_LifeTime <= 0)
			StartDie();
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
		if (other.isActiveAndEnabled &&
			targetTagName != string.Empty && other.CompareTag(targetTagName))
		{
			BaseObject baseObject = other.GetComponentInParent<BaseObject>();
			if (baseObject != null)
				baseObject.OnHit(new HitInfo(1000, transform.position, Utils.AngleToDirectionVector3(m_AngleDegree), m_Speed));
			StartDie();
		}

		if (other.CompareTag("ProjectileBoundary"))
		{
			// Crossing the boundary only deactivates the object, so StartDie and any override of
			// it are skipped.
			Deactive();
			return;
		}
	}

	protected virtual void StartDie()
	{
		m_IsDead = true;
		Deactive();
	}

	protected void Deactive()
	{
		gameObject.SetActive(false);
	}
}
