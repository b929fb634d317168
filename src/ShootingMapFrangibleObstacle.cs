/*
 * A moving obstacle that knocks the player back on contact and can be broken. Init restores its
 * Awake local position, physics and "Object" sorting layer; StartDie shakes the camera, plays the
 * explosion clip, turns physics off and moves it to the "BelowObject" layer, so only Init brings
 * contact back.
 */
using UnityEngine;

public class ShootingMapFrangibleObstacle : MovingObject
{
	public AudioClip explosionClip;

	private Rigidbody2D m_Rigidbody;

	private Vector3 m_OriginalLocalPosition;

	protected override void Awake()
	{
		base.Awake();
		m_Rigidbody = GetComponent<Rigidbody2D>();
		// The local position is stored so Init can place it back within a parent that may have
		// moved.
		m_OriginalLocalPosition = base.transform.localPosition;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Returns to Idle whenever disabled, so a pooled copy does not keep its old state.
		m_State = State.Idle;
	}

	public override void Init()
	{
		base.Init();
		base.transform.localPosition = m_OriginalLocalPosition;
		m_Rigidbody.simulated = true;
		m_SpriteRenderer.sortingLayerName = "Object";
	}

	protected override void StartDie()
	{
		base.StartDie();
		SceneSingleton<CameraManager>.Instance.Shake(0.2f, 0.3f, 0.017f, true);
		SoundManager.Instance.PlayEffect3(explosionClip);
		// With the body no longer simulated, the wreck stops colliding and cannot hit the player
		// again.
		m_Rigidbody.simulated = false;
		m_SpriteRenderer.sortingLayerName = "BelowObject";
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (SceneSingleton<StageManager>.Instance.isPlaying && coll.gameObject.CompareTag("Player"))
		{
			BaseObject componentInParent = coll.transform.GetComponentInParent<BaseObject>();
			// Pushes the player away from the obstacle's centre at the obstacle's own speed.
			Vector3 knockbackDirection = (coll.transform.position - base.transform.position).normalized;
			HitInfo info = new HitInfo(1000, base.transform.position, knockbackDirection, m_Speed);
			componentInParent.OnHit(info);
		}
	}
}
