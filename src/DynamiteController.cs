/*
 * Sets up and fires the pooled dynamite weapon. Init takes the stats for the weapon's current
 * upgrade level from the parallel per-level arrays. It then sizes the object pool and the bomb
 * counter panel from the resulting bomb count. StartWeapon takes one pooled object per throw and
 * passes it the damage, explosion speed and lifetime. Init must run before StartWeapon, because
 * Init loads the pool and fills m_BombList.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DynamiteController : PrimaryWeaponController 
{
	private const float k_StartPosition = 0.1f;
	public int[] upgradeMaxBombCount = new []{3, 4, 5, 5, 5};
	[Header("Upgrade Power")]
	public int[] upgradeDamageArray = new []{11, 13, 15, 18, 20};
	
	[Header("Upgrade Range")]
	public float explosionMoveSpeed = 2.5f;
	public float[] upgradeRange_MoveSpeedArray = new []{2.7f, 2.9f, 3.1f, 3.3f, 3.3f};
	
	[Space(15f)]
	public float explosionLifeTime = 0.26f;
	public float[] upgradeRange_LifeTimeArray = new []{0.29f, 0.32f, 0.35f, 0.38f, 0.38f};
		

	/// <summary>
	/// Logs an error for each per-level array whose length differs from upgradeMaxBombCount,
	/// because Init reads all of them with the same index.
	/// </summary>
	private void Validate()
	{
		if(upgradeMaxBombCount.Length != upgradeDamageArray.Length)
		{
			Debug.LogError("Must : upgradeMaxBombCount.Length == upgradeDamageArray.Length");
		}

		if(upgradeMaxBombCount.Length != upgradeRange_MoveSpeedArray.Length)
		{
			Debug.LogError("Must : upgradeMaxBombCount.Length == upgradeRange_MoveSpeedArray.Length");
		}

		if(upgradeMaxBombCount.Length != upgradeRange_LifeTimeArray.Length)
		{
			Debug.LogError("Must : upgradeMaxBombCount.Length == upgradeRange_LifeTimeArray.Length");
		}
	}

	public override void Init()
	{
		base.Init();

		// Example: a next-upgrade count of 3 gives upgradeCount 2 and index 1, so damage 13, 4
		// bombs, speed 2.9 and lifetime 0.32. A count of 1 or less keeps the inspector defaults. A
		// count above the array length plus one indexes past the end.
		var upgradeCount = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;
		if(upgradeCount > 0)
		{
			damage = upgradeDamageArray[upgradeCount-1];
			maxBombCount = upgradeMaxBombCount[upgradeCount-1];
			m_RemainBombCount = maxBombCount;
			explosionMoveSpeed = upgradeRange_MoveSpeedArray[upgradeCount-1];
			explosionLifeTime = upgradeRange_LifeTimeArray[upgradeCount-1];
		}

		// The pool is loaded after the upgrade step, so it holds the upgraded bomb count.
		Load(weaponObject, maxBombCount);
		m_BombList = m_ObjectPool.GetObjectPoolList(m_WeaponId);
        SceneSingleton<WeaponManager>.Instance.bombCounterPanel.Init(maxBombCount);
    }

	public override int GetUpgradeCount()
	{
		return upgradeDamageArray.Length;
	}

	public override void StartWeapon(Vector3 position)
	{
		PlayStartWeaponSound();

		// The bomb spawns 0.1 units above the given point.
		position = position + Vector3.up * k_StartPosition;

		DecreaseRemainCount();

		var newInstance = GetObject(m_WeaponId);
		newInstance.transform.position = position;

		var dynamite = newInstance.GetComponent<Dynamite>();
		dynamite.Init((int)damage, explosionMoveSpeed, explosionLifeTime, m_WeaponId);
		m_Player.SetAttackState();
	}

	public override void StopWeapon(){}

}
