/*
 * A web projectile stops and traps the first player it touches during play. It releases the player
 * after enough screen taps, then fades out and deactivates itself. Entering the trigger marks the
 * player as webbed, routes screen taps to OnScreenTouch, focuses and zooms the camera and locks
 * time-scale control. FinishTouchMode undoes the player flag, the touch mode and the time-scale
 * lock. While not moving, Update runs one of three phases: fading, watching the trapped player, or
 * counting down lifeTime before starting the fade on its own.
 */
using UnityEngine;

public class HelgaSpiderWeb : AnimationCurveProjectile {

	public int touchCountForEscape = 20;
	public float lifeTime = 15f;
	public float disappearSpeed = 2f;
	public float cameraZoomRate = 1.2f;
	public AudioClip catchClip;

	public SpriteRenderer bodySpriteRenderer;

	float m_LifeTime;
	bool m_IsInDisappear = false;
	int m_ScreenTouchCount = 0;

	Player m_TargetPlayer = null;
	Color m_CurrentColor = Color.white;

	/// <summary>
	/// Resets per-use state so a pooled web starts with no player, fully opaque and with a full
	/// lifetime.
	/// </summary>
	protected override void PostInit ()
	{
		base.PostInit ();
		m_TargetPlayer = null;
		m_IsInDisappear = false;
		m_LifeTime = lifeTime;

		m_CurrentColor.a = 1;
		bodySpriteRenderer.color = m_CurrentColor;
	}

	/// <summary>
	/// Used for webs dropped in place: after the reset, clearing m_IsInMove sends Update straight
	/// to the lifetime countdown instead of curve movement.
	/// </summary>
	public void MakeAsSmallSpiderWeb (Vector3 scale){
		PostInit ();
		transform.localScale = scale;
		transform.localRotation = Quaternion.identity;
		m_IsInMove = false;
	}

	protected override void OnArrivedGoal ()
	{
		base.OnArrivedGoal ();
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		// Ignores contacts outside play, while fading, or while a player is already held, so one
		// web holds only one player at a time.
		if (SceneSingleton<StageManager>.Instance.gameState != StageManager.GameState.Playing || m_IsInDisappear || m_TargetPlayer != null)
			return;

		if (other.isActiveAndEnabled && other.CompareTag ("Player")) {
			m_IsInMove = false;
			m_TargetPlayer = other.GetComponentInParent<Player> ();
			// A player already held by another web (inSpiderWeb true) is not taken again; the
			// reference is cleared so this web stays free and keeps its countdown.
			if (m_TargetPlayer != null && !m_TargetPlayer.inSpiderWeb) {
				m_ScreenTouchCount = 0;
				m_TargetPlayer.inSpiderWeb = true;

				// OnScreenTouch receives each tap until EndScreenTouch is called in
				// FinishTouchMode.
				SceneSingleton<StageManager>.Instance.StartScreenTouch (OnScreenTouch, true);
				Singleton<StageScoreManager>.Instance.AddSpiderWebCount ();
				Singleton<StageScoreManager>.Instance.ToString ();

				SceneSingleton<CameraManager>.Instance.ChangeTarget (m_TargetPlayer.transform, 0.5f);
				SceneSingleton<CameraManager>.Instance.Zoom (cameraZoomRate, 0.5f);

				SceneSingleton<TimeScaleManager>.Instance.interactable = false;
				SoundManager.Instance.PlayEffect (catchClip);

			} else {
				m_TargetPlayer = null;
			}
		}
	}

	protected override void Update ()
	{
		base.Update ();
		// Fading takes priority over holding, and holding over the countdown; at disappearSpeed 2
		// the alpha goes from 1 to 0 in 0.5 seconds, then the object is deactivated.
		if (!m_IsInMove) {
			if (m_IsInDisappear) {
					
				m_CurrentColor.a -= disappearSpeed * Time.deltaTime;
				bodySpriteRenderer.color = m_CurrentColor;
				if (m_CurrentColor.a <= 0) {
					gameObject.SetActive (false);
				}
			} else if (m_TargetPlayer != null) {
				// Releases the player if they die or play stops, so touch mode and the time-scale
				// lock are not left on.
				if (m_TargetPlayer.IsDead () || !SceneSingleton<StageManager>.Instance.isPlaying) {
					FinishTouchMode ();
				}

			} else {
				// The lifetime only runs down while nothing is caught, so a held player never
				// makes the web expire.
				m_LifeTime -= Time.deltaTime;
				if (m_LifeTime <= 0) {
					m_IsInDisappear = true;
				}
			}
		}
	}

	void OnScreenTouch ()
	{
		// With touchCountForEscape at 20, the twentieth tap frees the player.
		m_ScreenTouchCount += 1;
		if (m_ScreenTouchCount >= touchCountForEscape){
			FinishTouchMode ();
		}
	}

	/// <summary>
	/// Needs m_TargetPlayer to be set; it clears the player's flag before dropping the reference
	/// and starts the fade.
	/// </summary>
	void FinishTouchMode ()
	{
		m_IsInDisappear = true;
		SceneSingleton<StageManager>.Instance.EndScreenTouch ();
		m_TargetPlayer.inSpiderWeb = false;

		SceneSingleton<TimeScaleManager>.Instance.interactable = true;

		m_TargetPlayer = null;
	}
}
