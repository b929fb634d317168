/*
 * Emits projectiles along evenly spaced arms whose angle moves on after each shot, which traces
 * spirals, through the required ProjectileController. Init sets speed, interval and angles and
 * must come before StartFire. StartFire resets the angle and arms the timer, and Update then fires
 * every m_FireInterval seconds, plays a sound every soundPlayPerFirecount shots and adds
 * m_AngleSpeed to the angle. StopFire, disabling or the auto-stop timeout ends the pattern.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileController))]
public class SpiralProjectiles : MonoBehaviour
{
	private const float k_MinSpeed = 0.05f;

	public GameObject nameObject;

	public AudioClip[] fireClipArray;

	public int directionCount = 1;
	public float speedMultiply = 1.0f;
	public float minRandomAngleDegree;
	public float maxRandomAngleDegree;
	public float fireSkipRate;
	public float fireRadius;
	public int soundPlayPerFirecount = 2;
	public bool lookDirectionAtStart;

	private int m_ParallelFireCount = 1;
	/// <summary>
	/// Fraction of m_Speed removed for each extra parallel shot.
	/// </summary>
	private float m_ParallelFireSpeedDescreasePer;

	private ProjectileController m_ProjectileController;

	private Transform m_AttackPosTransform;

	protected float m_StartAngle;
	protected float m_CurrentAngle;
	protected float m_AngleSpeed;

	// Rotation
	private float m_RotationSpeed;

	private float m_Speed;
	private float m_FireInterval;

	private bool m_IsFire;
	private float m_FireDurationTime;
	private uint m_FireCount;
	private float m_DirectionCountAngle;

	private bool m_AutoStop;
	private float m_AutoStopRemainTime;

	private void Awake()
	{
		m_ProjectileController = GetComponent<ProjectileController>();
		m_IsFire = false;
	}

	private void OnDisable()
	{
		m_IsFire = false;
	}

	public void RemoveAllProjectile()
	{
		m_ProjectileController.Init();
	}

	public void Init(Transform attackTransform, float newSpeed, float fireInterval, float startAngle, float angleSpeed, float rotationSpeed = 720)
	{
		m_IsFire = false;
		m_AttackPosTransform = attackTransform;
		m_Speed = newSpeed * speedMultiply;
		m_FireInterval = fireInterval;

		// Adding 360 leaves the heading unchanged. SetStartAngle stores its value without this
		// offset.
		m_StartAngle = startAngle + 360;
		m_AngleSpeed = angleSpeed;
		m_RotationSpeed = rotationSpeed;

		m_FireCount = 0;

		// This is integer division: 4 arms give 90 degrees apart and 7 give 51. directionCount
		// must not be zero.
		m_DirectionCountAngle = 360 / directionCount;
	}

	public void SetAttacakPosition(Transform attackPosition)
	{
		m_AttackPosTransform = attackPosition;
	}

	public void SetAutoStop(float duration)
	{
		m_AutoStop = true;
		m_AutoStopRemainTime = duration;
	}

	public void SetSpeed(float newSpeed)
	{
		m_Speed = newSpeed * speedMultiply;
	}

	public void SetDiretionCount(int value)
	{
		directionCount = value;
		m_DirectionCountAngle = 360 / directionCount;
	}

	public void SetStartAngle(float startAngle)
	{
		m_StartAngle = startAngle;
	}

	public void SetParallelFireValue(int count, float speedDecreasePercent)
	{
		m_ParallelFireCount = count;
		m_ParallelFireSpeedDescreasePer = speedDecreasePercent;
	}

	public void FireOneShot()
	{
		Fire();
	}

	protected virtual void Fire()
	{
		if (fireSkipRate > 0 && Random.value < fireSkipRate)
			return;

		for (int i = 0; i < directionCount; ++i)
		{
			// Parallel shot j uses m_Speed minus j times this step, with k_MinSpeed as the floor.
			// Speed 4, a fraction of 0.2 and 3 shots give 4, 3.2 and 2.4, so the shots leave
			// together and spread into a line.
			float realSpeed = m_Speed * m_ParallelFireSpeedDescreasePer;
			float angleDegree = m_CurrentAngle + i * m_DirectionCountAngle;
			Vector3 startPosition = m_AttackPosTransform.position;
			// The spawn point uses the arm's angle before jitter, so spawn points stay evenly
			// spaced on the fireRadius ring while the headings vary.
			startPosition += Utils.AngleToDirectionVector3(angleDegree) * fireRadius;
			angleDegree += Random.Range(minRandomAngleDegree, maxRandomAngleDegree);
			for (int j = 0; j < m_ParallelFireCount; ++j)
			{
				m_ProjectileController.StartProjectile(nameObject.name,
													   startPosition,
													   angleDegree,
													   Mathf.Max(k_MinSpeed, m_Speed - realSpeed * j),
													   m_RotationSpeed,
													   false,
													   0,
													   lookDirectionAtStart,
													   false);
			}
		}
	}

	public virtual void StartFire()
	{
		if (m_IsFire)
			return;
		m_IsFire = true;
		// StartFire clears any auto-stop, so SetAutoStop must be called after it.
		m_AutoStop = false;
		// Starting the timer at a full interval makes the first Update fire at once.
		m_FireDurationTime = m_FireInterval;
		m_CurrentAngle = m_StartAngle;
	}

	public void StopFire()
	{
		m_IsFire = false;
	}

	private void Update()
	{
		if (m_IsFire)
		{
			if (m_FireDurationTime >= m_FireInterval)
			{
				// Subtracting the interval, rather than zeroing the timer, keeps the cadence
				// steady, but at most one shot fires per frame.
				m_FireDurationTime -= m_FireInterval;
				Fire();
				++m_FireCount;

				// 총을 쏠때 마다, 새로운 총알을 activeTrue 시키는데, 사운드를 재생하고 있어서, 소리중첩이 발생하기 떄문에 처리
				if (m_FireCount % soundPlayPerFirecount == 0 && fireClipArray.Length > 0)
					SoundManager.Instance.PlayEffect(fireClipArray[Random.Range(0, fireClipArray.Length)]);

				m_CurrentAngle += m_AngleSpeed;
			}
			m_FireDurationTime += Time.deltaTime;
		}

		if (m_AutoStop)
		{
			m_AutoStopRemainTime -= Time.deltaTime;
			// m_AutoStop stays set, so StopFire is called every frame until StartFire clears it.
			if (m_AutoStopRemainTime < 0)
			{
				StopFire();
			}
		}
	}

	public void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(Vector3.zero, fireRadius);
	}
}
