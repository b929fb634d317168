/*
 * Sets up and lays the pooled mini mine weapon. Init applies the current upgrade level's damage
 * and bomb count, then loads the pool and the bomb counter panel with that count. StartWeapon
 * takes a pooled MiniMine per use and initialises it with the damage.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MiniMineController : PrimaryWeaponController {

    [Space(15f)]
	private const float k_StartPosition = 0.1f;
	public int[] upgradeMaxBombCount = new []{3, 4, 5};

	[Header("Upgrade Power")]
	public int[] upgradeDamageArray = new []{11, 12, 13};

	private void Validate()
	{
		if(upgradeMaxBombCount.Length != upgradeDamageArray.Length)
		{
			Debug.LogError("Must : upgradeMaxBombCount.Length == upgradeDamageArray.Length");
		}
	}

	public override void Init()
	{
		base.Init();

		// Example: a next-upgrade count of 2 gives index 0, so damage 11 and 3 bombs. Only damage
		// and bomb count change by level here.
		var upgradeCount = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;
		if(upgradeCount > 0)
		{
			damage = upgradeDamageArray[upgradeCount-1];
			maxBombCount = upgradeMaxBombCount[upgradeCount-1];
            m_RemainBombCount = maxBombCount;
		}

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

        // The mine spawns 0.1 units above the given point.
        position = position + Vector3.up * k_StartPosition;

		DecreaseRemainCount();

        var newInstance = GetObject(m_WeaponId);
        newInstance.transform.position = position;

        var bomb = newInstance.GetComponent<MiniMine>();
        bomb.Init(damage, m_WeaponId);
        m_Player.SetAttackState();
    }

    public override void StopWeapon(){}
}
