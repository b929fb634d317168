/*
 * Tracks which items and screens should show a "new" badge, holds those flags in memory, and
 * stores each category as JSON through ObscuredPrefs and Global.Instance.SetCloudData. Init must
 * run first so every collection exists. LoadAll or LoadAllFromCloudData then replace fields with
 * decoded JSON wherever data is present. Callers add marks with AddNew or AddNewDailyBox, query
 * them with HasNew, IsNew, IsExist and IsCartridgeOldState, and clear them with RemoveNews or the
 * per-id Remove methods. Mutators save their category as they go, and several take an isSave flag
 * so a caller can batch changes and save later.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

/// <summary>
/// Plain container that pairs a load success flag with the player's own ScoreInfo and a list of
/// other ScoreInfo entries.
/// </summary>
public class RankingInfo
{
    public bool loadResult;
    public ScoreInfo playerScoreInfo;
    public List<ScoreInfo> otherScoreInfoList;
}

/// <summary>
/// One ranking row. The score is a long, so values beyond the int range fit.
/// </summary>
public class ScoreInfo
{
    public int rank;
    public string name;
    public long score;

    public ScoreInfo(int rank, string name, long score)
    {
        this.rank = rank;
        this.name = name;
        this.score = score;
    }
}

public class NewMarkManager
{
    /// <summary>
    /// Lazily created singleton. The instance is built on the first read of Instance and nothing
    /// here replaces it, so every caller shares the same mark state.
    /// </summary>
    private static NewMarkManager m_Instance = null;
    public static NewMarkManager Instance {
        get {
            if (m_Instance == null) {
                m_Instance = new NewMarkManager();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Dictionary categories use this to remember an id after it has been seen. For example,
    /// AddNew(Catridge, "c1") stores c1 as New and HasNew(Catridge) is true. RemoveNews(Catridge)
    /// turns c1 into Old, so HasNew is false and IsCartridgeOldState("c1") is true. A later
    /// AddNew(Catridge, "c1") returns early because the key exists, so c1 never shows as new again.
    /// </summary>
    public enum NewState {
        New,
        Old,
    }

    /// <summary>
    /// Selects a category for HasNew, IsNew, AddNew and RemoveNews. The All_ members are handled
    /// only by HasNew, which combines several categories. A member a method has no case for makes
    /// that method return false or do nothing.
    /// </summary>
    public enum NewIconMarkType {
        PrimaryWeapon,
        SecondaryWeapon,
        Catridge,
        Helmet,
        ClearTime,
        All_Inventory,
        PrimaryWeaponUpgrade,
        SecondaryWeaponUpgrade,
        All_WeaponsUpgrades,
        ShopWeapon,
        ShopWeaponLevel,
        AchievementComplete,
        AchievementOpen,
        DailyBox,
        CutScene,
        All_Modes,
        SachikaCoupon,
    }
    /// <summary>
    /// Treated as a counter, but AddNewDailyBox clamps it to 1, so it only ever holds 0 or 1
    /// through these methods.
    /// </summary>
    private int m_DailyBoxCount;
    private bool m_SachikaCoupon;
    /// <summary>
    /// List-backed categories hold an id only while its mark is new. Clearing removes the id, so
    /// nothing remembers that it was ever marked.
    /// </summary>
    private List<string> m_PrimaryWeaponList;
    private List<string> m_SecondaryWeaponList;
    private List<string> m_PrimaryWeaponUpgradeList;
    private List<string> m_SecondaryWeaponUpgradeList;
    private List<string> m_HelmetList;
    private List<string> m_CutSceneList;
    private List<string> m_ClearTimeStageIdList;
    private List<string> m_AchievementCompleteList;
    /// <summary>
    /// Dictionary-backed categories keep an id once it is added and move it from New to Old when it
    /// is seen, so AddNew cannot mark it again.
    /// </summary>
    private Dictionary<string, NewState> m_Catridges;
    private Dictionary<string, NewState> m_ShopWeapons;
    private Dictionary<string, NewState> m_ShopWeaponLevels;
    private Dictionary<string, NewState> m_AchievementOpens;

    #region 初期化

    private bool m_IsInitialized;
    /// <summary>
    /// Creates the collections that every other method dereferences. Without it, a category with
    /// nothing stored stays null and HasNew, InitSave or AddNew would throw. The flag turns repeat
    /// calls into no-ops, so a second call does not wipe marks that were already loaded.
    /// </summary>
    public void Init()
    {
        if (m_IsInitialized) {
            return;
        }
        m_IsInitialized = true;

        m_DailyBoxCount = 0;
        m_SachikaCoupon = false;
        m_PrimaryWeaponList = new List<string>();
        m_SecondaryWeaponList = new List<string>();
        m_PrimaryWeaponUpgradeList = new List<string>();
        m_SecondaryWeaponUpgradeList = new List<string>();
        m_HelmetList = new List<string>();
        m_CutSceneList = new List<string>();
        m_ClearTimeStageIdList = new List<string>();
        m_AchievementCompleteList = new List<string>();
        m_Catridges = new Dictionary<string, NewState>();
        m_ShopWeapons = new Dictionary<string, NewState>();
        m_ShopWeaponLevels = new Dictionary<string, NewState>();
        m_AchievementOpens = new Dictionary<string, NewState>();
    }

    #endregion
    #region ロード

    /// <summary>
    /// Reads the stored string for the key and forwards that same string to
    /// Global.Instance.SetCloudData, so the cloud side starts from what is on the device. The
    /// string is returned for decoding.
    /// </summary>
    public string LoadPrefsAndSetCloudData(string key)
    {
        string saveString = ObscuredPrefs.GetString(key);
        Global.Instance.SetCloudData(key, saveString);
        return saveString;
    }

    /// <summary>
    /// Overwrites saveData only when the input is non-empty and decodes to a non-null value. A JSON
    /// null for a list or dictionary leaves the current value, usually the collection Init created.
    /// Malformed JSON is not caught here, so JsonConvert's exception reaches the caller and the
    /// fields after it in LoadAll stay unloaded.
    /// </summary>
    public void DeserializeObject<T>(ref T saveData, string jsonEncoded)
    {
        if (string.IsNullOrEmpty(jsonEncoded)) return;

        var decoded = JsonConvert.DeserializeObject<T>(jsonEncoded);

        if (decoded != null) {
            saveData = decoded;
        }
    }

    // ゲーム起動時などに呼び出します。
    public void LoadAll()
    {
        // Each category reads its own key. These strings must match the ones in the Save methods
        // and in LoadAllFromCloudData, or data written under one key is never read back. For
        // example, if nothing is stored under NewMark_Helmet, m_HelmetList keeps the empty list
        // from Init.
        DeserializeObject(ref m_DailyBoxCount, LoadPrefsAndSetCloudData("NewMark_DailyBox"));
        DeserializeObject(ref m_SachikaCoupon, LoadPrefsAndSetCloudData("NewMark_SachikaCoupon"));
        DeserializeObject(ref m_PrimaryWeaponList, LoadPrefsAndSetCloudData("NewMark_PrimaryWeapon"));
        DeserializeObject(ref m_SecondaryWeaponList, LoadPrefsAndSetCloudData("NewMark_SecondaryWeapon"));
        DeserializeObject(ref m_PrimaryWeaponUpgradeList, LoadPrefsAndSetCloudData("NewMark_PrimaryWeaponUpgrade"));
        DeserializeObject(ref m_SecondaryWeaponUpgradeList, LoadPrefsAndSetCloudData("NewMark_SecondaryWeaponUpgrade"));
        DeserializeObject(ref m_HelmetList, LoadPrefsAndSetCloudData("NewMark_Helmet"));
        DeserializeObject(ref m_CutSceneList, LoadPrefsAndSetCloudData("NewMark_CutScene"));
        DeserializeObject(ref m_ClearTimeStageIdList, LoadPrefsAndSetCloudData("NewMark_ClearTime"));
        DeserializeObject(ref m_AchievementCompleteList, LoadPrefsAndSetCloudData("NewMark_AchievementComplete"));
        DeserializeObject(ref m_Catridges, LoadPrefsAndSetCloudData("NewMark_Catridge"));
        DeserializeObject(ref m_ShopWeapons, LoadPrefsAndSetCloudData("NewMark_ShopWeapon"));
        DeserializeObject(ref m_ShopWeaponLevels, LoadPrefsAndSetCloudData("NewMark_ShopWeaponLevel"));
        DeserializeObject(ref m_AchievementOpens, LoadPrefsAndSetCloudData("NewMark_AchievementOpen"));
    }

    /// <summary>
    /// Decodes in the same way as LoadAll but from a map the caller already fetched, and writes
    /// nothing back. The indexer throws KeyNotFoundException if any of the fourteen keys is absent,
    /// so the map must hold every key. Fields decoded before the missing key have already been
    /// replaced by then.
    /// </summary>
    public void LoadAllFromCloudData(Dictionary<string, string> cloudData)
    {
        DeserializeObject(ref m_DailyBoxCount, cloudData["NewMark_DailyBox"]);
        DeserializeObject(ref m_SachikaCoupon, cloudData["NewMark_SachikaCoupon"]);
        DeserializeObject(ref m_PrimaryWeaponList, cloudData["NewMark_PrimaryWeapon"]);
        DeserializeObject(ref m_SecondaryWeaponList, cloudData["NewMark_SecondaryWeapon"]);
        DeserializeObject(ref m_PrimaryWeaponUpgradeList, cloudData["NewMark_PrimaryWeaponUpgrade"]);
        DeserializeObject(ref m_SecondaryWeaponUpgradeList, cloudData["NewMark_SecondaryWeaponUpgrade"]);
        DeserializeObject(ref m_HelmetList, cloudData["NewMark_Helmet"]);
        DeserializeObject(ref m_CutSceneList, cloudData["NewMark_CutScene"]);
        DeserializeObject(ref m_ClearTimeStageIdList, cloudData["NewMark_ClearTime"]);
        DeserializeObject(ref m_AchievementCompleteList, cloudData["NewMark_AchievementComplete"]);
        DeserializeObject(ref m_Catridges, cloudData["NewMark_Catridge"]);
        DeserializeObject(ref m_ShopWeapons, cloudData["NewMark_ShopWeapon"]);
        DeserializeObject(ref m_ShopWeaponLevels, cloudData["NewMark_ShopWeaponLevel"]);
        DeserializeObject(ref m_AchievementOpens, cloudData["NewMark_AchievementOpen"]);
    }

    #endregion
    #region リセット

    /// <summary>
    /// Empties every category in place instead of allocating new collections, so Init or a load
    /// must have set them first. It does not persist anything by itself.
    /// </summary>
    private void InitSave()
    {
        m_DailyBoxCount = 0;
        m_SachikaCoupon = false;
        m_PrimaryWeaponList.Clear();
        m_SecondaryWeaponList.Clear();
        m_PrimaryWeaponUpgradeList.Clear();
        m_SecondaryWeaponUpgradeList.Clear();
        m_HelmetList.Clear();
        m_CutSceneList.Clear();
        m_ClearTimeStageIdList.Clear();
        m_AchievementCompleteList.Clear();
        m_Catridges.Clear();
        m_ShopWeapons.Clear();
        m_ShopWeaponLevels.Clear();
        m_AchievementOpens.Clear();
    }

    /// <summary>
    /// Clears every mark and then writes each category, so both the local prefs and the cloud data
    /// receive the empty values.
    /// </summary>
    public void ResetSave()
    {
        InitSave();
        SaveAll();
    }

    #endregion
    #region 外部からの取得、操作用

    // 指定したIconにNewがついてるかチェック
    public bool HasNew(NewIconMarkType markType)
    {
        // Answers whether a whole category has a badge, not a single id. A list category counts as
        // new when it is non-empty. A dictionary category counts as new only while at least one
        // entry is still New, so entries already marked Old are ignored. ClearTime has no case
        // here and gives false.
        switch (markType) {
            case NewIconMarkType.DailyBox:
                return m_DailyBoxCount > 0;
            case NewIconMarkType.SachikaCoupon:
                return m_SachikaCoupon;
            case NewIconMarkType.PrimaryWeapon:
                return m_PrimaryWeaponList.Count > 0;
            case NewIconMarkType.SecondaryWeapon:
                return m_SecondaryWeaponList.Count > 0;
            case NewIconMarkType.PrimaryWeaponUpgrade:
                return m_PrimaryWeaponUpgradeList.Count > 0;
            case NewIconMarkType.SecondaryWeaponUpgrade:
                return m_SecondaryWeaponUpgradeList.Count > 0;
            case NewIconMarkType.Helmet:
                return m_HelmetList.Count > 0;
            case NewIconMarkType.CutScene:
                return m_CutSceneList.Count > 0;
            // Combines any New cartridge, any cut scene and the coupon flag. For example,
            // cartridges {a: Old}, an empty cut scene list and the coupon set to true give true.
            case NewIconMarkType.All_Modes:
                return HasNew(NewIconMarkType.Catridge)
                    || m_CutSceneList.Count > 0
                    || m_SachikaCoupon;
            // Covers primary weapons, secondary weapons and helmets. Upgrade marks are reported
            // separately through All_WeaponsUpgrades.
            case NewIconMarkType.All_Inventory:
                return m_PrimaryWeaponList.Count > 0
                    || m_SecondaryWeaponList.Count > 0
                    || m_HelmetList.Count > 0;
            case NewIconMarkType.All_WeaponsUpgrades:
                return m_PrimaryWeaponUpgradeList.Count > 0
                    || m_SecondaryWeaponUpgradeList.Count > 0;
            case NewIconMarkType.AchievementComplete:
                return m_AchievementCompleteList.Count > 0;
            // Scans the values and stops at the first New. An empty dictionary, or one holding
            // only Old values, gives false.
            case NewIconMarkType.Catridge:
                foreach (var kv in m_Catridges) {
                    if (kv.Value == NewState.New) {
                        return true;
                    }
                }
                return false;
            case NewIconMarkType.ShopWeapon:
                foreach (var kv in m_ShopWeapons) {
                    if (kv.Value == NewState.New) {
                        return true;
                    }
                }
                return false;
            case NewIconMarkType.ShopWeaponLevel:
                foreach (var kv in m_ShopWeaponLevels) {
                    if (kv.Value == NewState.New) {
                        return true;
                    }
                }
                return false;
            case NewIconMarkType.AchievementOpen:
                foreach (var kv in m_AchievementOpens) {
                    if (kv.Value == NewState.New) {
                        return true;
                    }
                }
                return false;
        }
        return false;
    }

    // 指定したカートリッジがOld(Newになったことがある)かチェック
    public bool IsCartridgeOldState(string id)
    {
        // An id that was never added is neither New nor Old, so it returns false here, just as a
        // still-New cartridge does. Only an entry already turned Old gives true.
        if (!m_Catridges.ContainsKey(id))
        {
            return false;
        }

        return m_Catridges[id] == NewState.Old;
	}

    // 指定したマークの指定したIDの値を取得
    public bool IsNew(NewIconMarkType markType, string id)
    {
        // Per-id check. List categories test membership. Dictionary categories need the key to
        // exist and its state to be New, so an Old id and an unknown id both give false. DailyBox,
        // SachikaCoupon and the All_ members carry no ids and fall through to false.
        switch (markType) {
            case NewIconMarkType.PrimaryWeapon:
                return m_PrimaryWeaponList.Contains(id);
            case NewIconMarkType.SecondaryWeapon:
                return m_SecondaryWeaponList.Contains(id);
            case NewIconMarkType.PrimaryWeaponUpgrade:
                return m_PrimaryWeaponUpgradeList.Contains(id);
            case NewIconMarkType.SecondaryWeaponUpgrade:
                return m_SecondaryWeaponUpgradeList.Contains(id);
            case NewIconMarkType.Helmet:
                return m_HelmetList.Contains(id);
            case NewIconMarkType.CutScene:
                return m_CutSceneList.Contains(id);
            case NewIconMarkType.ClearTime:
                return m_ClearTimeStageIdList.Contains(id);
            case NewIconMarkType.AchievementComplete:
                return m_AchievementCompleteList.Contains(id);
            case NewIconMarkType.Catridge:
                if (!m_Catridges.ContainsKey(id)) {
                    return false;
                }
                return m_Catridges[id] == NewState.New;
            case NewIconMarkType.ShopWeapon:
                if (!m_ShopWeapons.ContainsKey(id)) {
                    return false;
                }
                return m_ShopWeapons[id] == NewState.New;
            case NewIconMarkType.ShopWeaponLevel:
                if (!m_ShopWeaponLevels.ContainsKey(id)) {
                    return false;
                }
                return m_ShopWeaponLevels[id] == NewState.New;
            case NewIconMarkType.AchievementOpen:
                if (!m_AchievementOpens.ContainsKey(id)) {
                    return false;
                }
                return m_AchievementOpens[id] == NewState.New;
        }
        return false;
    }

    /// <summary>
    /// Unlike IsNew, this reports whether an id was ever added, whatever its state. Only
    /// ShopWeapon, ShopWeaponLevel and AchievementOpen are checked; every other type returns false.
    /// </summary>
    public bool IsExist(NewIconMarkType markType, string id)
    {
        switch (markType) {
            case NewIconMarkType.ShopWeapon:
                if (m_ShopWeapons.ContainsKey(id)) {
                    return true;
                }
                break;
            case NewIconMarkType.ShopWeaponLevel:
                if (m_ShopWeaponLevels.ContainsKey(id)) {
                    return true;
                }
                break;
            case NewIconMarkType.AchievementOpen:
                if (m_AchievementOpens.ContainsKey(id)) {
                    return true;
                }
                break;
        }

        return false;
    }

    // 指定したマークを消す
    public void RemoveNews(NewIconMarkType markType)
    {
        // Clears a whole category. DailyBox and the list categories return early without saving
        // when they are already empty. Cartridge, ShopWeapon and AchievementOpen keep their keys,
        // set each one to Old and always save, even when nothing changed. ShopWeaponLevel and
        // ClearTime have no case here; their entries are cleared one id at a time through
        // RemoveShopWeaponLevel and RemoveClearTime.
        switch (markType) {
            case NewIconMarkType.DailyBox:
                if (m_DailyBoxCount == 0) {
                    return;
                }
                m_DailyBoxCount = 0;
                SaveNewDailyBoxeCount();
                break;
            case NewIconMarkType.SachikaCoupon:
                if (m_SachikaCoupon)
                {
                    m_SachikaCoupon = false;
                    SaveSachikaCoupon();
                }
                break;
            case NewIconMarkType.PrimaryWeapon:
                if (m_PrimaryWeaponList.Count == 0) {
                    return;
                }
                m_PrimaryWeaponList.Clear();
                SaveNewPrimaryWeapons();
                break;
            case NewIconMarkType.SecondaryWeapon:
                if (m_SecondaryWeaponList.Count == 0) {
                    return;
                }
                m_SecondaryWeaponList.Clear();
                SaveNewSecondaryWeapons();
                break;
            case NewIconMarkType.PrimaryWeaponUpgrade:
                if (m_PrimaryWeaponUpgradeList.Count == 0) {
                    return;
                }
                m_PrimaryWeaponUpgradeList.Clear();
                SaveNewPrimaryWeaponUpgrades();
                break;
            case NewIconMarkType.SecondaryWeaponUpgrade:
                if (m_SecondaryWeaponUpgradeList.Count == 0) {
                    return;
                }
                m_SecondaryWeaponUpgradeList.Clear();
                SaveNewSecondaryWeaponUpgrades();
                break;
            case NewIconMarkType.Helmet:
                if (m_HelmetList.Count == 0) {
                    return;
                }
                m_HelmetList.Clear();
                SaveNewHelmets();
                break;
            case NewIconMarkType.CutScene:
                if (m_CutSceneList.Count == 0) {
                    return;
                }
                m_CutSceneList.Clear();
                SaveNewCutScenes();
                break;
            case NewIconMarkType.AchievementComplete:
                if (m_AchievementCompleteList.Count == 0) {
                    return;
                }
                m_AchievementCompleteList.Clear();
                SaveNewAchievementCompletes();
                break;
            case NewIconMarkType.Catridge:
                // The keys are copied first because assigning through the indexer while
                // enumerating the dictionary's own Keys invalidates the enumerator and throws.
                var catridgeKeys = new List<string>(m_Catridges.Keys);
                foreach (var key in catridgeKeys) {
                    m_Catridges[key] = NewState.Old;
                }
                SaveNewCatridges();
                break;
            case NewIconMarkType.ShopWeapon:
                var shopWeaponKeys = new List<string>(m_ShopWeapons.Keys);
                foreach (var key in shopWeaponKeys) {
                    m_ShopWeapons[key] = NewState.Old;
                }
                SaveNewShopWeapons();
                break;
            case NewIconMarkType.AchievementOpen:
                var achievementKeys = new List<string>(m_AchievementOpens.Keys);
                foreach (var key in achievementKeys) {
                    m_AchievementOpens[key] = NewState.Old;
                }
                SaveNewAchievementOpens();
                break;
        }
    }

    /// <summary>
    /// Removes one stage id and always saves, even when the id was not in the list.
    /// </summary>
    public void RemoveClearTime(string stageId)
    {
        m_ClearTimeStageIdList.Remove(stageId);
        SaveNewClearTimes();
    }
    
    /// <summary>
    /// Returns whether the id was present. With isSave false, a caller can remove several ids and
    /// then call the public SaveNewPrimaryWeaponUpgrades once.
    /// </summary>
    public bool RemovePrimaryWeaponUpgrade(string weaponId, bool isSave = true)
    {
        if (!m_PrimaryWeaponUpgradeList.Contains(weaponId)) {
            return false;
        }
        m_PrimaryWeaponUpgradeList.Remove(weaponId);

        if (isSave) {
            SaveNewPrimaryWeaponUpgrades();
        }

        return true;
    }

    /// <summary>
    /// Follows the same pattern for secondary upgrades. When isSave is false, persist afterwards
    /// with SaveNewSecondaryWeaponUpgrades.
    /// </summary>
    public bool RemoveSecondaryWeaponUpgrade(string weaponId, bool isSave = true)
    {
        if (!m_SecondaryWeaponUpgradeList.Contains(weaponId)) {
            return false;
        }
        m_SecondaryWeaponUpgradeList.Remove(weaponId);

        if (isSave) {
            SaveNewSecondaryWeaponUpgrades();
        }

        return true;
    }

    /// <summary>
    /// The entry becomes Old rather than being removed, so IsExist still reports it and AddNew will
    /// not make the same id New again. Returns false for an unknown id.
    /// </summary>
    public bool RemoveShopWeaponLevel(string shopWeaponId, bool isSave = true)
    {
        if (!m_ShopWeaponLevels.ContainsKey(shopWeaponId)) {
            return false;
        }
        m_ShopWeaponLevels[shopWeaponId] = NewState.Old;

        if (isSave) {
            SaveNewShopWeaponLevels();
        }

        return true;
    }

    #endregion
    #region セーブ

    // 各データの保存
    public void SaveAll()
    {
        // Writes every category under its own key. ResetSave uses it, and it is the public way to
        // persist AddNew calls made with isSave false for categories whose save method is private.
        SaveNewDailyBoxeCount();
        SaveSachikaCoupon();
        SaveNewCatridges();
        SaveNewPrimaryWeapons();
        SaveNewSecondaryWeapons();
        SaveNewPrimaryWeaponUpgrades();
        SaveNewSecondaryWeaponUpgrades();
        SaveNewHelmets();
        SaveNewCutScenes();
        SaveNewClearTimes();
        SaveNewAchievementCompletes();
        SaveNewShopWeapons();
        SaveNewShopWeaponLevels();
        SaveNewAchievementOpens();
    }

    /// <summary>
    /// Single write path. It stores the string locally through ObscuredPrefs and passes the same
    /// string to Global.Instance.SetCloudData, mirroring LoadPrefsAndSetCloudData with the same
    /// key.
    /// </summary>
    private void SavePrefsAndSetCloudData(string key, string data)
    {
        ObscuredPrefs.SetString(key, data);
        Global.Instance.SetCloudData(key, data);
    }

    private void SaveNewDailyBoxeCount()
    {
        // Serialized as a bare JSON number, which DeserializeObject reads back into the int in
        // LoadAll.
        string saveString = JsonConvert.SerializeObject(m_DailyBoxCount);
        SavePrefsAndSetCloudData("NewMark_DailyBox", saveString);
    }

    private void SaveSachikaCoupon()
    {
        string saveString = JsonConvert.SerializeObject(m_SachikaCoupon);
        SavePrefsAndSetCloudData("NewMark_SachikaCoupon", saveString);
    }

    private void SaveNewCatridges()
    {
        // The dictionary is written as a JSON object whose values are NewState members. Json.NET
        // writes enums as integers by default, so reordering NewState would change what already
        // saved values decode to.
        string saveString = JsonConvert.SerializeObject(m_Catridges);
        SavePrefsAndSetCloudData("NewMark_Catridge", saveString);
    }

    private void SaveNewPrimaryWeapons()
    {
        string saveString = JsonConvert.SerializeObject(m_PrimaryWeaponList);
        SavePrefsAndSetCloudData("NewMark_PrimaryWeapon", saveString);
    }

    private void SaveNewSecondaryWeapons()
    {
        string saveString = JsonConvert.SerializeObject(m_SecondaryWeaponList);
        SavePrefsAndSetCloudData("NewMark_SecondaryWeapon", saveString);
    }

    /// <summary>
    /// Public so that callers who used RemovePrimaryWeaponUpgrade or AddNew with isSave false can
    /// persist the batch.
    /// </summary>
    public void SaveNewPrimaryWeaponUpgrades()
    {
        string saveString = JsonConvert.SerializeObject(m_PrimaryWeaponUpgradeList);
        SavePrefsAndSetCloudData("NewMark_PrimaryWeaponUpgrade", saveString);
    }

    public void SaveNewSecondaryWeaponUpgrades()
    {
        string saveString = JsonConvert.SerializeObject(m_SecondaryWeaponUpgradeList);
        SavePrefsAndSetCloudData("NewMark_SecondaryWeaponUpgrade", saveString);
    }

    private void SaveNewHelmets()
    {
        string saveString = JsonConvert.SerializeObject(m_HelmetList);
        SavePrefsAndSetCloudData("NewMark_Helmet", saveString);
    }

    private void SaveNewCutScenes()
    {
        string saveString = JsonConvert.SerializeObject(m_CutSceneList);
        SavePrefsAndSetCloudData("NewMark_CutScene", saveString);
    }

    private void SaveNewClearTimes()
    {
        string saveString = JsonConvert.SerializeObject(m_ClearTimeStageIdList);
        SavePrefsAndSetCloudData("NewMark_ClearTime", saveString);
    }

    private void SaveNewAchievementCompletes()
    {
        string saveString = JsonConvert.SerializeObject(m_AchievementCompleteList);
        SavePrefsAndSetCloudData("NewMark_AchievementComplete", saveString);
    }

    private void SaveNewShopWeapons()
    {
        string saveString = JsonConvert.SerializeObject(m_ShopWeapons);
        SavePrefsAndSetCloudData("NewMark_ShopWeapon", saveString);
    }

    /// <summary>
    /// Public so that changes made through RemoveShopWeaponLevel or AddNew with isSave false can be
    /// written later.
    /// </summary>
    public void SaveNewShopWeaponLevels()
    {
        string saveString = JsonConvert.SerializeObject(m_ShopWeaponLevels);
        SavePrefsAndSetCloudData("NewMark_ShopWeaponLevel", saveString);
    }

    public void SaveNewAchievementOpens()
    {
        string saveString = JsonConvert.SerializeObject(m_AchievementOpens);
        SavePrefsAndSetCloudData("NewMark_AchievementOpen", saveString);
    }

    #endregion

    // マークを追加する
    public void AddNewDailyBox()
    {
        // Increments, then clamps. From 0 the count becomes 1; from 1 it goes to 2 and back to 1.
        // Repeated calls therefore never raise it above 1, and each call saves even when the value
        // did not change.
        m_DailyBoxCount++;
        if (m_DailyBoxCount > 1) {
            m_DailyBoxCount = 1;
        }
        SaveNewDailyBoxeCount();
    }

    /// <summary>
    /// Adds an id as new unless it is already tracked; a duplicate returns early without saving. In
    /// dictionary categories an Old key also counts as tracked, so an id that was already seen is
    /// never marked again. DailyBox and the All_ members have no case here and do nothing.
    /// </summary>
    public void AddNew(NewIconMarkType markType, string id, bool isSave = true)
    {
        switch (markType) {
            case NewIconMarkType.PrimaryWeapon:
                // Weapons have a second guard: no mark is added when
                // Global.Instance.ContainsWeapon(id) returns true.
                if (m_PrimaryWeaponList.Contains(id) || Global.Instance.ContainsWeapon(id)) {
                    return;
                }
                m_PrimaryWeaponList.Add(id);

                if (isSave) {
                    SaveNewPrimaryWeapons();
                }

                break;
            case NewIconMarkType.SecondaryWeapon:
                if (m_SecondaryWeaponList.Contains(id) || Global.Instance.ContainsWeapon(id)) {
                    return;
                }
                m_SecondaryWeaponList.Add(id);

                if (isSave) {
                    SaveNewSecondaryWeapons();
                }

                break;
            case NewIconMarkType.PrimaryWeaponUpgrade:
                if (m_PrimaryWeaponUpgradeList.Contains(id)) {
                    return;
                }
                m_PrimaryWeaponUpgradeList.Add(id);

                if (isSave) {
                    SaveNewPrimaryWeaponUpgrades();
                }

                break;
            case NewIconMarkType.SecondaryWeaponUpgrade:
                if (m_SecondaryWeaponUpgradeList.Contains(id)) {
                    return;
                }
                m_SecondaryWeaponUpgradeList.Add(id);

                if (isSave) {
                    SaveNewSecondaryWeaponUpgrades();
                }

                break;
            case NewIconMarkType.Helmet:
                if (m_HelmetList.Contains(id)) {
                    return;
                }
                m_HelmetList.Add(id);

                if (isSave) {
                    SaveNewHelmets();
                }

                break;
            case NewIconMarkType.CutScene:
                if (m_CutSceneList.Contains(id)) {
                    return;
                }
                m_CutSceneList.Add(id);

                if (isSave) {
                    SaveNewCutScenes();
                }

                break;
            case NewIconMarkType.ClearTime:
                if (m_ClearTimeStageIdList.Contains(id)) {
                    return;
                }
                m_ClearTimeStageIdList.Add(id);

                if (isSave) {
                    SaveNewClearTimes();
                }

                break;
            case NewIconMarkType.AchievementComplete:
                if (m_AchievementCompleteList.Contains(id)) {
                    return;
                }
                m_AchievementCompleteList.Add(id);

                if (isSave) {
                    SaveNewAchievementCompletes();
                }

                break;
            case NewIconMarkType.ShopWeapon:
                if (m_ShopWeapons.ContainsKey(id)) {
                    return;
                }
                m_ShopWeapons.Add(id, NewState.New);

                if (isSave) {
                    SaveNewShopWeapons();
                }

                break;
            case NewIconMarkType.Catridge:
                if (m_Catridges.ContainsKey(id)) {
                    return;
                }
                m_Catridges.Add(id, NewState.New);

                if (isSave) {
                    SaveNewCatridges();
                }

                break;
            case NewIconMarkType.ShopWeaponLevel:
                if (m_ShopWeaponLevels.ContainsKey(id)) {
                    return;
                }
                m_ShopWeaponLevels.Add(id, NewState.New);

                if (isSave) {
                    SaveNewShopWeaponLevels();
                }

                break;
            case NewIconMarkType.AchievementOpen:
                if (m_AchievementOpens.ContainsKey(id)) {
                    return;
                }
                m_AchievementOpens.Add(id, NewState.New);

                if (isSave) {
                    SaveNewAchievementOpens();
                }

                break;
            // The coupon ignores both id and isSave. It is saved at once when it flips from false
            // to true, and a repeat call does nothing.
            case NewIconMarkType.SachikaCoupon:
                if (!m_SachikaCoupon)
                {
                    m_SachikaCoupon = true;
                    SaveSachikaCoupon();
                }
                
                break;
        }
    }
}
