/*
 * An always-invincible obstacle that sends a hit to the tagged object touching its trigger. Init
 * puts it back at its Awake position and may turn it around at random.
 */
using UnityEngine;

public class ShootingMapObstacle : BaseObject
{
	private const float k_FlipRandomRate = 0.5f;

	public string targetTagName = "Player";

	public bool isRandomFlipHorizontally = true;

	private Vector3 m_OriginalPosition;

	protected override void Awake()
	{
		base.Awake();
		m_OriginalPosition = base.transform.position;
	}

	public override void Init()
	{
		base.Init();
		base.transform.position = m_OriginalPosition;
		// Set on every Init, so effects that clear invincibility last only until the next reset.
		invincible = true;
		if (isRandomFlipHorizontally && Random.value < k_FlipRandomRate)
		{
			// Rotating 180 degrees about Y mirrors it sideways; the rotation is added to the
			// current one, so two flips cancel out.
			base.transform.Rotate(Vector3.up * 180f);
		}
	}

	public override bool IsHit(HitInfo info)
	{
		// Rejects the hit when CheckBombIdAndInvincible reports true; otherwise the hit id is
		// saved and the hit is accepted.
		if (CheckBombIdAndInvincible(info))
		{
			return false;
		}
		SaveHitId(info);
		return true;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag(targetTagName) && other.isActiveAndEnabled)
		{
			BaseObject componentInParent = other.GetComponentInParent<BaseObject>();
			HitInfo info = new HitInfo(1000, base.transform.position);
			componentInParent.OnHit(info);
		}
	}
}
