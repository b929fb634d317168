/*
 * Holds a Bounds value set in the inspector and draws it as a red wire box while the object is
 * selected in the editor.
 */
using UnityEngine;

public class MapBoundraryMaker : MonoBehaviour
{
	public Bounds bounds;

	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(bounds.center, bounds.size);
	}
}
