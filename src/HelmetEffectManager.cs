/*
 * Holds the equipped helmet's effects as multipliers, rates and flat values, and applies them for
 * other systems to gold, experience, item counts, damage, install times, fuel costs and chance
 * rolls. The lazily created singleton runs Init once. Init resets every effect to neutral and then
 * reads up to three type and value pairs from the current helmet's data, and calling it again
 * picks up a changed helmet. Chance checks compare a rate with UnityEngine.Random.value, and
 * integer results use Mathf.RoundToInt.
 */
using UnityEngine;

using System.Collections.Generic;

using System;

using System.Globalization;

public class HelmetEffectManager {
    float m_GoldRateUp;
    float m_ExpRateUp;
    float m_ItemRateUp;
    float m_RefillSecondaryWeapon;
    float m_PrimaryWeaponDamageUp;
    float m_SecondaryWeaponDamageUp;
    float m_BulletTimeRate;
    float m_MoveSpeedRate;
    bool m_Screen_Grayscale;
    int m_RetryFuelCostDecrease;
    float m_RetryFuelFreeRate;
    float m_ReviveRate;
    float m_EvadeRate;
    float m_ItemMagnetScale;
    float m_PrimaryWeaponInstallSpeed;
    float m_SecondaryWeaponInstallSpeed;

    /// <summary>
    /// Per-weapon damage bonuses. Several entries may be added, but a lookup uses the first entry
    /// whose weapon id matches.
    /// </summary>
    List<SpecialWeaponDamageUpInfo> m_SpeicalWeaponDamageUpInfoList = new List<SpecialWeaponDamageUpInfo>();

    static HelmetEffectManager m_Instance = null;
	/// <summary>
	/// A plain class, not a component. The first access builds the instance and applies the current
	/// helmet, so GameData and Global must already be loaded.
	/// </summary>
	public static HelmetEffectManager Instance {  
        get  {  
            if (m_Instance != null) {
				return m_Instance;  
			}

			m_Instance = new HelmetEffectManager ();  
			m_Instance.Init();
			return m_Instance;  
	     }  
	}

    public static bool HasInstance {
        get {
			return !(m_Instance == null);
		}
    }

    public void Init() {
        // Neutral values: multipliers are 1 and chances and reductions are 0, so a helmet with
        // empty slots changes nothing.
        m_GoldRateUp = 1f;
        m_ExpRateUp = 1f;
        m_ItemRateUp = 1f;
        m_RefillSecondaryWeapon = 0f;
        m_PrimaryWeaponDamageUp = 1f;
        m_SecondaryWeaponDamageUp = 1f;
        m_BulletTimeRate = 1f;
        m_MoveSpeedRate = 1f;
        m_Screen_Grayscale = false;
        m_RetryFuelCostDecrease = 0;
        m_RetryFuelFreeRate = 0f;
        m_ReviveRate = 0f;
        m_EvadeRate = 0f;
        m_ItemMagnetScale = 1f;
        m_PrimaryWeaponInstallSpeed = 0f;
        m_SecondaryWeaponInstallSpeed = 0f;
        m_SpeicalWeaponDamageUpInfoList.Clear();


        // Effects come from the currently equipped helmet id, and its three slots are applied in
        // order.
        HelmetInfo helmetInfo = GameData.Instance.helmets[Global.Instance.helmetId];

        MakeHelmetEffect(helmetInfo.effect1Type, helmetInfo.effect1Value);
        MakeHelmetEffect(helmetInfo.effect2Type, helmetInfo.effect2Value);
        MakeHelmetEffect(helmetInfo.effect3Type, helmetInfo.effect3Value);
    }

    public void CalPrimaryWeaponInstallTime(ref float installTime) {
        // Reduces the time by a fraction and clamps it at zero. Time 2 with speed 0.25 gives 1.5,
        // and any speed of 1 or more gives 0.
        installTime = installTime - (installTime * m_PrimaryWeaponInstallSpeed);
        installTime = Mathf.Max(0, installTime);
    }

    public void CalSecondaryWeaponInstallTime(ref float installTime) {
        installTime = installTime - (installTime * m_SecondaryWeaponInstallSpeed);
        installTime = Mathf.Max(0, installTime);
    }

    public int GetIncreasedGold(int gold) {
        // Mathf.RoundToInt sends halves to the even integer, so 5 gold at rate 1.5 gives 7.5 → 8,
        // while 3 gold gives 4.5 → 4.
        return Mathf.RoundToInt(gold * m_GoldRateUp);
    }

    public int GetIncreasedExp(int exp) {
        return Mathf.RoundToInt(exp * m_ExpRateUp);
    }

    public int GetIncreasedItemCount(int dropCount) {
        return Mathf.RoundToInt(dropCount * m_ItemRateUp);
    }

    public bool RefillSecondaryWeapon() {
        // Zero is checked first because Random.value can itself return 0, which would pass the >=
        // test. A rate of 1 always passes, since Random.value never exceeds 1.
        if (m_RefillSecondaryWeapon == 0f) {
            return false;
        }

        return m_RefillSecondaryWeapon >= UnityEngine.Random.value;
    }

