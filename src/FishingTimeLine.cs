/*
 * Each LateUpdate stretches and rotates this line from the rod tip, at the rod's X scale and Y
 * position, to the hook.
 */
using UnityEngine;

public class FishingTimeLine : MonoBehaviour {
	public Transform rod;
	public Transform hook;

	public void LateUpdate() {
		transform.localPosition = new Vector2(rod.localScale.x, rod.localPosition.y);
		transform.localScale = new Vector3(1, Vector3.Distance (transform.localPosition, hook.localPosition));
		transform.localRotation = Quaternion.AngleAxis (Utils.CalAngleDegree (hook.localPosition, transform.localPosition) - 90, Vector3.forward);
	}
}
