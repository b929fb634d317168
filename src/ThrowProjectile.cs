/*
 * Simulates a lobbed projectile in 2D. The root moves in a straight line to the target while the
 * child's local y offset draws the arc above it. Init places the root and computes distance, speed
 * and arc height. Update moves both each frame and, once the offset reaches the ground, calls the
 * arrival callback and deactivates the object.
 */
using UnityEngine;

[RequireComponent(typeof(ThrowProjectileExplosion))]
public class ThrowProjectile : MonoBehaviour
{
	private readonly float k_Half = 0.5f;
	private readonly float k_Quarter = 0.25f;
	private readonly float k_Double = 2.0f;
	private readonly float k_One = 1.0f;
	private readonly float k_Sin_45 = Mathf.Sin(45 * Mathf.Deg2Rad);

	public float startHeight = 1.3f;
	public float heightPerDistance = 0.2f;
	public float minDistance = 0.3f;

	public GameObject projectile;

	private System.Action m_OnArrivalTarget;

	private Vector3 m_TargetPosition;
	private Vector3 m_Direction;
	private Vector3 m_ProjectilePosition;

	private bool m_IsFire;

	private float m_Speed;
	private float m_HeightSpeed;
	private float m_MoveDistance;
	private float m_TotalDistance;

	public void Init(System.Action arrivalTarget, float speedRate, Vector3 startPosition, Vector3 targetPosition, float startHeight, float heightPerDistance, float minDistance)
	{
		this.startHeight = startHeight;
		this.heightPerDistance = heightPerDistance;
		// These values are kept in the public fields, so later calls to the shorter Init on the
		// same object reuse them.
		this.minDistance = minDistance;
		Init(arrivalTarget, speedRate, startPosition, targetPosition);
	}

	public void Init(System.Action arrivalTarget, float speedRate, Vector3 startPosition, Vector3 targetPosition)
	{
		// The child starts raised by startHeight, so lowering the root by the same amount makes
		// the projectile appear exactly at startPosition.
		startPosition.y -= startHeight;
		transform.position = startPosition;

		m_TargetPosition = targetPosition;
		m_OnArrivalTarget = arrivalTarget;

		CalculateDistance(speedRate);

		m_ProjectilePosition = Vector3.zero;
		m_IsFire = true;
	}

	private void CalculateDistance(float speedRate)
	{
		m_Direction = m_TargetPosition - transform.position;
		if (m_Direction.magnitude < minDistance)
		{
			m_Direction.Normalize();
			// Targets closer than minDistance are pushed out to minDistance in the same direction.
			m_Direction *= minDistance;
		}

		m_TotalDistance = m_Direction.magnitude;
		// Speed scales with distance, so every throw lasts 1 / speedRate seconds: speedRate 2
		// lands in 0.5 s.
		m_Speed = m_TotalDistance * speedRate;
		m_Direction.Normalize();

		m_MoveDistance = 0;
		// The arc height factor is at least 1: 10 units with heightPerDistance 0.2 gives 2.
		m_HeightSpeed = Mathf.Max(1f, m_TotalDistance * heightPerDistance);
	}

	private void HitToTarget()
	{
		m_IsFire = false;
		m_OnArrivalTarget();
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (!m_IsFire)
			return;

		// Forward
		transform.Translate(m_Direction * m_Speed * Time.deltaTime);

		float ratio = m_MoveDistance / m_TotalDistance;

		// The sine runs from 45 to 135 degrees, so this term is 0 at both ends and peaks at ratio
		// 0.5 at about 0.59 times m_HeightSpeed.
		m_ProjectilePosition.y = (Mathf.Sin((ratio * k_Half + k_Quarter) * Mathf.PI) - k_Sin_45) * k_Double * m_HeightSpeed;

		// 화살 시작 위치 이후 사거리에 따라 Interpolation 
		m_ProjectilePosition.y += startHeight * (k_One - ratio);

		projectile.transform.localPosition = m_ProjectilePosition;

		m_MoveDistance += m_Speed * Time.deltaTime;

		// 땅에 도달하면 폭팔. 
		if (m_ProjectilePosition.y <= 0)
		{
			HitToTarget();
		}
	}
}
