/*
 * Scatters a set of shield fragment objects from a given point. Awake records each fragment's
 * local position once. Init clamps the speed to the minSpeed..maxSpeed range and launches every
 * fragment from its recorded offset plus the point, with its direction jittered by up to one unit
 * on x and y.
 */
using UnityEngine;

public class ShieldFragmentGroup : MonoBehaviour {
	public DropObject[] shieldFragmentArray;
	public float maxSpeed = 10;
	public float minSpeed = 1;

	Vector3[] shieldFragmentOriginalPositionArray;

	void Awake() {
		shieldFragmentOriginalPositionArray = new Vector3[shieldFragmentArray.Length];
		for (int i = 0; i < shieldFragmentArray.Length; i++) {
			shieldFragmentOriginalPositionArray[i] = shieldFragmentArray[i].transform.localPosition;
		}
	}

	public void Init(Vector3 position, Vector3 hitDirection, float speed) {
		// Example: speed 12 with the default limits becomes 10, so each fragment gets a random
		// speed argument between 15 and 40.
		speed = Mathf.Min (speed, maxSpeed);
		speed = Mathf.Max (speed, minSpeed);

		for (int i = 0; i < shieldFragmentArray.Length; i++) {
			shieldFragmentArray[i].gameObject.SetActive(true);

			Vector3 shakeHitDirection = new Vector3(Random.Range(hitDirection.x - 1, hitDirection.x + 1), Random.Range(hitDirection.y - 1, hitDirection.y + 1));
			shieldFragmentArray[i].Init(shieldFragmentOriginalPositionArray[i] + position, shakeHitDirection, Random.Range(speed * 1.5f, speed * 4), 0, Mathf.Max(1.5f, speed));
		}
	}
}
