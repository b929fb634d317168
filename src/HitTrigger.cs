/*
 * Sends a hit to the parent BaseObject of any collider with the target tag that enters this
 * trigger, but only while canTrigger is set; the hit carries this object's position, a hand-set
 * direction and hitSpeed.
 */
using UnityEngine;

public class HitTrigger : MonoBehaviour
{
	public float hitSpeed;

	public bool canTrigger;

	public string targetTagName = "Player";

	[Header("Manual hit direction and speed")]
	public Vector3 hitDirection = Vector3.down;

	private void OnValidate()
	{
		// Warns unless the absolute x and y parts add up to exactly 1, so (0,-1) passes and (1,1)
		// warns.
		if (Mathf.Abs(hitDirection.x) + Mathf.Abs(hitDirection.y) != 1f)
		{
			Debug.LogWarning("hitDirection need to Normalize manually!");
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!canTrigger)
		{
			return;
		}
		if (other.CompareTag(targetTagName) && other.isActiveAndEnabled)
		{
			BaseObject componentInParent = other.GetComponentInParent<BaseObject>();
			// Tagged colliders with no BaseObject above them are ignored.
			if (componentInParent != null)
			{
				HitInfo info = new HitInfo(1000, base.transform.position, hitDirection, hitSpeed);
				componentInParent.OnHit(info);
			}
		}
	}
}
