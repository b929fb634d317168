/*
 * A falling projectile that shrinks from fallingStartScaleZoom to fallingEndScaleZoom as it falls,
 * and on landing fires splashProjectileCount linear projectiles evenly around itself.
 */
using UnityEngine;

public class SuperOttoFallingProjectile : FallingProjectile 
{
	public GameObject landSplashProjectileObject;
	public int splashProjectileCount = 4;
	public float splashProjectileSpeed = 5;
	public float fallingStartScaleZoom = 5;
	public float fallingEndScaleZoom = 0.66f;
	
	LinearProjectiles m_LinearProjectile;
	bool m_PlayLandClip = true;

	public void SetValue (LinearProjectiles linearProjectile, bool playLandClip)
	{
		m_LinearProjectile = linearProjectile;
		m_PlayLandClip = playLandClip;
	}

	protected override void Landed ()
	{
		m_LinearProjectile.Init (transform, splashProjectileSpeed, 0, false);
		float angleInterval = 360f / splashProjectileCount;
		// With 4 splashes the step is 90°, so a random start of 30 gives 30, 120, 210 and 300.
		float angle = Random.Range (0f, 90f);
		for (int i = 0; i < splashProjectileCount; i++)
		{
			m_LinearProjectile.StartFire (angle, 0);
			angle += angleInterval;
		}
		if (m_PlayLandClip)
		{
			SoundManager.Instance.PlayEffect3 (landClip);
		}
	}

	protected override void Update ()
	{
		base.Update ();
		if (m_IsInFalling == false) return;

		float height = transform.position.y - m_TargetPosition.y;
		// Halfway down the scale is 0.66 + 4.34 × 0.5 = 2.83; Mathf.Lerp clamps the ratio to the
		// range 0 to 1.
		transform.localScale = Vector3.one * Mathf.Lerp (fallingEndScaleZoom, fallingStartScaleZoom, height / m_FallingHeight);
	}
}
