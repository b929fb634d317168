/*
 * Places and sets up a pooled group of electric soldiers for a boss. SetValues fixes the count.
 * StartObjects places the soldiers in rows of up to four, centred below the spawner, and copies
 * the boss tuning into each one. The remaining methods forward start, kill and count calls to the
 * pool by the prefab's name.
 */
using UnityEngine;

public class ElectricSoldierSpawner : ObjectPoolController
{
	private const float k_SpawnOffsetX = 0;
	private const float k_SpawnOffsetY = -1;
	
	private const float k_SpawnWidthInterval = 1;
	private const float k_SpawnHeight = 1;
	
	private const int k_MaxWidthSpawnCount = 4;
	
	public GameObject electricSoldierObject;
	
	private int m_Count;
	
	public override void Init()
	{
		base.Init();
	}

	public void SetValues(int count)
	{
		m_Count = count;
	}

	public void StartObjects(ShotgunSoldier bossEnemy)
	{
		int n = m_Count;
		int width = (n >= k_MaxWidthSpawnCount ? k_MaxWidthSpawnCount : n);

		int widthCount = 0;
		int heightCount = 0;

		for (int i = 0; i < m_Count; ++i)
		{
			// Rows of up to four, centred. Six soldiers give x values of -1.5, -0.5, 0.5 and 1.5
			// on the first row; then n is 2, so the second row, one unit lower, gets -0.5 and 0.5.
			Vector3 offset = new Vector3(-k_SpawnWidthInterval * (width - 1) * 0.5f + widthCount * k_SpawnWidthInterval, -heightCount * k_SpawnHeight, 0);
			
			Vector3 spawnPosition = transform.position 
									+ new Vector3(k_SpawnOffsetX, k_SpawnOffsetY, 0) 
									+ offset;

			n = m_Count - i - 1;

			widthCount++;
			
			if (widthCount >= k_MaxWidthSpawnCount)
			{
				width = (n >= k_MaxWidthSpawnCount ? k_MaxWidthSpawnCount : n);
				
				widthCount = 0;
				heightCount++;
			}
			
			var gameObject = GetObject(electricSoldierObject.name);
			
			var electricSoldier = gameObject.GetComponentInChildren<ElectricSoldier>();
			// SetValue comes before Init because Init rolls timings from those values; the
			// position is set after Init.
			electricSoldier.SetValue(bossEnemy);
			electricSoldier.Init();
			
			electricSoldier.transform.position = spawnPosition;
		}
	}


	public void StartPlayObjects()
	{
		StartPlayMovingObjects(electricSoldierObject.name);
	}

	public void KillObjects()
	{
		KillMovingObjects(electricSoldierObject.name);
	}

	public int GetObjectCount()
	{
		return GetObjectCount(electricSoldierObject.name);
	}
}