    public int GetIncreasedPrimaryWeaponDamage(int damage, string weaponId) {
        // Both multipliers apply before a single rounding: damage 10 with a 1.2 primary rate and a
        // 1.5 special rate gives 18.
        return Mathf.RoundToInt((damage * m_PrimaryWeaponDamageUp) * GetIncreaseSpeicalWeaponDamageRate(weaponId));
    }

    private float GetIncreaseSpeicalWeaponDamageRate(string weaponId) {
        var enumerator = m_SpeicalWeaponDamageUpInfoList.GetEnumerator();
        while (enumerator.MoveNext()) {
            if (enumerator.Current.targetWeaponId == weaponId) {
                return enumerator.Current.damageRate;
            }
        }

        // A weapon with no matching entry takes no bonus.
        return 1f;
    }

    public int GetIncreasedSecondaryWeaponDamage(int damage, string weaponId) {
        return Mathf.RoundToInt((damage * m_SecondaryWeaponDamageUp) * GetIncreaseSpeicalWeaponDamageRate(weaponId));
    }

    public float GetItemMagnetScale() {
        return m_ItemMagnetScale;
    }

    public float GetIncreasedBulletTime(float bulletTime) {
        return bulletTime * m_BulletTimeRate;
    }

    public float GetIncreasedMoveSpeed(float speed) {
        return speed * m_MoveSpeedRate;
    }

    public bool ScreenGraycale() { 
        return m_Screen_Grayscale;
    }

    public int GetDecreasedRetryFuelCost(int fuelCost) {
        // A flat reduction clamped at zero: cost 3 with a decrease of 5 gives 0.
        return Mathf.Max(0, fuelCost - m_RetryFuelCostDecrease);
    }

    public bool IsRetryFuelFree() {
        if (Global.Instance.IsUnlimitedFuel()) { // 무제한일 때는 재출격 헬멧 효과 무시.
            return false;
        }

        // The > 0 test keeps a zero rate from passing when Random.value returns 0.
        if (m_RetryFuelFreeRate > 0 && m_RetryFuelFreeRate >= UnityEngine.Random.value) {
            return true;
        }

        return false;
    }

    public bool IsRevive() {
        // Same zero guard as in RefillSecondaryWeapon, for the same reason.
        if (m_ReviveRate == 0f) {
            return false;
        }

        return m_ReviveRate >= UnityEngine.Random.value;
    }

    public bool IsEvade() {
        if (m_EvadeRate == 0f) {
            return false;
        }

        return m_EvadeRate >= UnityEngine.Random.value;
    }

    void MakeHelmetEffect(string type, string value) {
        // Empty slots are skipped, and unknown types fall through the switch without any effect.
        if (string.IsNullOrEmpty(type)) {
            return;
        }

        switch (type) {
        case "GoldRateUp":
            // Parsing uses the invariant culture and throws on malformed values; a later slot of the
            // same type overwrites an earlier one.
            m_GoldRateUp = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "ExpRateUp":
            m_ExpRateUp = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "ItemRateUp":
            m_ItemRateUp = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "RefillSecondaryWeapon":
            m_RefillSecondaryWeapon = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "PrimaryWeaponDamageUp":
            m_PrimaryWeaponDamageUp = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "SecondaryWeaponDamageUp":
            m_SecondaryWeaponDamageUp = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "BulletTimeRate":
            m_BulletTimeRate = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "MoveSpeedRate":
            m_MoveSpeedRate = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "Screen_Grayscale":
            // This effect ignores its value string.
            m_Screen_Grayscale = true;
            break;
        case "RetryFuelCostDecrease":
            m_RetryFuelCostDecrease = int.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "RetryFuelFreeRate":
            m_RetryFuelFreeRate = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "ReviveRate":
            m_ReviveRate = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "EvadeRate":
            m_EvadeRate = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "ItemMagnetScale":
            m_ItemMagnetScale = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "PrimaryWeaponInstallSpeedUp":
            m_PrimaryWeaponInstallSpeed = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "SecondaryWeaponInstallSpeedUp":
            m_SecondaryWeaponInstallSpeed = float.Parse(value, CultureInfo.InvariantCulture);
            break;
        case "SpecialWeaponDamageUp10p":
            // For these types the value string is the target weapon id, and the rate is fixed by
            // the type name.
            m_SpeicalWeaponDamageUpInfoList.Add(new SpecialWeaponDamageUpInfo(value, 1.1f));
            break;
        case "SpecialWeaponDamageUp20p":
            m_SpeicalWeaponDamageUpInfoList.Add(new SpecialWeaponDamageUpInfo(value, 1.2f));
            break;
        case "SpecialWeaponDamageUp30p":
            m_SpeicalWeaponDamageUpInfoList.Add(new SpecialWeaponDamageUpInfo(value, 1.3f));
            break;
        case "SpecialWeaponDamageUp40p":
            m_SpeicalWeaponDamageUpInfoList.Add(new SpecialWeaponDamageUpInfo(value, 1.4f));
            break;
        case "SpecialWeaponDamageUp50p":
            m_SpeicalWeaponDamageUpInfoList.Add(new SpecialWeaponDamageUpInfo(value, 1.5f));
            break;
        }
    }

    class SpecialWeaponDamageUpInfo {
        public string targetWeaponId;
        public float damageRate;

        public SpecialWeaponDamageUpInfo(string targetWeaponId, float damageRate) {
            this.targetWeaponId = targetWeaponId;
            this.damageRate = damageRate;
        }
    }
}
