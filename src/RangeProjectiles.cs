/*
 * Fires timed volleys of projectiles fanned evenly across an arc through the required
 * ProjectileController. Init stores the pattern and cancels pending volleys. The SetValue
 * overloads move the origin or the centre angle between volleys, and StopFire or disabling cancels
 * the scheduled ones.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileController))]
public class RangeProjectiles : MonoBehaviour
{
	private Transform m_AttackPosTransform;
	private float m_Angle = 270.0f;
	private float m_Range = 80.0f;
	private float m_Speed = 5.0f;
	private float m_RotationSpeed;
	private int m_Count = 3;
	private float m_Interval = 0.1f;
	private int m_IntervalCount = 10;
	private bool m_IsMoveRotateDirection;

	private ProjectileController m_ProjectileController;

	public bool isLookDirectionAtStart = true;

	public GameObject nameObject;

	public AudioClip fireClip;

	private void Awake()
	{
		m_ProjectileController = GetComponent<ProjectileController>();
	}

	private void OnDisable()
	{
		StopFire();
	}

	public void StopFire()
	{
		CancelInvoke();
	}

	public void Init(Transform attackTransform, float angle, float range, float speed, int count, float interval, int intervalCount, float rotationSpeed = 0, bool isMoveRotateDirection = false)
	{
		CancelInvoke();
		m_AttackPosTransform = attackTransform;
		m_Angle = angle;
		m_Range = range;
		m_Speed = speed;
		m_RotationSpeed = rotationSpeed;
		m_Count = count;
		m_Interval = interval;
		m_IntervalCount = intervalCount;
		m_IsMoveRotateDirection = isMoveRotateDirection;
	}

	public void SetValue(Transform attackTransform)
	{
		m_AttackPosTransform = attackTransform;
	}

	public void SetValue(float angle)
	{
		m_Angle = angle;
	}

	private void Attack()
	{
		// Shots start at the low edge of the arc and step by m_Range / (m_Count - 1), so the
		// defaults 270, 80 and 3 give 230, 270 and 310 degrees. The m_Count > 1 check keeps that
		// divisor from being zero.
		float angle = m_Angle - m_Range * 0.5f;
		for (int i = 0; i < m_Count; ++i)
		{
			if (m_Count > 1)
				m_ProjectileController.StartProjectile(nameObject.name, m_AttackPosTransform.position, angle + i * (m_Range / (m_Count - 1)), m_Speed, m_RotationSpeed, true, 0, isLookDirectionAtStart, m_IsMoveRotateDirection);
		}
		// The sound plays once per volley, not once per projectile.
		SoundManager.Instance.PlayEffect(fireClip);
	}

	public void StartFire()
	{
		// The first volley fires now. The others are invoked by name at m_Interval * i seconds.
		for (int i = 0; i < m_IntervalCount; ++i)
		{
			if (i == 0)
				Attack();
			else
				Invoke("Attack", m_Interval * i);
		}
	}
}
