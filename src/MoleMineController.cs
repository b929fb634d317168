/*
 * Places a pooled trail object, found by prefab name, at each position a MoleMine reports.
 */
using UnityEngine;

public class MoleMineController : ChickenBombController {

	public GameObject MoleTrailObject;

	public void StartMoleTrail(Vector3 position)
	{
		var trail = GetObject(MoleTrailObject.name);
		trail.transform.position = position;
	}
}
