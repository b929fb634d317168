/*
 * A single pooled projectile whose root is rotated to the firing angle while its body child moves
 * forward and sways sideways along a sine. It hits any player it touches and deactivates at a
 * ProjectileBoundary trigger.
 */
using UnityEngine;

public class WormProjectile : MonoBehaviour, ITriggerReceiver {

	public Transform bodyTransform;
	public float sineWaveSpeed = 7;
	public float sineWaveWidth = 0.7f;

	Vector3 m_Direction;
	float m_Speed;
	float m_CurrentSineValue;
	bool m_IsLive = false;

	/// <summary>
	/// Resets the body offset and sine phase so a reused projectile starts straight from
	/// startPosition.
	/// </summary>
	public void Init (Vector3 startPosition, float angle, float speed)
	{
		m_Direction = Utils.AngleToDirection (angle);
		m_Speed = speed;
		transform.position = startPosition;
		transform.localRotation = Quaternion.AngleAxis (angle, Vector3.forward);
		bodyTransform.localPosition = Vector3.zero;
		m_CurrentSineValue = 0;
		m_IsLive = true;
	}

	public void OnTriggerEnter2D (Collider2D other)
	{
		if (other.isActiveAndEnabled && other.CompareTag ("Player")) {
			var playerObject = other.GetComponentInParent<BaseObject> ();
			if (playerObject != null) {
				playerObject.OnHit (new HitInfo (1000, transform.position, m_Direction, m_Speed));
			}
		}

		// Hitting the player does not end the projectile; only the boundary tag does.
		if(other.CompareTag("ProjectileBoundary")){
			StartDie ();
			return;
		}
	}

	void Update ()
	{
		if (!m_IsLive)
			return;
		
		// Translate works in the body's local space, so forward motion follows the root's
		// rotation. The sideways step is sin(phase) times width per second, so the offset swings
		// back and forth.
		bodyTransform.Translate (m_Speed * Time.deltaTime, Mathf.Sin (m_CurrentSineValue) * sineWaveWidth * Time.deltaTime, 0);
		m_CurrentSineValue += sineWaveSpeed * Time.deltaTime;
	}

	void StartDie ()
	{
		m_IsLive = false;
		gameObject.SetActive (false);
	}
}
