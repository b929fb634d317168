/*
 * Fires two bursts of worm projectiles through the sibling ProjectileController. Each burst has
 * m_FireCount shots, fireInterval apart, along a direction aimed at the player when the burst
 * begins. Init sets the count, delay and muzzle, and StartFire aims and begins firing. Update
 * spaces the shots; after the first burst it aims again and waits secondFireDelay before the
 * second. A sound plays once per burst, on its first shot.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileController))]
public class WormProjectiles : MonoBehaviour {
	public AudioClip fire1Clip;
	public AudioClip fire2Clip;
	public GameObject nameObject;
	public float fireInterval = 0.2f;
	public float speed = 2f;

	ProjectileController m_ProjectileController;
	Transform m_StartPositionTransform;
	Vector3 m_StartPosition;

	int m_FireCount;
	int m_FiredCount;

	bool m_IsInFire;
	bool m_IsSecondFire;

	float m_FireElapsedTime;
	float m_SecondFireDelay;
	float m_Angle;

	void Awake ()
	{
		m_ProjectileController = GetComponent<ProjectileController> ();
	}

	public void Init (int count, float secondFireDelay, Transform startPosition)
	{
		m_FireCount = count;
		m_SecondFireDelay = secondFireDelay;
		m_StartPositionTransform = startPosition;
		m_IsInFire = false;
	}

	public void StartFire ()
	{
		m_IsInFire = true;
		// Presetting to the interval makes the first shot fire on the next Update.
		m_FireElapsedTime = fireInterval;
		SetDirection ();

		m_FiredCount = 0;
		m_IsSecondFire = false;
	}

	private void SetDirection ()
	{
		// Start position and angle are fixed for a whole burst, so a moving muzzle does not shift
		// later shots.
		m_StartPosition = m_StartPositionTransform.position;
		m_Angle = Utils.CalAngleDegree (m_StartPosition, SceneSingleton<StageManager>.Instance.playerObject.transform.position);
	}

	public void StopFire ()
	{
		m_IsInFire = false;
	}

	void Fire ()
	{
		m_ProjectileController.StartWormProjectile (nameObject.name, m_StartPosition, m_Angle, speed);
		
		if (m_FiredCount == 0) {
			if (!m_IsSecondFire) {
				SoundManager.Instance.PlayEffect (fire1Clip);
			} else {
				SoundManager.Instance.PlayEffect(fire2Clip);
			}
		}
	}

	void Update ()
	{
		if (!m_IsInFire)
			return;

		m_FireElapsedTime += Time.deltaTime;
		if (m_FireElapsedTime >= fireInterval) {
			m_FireElapsedTime -= fireInterval;

			Fire ();

			m_FiredCount += 1;
			if (m_FiredCount >= m_FireCount) {
				if (m_IsSecondFire) {
					StopFire ();

				} else {
					SetDirection ();
					// A negative elapsed time adds the delay to one interval: a delay of 1 and an
					// interval of 0.2 give 1.2 seconds before the second burst's first shot.
					m_FireElapsedTime = -m_SecondFireDelay;
					m_FiredCount = 0;
					m_IsSecondFire = true;
				}	
			}
		}
	}

}
