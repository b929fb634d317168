/*
 * Sets up and throws the pooled molotov weapon. Init applies the current upgrade level's impact
 * damage, continuous damage, bomb count, flare radius, flare count and duration. It then loads
 * pools for the bombs, the big flares and the small flares. StartWeapon takes a pooled Molotov per
 * throw and passes it these values. Init must run first, so the pools and the bomb counter exist
 * before any throw.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MolotovController : PrimaryWeaponController {

	private const float k_StartPosition = 0.1f;

    [Space(25f)]
    public GameObject flareBigExplosionObject;
    public GameObject flareSmallExplosionObject;
    public int[] upgradeMaxBombCount = new []{2, 3, 4, 4, 4};

    [Header("Upgrade Power")]
    public int[] upgradeDamageArray = new []{7, 8, 9, 10, 11};

    [Space(15f)]
    public int damageContinuous = 3;
    public int[] upgradeDamageContinuousArray = new []{3, 4, 5, 6, 7};

    [Header("Upgrade Range")]
    public float explosionRadius = 0.5f;
    public float[] upgradeRange_ExplosionRadiusArray = new []{0.8f, 0.9f, 1.0f, 1.1f, 1.2f};

    [Space(15f)]
	public int explosionCount = 5;
    public int[] upgradeRange_ExplosionCountArray = new []{6, 7, 8, 9, 10};


    [Header("Upgrade Duration Time")]
    public float durationTime = 4f;
    public float[] durationTimeArray = new []{6f, 8f, 10f, 12f, 12f};

	/// <summary>
	/// Logs a warning for each per-level array whose length differs from upgradeMaxBombCount,
	/// because Init reads all of them at the same index.
	/// </summary>
	private void Validate()
	{
		if(upgradeMaxBombCount.Length != upgradeDamageArray.Length)
		{
            Debug.LogWarning("Must : upgradeDamageArray.Length == " +
                            "upgradeDamageContinuousArray.Length");
		}

        if(upgradeMaxBombCount.Length != upgradeDamageContinuousArray.Length)
		{
            Debug.LogWarning("Must : upgradeRange_ExplosionRadiusArray.Length == " +
                            "upgradeDamageContinuousArray.Length");
		}

        if(upgradeMaxBombCount.Length != upgradeRange_ExplosionRadiusArray.Length)
		{
            Debug.LogWarning("Must : upgradeRange_ExplosionRadiusArray.Length == " +
                            "upgradeRange_ExplosionRadiusArray.Length");
		}

		if(upgradeMaxBombCount.Length != upgradeRange_ExplosionCountArray.Length)
		{
            Debug.LogWarning("Must : upgradeRange_ExplosionRadiusArray.Length == " +
                            "upgradeRange_ExplosionCountArray.Length");
		}

        if(upgradeMaxBombCount.Length != durationTimeArray.Length)
		{
            Debug.LogWarning("Must : upgradeRange_ExplosionRadiusArray.Length == " +
                            "durationTimeArray.Length");
		}
	}

	public override void Init()
	{
		base.Init();

        // Example: a next-upgrade count of 6 gives index 4, so damage 11, continuous damage 7, 4
        // bombs, radius 1.2, 10 small flares and a 12 s duration. A count of 1 or less keeps the
        // defaults, and a count above 6 would index past the arrays.
        var upgradeCount = (int)Global.Instance.GetWeaponNextUpgradeCount(m_WeaponId) - 1;        
        if(upgradeCount > 0)
		{
			damage = upgradeDamageArray[upgradeCount-1];
			damageContinuous = upgradeDamageContinuousArray[upgradeCount-1];
			maxBombCount = upgradeMaxBombCount[upgradeCount-1];
			m_RemainBombCount = maxBombCount;

            explosionRadius = upgradeRange_ExplosionRadiusArray[upgradeCount-1];
            explosionCount = upgradeRange_ExplosionCountArray[upgradeCount-1];
			durationTime = durationTimeArray[upgradeCount-1];
		}
        
		Load(weaponObject, maxBombCount);
        // Big flares get one pooled object per bomb, and small flares get explosionCount per bomb.
        // At the top level that is 4 × 10 = 40, so every bomb's flares can exist at the same time.
        SceneSingleton<ExplosionManager>.Instance.Load(flareBigExplosionObject, maxBombCount);
        SceneSingleton<ExplosionManager>.Instance.Load(
            flareSmallExplosionObject,
            maxBombCount * explosionCount,
            true);

        m_BombList = m_ObjectPool.GetObjectPoolList(m_WeaponId);
        SceneSingleton<WeaponManager>.Instance.bombCounterPanel.Init(maxBombCount);
    }

	public override int GetUpgradeCount()
	{
		// Reports the number of levels from the length of the damage array, which is 5 here.
		return upgradeDamageArray.Length;
	}

    public override void StartWeapon(Vector3 position)
	{
        PlayStartWeaponSound();

		// The spawn point is lifted 0.1 units, as for the other thrown weapons.
		position = position + Vector3.up * k_StartPosition;

        DecreaseRemainCount();

		var go = GetObject(m_WeaponId);

		go.transform.position = position;
	
        var bomb = go.GetComponent<Molotov>();
        bomb.Init(damage, damageContinuous, explosionRadius, explosionCount, durationTime, m_WeaponId);
        m_Player.SetAttackState();
	}

	public override void StopWeapon(){}

}
