/*
 * Sets up and fires the pooled flask bomb weapon. Init applies the current upgrade level's damage,
 * bomb count, range and follow-up explosion count. It then loads pools for the bombs, the main
 * explosions and the small explosions. StartWeapon takes a pooled FlaskBomb per throw and gives it
 * these values. Init must run first, so the pools exist before any throw.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FlaskBombController : PrimaryWeaponController {

	private const float k_StartPosition = 0.1f;
    public GameObject explosionObject;
    public GameObject smallExplosionObject;
    public float secondExplosionDamageRate = 0.5f;
    public int[] upgradeMaxBombCount = new []{3, 4, 5};

    [Header("Upgrade Power")]
    public int[] upgradeDamageArray = new []{11, 13, 15};

    [Header("Upgrade Range")]
    public float explosionRange = 1f;
    public float[] upgrade_RangeArray = new []{1.3f, 1.6f, 2f};
    
    public int explosionCount = 5;
    public int[] upgrade_ExplosionCountArray = new []{5, 6, 6};

    /// <summary>
    /// Logs an error for each per-level array whose length differs from upgradeMaxBombCount,
    /// because Init indexes all of them with one level.
    /// </summary>
    private void Validate()
	{
		if(upgradeMaxBombCount.Length != upgradeDamageArray.Length)
		{
			Debug.LogError("Must : upgradeMaxBombCount.Length == upgradeDamageArray.Length");
		}

		if(upgradeMaxBombCount.Length != upgrade_RangeArray.Length)
		{
			Debug.LogError("Must : upgradeMaxBombCount.Length == upgradeRange_MoveSpeedArray.Length");
		}

		if(upgradeMaxBombCount.Length != upgrade_ExplosionCountArray.Length)
		{
			Debug.LogError("Must : upgradeMaxBombCount.Length == upgrade_ExplosionCountArray.Length");
		}
	}

    public override void Init()
	{
		base.Init();

		// Example: a next-upgrade count of 4 gives index 2, so damage 15, 5 bombs, range 2 and 6
		// small explosions. A count of 1 or less keeps the inspector defaults.
		var upgradeCount = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;
		if(upgradeCount > 0)
		{
			damage = upgradeDamageArray[upgradeCount-1];
			maxBombCount = upgradeMaxBombCount[upgradeCount-1];
			m_RemainBombCount = maxBombCount;
			explosionRange = upgrade_RangeArray[upgradeCount-1];
			explosionCount = upgrade_ExplosionCountArray[upgradeCount-1];
		}

		Load(weaponObject, maxBombCount);
		m_BombList = m_ObjectPool.GetObjectPoolList(m_WeaponId);
        SceneSingleton<WeaponManager>.Instance.bombCounterPanel.Init(maxBombCount);

        // Main explosions get one pooled object per bomb, and small ones get explosionCount per
        // bomb. At the top level that is 5 × 6 = 30.
        SceneSingleton<ExplosionManager>.Instance.Load(explosionObject, maxBombCount);
        SceneSingleton<ExplosionManager>.Instance.Load(
            smallExplosionObject,
            maxBombCount * explosionCount,
            true);
    }
	
	public override int GetUpgradeCount()
	{
		return upgradeDamageArray.Length;
	}

	public override void StartWeapon(Vector3 position)
	{
		PlayStartWeaponSound();

		// The spawn point is lifted 0.1 units.
		position = position + Vector3.up * k_StartPosition;

		DecreaseRemainCount();

		var go = GetObject(m_WeaponId);

		go.transform.position = position;
        
        var bomb = go.GetComponent<FlaskBomb>();
        bomb.Init(damage, secondExplosionDamageRate, explosionRange, explosionCount, m_WeaponId);
        m_Player.SetAttackState();
	}

	public override void StopWeapon(){}
}
