/*
 * Fires timed volleys of projectiles at jittered angles and speeds through the required
 * ProjectileController. Init stores the pattern and cancels any pending volleys. StartFire fires
 * the first volley at once and schedules the rest, and StopFire or disabling the component cancels
 * whatever is still waiting.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileController))]
public class RandomRangeProjectiles : MonoBehaviour
{
	private float m_Angle = 270.0f;
	private float m_Range = 80.0f;
	private float m_Speed = 5.0f;
	private int m_Count = 3;
	private float m_Interval = 0.1f;
	private int m_IntervalCount = 10;

	private ProjectileController m_ProjectileController;
	private Transform m_AttackPosTransform;
	private float m_RandomSpeedRange;

	public bool isLookDirectionAtStart = true;

	public GameObject nameObject;

	public float rotationSpeed;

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

	/// <summary>
	/// Call this before StartFire, because Attack reads the attack transform's position on every
	/// volley.
	/// </summary>
	public void Init(Transform attackTransform, float angle, float range, float speed, int count, float interval, int intervalCount, float randomSpeedRange = 0)
	{
		CancelInvoke();
		m_AttackPosTransform = attackTransform;
		m_Angle = angle;
		m_Range = range;
		m_Speed = speed;
		m_Count = count;
		m_Interval = interval;
		m_IntervalCount = intervalCount;
		m_RandomSpeedRange = randomSpeedRange;
	}

	public void SetValue(float angle)
	{
		m_Angle = angle;
	}

	private void Attack()
	{
		// Each heading is m_Angle plus a uniform offset in [-m_Range, m_Range], so the defaults
		// 270 and 80 give 190 to 350 degrees. Speed varies by up to m_RandomSpeedRange either way.
		for (int i = 0; i < m_Count; ++i)
		{
			if (m_Count > 1)
				m_ProjectileController.StartProjectile(nameObject.name, m_AttackPosTransform.position, m_Angle + Random.Range(-m_Range, m_Range), m_Speed + Random.Range(-m_RandomSpeedRange, m_RandomSpeedRange), rotationSpeed, true, 0, isLookDirectionAtStart, false);
		}
	}

	public void StartFire()
	{
		SoundManager.Instance.PlayEffect(fireClip);
		// Volley i runs m_Interval * i seconds after the call, so 10 volleys at 0.1 land at 0,
		// 0.1, ... 0.9 s. Invoke finds Attack by name, so renaming that method stops the delayed
		// volleys.
		for (int i = 0; i < m_IntervalCount; ++i)
		{
			if (i == 0)
				Attack();
			else
				Invoke("Attack", m_Interval * i);
		}
	}
}
