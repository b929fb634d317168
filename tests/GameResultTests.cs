// Game result — gold, exp and level-ups, drops, the mission helmet, then retry or back to the menu.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameResultTests : GameTest
{
    /// <summary>
    /// The GameResult scene's roots, as the scene holds them. Scene content that isn't written is
    /// wired on the roots' prefabs the way the scene has it: the player object is the Player (with
    /// its UserController, a body sprite and a knock-back curve), the mission rows are two
    /// MissionInfoBoxes, sprite renderers show a sprite, the popups sit under their PopupController,
    /// and the player's helmet and body show their first frame.
    /// The load manager is left disabled: its Start runs the launch's loading sequence, which ends
    /// at the licence check; the test calls its post-loading step (OnLoadAll) itself.
    /// </summary>
    internal static GameResultManager CreateResultScene()
    {
        GameObject loadPrefab = Resources.Load<GameObject>("Scenes/GameResultLoadManager");
        GameResultLoadManager loadContent = loadPrefab.GetComponent<GameResultLoadManager>();
        loadContent.enabled = false;
        loadPrefab.AddComponent<AtlasContainer>();
        foreach (SpriteLateUpdater updater in new[] { loadContent.playerHelmetLateUpdater, loadContent.playerBodyLateUpdater })
        {
            updater.GetComponent<SpriteRenderer>().sprite = new Sprite { name = MetaData.k_CommunicationHelmetDirection };
            updater.targetSpriteRenderer.sprite = new Sprite { name = MetaData.k_CommunicationHelmetDirection };
        }
        Object.Instantiate(loadPrefab);

        GameObject managerPrefab = Resources.Load<GameObject>("Scenes/GameResultManager");
        GameResultManager managerContent = managerPrefab.GetComponent<GameResultManager>();
        // The UserController prefab brings the Player it requires.
        Player player = Resources.Load<GameObject>("Player/UserController").GetComponent<Player>();
        player.GetComponent<UserController>().pullBackSpeedCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.2f, 0f));
        new GameObject("Body", typeof(SpriteRenderer)).transform.SetParent(player.bodyTransform, false);
        player.transform.SetParent(managerPrefab.transform, false);
        managerContent.playerObject = player.gameObject;
        managerContent.missionInfoBoxArray = new[] { "MissionInfoBox1", "MissionInfoBox2" }
            .Select(name => { GameObject box = Resources.Load<GameObject>("Ui/" + name + "/MissionInfoBox"); box.transform.SetParent(managerPrefab.transform, false); return box.GetComponent<MissionInfoBox>(); })
            .ToArray();
        GameResultManager manager = Object.Instantiate(managerPrefab).GetComponent<GameResultManager>();

        GameResultPopupManager popups = StandInEngine.CreateSceneObject("GameResultPopupManager", typeof(GameResultPopupManager)).GetComponent<GameResultPopupManager>();
        foreach (BasePopup popup in new BasePopup[] { popups.gameResultHelmetPopup, popups.gameResultLevelUpPopup, popups.gameResultSchematicPopup, popups.sachikaCouponPopop, popups.chargeFuelPopupPanel, popups.cartridgePopupPanel, popups.normalPopupPanel })
        {
            popup.transform.SetParent(popups.popupController.transform, false);
            popup.gameObject.SetActive(false);
        }
        // The coupon popup's art: a sprite for each coupon count, 0 to 7.
        popups.sachikaCouponPopop.couponSpriteArray = Enumerable.Range(0, 8).Select(i => new Sprite()).ToArray();
        return manager;
    }

    /// <summary>Presses the popup's confirm button, then fires its close clip's end event (OnDeactive).</summary>
    internal static void Confirm(BasePopup popup)
    {
        popup.confirmButton.onClick.Invoke();
        popup.OnDeactive();
        StepFrames(3);
    }

    static bool Shows(Text text, string value)
    {
        return text.gameObject.activeInHierarchy && text.text == value;
    }

    [Fact]
    public void FirstClearPaysGoldLevelsUpGivesTheDropAndTheMissionHelmetThenGoesBackToTheMenu()
    {
        LoadGameDataAndSave();
        const string stageId = "ElectricSoldiers";
        StageInfo stage = GameData.Instance.stages[stageId];
        Global.Instance.stageId = stageId;
        int goldBefore = Global.Instance.totalGold;
        int levelBefore = Global.Instance.level;
        StageScoreManager score = StageScoreManager.Instance;
        score.AddExp(350);
        score.AddItem("Dynamite");

        GameResultManager manager = CreateResultScene();
        GameResultPopupManager popups = SceneSingleton<GameResultPopupManager>.Instance;
        SceneSingleton<GameResultLoadManager>.Instance.SendMessage("OnLoadAll");

        int missionGold = stage.missionIdArray.Length * GameData.Instance.etc.missionClearReward;
        int stageGold = stage.firstKillReward + stage.killReward + missionGold;
        Assert.Equal(stageGold.ToString("#,##0"), manager.totalGoldText.text);
        Assert.Equal(missionGold.ToString("#,##0"), manager.missionBonusText.text);
        Assert.True(manager.firstKillObject.activeSelf);
        int levelUps = Global.Instance.level - levelBefore;
        Assert.True(levelUps >= 1);
        int levelGold = Enumerable.Range(levelBefore + 1, levelUps).Sum(l => GameData.Instance.levels[l].rewardGold);
        Assert.Equal(goldBefore + stageGold + levelGold, (int)Global.Instance.totalGold);
        Assert.Equal(1, (int)Global.Instance.GetItemCount("Dynamite"));
        Assert.True(Global.Instance.ContainsHelmet(stage.missionRewardHelmetId));

        // The popups come after the medals: each level reached, then the helmet, then the schematic.
        StepUntil(() => popups.gameResultLevelUpPopup.gameObject.activeSelf);
        for (int level = levelBefore + 1; level <= Global.Instance.level; level++)
        {
            Assert.Contains(level.ToString(), popups.gameResultLevelUpPopup.levelUpText.text);
            Confirm(popups.gameResultLevelUpPopup);
        }
        Assert.True(popups.gameResultHelmetPopup.gameObject.activeSelf);
        Assert.True(Shows(popups.gameResultHelmetPopup.helmatNameText, GameData.Instance.text[GameData.Instance.helmets[stage.missionRewardHelmetId].displayNameTextId]));
        Confirm(popups.gameResultHelmetPopup);
        Assert.Equal(stage.missionRewardHelmetId, Global.Instance.helmetId);
        Assert.True(Shows(popups.gameResultSchematicPopup.nameText, GameData.Instance.text[GameData.Instance.items["Dynamite"].displayNameTextId]));
        Confirm(popups.gameResultSchematicPopup);

        manager.OnFinishAndGotoMainMenu();
        StepUntil(() => StandInEngine.ActiveSceneName == "MainMenu");
        Assert.Equal(stageId, Global.Instance.stageId);
        Assert.Equal(1, (int)Global.Instance.GetStageTotalClearCount(stageId));
    }

    [Fact]
    public void ReplayPaysNoFirstKillOrMissionGoldAndRetryWithoutFuelChargesCoinsThenRestartsTheChain()
    {
        LoadGameDataAndSave();
        const string stageId = "Pascal2";
        StageInfo stage = GameData.Instance.stages[stageId];
        Global.Instance.stageId = stageId;
        // An earlier clear of this stage with both missions done.
        Global.Instance.AddStageClearScore(stageId, 0f, 0);
        foreach (string missionId in stage.missionIdArray)
        {
            Global.Instance.AddStageMissionClear(stageId, missionId);
        }
        Global.Instance.DecreaseFuel(Global.Instance.GetFuel());
        // The launch's platform step after the licence starts the store, whose prices the fuel popup
        // shows; its eight product icons are the GlobalUi prefab's art (not written).
        GlobalUi.Instance.cashProductIconArray = Enumerable.Range(0, 8).Select(i => new Sprite()).ToArray();
        GlobalUi.Instance.unityInAppPurchasing.Init();
        int coins = Global.Instance.platinumCoin;

        GameResultManager manager = CreateResultScene();
        GameResultPopupManager popups = SceneSingleton<GameResultPopupManager>.Instance;
        SceneSingleton<GameResultLoadManager>.Instance.SendMessage("OnLoadAll");

        Assert.False(manager.firstKillObject.activeSelf);
        Assert.Equal("0", manager.missionBonusText.text);
        Assert.Equal(stage.killReward.ToString("#,##0"), manager.totalGoldText.text);

        // The buttons wait for the intro and the medals (3.5 s); then, without fuel, retry asks to refuel.
        manager.OnFinishAndRetrySameLevel();
        StepFrames(10);
        Assert.False(popups.chargeFuelPopupPanel.gameObject.activeSelf);
        StepFrames(200);
        manager.OnFinishAndRetrySameLevel();
        StepUntil(() => popups.chargeFuelPopupPanel.gameObject.activeSelf);
        Assert.Contains(Global.Instance.platinumCoin.ToString(), popups.chargeFuelPopupPanel.descriptionText.text);
        StepFrames(60);
        Assert.Equal(string.Empty, StandInEngine.ActiveSceneName);

        // Refuelling with coins retries at once: the chain restarts from its first stage.
        Confirm(popups.chargeFuelPopupPanel);
        Assert.Equal(coins - GameData.Instance.etc.fuelChargePlatinumCoinCost, (int)Global.Instance.platinumCoin);
        StepUntil(() => StandInEngine.ActiveSceneName == "GamePlay");
        Assert.Equal(GameData.Instance.stages[stageId].prevConnectedStageId, Global.Instance.stageId);
        Assert.Equal("Pascal", Global.Instance.stageId);
    }
}
