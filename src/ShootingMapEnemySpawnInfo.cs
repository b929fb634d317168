/*
 * Holds the prefab spawned at this point and, on editor validation, logs an error when the parent
 * controller's pool has no preset entry for it.
 */
using UnityEngine;

public class ShootingMapEnemySpawnInfo : MonoBehaviour
{
	public GameObject spawnPrefab;

	private void OnValidate()
	{
		ShootingMapEnemyController componentInParent = GetComponentInParent<ShootingMapEnemyController>();
		if ((bool)componentInParent && !componentInParent.enemyObjectPool.ContainsPresetEntryList(spawnPrefab))
		{
			Debug.LogError(spawnPrefab.name + " prefab is not exist in the objectPool.");
		}
	}
}
