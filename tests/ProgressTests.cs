// Player progress — exp and level-up rewards, fuel (use, recharge over time, refill by coins,
// unlimited) as the fuel gauge and the fuel popups show it, and every save part kept across a reload.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : GameTest
{
    public ProgressTests()
    {
        // Achievements are not this job's: a fresh, not yet started manager tracks nothing.
        ResetStatic(typeof(AchievementManager), "m_Instance");
    }

    [Fact]
    public void LevelUpRewardsAndEverySavePartSurviveAReload()
    {
        LoadGameDataAndSave();
        Global g = Global.Instance;
        Assert.Equal(1, (int)g.level);
        int gold = g.totalGold, coins = g.platinumCoin;

        // 350 exp from level 1 (thresholds 100, 300, 600): two level-ups, each paying its reward.
        Assert.Equal(2, (int)g.IncreaseExp(350));
        Assert.Equal(3, (int)g.level);
        Assert.Equal(350, (int)g.exp);
        Assert.Equal(gold + 500 + 1000, (int)g.totalGold);
        Assert.Equal(coins + 5 + 10, (int)g.platinumCoin);
        Assert.Equal(GameData.Instance.levels[3].maxFuel, (int)g.GetFuel());
        Assert.Equal(3, g.GetLogCount("Level"));
        Assert.Contains("[Spectrum] Progression track=nx_core gainedPoint=350 point=350 gainedLevel=2 level=3", StandInEngine.Log);

        // One change in every other save part, then the game's own save of everything.
        g.PlayMusic(false);
        g.StartNewDifficulty("Hard");
        g.AddItem("Material1", 3);
        g.AddWeapon("Molotov");
        g.AddHelmet("Goggles");
        g.AddStageClearScore("Waltz", 12.5f, 3);
        g.AddBonusStageHighScore("WitchIdol", 420);
        g.OpenChapter("2");
        g.CompleteAchievement("GainGold_1");
        g.RefreshShopSchematics();
        string schematic = g.GetShopSchematics().Keys.First();
        g.IncreaseBuySchematic(schematic);
        g.AddShowedMandatoryRadioDialogue("MandatoryRadio1");
        g.AddReceiptTransaction("transaction-1");
        g.SaveAll();

        StandInEngine.Reset();
        ResetStatic(typeof(Global), "m_Instance");
        g = Global.Instance;
        g.Init();
        g.LoadOrSaveFirst();

        Assert.Equal(3, (int)g.level);
        Assert.Equal(350, (int)g.exp);
        Assert.DoesNotContain(StandInEngine.Log, l => l.Contains("Hacker_LevelExp"));
        Assert.Equal(gold + 1500, (int)g.totalGold);
        Assert.Equal(3, g.GetLogCount("Level"));
        Assert.False(g.musicOn);
        Assert.Equal("Hard", g.difficultyId);
        Assert.True(g.ContainDifficulty("Normal"));
        Assert.Equal("Bazooka", g.secondaryWeaponId);
        Assert.Equal(3, (int)g.GetItemCount("Material1"));
        Assert.True(g.ContainsWeapon("Molotov"));
        Assert.True(g.ContainsHelmet("Goggles"));
        Assert.Equal(1, g.GetStageTotalClearCount("Waltz"));
        Assert.Equal(420, g.GetBonusStageHighScore("WitchIdol"));
        Assert.Equal(Global.OpenState.Open, g.GetChapterState("2"));
        Assert.Equal(Global.OpenState.Open, g.GetChapterState("3"));
        Assert.Equal(AchievementManager.State.Completed, g.GetAchievementState("GainGold_1"));
        Assert.True(g.ContainMenuDialogue("FirstGetHelmet"));
        Assert.Equal(1, (int)g.GetShopSchematics()[schematic].buyCount);
        Assert.True(g.IsShowedMandatoryRadioDialogue("MandatoryRadio1"));
        Assert.True(g.ContainReceiptTransaction("transaction-1"));

        // No level past the table's last: exp stops one short of its threshold.
        g.IncreaseExp(100000);
        Assert.Equal(GameData.Instance.levels.Count - 1, (int)g.level);
        Assert.Equal(GameData.Instance.levels[GameData.Instance.levels.Count - 1].nextLevelExp - 1, (int)g.exp);
    }
    [Fact]
    public void FuelIsSpentRechargesRefillsByCoinsAndUnlimitedNeverRunsOut()
    {
        LoadGameDataAndSave();
        Global g = Global.Instance;
        int chargeSeconds = GameData.Instance.etc.fuelChargeTime;
        int maxFuel = GameData.Instance.levels[1].maxFuel;

        // Spending more than is held empties the tank; the log counts what was spent.
        g.DecreaseFuel(maxFuel + 2);
        Assert.Equal(0, (int)g.GetFuel());
        Assert.Equal(maxFuel + 2, g.GetLogCount("UseFuel"));

        // Two charge periods later, two fuel are back (the clock can't be waited for: the charge
        // start is moved back instead).
        var resources = (ResourceSaveData)typeof(Global).GetField("m_Resources", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(g);
        resources.fuelChargeTime = resources.fuelChargeTime.AddSeconds(-2 * chargeSeconds - 1);
        Assert.Equal(2, (int)g.GetFuel());

        // The gauge shows the fuel and the time to the next one.
        FuelViewer viewer = StandInEngine.CreateSceneObject("FuelViewer", typeof(GageScaleController), typeof(FuelViewer)).GetComponent<FuelViewer>();
        StepFrames(2);
        Assert.Equal("2/" + maxFuel, viewer.fuelText.text);
        Assert.True(viewer.fuelChargeTimeText.enabled);
        Assert.StartsWith(((chargeSeconds - 1) / 60).ToString("00") + ":", viewer.fuelChargeTimeText.text);

        // Not enough fuel in the menu: the charge popup, as the stage enter popup opens it (3 of
        // the coins held were bought).
        g.IncreaseCashCoin(3);
        GlobalUi.Instance.cashProductIconArray = new Sprite[8];   // scene content: the product icons
        GlobalUi.Instance.unityInAppPurchasing.Init();
        MainMenuPopupManager popups = StandInEngine.CreateSceneObject("MainMenuPopupManager", typeof(MainMenuPopupManager)).GetComponent<MainMenuPopupManager>();
        popups.Init();
        bool charged = false, retried = false;
        popups.ShowChargeFuelPopup(true, () => charged = SceneSingleton<MainMenuManager>.Instance.ChargeFuelByPlatinumCoin(), null, () => retried = true);
        ChargeFuelPopupPanel panel = popups.chargeFuelPopupPanel;
        string notEnough = string.Format(GameData.Instance.text["FuelNotEnough"], g.platinumCoin.ToString("#,##0"));
        StepUntil(() => panel.descriptionText.text == notEnough);
        Assert.True(panel.adGroup.activeSelf);

        // The ad button: no ad is ever available, the game says so and gives nothing.
        panel.OnWatchedAd();
        string adNotReady = GameData.Instance.text["Popup_AdIsNotReady"];
        StepUntil(() => GlobalUi.Instance.globalPopup.systemPopupPanel.descriptionText.text == adNotReady);
        Assert.False(retried);
        Assert.Equal(2, (int)g.GetFuel());

        // The coin button: the tank is filled for the coin cost, bought coins spent first.
        int coins = g.platinumCoin, cost = GameData.Instance.etc.fuelChargePlatinumCoinCost;
        panel.OnConfirmEvent();
        Assert.True(charged);
        Assert.Equal(maxFuel, (int)g.GetFuel());
        Assert.Equal(coins - cost, (int)g.platinumCoin);
        Assert.Equal(0, (int)g.cashCoin);
        Assert.Contains("[Spectrum] EconomySink category=hub action=refuel item= currency=blue_coin_paid amount=3", StandInEngine.Log);
        Assert.Contains("[Spectrum] EconomySink category=hub action=refuel item= currency=blue_coin_free amount=" + (cost - 3), StandInEngine.Log);

        // Without the coins the charge is refused and the fuel stays.
        g.DecreaseFuel(maxFuel);
        g.DecreasePlatinumCoin(g.platinumCoin);
        Assert.False(SceneSingleton<MainMenuManager>.Instance.ChargeFuelByPlatinumCoin());
        Assert.Equal(0, (int)g.GetFuel());

        // Unlimited fuel (what the store's reward sets; the store never pays here): always full,
        // spending only logs, the gauge stops and the shop shows the panel sold out.
        UnlimitedFuelPanel shopPanel = StandInEngine.CreateSceneObject("UnlimitedFuelPanel", typeof(UnlimitedFuelPanel)).GetComponent<UnlimitedFuelPanel>();
        shopPanel.Init("IAPUnlimitedFuel", null);
        Assert.False(shopPanel.soldOutObject.activeSelf);
        g.SetUnlimitedFuel();
        g.DecreaseFuel(3);
        Assert.Equal(maxFuel, (int)g.GetFuel());
        Assert.Equal(2 * maxFuel + 2 + 3, g.GetLogCount("UseFuel"));
        viewer.gameObject.SetActive(false);
        viewer.gameObject.SetActive(true);
        Assert.False(viewer.enabled);
        Assert.Equal(maxFuel + "/" + maxFuel, viewer.fuelText.text);
        shopPanel.gameObject.SetActive(false);
        shopPanel.gameObject.SetActive(true);
        Assert.True(shopPanel.soldOutObject.activeSelf);
        Assert.Equal(GameData.Instance.text["Popup_UnlimitedFuel"], shopPanel.coinText.text);
        Assert.DoesNotContain(StandInEngine.Log, l => l.StartsWith("Exception"));
    }
}
