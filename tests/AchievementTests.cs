// Achievements — progress from the logs, completion with its alarm, the achievement popup from
// the menu's achievement button, claiming the reward, and the rules that open the next ones.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AchievementTests : GameTest
{
    public AchievementTests()
    {
        ResetStatic(typeof(AchievementManager), "m_Instance");
    }

    /// <summary>Game data and save, then what the start does once the licence passes: the manager starts.</summary>
    static void Start()
    {
        LoadGameDataAndSave();
        AchievementManager.Instance.Init();
    }

    /// <summary>A row prefab of the achievement list (scene content not written), as an inactive template.</summary>
    static GameObject RowPrefab(string name, System.Type row)
    {
        GameObject prefab = StandInEngine.CreateSceneObject(name, typeof(Button), row);
        prefab.SetActive(false);
        return prefab;
    }

    [Fact]
    public void ProgressCompletesWithAnAlarmAndTheRewardIsClaimedOnceInThePopup()
    {
        Start();
        Global g = Global.Instance;
        Assert.Contains("GainGold_1", AchievementManager.Instance.GetOpenedList());
        g.IncreaseTotalGold(300);

        // The menu's achievement button opens the popup: the list's rows come from its pool.
        MainMenuPopupManager popups = StandInEngine.CreateSceneObject("MainMenuPopupManager", typeof(MainMenuPopupManager)).GetComponent<MainMenuPopupManager>();
        popups.Init();
        AchievementPopupPanel panel = popups.achivementPopupPanel;
        panel.achievementProgressObject = RowPrefab("AchievementProgressInfo", typeof(AchievementProgressInfo));
        panel.achievementConfirmObject = RowPrefab("AchievementConfirmInfo", typeof(AchievementConfirmInfo));
        panel.objectPool.AddEntry(panel.achievementProgressObject, 4);
        panel.objectPool.AddEntry(panel.achievementConfirmObject, 4);
        StandInEngine.CreateSceneObject("AchievementButton", typeof(AchievementButton)).GetComponent<AchievementButton>().OnClick();
        string rate0 = string.Format(GameData.Instance.text["AhievementRate"], 0f.ToString("F1"));
        StepUntil(() => panel.achievementRate.text == rate0);
        AchievementProgressInfo goldRow = Row<AchievementProgressInfo>(panel, "Gold 1 achievement");
        Assert.Equal("300 / 500", goldRow.gageText.text);
        Assert.False(goldRow.completeBarObject.activeSelf);

        // Reaching the goal completes it (saved at once) and the alarm slides in with its name.
        g.IncreaseTotalGold(250);
        Assert.Equal(AchievementManager.State.Completed, g.GetAchievementState("GainGold_1"));
        Assert.Equal(1, g.GetLogCount("Achievement"));
        AchievementAlarmPanel alarm = GlobalUi.Instance.achievementAlarmPanel;
        Assert.True(alarm.gameObject.activeSelf);
        Assert.Equal("Gold 1 achievement", alarm.achievementTitleText.text);

        // Claiming from the completed row pays the gold, confirms it, and shows the reward popup;
        // the list shows it as confirmed when that popup closes by itself.
        panel.RefreshList();
        goldRow = Row<AchievementProgressInfo>(panel, "Gold 1 achievement");
        Assert.True(goldRow.completeBarObject.activeSelf);
        int gold = g.totalGold;
        goldRow.OnClickButton();
        Assert.Equal(gold + 50, (int)g.totalGold);
        Assert.Equal(AchievementManager.State.Confirmed, g.GetAchievementState("GainGold_1"));
        StepUntil(() => popups.achievementClearPopupPanel.text.text == string.Format(GameData.Instance.text["Popup_GainAchievementGold"], "50"));
        StepUntil(() => Row<AchievementConfirmInfo>(panel, "Gold 1 achievement") != null);
        Assert.Null(Row<AchievementProgressInfo>(panel, "Gold 1 achievement"));
        Assert.Equal(string.Format(GameData.Instance.text["AhievementRate"], (100f / GameData.Instance.achievements.Count).ToString("F1")), panel.achievementRate.text);

        // A second claim pays nothing; the alarm slides out (at its default speed, slowly) and hides.
        AchievementManager.Instance.ReceiveReward("GainGold_1");
        Assert.Equal(gold + 50, (int)g.totalGold);
        StepUntil(() => !alarm.gameObject.activeSelf, 8000);
    }

    [Fact]
    public void NextAchievementsOpenByTheirRules()
    {
        Start();
        Global g = Global.Instance;
        var opened = AchievementManager.Instance.GetOpenedList();
        Assert.DoesNotContain("UseC4_1", opened);
        Assert.DoesNotContain("Level_2", opened);

        // Level 2 completes Level_1 (and its 500 gold completes GainGold_1). Level_2 follows a
        // completed one at once; GainGold_2 waits until GainGold_1's reward is claimed.
        g.IncreaseExp(100);
        Assert.Equal(AchievementManager.State.Completed, g.GetAchievementState("Level_1"));
        Assert.Equal(AchievementManager.State.Completed, g.GetAchievementState("GainGold_1"));
        opened = AchievementManager.Instance.GetOpenedList();
        Assert.Contains("Level_2", opened);
        Assert.DoesNotContain("GainGold_2", opened);
        AchievementManager.Instance.ReceiveReward("GainGold_1");
        Assert.Contains("GainGold_2", AchievementManager.Instance.GetOpenedList());

        // A weapon's achievement opens when its schematic is got.
        g.AddItem("C4", 1);
        Assert.Contains("UseC4_1", AchievementManager.Instance.GetOpenedList());
    }

    static T Row<T>(AchievementPopupPanel panel, string name) where T : AchievementConfirmInfo
    {
        return panel.objectPool.GetComponentsInChildren<T>()
            .FirstOrDefault(r => r.GetType() == typeof(T) && r.gameObject.activeSelf && r.nameText.text == name);
    }
}
