/*
 * Fires a burst of single projectiles, one at a time with random headings, through the required
 * ProjectileController. Init stores the pattern and cancels pending shots. Attack fires the first
 * shot at once and schedules the rest by name, and StopFire or disabling cancels them.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileController))]
public class ScatterProjectiles : MonoBehaviour
{
	private Transform m_AttackPosTransform;
	private float m_Angle, m_Range;
	private int m_Count;
	private float m_Interval;
	private float m_Speed;

	// zero : Unlimited, Done Die When Collides.
	private float m_ProjectileLifeDistance;

	private ProjectileController m_ProjectileController;

	public GameObject nameObject;

	public AudioClip fireClip;

	private void Awake()
	{
		m_ProjectileController = GetComponent<ProjectileController>();
	}

	private void OnDisable()
	{
		CancelInvoke();
	}

	public void StopFire()
	{
		CancelInvoke();
	}

	public void Init(Transform attackTransform, float angle, float range, int count, float interval, float speed, float lifeDistance = 0)
	{
		CancelInvoke();
		m_AttackPosTransform = attackTransform;
		m_Angle = angle;
		m_Range = range;
		m_Count = count;
		m_Interval = interval;
		m_Speed = speed;
		m_ProjectileLifeDistance = lifeDistance;
	}

	public void Attack()
	{
		for (int i = 0; i < m_Count; ++i)
		{
			// Shot i fires m_Interval * i seconds after Attack. Renaming StartProjectile would
			// break these Invoke calls.
			if (i == 0)
				StartProjectile();
			else
				Invoke("StartProjectile", m_Interval * i);
		}
	}

	private void StartProjectile()
	{
		SoundManager.Instance.PlayEffect(fireClip);
		// The heading is uniform within half of m_Range on either side of m_Angle, so 90 with a
		// range of 30 gives 75 to 105 degrees.
		float angle = m_Angle + Random.Range(-m_Range * 0.5f, m_Range * 0.5f);
		m_ProjectileController.StartProjectile(nameObject.name,
											   m_AttackPosTransform.position,
											   angle,
											   m_Speed,
											   0,
											   true,
											   m_ProjectileLifeDistance,
											   false,
											   false);
	}
}
