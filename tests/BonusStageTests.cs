// Bonus stages — enter the BonusStage scene, load the stage's bundle, play the mini-game to its
// result and gold reward, then leave for the main menu; each mini-game's own rules.
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusStageTests : GameTest
{
    /// <summary>
    /// The BonusStage scene's roots as the scene holds them: the load manager carries its
    /// AtlasContainer, its open animation its AnimationLoopUtil.
    /// </summary>
    static void CreateBonusStageScene(string sceneName)
    {
        if (sceneName != "BonusStage")
        {
            return;
        }
        GameObject load = StandInEngine.CreateSceneObject("BonusStageLoadManager", typeof(BonusStageLoadManager), typeof(AtlasContainer));
        load.GetComponent<BonusStageLoadManager>().openAnimation.gameObject.AddComponent<AnimationLoopUtil>();
        StandInEngine.CreateSceneObject("BonusStageManager", typeof(BonusStageManager));
    }

    /// <summary>
    /// Enters the stage as the arcade room does: the BonusStage scene, whose loading sequence
    /// (game data, the save, then the licence check) ends at the refused licence's popup.
    /// </summary>
    static void EnterBonusStage(string stageId)
    {
        StandInEngine.SceneLoader = CreateBonusStageScene;
        PopupController licencePopups = GlobalUi.Instance.globalPopup.upperPopupController;
        int shown = licencePopups.GetPopupCount();
        Global.Instance.selectedBonusStageId = stageId;
        GlobalUi.Instance.sceneLoader.GotoBonusStage();
        StepUntil(() => licencePopups.GetPopupCount() > shown);
        Assert.True(Global.Instance.appLicensingState < 0);
    }

    /// <summary>
    /// Loads the selected stage's bundle (the loading sequence's step after the licence check) and
    /// hands the stage to the manager when the open animation ends. The prefabs' content that isn't
    /// written is wired first: the "Controller" prefab carries the BonusStageController.
    /// </summary>
    static T LoadSelectedStage<T>(System.Action<T> wireStage) where T : BonusStage
    {
        BonusStageLoadManager loader = Object.FindObjectOfType<BonusStageLoadManager>();
        loader.SendMessage("OnDownloadBonusStage");
        StepUntil(() => GetPrivate<GameObject>(loader, "m_BonusStageObject") != null);
        GetPrivate<GameObject>(loader, "m_BonusStageControllerObject").AddComponent<BonusStageController>();
        GameObject stage = GetPrivate<GameObject>(loader, "m_BonusStageObject");
        if (stage.GetComponent<T>() == null)
        {
            // WitchIdolInfinity's prefab (in WitchIdol's bundle) carries a WitchIdol: prefab content not written.
            stage = Resources.Load<GameObject>(loader.bonusStageId + "/" + typeof(T).Name);
            SetPrivate(loader, "m_BonusStageObject", stage);
        }
        wireStage(stage.GetComponent<T>());

        loader.openAnimation.OnCompleteOpenAnimation();
        return SceneSingleton<BonusStageManager>.Instance.bonusStageParent.GetComponentInChildren<T>();
    }

    static void Press(int button)
    {
        SceneSingleton<BonusStageManager>.Instance.bonusStageControllerParent.GetComponentInChildren<BonusStageController>().OnButtonClick(button);
    }

    [Fact]
    public void SetTheBombIsEnteredPlayedToItsResultPaysGoldKeepsTheBestScoreAndLeavesForTheMenu()
    {
        LoadGameDataAndSave();
        const string stageId = "SetTheBomb";
        EnterBonusStage(stageId);
        BonusStageInfo info = GameData.Instance.bonusStages[stageId];
        Global.Instance.AddItem(info.cartridgeItemId, 2);
        int gold = Global.Instance.totalGold;

        SetTheBomb game = LoadSelectedStage<SetTheBomb>(content =>
        {
            // The stage prefab's three bomb points, each with four colours, and a clip per colour button.
            Sprite[] colours = Enumerable.Range(0, 4).Select(i => new Sprite { name = "Colour" + i }).ToArray();
            content.successClipArray = colours.Select(c => new AudioClip()).ToArray();
            content.pointArray = Enumerable.Range(0, 3).Select(i =>
            {
                GameObject point = Resources.Load<GameObject>("SetTheBomb/Point" + i + "/SetTheBombPoint");
                point.transform.SetParent(content.transform, false);
                point.GetComponent<SetTheBombPoint>().imageArray = colours;
                return point.GetComponent<SetTheBombPoint>();
            }).ToArray();
        });
        Assert.Equal(string.Format(GameData.Instance.text["BonusGame_Credits"], 2), game.creditsText.text);

        Press(0);
        Press(0);
        Assert.Equal(1, (int)Global.Instance.GetItemCount(info.cartridgeItemId));
        // One level: each bomb point's colour within two seconds scores double.
        foreach (SetTheBombPoint point in game.pointArray)
        {
            Press(point.selectedColor);
        }
        Assert.Equal(game.scorePerLevel * 2, game.score);

        StepUntil(() => game.resultScoreText.text.Length > 0, 2000);
        int reward = Mathf.FloorToInt(game.score * info.scoreToGoldRate);
        Assert.Contains(reward.ToString("#,##0") + GameData.Instance.text["GoldMarkText"], game.resultScoreText.text);
        Assert.Contains(GameData.Instance.text["BonusStage_BestScoreMark"], game.resultScoreText.text);
        Assert.Equal(gold + reward, (int)Global.Instance.totalGold);
        Assert.Equal(game.score, Global.Instance.GetBonusStageHighScore(stageId));
        Assert.Contains(reward.ToString("#,##0"), Global.Instance.afterBonusStagePopupString);

        // A press on the result offers a retry; declining it leaves through the close animation.
        Press(0);
        BonusStagePopup popup = SceneSingleton<BonusStageManager>.Instance.bonusStagePopup;
        Assert.True(popup.gameObject.activeSelf);
        popup.OnCancelClick();
        SceneSingleton<BonusStageManager>.Instance.closeAnimation.OnCompleteCloseAnimation();
        StepUntil(() => StandInEngine.ActiveSceneName == "MainMenu");
    }

    /// <summary>
    /// A mini-game entered through the BonusStage scene and its loader (content that isn't written
    /// wired by the caller), then the title and the tutorial pressed through to the game, which
    /// costs one cartridge.
    /// </summary>
    static T StartMiniGame<T>(string stageId, System.Action<T> wire) where T : BonusStage
    {
        EnterBonusStage(stageId);
        Global.Instance.AddItem(GameData.Instance.bonusStages[stageId].cartridgeItemId, 1);
        T game = LoadSelectedStage(wire);
        Press(0);
        Press(0);
        Assert.Equal(0, (int)Global.Instance.GetItemCount(GameData.Instance.bonusStages[stageId].cartridgeItemId));
        return game;
    }

    static Sprite[] Sprites(int count)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite { name = "Sprite" + i }).ToArray();
    }

    /// <summary>Content children of the stage prefab carrying T (scene content not written).</summary>
    static T[] Children<T>(Component stage, string name, int count) where T : Component
    {
        return Enumerable.Range(0, count).Select(i =>
        {
            GameObject child = Resources.Load<GameObject>(stage.name + "/" + name + i + "/" + typeof(T).Name);
            child.transform.SetParent(stage.transform, false);
            return child.GetComponent<T>();
        }).ToArray();
    }

    const float k_FrameTime = 0.02f;

    [Fact]
    public void EachMiniGameScoresByItsOwnRules()
    {
        LoadGameDataAndSave();

        // Ice-cream shop: the order is stacked flavour by flavour; a wrong flavour spills the cone,
        // and a guest kept waiting leaves unserved.
        IcecreamShop shop = StartMiniGame<IcecreamShop>("IcecreamShop", c =>
        {
            c.icecreamSpriteArray = Sprites(3);
            c.orderIcecreamArray = Children<OrderIcecream>(c, "Order", 3);
            c.madeIcecreamArray = Children<OrderIcecream>(c, "Made", 3);
            c.guest.guestSpriteArray = Sprites(2);
        });
        shop.guest.OnEnterFinish();
        int flavour = shop.orderIcecreamArray[0].index;
        Press((flavour + 1) % 3);
        Assert.Equal(0, shop.score);
        Assert.False(shop.madeIcecreamArray[0].gameObject.activeSelf);
        Press(flavour);
        Assert.Equal(shop.scorePerScoop, shop.score);
        shop.guest.OnExitFinish();
        shop.guest.OnEnterFinish();
        StepFrames((int)(shop.timeLimitPerOrder / k_FrameTime) + 5);
        Press(shop.orderIcecreamArray[0].index);
        Assert.Equal(shop.scorePerScoop, shop.score);

        // Fishing: a hooked fish is reeled up past the catch line and scores; a shark takes a hooked fish.
        FishingTime fishing = StartMiniGame<FishingTime>("FishingTime", c => Children<FishingTimeFish>(c, "Fish", 1)[0].main = c);
        FishingTimeFish fish = fishing.GetComponentInChildren<FishingTimeFish>();
        fishing.hook.tag = "Player";
        fish.SendMessage("OnTriggerEnter2D", fishing.hook.gameObject.AddComponent<BoxCollider2D>());
        Assert.Same(fish, fishing.catchingFish);
        StepUntil(() => fishing.score > 0);
        Assert.Equal(fish.score, fishing.score);
        Assert.Null(fishing.catchingFish);
        fish.SendMessage("OnTriggerEnter2D", fishing.hook.GetComponent<BoxCollider2D>());
        GameObject shark = new GameObject("Shark", typeof(BoxCollider2D), typeof(Animator)) { tag = "Obstacle" };
        fish.SendMessage("OnTriggerEnter2D", shark.GetComponent<BoxCollider2D>());
        Assert.Null(fishing.catchingFish);
        StepFrames(100);
        Assert.Equal(fish.score, fishing.score);

        // Set the bomb: a wrong colour misses and scores nothing; the hands' hit animation starts a new level.
        SetTheBomb bomb = StartMiniGame<SetTheBomb>("SetTheBomb", c =>
        {
            Sprite[] colours = Sprites(4);
            c.successClipArray = colours.Select(colour => new AudioClip()).ToArray();
            c.pointArray = Children<SetTheBombPoint>(c, "Point", 3);
            foreach (SetTheBombPoint point in c.pointArray)
            {
                point.imageArray = colours;
            }
        });
        Press((bomb.pointArray[0].selectedColor + 1) % 4);
        Press(bomb.pointArray[0].selectedColor);
        Assert.Equal(0, bomb.score);
        bomb.hands.OnFinishHit();
        foreach (SetTheBombPoint point in bomb.pointArray)
        {
            Press(point.selectedColor);
        }
        Assert.Equal(bomb.scorePerLevel * 2, bomb.score);

        // Witch idol, infinity: the first fall ends the run at once; the distance scores, no gold is paid.
        int gold = Global.Instance.totalGold;
        WitchIdol idol = StartMiniGame<WitchIdol>("WitchIdolInfinity", c =>
        {
            c.inInfinityMode = true;
            c.failClipArray = new[] { new AudioClip() };
            c.tileController.loopTileArray = new[] { "1111", "0110" };
            GameObject tile = Resources.Load<GameObject>("WitchIdolInfinity/Tile/WitchIdolTile");
            tile.AddComponent<BoxCollider2D>();
            c.tileController.tileObject = tile;
            ObjectPool pool = Children<ObjectPool>(c.tileController, "Pool", 1)[0];
            pool.presetEntryList.Add(new ObjectPool.ObjectPoolEntry(tile, 24));
        });
        StepFrames(50);
        Assert.True(idol.moveDistanceText.text.Length > 0);
        idol.sachika.transform.localPosition = new Vector3(0f, -1f, 0f);
        StepUntil(() => idol.resultScoreText.text.Length > 0);
        Assert.True(idol.score > 0);
        Assert.Equal(idol.score, Global.Instance.GetBonusStageHighScore("WitchIdolInfinity"));
        Assert.Equal(gold, (int)Global.Instance.totalGold);
        Assert.DoesNotContain(GameData.Instance.text["BonusStage_Reward"], idol.resultScoreText.text);

        // The empty stage runs the common flow only: its timer runs out and input is then swallowed.
        BonusStage2Work work = StartMiniGame<BonusStage2Work>("BonusStage2Work", c => { });
        StepUntil(() => work.isGameTimeOver, (int)(work.gameTimeLimit / k_FrameTime) + 10);
        Assert.Equal("0", work.remainTimeText.text);
        Press(0);
        Assert.Equal(0, work.score);
    }

    [Fact]
    public void ArcadeRoomListsTheStagesAndItsEnterPopupAsksForACartridgeThenEntersTheStage()
    {
        LoadGameDataAndSave();
        const string stageId = "IcecreamShop";
        Global.Instance.AddBonusStage(stageId);

        // The main menu's roots the arcade room uses. The load manager stays disabled (its Start
        // runs the loading sequence up to the licence check); its thumbnails load is called here.
        MainMenuLoadManager menuLoad = StandInEngine.CreateSceneObject("MainMenuLoadManager", typeof(MainMenuLoadManager), typeof(AtlasContainer)).GetComponent<MainMenuLoadManager>();
        menuLoad.enabled = false;
        menuLoad.LoadBonusStageThumbnails();
        MainMenuPopupManager popups = StandInEngine.CreateSceneObject("MainMenuPopupManager", typeof(MainMenuPopupManager)).GetComponent<MainMenuPopupManager>();
        popups.Init();
        popups.bonusStageEnterPopupPanel.gameObject.SetActive(false);
        popups.chargeCartridgePopupPanel.gameObject.SetActive(false);

        // The panel's entry prefab carries an ArcadeInfo (prefab content not written).
        GameObject panelPrefab = Resources.Load<GameObject>("Ui/ArcadeRoomPanel");
        panelPrefab.GetComponent<ArcadeRoomPanel>().arcadeInfoPrefab = Resources.Load<GameObject>("Ui/ArcadeInfo");
        ArcadeRoomPanel panel = Object.Instantiate(panelPrefab).GetComponent<ArcadeRoomPanel>();

        // WitchIdolInfinity is listed only once Sachika_V2 has been cleared; only owned stages are unlocked.
        ArcadeInfo[] entries = panel.arcadeInfoListTransform.GetComponentsInChildren<ArcadeInfo>();
        Assert.Equal(GameData.Instance.bonusStages.Count - 1, entries.Length);
        Assert.All(entries, e => Assert.Equal(!Global.Instance.ContainBonusStage(GetPrivate<string>(e, "m_BonusStageId")), e.disableBg.activeSelf));
        ArcadeInfo entry = entries.Single(e => GetPrivate<string>(e, "m_BonusStageId") == stageId);
        Assert.Equal("0", entry.myCartridgeCountText.text);

        // The enter popup: the ranking needs a signed-in game service (not signed in here).
        entry.OnButtonClick();
        BonusStageEnterPopupPanel enter = popups.bonusStageEnterPopupPanel;
        StepUntil(() => enter.gameObject.activeSelf);
        Assert.Equal(GameData.Instance.text[GameData.Instance.bonusStages[stageId].descriptionTextId], enter.desciptionText.text);
        Assert.Equal(GameData.Instance.text["BonusGame_NeedLogin"], enter.stateText.text);
        Assert.True(enter.confirmButton.gameObject.activeSelf);

        // Without a cartridge, entering offers one for an ad instead (the button's wired call).
        enter.OnConfirmEvent();
        StepUntil(() => popups.chargeCartridgePopupPanel.gameObject.activeSelf);
        StepFrames(30);
        Assert.Equal(string.Empty, StandInEngine.ActiveSceneName);

        Global.Instance.AddItem(GameData.Instance.bonusStages[stageId].cartridgeItemId, 1);
        StandInEngine.SceneLoader = CreateBonusStageScene;
        enter.OnConfirmEvent();
        StepUntil(() => StandInEngine.ActiveSceneName == "BonusStage");
        Assert.Equal(stageId, Global.Instance.selectedBonusStageId);

        // Behind the scene's licence check, the stage comes from its own bundle.
        StepUntil(() => Global.Instance.appLicensingState < 0);
        BonusStageLoadManager loader = Object.FindObjectOfType<BonusStageLoadManager>();
        loader.SendMessage("OnDownloadBonusStage");
        StepUntil(() => GetPrivate<GameObject>(loader, "m_BonusStageObject") != null);
        Assert.NotNull(GetPrivate<GameObject>(loader, "m_BonusStageObject").GetComponent<IcecreamShop>());
    }
}
