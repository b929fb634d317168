/*
 * Flies one rocket that climbs along its facing until it passes a threshold height, then steers at
 * a target and explodes on reaching the target's height. Init must run first: it sets that
 * threshold, picks a random miss offset and clears the explosion flag. Update then moves and turns
 * the rocket, and StartExplosion spawns the blast through ExplosionManager and sets m_DidExplosion
 * to freeze Update.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
	public float followingTime = 1.0f;
	public float missRadius = 0.6f;

	public AudioClip[] explosionClipArray;

	public GameObject rocketImageObject;

	public ParticleSystem particle;

	private readonly Vector3 k_ExplosionScale = new Vector3(4.0f, 4.0f, 1.0f);

	private int m_Damage;
	private string m_WeaponId;

	private Transform m_TargetTransform;

	private Quaternion m_NewRotation;

	private Vector3 targetPosition;

	private float m_Speed;

	private float m_RotationSpeed;
	private float m_HeightDistance;
	private float m_RotateElapsedTime;
	private float m_FollowingTime;

	private bool m_DidExplosion;

	private Vector3 m_RealTargetOffset;

	public void Init(int damage, Vector3 position, Transform targetTransform, float speed, float startAngleDgree, float rotationSpeed, float heightDistance, string weaponId)
	{
		transform.position = position;
		transform.Rotate(Vector3.forward, startAngleDgree);
		
		particle.loop = true;
		m_DidExplosion = false;
		rocketImageObject.SetActive(true);
		m_Damage = damage;
		m_WeaponId = weaponId;
		m_Speed = speed;
		m_RotationSpeed = rotationSpeed;
		m_RotateElapsedTime = 0.0f;
		m_TargetTransform = targetTransform;
		m_FollowingTime = 0.0f;
		targetPosition = targetTransform.position;
		// The rocket aims at a random point up to missRadius from the target, so rockets don't all
		// hit the same spot.
		m_RealTargetOffset = Random.insideUnitCircle * missRadius;
		// The climb threshold is the higher of the aim height and the launch height, plus
		// heightDistance. For example, target y 1 with offset 0.2, launch y 3 and heightDistance 2
		// give 5.
		m_HeightDistance = Mathf.Max(targetTransform.position.y + m_RealTargetOffset.y, transform.position.y) + heightDistance;
		transform.rotation = Quaternion.AngleAxis(startAngleDgree, Vector3.forward);
	}

	private void Update()
	{
		if (m_DidExplosion)
			return;

		// Translate moves along the rocket's own up axis, so the current rotation sets the
		// heading.
		transform.Translate(0, m_Speed * Time.deltaTime, 0);
		
		// 타켓 높이보다 위에 있으면.
		if (m_HeightDistance < transform.position.y)
		{
			// For the first followingTime seconds of steering, the aim point follows the moving
			// target; after that it stays fixed.
			if (m_FollowingTime < followingTime)
			{
				m_FollowingTime += Time.deltaTime;
				targetPosition = m_TargetTransform.position + m_RealTargetOffset;
			}

			// 타켓 위치에 도달하면 폭팔한다.
			if (transform.position.y <= targetPosition.y + m_RealTargetOffset.y)
			{
				StartExplosion();
			}
			else
			{ 
				m_RotateElapsedTime += Time.deltaTime * m_RotationSpeed;
				// Setting the threshold to float.MinValue keeps this branch active for the rest of
				// the flight, even after the rocket drops below the climb height.
				m_HeightDistance = float.MinValue;
				m_NewRotation = Quaternion.LookRotation(transform.position - (targetPosition + m_RealTargetOffset), Vector3.forward);
				m_NewRotation.x = 0.0f;
				m_NewRotation.y = 0.0f;
				// The Slerp factor grows by m_RotationSpeed per second, so with a value of 2 the
				// rocket reaches its target rotation after half a second of steering.
				transform.rotation = Quaternion.Slerp(transform.rotation, m_NewRotation, m_RotateElapsedTime);
			}
		}
	}

	private void StartExplosion()
	{
		// The shared counter gives each blast a new id.
		++WeaponManager.secondaryBombId;
		GameObject explosion = SceneSingleton<ExplosionManager>.Instance.StartCircleExplosion(transform.position, m_Damage, WeaponManager.secondaryBombId, m_WeaponId, 1f);
		SoundManager.Instance.PlayEffect(explosionClipArray[Random.Range(0, explosionClipArray.Length)]);
		explosion.transform.localScale = k_ExplosionScale;
		SceneSingleton<CameraManager>.Instance.Shake(0.2f, 0.2f, 0.017f, true);
		rocketImageObject.SetActive(false);
		m_DidExplosion = true;
		particle.loop = false;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(targetPosition + m_RealTargetOffset, 0.3f);
	}
}
