/*
 * Places, scales and then activates this guide object in one call.
 */
using UnityEngine;

public class CircleGuideLine : MonoBehaviour
{
	public void ShowGuideLine(Vector3 position, Vector3 scale)
	{
		base.transform.position = position;
		base.transform.localScale = scale;
		base.gameObject.SetActive(true);
	}
}
