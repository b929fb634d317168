/*
 * Shows a guide shape by moving, scaling and rotating it about the Z axis by angle degrees, then
 * activating it.
 */
using UnityEngine;

public class SquareGuideLine : MonoBehaviour
{
	public void ShowGuideLine(Vector3 position, Vector3 scale, float angle)
	{
		base.transform.position = position;
		base.transform.localScale = scale;
		base.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		base.gameObject.SetActive(true);
	}
}
