/*
 * Builds and keeps one list of weapon icons, keyed by weapon id, that is either primary or
 * secondary as set by isPrimaryWeapon. On enable, it drops stale schematic icons and adds icons
 * for owned weapons of its type and for held schematic items. It also refreshes marks on icons it
 * already has and selects the equipped weapon. Selecting an icon grays the old one, highlights the
 * new one and loads the info panel; for a weapon that has been built, it also equips that weapon
 * and saves. On disable, it clears the new marks of its two categories and refreshes the menu's
 * inventory tab mark.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WeaponPanel : MonoBehaviour
{
    public Transform weaponListTransform;
    public GameObject weaponListIconPrefab;
    public WeaponInfoPanel weaponInfoPanel;
    public Text subTitleName;
    public bool isPrimaryWeapon;

    /// <summary>
    /// Icons stay across enable and disable. Keys are weapon or schematic ids, with at most one
    /// icon per id.
    /// </summary>
    private Dictionary<string, WeaponListIconPanel> m_WeaponIconListPanels;
    /// <summary>
    /// This is the id shown in the info panel. It can differ from the equipped id when a closed
    /// weapon or an unbuilt one is selected.
    /// </summary>
    private string m_ShowingWeaponId;

    void Awake()
    {
        m_WeaponIconListPanels = new Dictionary<string, WeaponListIconPanel>();
    }

    void OnEnable()
    {
        // This must run before SelectWeapon, which reads the dictionary by indexer and throws if
        // the equipped id has no icon.
        LoadWeaponList();

        if (isPrimaryWeapon)
        {
            SelectWeapon(Global.Instance.primaryWeaponId);
            subTitleName.text = GameData.Instance.text["PrimaryWeapon"];
        }
        else
        {
            SelectWeapon(Global.Instance.secondaryWeaponId);
            subTitleName.text = GameData.Instance.text["SecondaryWeapon"];
        }
    }

    void OnDisable()
    {
        if (isPrimaryWeapon)
        {
            NewMarkManager.Instance.RemoveNews(NewMarkManager.NewIconMarkType.PrimaryWeapon);
            NewMarkManager.Instance.RemoveNews(NewMarkManager.NewIconMarkType.PrimaryWeaponUpgrade);
        }
        else
        {
            NewMarkManager.Instance.RemoveNews(NewMarkManager.NewIconMarkType.SecondaryWeapon);
            NewMarkManager.Instance.RemoveNews(NewMarkManager.NewIconMarkType.SecondaryWeaponUpgrade);
        }

        // hasInstance guards the case where no MainMenuManager exists in the scene.
        if (SceneSingleton<MainMenuManager>.hasInstance)
        {
            SceneSingleton<MainMenuManager>.Instance.RefreshInventoryTabMark();
        }
    }

    void LoadWeaponList()
    {
        RemoveGarbageSchematics();

        Dictionary<string, WeaponSaveData> weapons = Global.Instance.GetWeapons();
        // Existing icons only get their marks refreshed, and a new id gets an icon only when its
        // weaponType matches this panel.
        foreach (KeyValuePair<string, WeaponSaveData> pair in weapons)
        {
            if (m_WeaponIconListPanels.ContainsKey(pair.Key))
            {
                m_WeaponIconListPanels[pair.Key].RefreshMarks();
            }
            else
            {
                string weaponId = pair.Key;
                string weaponType = GameData.Instance.weapons[weaponId].weaponType;
                if (weaponType == (isPrimaryWeapon ? "Primary" : "Secondary"))
                {
                    AddWeapon(weaponId, false);
                }
            }
        }

        // Schematic ids that already have an icon, including owned weapons, are only refreshed
        // here.
        List<string> schematics = Global.Instance.GetSchematicItems(isPrimaryWeapon ? "Primary" : "Secondary");
        foreach (string id in schematics)
        {
            if (m_WeaponIconListPanels.ContainsKey(id))
            {
                m_WeaponIconListPanels[id].RefreshMarks();
            }
            else
            {
                AddWeapon(id, true);
            }
        }
    }

    /// <summary>
    /// Runs before the list is rebuilt. A Closed icon is removed when its item count has dropped to
    /// zero or the weapon is now owned, so the owned-weapon loop can then add a real icon in its
    /// place.
    /// </summary>
    private void RemoveGarbageSchematics()
    {
        if (m_WeaponIconListPanels.Count == 0)
        {
            return;
        }
        
        // Keys are collected and removed after the loop, because a dictionary cannot be changed
        // while it is being enumerated.
        var removeList = new List<string>();
        var um = m_WeaponIconListPanels.GetEnumerator();
        while (um.MoveNext())
        {
            if (um.Current.Value.weaponSaveData.state != Global.WeaponState.Closed)
            {
                continue;
            }
            if (Global.Instance.GetItemCount(um.Current.Key) <= 0 ||
                Global.Instance.ContainsWeapon(um.Current.Key))
            {
                removeList.Add(um.Current.Key);
                Destroy(um.Current.Value.gameObject);
            }
        }
        foreach (string key in removeList)
        {
            m_WeaponIconListPanels.Remove(key);
        }
    }

    public void AddWeapon(string weaponId, bool isSchematic)
    {
        GameObject go = Instantiate(weaponListIconPrefab);
        // Passing false keeps the prefab's local layout instead of keeping its world position
        // under the new parent.
        go.transform.SetParent(weaponListTransform, false);
        WeaponListIconPanel weaponListIconPanel = go.GetComponent<WeaponListIconPanel>();
        weaponListIconPanel.Load(weaponId, isSchematic);
        m_WeaponIconListPanels[weaponId] = weaponListIconPanel;
    }

    public bool ContainsWeaponId(string weaponId)
    {
        return m_WeaponIconListPanels.ContainsKey(weaponId);
    }
    
    /// <summary>
    /// Returns the first Closed icon in enumeration order, or null when no icon is Closed.
    /// </summary>
    public GameObject GetLockedWeapon()
    {
        var um = m_WeaponIconListPanels.GetEnumerator();
        while (um.MoveNext())
        {
            if (um.Current.Value.weaponSaveData.state == Global.WeaponState.Closed)
            {
                return (um.Current.Value.gameObject);
            }
        }
        return null;
    }

    public void SelectWeapon(string showingWeaponId)
    {
        // Grays the previous icon if its id is still in the dictionary.
        if (!string.IsNullOrEmpty(m_ShowingWeaponId) && m_WeaponIconListPanels.ContainsKey(m_ShowingWeaponId))
        {
            m_WeaponIconListPanels[m_ShowingWeaponId].SetSelectMode(false);
        }

        m_ShowingWeaponId = showingWeaponId;
        // This throws when the id has no icon in the dictionary.
        WeaponListIconPanel weaponListIconPanel = m_WeaponIconListPanels[m_ShowingWeaponId];
        weaponListIconPanel.SetSelectMode(true);

        // Only weapons built at least once (not Closed and nextUpgradeCount above zero) become the
        // equipped weapon; others are only shown.
        if (weaponListIconPanel.weaponSaveData.state != Global.WeaponState.Closed &&
            weaponListIconPanel.weaponSaveData.nextUpgradeCount > 0)
        {
            ChangeSelectedWeapon(showingWeaponId);
        }

        // The info panel is loaded only while the parent object is active.
        if (transform.parent.gameObject.activeSelf)
        {
            weaponInfoPanel.Load(m_ShowingWeaponId, weaponListIconPanel.weaponSaveData);
        }
    }

    public void ChangeSelectedWeapon(string showingWeaponId)
    {
        m_ShowingWeaponId = showingWeaponId;

        // The highlight moves from the equipped id, which is read before the stored value is
        // replaced below.
        string prevWeaponId = isPrimaryWeapon ? Global.Instance.primaryWeaponId : Global.Instance.secondaryWeaponId;
        ChangeWeaponSelection(prevWeaponId, false);
        ChangeWeaponSelection(m_ShowingWeaponId, true);

        // Logging and saving happen only on a real change, so selecting the equipped weapon again
        // writes nothing.
        if (isPrimaryWeapon && Global.Instance.primaryWeaponId != m_ShowingWeaponId)
        {
            Global.Instance.primaryWeaponId = m_ShowingWeaponId;
            Global.Instance.IncreaseLog("ChangeWeapon", 1, string.Empty);
            Global.Instance.SaveDifficulties();
        }
        else if (!isPrimaryWeapon && Global.Instance.secondaryWeaponId != m_ShowingWeaponId)
        {
            Global.Instance.secondaryWeaponId = m_ShowingWeaponId;
            Global.Instance.IncreaseLog("ChangeWeapon", 1, string.Empty);
            Global.Instance.SaveDifficulties();
        }
    }

    private void ChangeWeaponSelection(string weaponId, bool value)
    {
        // The null check covers calls made before Awake, and a missing id is ignored.
        if (m_WeaponIconListPanels != null &&
            m_WeaponIconListPanels.ContainsKey(weaponId))
        {
            m_WeaponIconListPanels[weaponId].SelectWeapon(value);
        }
    }

    /// <summary>
    /// Rebuilds one icon's sprite and gauge from its state, then refreshes the marks of every icon.
    /// </summary>
    public void ResetWeaponIconState(string weaponId)
    {
        m_WeaponIconListPanels[weaponId].ChangeState();
        ResetWeaponIconMarks();
    }

    private void ResetWeaponIconMarks()
    {//オープンダイアログから呼ばれる
        var um = m_WeaponIconListPanels.GetEnumerator();
        while (um.MoveNext())
        {
            um.Current.Value.RefreshMarks();
        }
    }

    private void ResetWeaponIconMarks(string weaponId)
    {
        m_WeaponIconListPanels[weaponId].RefreshMarks();
    }

    //開発が終わったタイミングや武器upで場合もあるから、アイコンも引数ないで対応できん
    public void ResetWeaponInfo(string weaponId)
    {
        // The info panel reloads only when this weapon is the one shown, but the icon's marks are
        // refreshed either way.
        if (weaponId == m_ShowingWeaponId)
        {
            weaponInfoPanel.Load(weaponId, m_WeaponIconListPanels[weaponId].weaponSaveData);
        }
        ResetWeaponIconMarks(weaponId);
    }
}
