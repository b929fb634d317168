/*
 * On a Player-tagged trigger contact, calls OnHit on the parent BaseObject with 1000 and the unit
 * direction from the saw to the collider.
 */
using UnityEngine;

public class CircleSaw : MonoBehaviour
{
	public void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.gameObject.CompareTag ("Player")) 
		{
			var player = coll.transform.GetComponentInParent<BaseObject> ();
			var attackDirection = (coll.transform.position - transform.position).normalized;
			player.OnHit (new HitInfo (1000, transform.position, attackDirection, 10f));
		}
	}
}
