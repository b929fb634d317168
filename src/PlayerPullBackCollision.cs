/*
 * Starts the player's pull-back on collision when canCollision is set and the linked enemy is
 * unset or alive.
 */
using UnityEngine;

public class PlayerPullBackCollision : MonoBehaviour
{
	public EnemyObject enemy;

	public bool canCollision = true;

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (canCollision && (!(enemy != null) || !enemy.IsDead()))
		{
			// Expects the Player-tagged object to carry a Player component; dead players are not
			// pulled.
			if (coll.gameObject.CompareTag("Player") && !coll.gameObject.GetComponent<Player>().isDead)
			{
				coll.gameObject.GetComponent<Player>().StartPullBack(base.transform.position);
			}
		}
	}
}
