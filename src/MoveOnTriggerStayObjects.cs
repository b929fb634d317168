/*
 * Pushes colliders tagged with any of targetTagNames by force per second for as long as they stay
 * inside this trigger.
 */
using UnityEngine;

public class MoveOnTriggerStayObjects : MonoBehaviour
{
	public string[] targetTagNames = new string[2]
	{
		"Player",
		"Bomb"
	};

	public Vector3 force = new Vector3(0f, -1f);

	public void OnTriggerStay2D(Collider2D collision)
	{
		for (int i = 0; i < targetTagNames.Length; i++)
		{
			if (collision.CompareTag(targetTagNames[i]))
			{
				// Called during the physics step, where Time.deltaTime gives the fixed step, so
				// the push does not depend on frame rate; the break keeps one collider from being
				// pushed twice.
				collision.transform.position += force * Time.deltaTime;
				break;
			}
		}
	}
}
