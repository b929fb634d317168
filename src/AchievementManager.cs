/*
 * Tracks which achievements from GameData are open, completed or confirmed, and decides when an
 * open one is completed. ResetList walks every achievement and rebuilds three lists from the saved
 * state in Global. While it does so, CheckOpen records, for each completeType, the first open
 * achievement of that type, so CheckComplete can map a logged event to a single achievement.
 * CheckCompleteCount then compares the logged count with the goal, and Complete saves the result,
 * unlocks it on the game service, shows an alarm and rebuilds the lists. ReceiveReward pays out
 * and moves Completed to Confirmed. The lists stay empty until Init or ResetList runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager
{
    /// <summary>
    /// Created on the first read of Instance and never cleared, so every caller shares one object.
    /// </summary>
    static AchievementManager m_Instance = null;

    public static AchievementManager Instance
    {
        get
        {
            if (m_Instance != null)
            {
                return m_Instance;
            }

            m_Instance = new AchievementManager();
            return m_Instance;
        }
    }

    /// <summary>
    /// Values come from Global.GetAchievementState. ReceiveReward only acts on Completed and then
    /// confirms, so Confirmed marks an achievement whose reward has been taken.
    /// </summary>
    public enum State
    {
        Completed = 0,
        Confirmed = 1
    }

    /// <summary>
    /// Makes Init run ResetList only once; later refreshes call ResetList directly.
    /// </summary>
    bool m_Initialized;
    
    List<string> m_OpenedList = new List<string>();
    List<string> m_CompletedList = new List<string>();
    List<string> m_ConfirmedList = new List<string>();

    /// <summary>
    /// Maps a completeType to the first opened achievement id found with that type. An existing key
    /// is never replaced, so if two open achievements share a type, only the earlier one in
    /// iteration order receives events until the next ResetList.
    /// </summary>
    Dictionary<string, string> m_OpenedCompleteTypeAIds = new Dictionary<string, string>();

    /// <summary>
    /// Uncompleted achievements with openType GetSchematic that were still closed at the last
    /// ResetList; LateCheckAndAddOpenedList rechecks them.
    /// </summary>
    List<string> m_OpenTypeGetSchematicList = new List<string>();
    public void Init()
    {
        if (m_Initialized)
        {
            return;
        }
        m_Initialized = true;
        
        ResetList();
    }

    public void ResetList()
    {
        // Clearing keeps the same list instances, so lists handed out by the Get methods are
        // refilled in place.
        m_OpenedList.Clear();
        m_CompletedList.Clear();
        m_ConfirmedList.Clear();
        m_OpenedCompleteTypeAIds.Clear();
        m_OpenTypeGetSchematicList.Clear();

        string achievementId;
        // Each achievement lands in at most one list. An uncompleted and open one goes to opened,
        // an uncompleted GetSchematic one goes to pending, and a completed one goes to the list
        // for its state. An uncompleted achievement of any other closed open type goes nowhere.
        foreach (var achievement in GameData.Instance.achievements)
        {
            achievementId = achievement.Key;
            if (!IsCompleted(achievementId))
            {
                if (CheckOpen(achievementId))
                {
                    AddOpenedList(achievementId);
                }
                else if(achievement.Value.openType == "GetSchematic")
                {
                    AddOpenTypeGetSchematicList(achievementId);
                }
            }
            else if (GetCompleteState(achievementId) == State.Completed)
            {
                AddCompletedList(achievementId);
            }
            else if (GetCompleteState(achievementId) == State.Confirmed)
            {
                AddConfirmedList(achievementId);
            }
        }

        // CheckOpen may have added new marks above, so they are saved here, and the menu badge is
        // refreshed only when a MainMenuManager exists in the scene.
        NewMarkManager.Instance.SaveNewAchievementOpens();
        if (SceneSingleton<MainMenuManager>.hasInstance)
        {
            SceneSingleton<MainMenuManager>.Instance.RefreshAchievementMark();
        }
    }

    /// <summary>
    /// Entries are not removed from the pending list when they open. The duplicate check in
    /// AddOpenedList keeps the opened list unique, and the next ResetList rebuilds the pending
    /// list.
    /// </summary>
    public void LateCheckAndAddOpenedList()
    {
        for (int i = 0; i < m_OpenTypeGetSchematicList.Count; i++)
        {
            if (CheckOpen(m_OpenTypeGetSchematicList[i]))
            {
                AddOpenedList(m_OpenTypeGetSchematicList[i]);
            }
        }

        NewMarkManager.Instance.SaveNewAchievementOpens();
        if (SceneSingleton<MainMenuManager>.hasInstance)
        {
            SceneSingleton<MainMenuManager>.Instance.RefreshAchievementMark();
        }
    }

    /// <summary>
    /// Besides returning the result, an open achievement registers its completeType in the event
    /// map and gets an AchievementOpen mark. An unknown openType stays closed. For example,
    /// PrevConfirmed with openCondition A opens only once A is completed and its state is
    /// Confirmed.
    /// </summary>
    bool CheckOpen(string achievementId)
    {
        bool open = false;

        AchievementInfo achievement = GameData.Instance.achievements[achievementId];
        switch (achievement.openType)
        {
            case "Opened":
                open = true;
                break;
            case "PrevCompleted":
                if (IsCompleted(achievement.openCondition))
                {
                    open = true;
                }
                break;
            case "PrevConfirmed":
                if (IsCompleted(achievement.openCondition) && GetCompleteState(achievement.openCondition) == State.Confirmed)
                {
                    open = true;
                }
                break;
            case "GetSchematic":
                if (Global.Instance.ContainsItem(achievement.openCondition))
                {
                    open = true;
                }
                break;
        }

        if (open)
        {
            if (!m_OpenedCompleteTypeAIds.ContainsKey(achievement.completeType))
            {
                m_OpenedCompleteTypeAIds.Add(achievement.completeType, achievementId);
            }

            NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.AchievementOpen, achievementId, false);
        }

        return open;
    }

    /// <summary>
    /// Each Add helper skips ids already present, using a linear Contains.
    /// </summary>
    void AddOpenedList(string achievementId)
    {
        if (m_OpenedList.Contains(achievementId))
        {
            return;
        }
        m_OpenedList.Add(achievementId);
    }

    /// <summary>
    /// Returns the live list rather than a copy.
    /// </summary>
    public List<string> GetOpenedList()
    {
        return m_OpenedList;
    }

    void AddCompletedList(string achievementId)
    {
        if (m_CompletedList.Contains(achievementId))
        {
            return;
        }
        m_CompletedList.Add(achievementId);
    }

    public List<string> GetCompletedList()
    {
        return m_CompletedList;
    }

    void AddConfirmedList(string achievementId)
    {
        if (m_ConfirmedList.Contains(achievementId))
        {
            return;
        }
        m_ConfirmedList.Add(achievementId);
    }

    public List<string> GetConfirmedList()
    {
        return m_ConfirmedList;
    }

    void AddOpenTypeGetSchematicList(string achievementId)
    {
        if (m_OpenTypeGetSchematicList.Contains(achievementId))
        {
            return;
        }
        m_OpenTypeGetSchematicList.Add(achievementId);
    }

    /// <summary>
    /// Progress is the global log count for the completeType, so achievements sharing a type show
    /// the same progress.
    /// </summary>
    public int GetProgress(string achievementId)
    {
        return Global.Instance.GetLogCount(GameData.Instance.achievements[achievementId].completeType);
    }

    public int GetGoal(string achievementId)
    {
        return GameData.Instance.achievements[achievementId].completeConditionCount;
    }

    /// <summary>
    /// Only the achievement mapped to completeType is examined. An unmapped type is ignored. A
    /// non-empty extra must equal the achievement's extra exactly, and then only the count is
    /// tested.
    /// </summary>
    public void CheckComplete(string completeType, string extra)
    {
        if (!m_OpenedCompleteTypeAIds.ContainsKey(completeType))
        {
            return;
        }

        string achievementId = m_OpenedCompleteTypeAIds[completeType];
        int completeCondition = GameData.Instance.achievements[achievementId].completeCondition;

        if (extra == string.Empty) //extra가 없는 경우만 condition를 체크한다.
        {
            switch (completeType)
            {
                // Compares play time against completeCondition directly, so the play time must be
                // at or below the threshold.
                case "DieQuickly":
                    if (Singleton<StageScoreManager>.Instance.GetPlayTimeToFloor() <= completeCondition)
                    {
                        CheckCompleteCount(achievementId);
                    }
                    break;
                case "StayLongTime":
                    // Here the threshold is scaled by 60: completeCondition 5 requires
                    // GetPlayTimeToFloor() of at least 300.
                    if (Singleton<StageScoreManager>.Instance.GetPlayTimeToFloor() >= completeCondition * 60)
                    {
                        CheckCompleteCount(achievementId);
                    }
                    break;
                case "AttackQuickly":
                    if (Singleton<StageScoreManager>.Instance.GetPlayTimeToFloor() <= completeCondition)
                    {
                        CheckCompleteCount(achievementId);
                    }
                    break;
                case "RetryReviveInStage":
                    // Revives and retries are summed: 2 revives plus 1 retry meet a condition of
                    // 3.
                    if (Singleton<StageScoreManager>.Instance.GetReviveCount() + SceneSingleton<StageManager>.Instance.retryCount >= completeCondition)
                    {
                        CheckCompleteCount(achievementId);
                    }
                    break;
                case "DieInStage":
                    // Deaths are counted against the end stage id derived from the current stage,
                    // not the current stage id itself.
                    string endStageId = GameData.Instance.FindEndStageId(Global.Instance.stageId);
                    if (Global.Instance.GetStageTotalDeath(endStageId) >= completeCondition)
                    {
                        CheckCompleteCount(achievementId);
                    }
                    break;
                case "IgnoreItem":
                    // Counts items still active in the drop pool, including ones not yet picked
                    // up.
                    if (SceneSingleton<ItemManager>.Instance.GetRemainedItemCount() >= completeCondition)
                    {
                        CheckCompleteCount(achievementId);
                    }
                    break;
                case "IgnoreRare":
                    if (SceneSingleton<ItemManager>.Instance.GetRemainedSchematicCount() >= completeCondition)
                    {
                        CheckCompleteCount(achievementId);
                    }
                    break;
                // Types without a stage condition go straight to the count test.
                default:
                    CheckCompleteCount(achievementId);
                    break;
            }
        }
        else if (extra == GameData.Instance.achievements[achievementId].extra)
        {
            CheckCompleteCount(achievementId);
        }
    }

    /// <summary>
    /// Completes only when the log count reaches the goal. With a goal of 10, a count of 9 does
    /// nothing and 10 completes. An empty id is ignored.
    /// </summary>
    void CheckCompleteCount(string achievementId)
    {
        if (string.IsNullOrEmpty(achievementId))
        {
            return;
        }

        AchievementInfo achievement = GameData.Instance.achievements[achievementId];
        if (Global.Instance.GetLogCount(achievement.completeType) >= achievement.completeConditionCount)
        {
            Complete(achievementId);
        }
    }

    void Complete(string achievementId)
    {
        // Records and saves before ResetList below, so the rebuild sees this id as Completed. That
        // also removes it from the event map, so the same event cannot complete it twice, and the
        // next open achievement of the type takes the slot.
        Global.Instance.CompleteAchievement(achievementId);
        Global.Instance.SaveAchievements();

        if (NativeManager.Instance.IsGameServiceConnected())
        {
            // The platform unlock is attempted only while the game service reports a connection;
            // the local save above happens either way.
            NativeManager.Instance.UnlockAchievement(achievementId);
        }
        GlobalUi.Instance.achievementAlarmPanel.ShowAlarm(achievementId);

        NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.AchievementComplete, achievementId, true);
        ResetList();

        // Adds one to the log named Achievement after completion.
        Global.Instance.IncreaseLog("Achievement", 1, string.Empty);
    }

    bool IsCompleted(string achievementId)
    {
        return Global.Instance.ContainsAchievement(achievementId);
    }

    State GetCompleteState(string achievementId)
    {
        return Global.Instance.GetAchievementState(achievementId);
    }

    /// <summary>
    /// Does nothing unless the state is Completed, so calling it twice pays once. A rewardType
    /// other than Gold or PlatinumCoin pays nothing but is still confirmed.
    /// </summary>
    public void ReceiveReward(string achievementId)
    {
        if (GetCompleteState(achievementId) != State.Completed)
        {
            return;
        }

        AchievementInfo achievement = GameData.Instance.achievements[achievementId];

        if (achievement.rewardType == "Gold")
        {
            Global.Instance.IncreaseTotalGold(achievement.rewardCount);
            Global.Instance.SaveResources();

            GlobalUi.Instance.spectrum.EconomySourceEvent("achievement", "claim_achievement", achievementId, "gold", achievement.rewardCount, Global.Instance.totalGold);
        }
        else if (achievement.rewardType == "PlatinumCoin")
        {
            Global.Instance.IncreasePlatinumCoin(achievement.rewardCount);
            Global.Instance.SaveResources();

            // The balance reported for free coins is platinumCoin minus cashCoin.
            GlobalUi.Instance.spectrum.EconomySourceEvent("achievement", "claim_achievement", achievementId, "blue_coin_free", achievement.rewardCount, Global.Instance.platinumCoin - Global.Instance.cashCoin);
        }

        Global.Instance.ConfirmAchievement(achievementId);
        Global.Instance.SaveAchievements();

        // Rebuilding after confirmation lets PrevConfirmed successors open.
        ResetList();

        // A successor whose logged count already meets its goal completes at once instead of
        // waiting for the next event.
        if (!string.IsNullOrEmpty(achievement.nextAchievementId) && !IsCompleted(achievement.nextAchievementId))
        {
            CheckCompleteCount(achievement.nextAchievementId);
        }
    }

    /// <summary>
    /// When extra names a weapon, the name text is used as a format string, with the weapon's first
    /// upgrade name as its argument; otherwise the plain text is returned.
    /// </summary>
    public string GetName(string achievementId)
    {
        string name = string.Empty;

        AchievementInfo achievement = GameData.Instance.achievements[achievementId];
        string text = GameData.Instance.text[achievement.nameTextId];
        
        if (GameData.Instance.weapons.ContainsKey(achievement.extra))
        {
            string weaponName = GameData.Instance.text[GameData.Instance.weapons[achievement.extra].upgradeInfoArray[0].nameTextId];
            name = string.Format(text, weaponName);
        }
        else
        {
            name = GameData.Instance.text[achievement.nameTextId];
        }

        return name;
    }

    /// <summary>
    /// Format arguments follow a priority. UseWeapon types get the weapon name and the count, then
    /// Utils.SelectPostPosition. Otherwise completeCondition is used if above 0, else
    /// completeConditionCount if above 0, else the raw text. With condition 0 and count 10, {0}
    /// becomes 10.
    /// </summary>
    public string GetDescription(string achievementId)
    {
        AchievementInfo achievement = GameData.Instance.achievements[achievementId];

        string description = GameData.Instance.text[achievement.descriptionTextId];

        if (achievement.completeType.Contains("UseWeapon"))
        {
            string weaponName = GameData.Instance.text[GameData.Instance.weapons[achievement.extra].upgradeInfoArray[0].nameTextId];
            description = Utils.SelectPostPosition(string.Format(description, new object[] { weaponName, achievement.completeConditionCount }));
        }
        else if (achievement.completeCondition > 0)
        {
            description = string.Format(description, new object[] { achievement.completeCondition });
        }
        else if (achievement.completeConditionCount  > 0)
        {
            description = string.Format(description, new object[] { achievement.completeConditionCount });
        }

        return description;
    }

    /// <summary>
    /// Debug output of the opened ids and the saved achievements as JSON.
    /// </summary>
    public void Print()
    {
        Debug.Log("Opened Achievement: " + Newtonsoft.Json.JsonConvert.SerializeObject(GetOpenedList()));
        Debug.Log("Completed Achievement: " + Newtonsoft.Json.JsonConvert.SerializeObject(Global.Instance.GetAchievements()));
    }
}
