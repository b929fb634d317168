/*
 * Lets the player pick primary and secondary weapons from icon lists, writing each pick to Global
 * at once and, on confirm, logging and saving only if the pair differs from when the panel opened.
 * Load must run before Init, because building icons looks up sprites keyed by weapon id.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponChangePanel : MonoBehaviour {
    public GameObject weaponListSimpleIconPrefab;
    public Transform primaryWeaponListTransform;
    public Transform secondaryWeaponListTransform;

	WeaponListSimpleIcon[] m_IconArray;
	string m_OriginalPrimaryWeaponId;
	string m_OriginalSecondaryWeaponId;
	Dictionary<string, Sprite> m_WeaponIconSprites;

    /// <summary>
    /// The back key confirms for as long as the panel is enabled.
    /// </summary>
    void OnEnable() {
        ApplicationManager.Instance.SetBackKeyEvent(OnConfirmButtonClick);
    }

    void OnDisable() {
        ApplicationManager.Instance.CancelBackKeyEvent(OnConfirmButtonClick);
    }

    public void Load() {
        m_WeaponIconSprites = new Dictionary<string, Sprite>();
        Sprite[] weaponIconSprites = Resources.LoadAll<Sprite>("Ui/WeaponIcons");
		for (int i = 0; i < weaponIconSprites.Length; ++i) {
			// Sprites are keyed by asset name, which must equal the weapon id; a later sprite with
			// the same name replaces an earlier one.
			m_WeaponIconSprites[weaponIconSprites[i].name] = weaponIconSprites[i];
		}
    }

	public void Init() {
	    gameObject.SetActive(true);

	    // Icons are built only on the first Init; later opens reuse them.
	    if (m_IconArray == null) {
	        var allWeapons = Global.Instance.GetWeapons();

            var enumerator = allWeapons.GetEnumerator();

            // Sized for every weapon, but only the qualifying ones fill slots, so the tail can
            // stay null.
            m_IconArray = new WeaponListSimpleIcon[allWeapons.Count];
	        int iconArrayIndex = 0;
	        while (enumerator.MoveNext()) {
	            var pair = enumerator.Current;
	            var weaponId = pair.Key;
	            var weaponSaveData = pair.Value;

	            // Listed only when the weapon is not Closed and its nextUpgradeCount is above
	            // zero; any type other than "Primary" goes in the secondary list.
	            if (weaponSaveData.state != Global.WeaponState.Closed && weaponSaveData.nextUpgradeCount > 0) {
	                if (GameData.Instance.weapons[weaponId].weaponType == "Primary") {
	                    AddWeapon(weaponId, primaryWeaponListTransform, iconArrayIndex);
	                }
					else {
	                    AddWeapon(weaponId, secondaryWeaponListTransform, iconArrayIndex);
	                }
	                ++iconArrayIndex;
	            }
	        }
	    }

		m_OriginalPrimaryWeaponId = Global.Instance.primaryWeaponId;
		m_OriginalSecondaryWeaponId = Global.Instance.secondaryWeaponId;

		// Highlights the current weapons and writes them back to Global unchanged.
		OnSelectedWeapon(m_OriginalPrimaryWeaponId, "Primary");
		OnSelectedWeapon(m_OriginalSecondaryWeaponId, "Secondary");
	}

	void AddWeapon(string weaponId, Transform listTransform, int index) {
	    var newWeaponIconObject = (GameObject)Object.Instantiate(weaponListSimpleIconPrefab);
	    newWeaponIconObject.transform.SetParent(listTransform, false);
	    var weaponIconScript = newWeaponIconObject.GetComponent<WeaponListSimpleIcon>();
	    weaponIconScript.Init(weaponId, m_WeaponIconSprites[weaponId], OnSelectedWeapon);
	    m_IconArray[index] = weaponIconScript;
	}

	public void OnSelectedWeapon(string weaponId, string weaponType) {
		for (int i = 0; i < m_IconArray.Length; ++i) {
			// The null check skips the unfilled slots left by Init.
			if (m_IconArray[i] != null && m_IconArray[i].weaponType == weaponType) {
				m_IconArray[i].SelectWeapon(weaponId);
			}
        }

		if (weaponType == "Primary") {
			Global.Instance.primaryWeaponId = weaponId;
		}
		else {
			Global.Instance.secondaryWeaponId = weaponId;
		}
	}

    public void OnConfirmButtonClick() {
        gameObject.SetActive(false);

		// Nothing is logged or saved when the player ends on the same pair, even after trying
		// other weapons.
		if (m_OriginalPrimaryWeaponId != Global.Instance.primaryWeaponId || m_OriginalSecondaryWeaponId != Global.Instance.secondaryWeaponId) {
			Global.Instance.IncreaseLog("ChangeWeapon", 1, string.Empty);

			Global.Instance.SaveDifficulties();
			
			StageManager.Instance.weaponChanged = true;

			WeaponManager.Instance.secondaryWeaponUseCountGage.gameObject.SetActive(false);
			WeaponManager.Instance.secondaryWeaponUseCountSlot.gameObject.SetActive(false);
		}
	}
}
