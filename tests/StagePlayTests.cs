// Stage play — the GamePlay scene's roots load a stage from game data and play it.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The GamePlay scene as the stage tests load and play it (shared with TutorialTests).</summary>
public abstract class StageSceneTest : GameTest
{
    bool m_PanelOpened;

    /// <summary>A game component's prefab (its references filled as content) copied under another prefab.</summary>
    protected static T AddPrefabChild<T>(GameObject prefab) where T : Component
    {
        return Object.Instantiate(Resources.Load<GameObject>(typeof(T).Name), prefab.transform).GetComponent<T>();
    }

    /// <summary>An actor's prefab with a sprite on its body, as MovingObject.Awake needs.</summary>
    static GameObject ActorPrefab<T>() where T : MovingObject
    {
        GameObject prefab = Resources.Load<GameObject>(typeof(T).Name);
        prefab.GetComponent<T>().bodyTransform.gameObject.AddComponent<SpriteRenderer>();
        return prefab;
    }

    /// <summary>A scene root: its content is set up by the test where the scene would, then it comes alive.</summary>
    static T SceneRoot<T>(Action<T> content = null) where T : Component
    {
        T prefab = Resources.Load<T>(typeof(T).Name);
        content?.Invoke(prefab);
        return Object.Instantiate(prefab);
    }

    /// <summary>
    /// The GamePlay scene for a stage, loaded by StageLoadManager. Its Start runs the launch's
    /// loading sequence, whose licence check refuses here; tests begin behind it, so Start is kept
    /// off and the loader's own steps run from the map download on. Scene and prefab content is
    /// not written: the test gives each piece what the scene or prefab holds (curves, colours,
    /// pools, prefab references), the player group its Player and sprite updaters, the elevator
    /// its controller, and makes the enemy that the bundle's enemy group holds (a blank group has
    /// no enemy child).
    /// </summary>
    protected static StageManager LoadStage<TEnemy>(string stageId) where TEnemy : EnemyObject
    {
        Global.Instance.stageId = stageId;
        StageManager stage = SceneRoot<StageManager>(s =>
        {
            s.hpBar.lineColorArray = Enumerable.Repeat(Color.red, 8).ToArray();
            s.noticePanel.noticeItemPrefab = Resources.Load<GameObject>("NoticeItem");
            CommunicationPanel panel = s.dialogueController.communicationPanel;
            SoundWave wave = AddPrefabChild<SoundWave>(panel.gameObject);
            wave.soundWaveSpriteArray = new[] { new Sprite() };
            wave.redSoundWaveSpriteArray = new[] { new Sprite() };
            panel.soundWaveObject = wave.gameObject;
            panel.receiveShortSpeakClip = new[] { new AudioClip() };
            panel.sendSpeakClip = new[] { new AudioClip() };
            foreach (CommunicationTextBalloon balloon in new[] { panel.communicationController.upperTextBalloon, panel.communicationController.lowerTextBAlloon })
            {
                balloon.profileImage.gameObject.AddComponent<AtlasPivotToPositionOnce>();
                balloon.profileImage.sprite = new Sprite();
            }
            ObjectTextBalloonController objectBalloons = s.dialogueController.objectTextBalloonController;
            objectBalloons.textBalloonObject = Resources.Load<GameObject>("ObjectTextBalloon");
            AddPrefabChild<ObjectPool>(objectBalloons.gameObject).presetEntryList.Add(new ObjectPool.ObjectPoolEntry(objectBalloons.textBalloonObject, 2));
            s.finishTimerPanel = AddPrefabChild<FinishTimer>(s.gameObject).gameObject;
            // Shown only while poisoned.
            s.poisonTimerManager.gameObject.SetActive(false);
        });
        StageLoadManager loader = StandInEngine.CreateSceneObject("StageLoadManager", typeof(StageLoadManager)).GetComponent<StageLoadManager>();
        loader.enabled = false;
        CommunicationTextBalloonController balloons = stage.dialogueController.communicationPanel.communicationController;
        loader.communicationController = balloons;
        SceneRoot<WeaponManager>(w =>
        {
            w.secondaryWeaponUseCountSlot.bulletIconObject = Resources.Load<GameObject>("SecondaryWeaponBulletIcon");
            foreach (UnityEngine.UI.Image icon in new[] { w.primaryButtonIconImage, w.secondaryButtonIconImage })
            {
                icon.gameObject.AddComponent<AtlasPivotToPositionOnce>();
                icon.sprite = new Sprite();
            }
        });
        SceneRoot<TimeScaleManager>(t =>
        {
            t.fadeInCurve = new AnimationCurve(new Keyframe(0f, 0.1f), new Keyframe(0.5f, 1f));
            t.fadeOutCurve = new AnimationCurve(new Keyframe(0f, 0.1f), new Keyframe(0.5f, 1f));
        });
        SceneRoot<ExplosionManager>(e =>
        {
            e.enemyFragmentArray = new[] { Resources.Load<GameObject>("DropObject") };
            ObjectPool pool = AddPrefabChild<ObjectPool>(e.gameObject);
            pool.presetEntryList.Add(new ObjectPool.ObjectPoolEntry(e.enemyFragmentArray[0], 40));
            foreach (string explosion in new[] { "HitExplosion", "MovingExplosion", "TrailExplosion", "StickBombExplosion", "CircleExplosion", "BigCircleExplosion", "SubSmallExplosion", "SubLargeExplosion" })
            {
                pool.presetEntryList.Add(new ObjectPool.ObjectPoolEntry(Resources.Load<GameObject>(explosion), 8));
            }
        });
        SceneRoot<ItemManager>();
        SceneRoot<ComboTextPanel>(c =>
        {
            c.comboTextObject = Resources.Load<GameObject>("ComboText");
            c.objectPool.presetEntryList.Add(new ObjectPool.ObjectPoolEntry(c.comboTextObject, 5));
        });
        SceneRoot<CriticalTextPanel>();
        SceneRoot<StagePopupManager>();
        SceneRoot<SocialManager>();
        SceneRoot<TutorialManager>();
        Object.Instantiate(Resources.Load<GameObject>("CameraManager"), StandInEngine.CreateSceneObject("CameraRig").transform);

        GameObject playerGroup = Resources.Load<GameObject>("Player/" + GameData.Instance.stages[stageId].playerVehicleName + "PlayerGroup");
        Player player = Object.Instantiate(ActorPrefab<Player>(), playerGroup.transform).GetComponent<Player>();
        player.gameObject.AddComponent<UserController>().pullBackSpeedCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.3f, 0f));
        GameObject oil = Resources.Load<GameObject>("Oil");
        player.playerEffectController.oilObjectArray = new[] { oil, oil, oil };
        player.playerEffectController.remainOilObject = oil;
        AddPrefabChild<ObjectPool>(player.playerEffectController.gameObject).presetEntryList.Add(new ObjectPool.ObjectPoolEntry(oil, 30));
        for (int i = 0; i < 2; i++)
        {
            SpriteLateUpdater updater = AddPrefabChild<SpriteLateUpdater>(playerGroup);
            updater.GetComponent<SpriteRenderer>().sprite = new Sprite { name = MetaData.k_CommunicationHelmetDirection };
            updater.targetSpriteRenderer.sprite = new Sprite { name = MetaData.k_CommunicationHelmetDirection };
        }
        GameObject elevatorPrefab = Resources.Load<GameObject>("Elevators/ElevatorNormal");
        ElevatorController parts = AddPrefabChild<ElevatorController>(elevatorPrefab);
        ElevatorController elevator = elevatorPrefab.AddComponent<ElevatorController>();
        elevator.elevatorIndicatorObject = parts.elevatorIndicatorObject;
        elevator.elevatorWallLeft = parts.elevatorWallLeft;
        elevator.elevatorWallRight = parts.elevatorWallRight;
        elevator.elevatorInTransform = parts.elevatorInTransform;
        GameObject primaryWeapon = Resources.Load<GameObject>("Weapons/PrimaryWeapons/" + Global.Instance.primaryWeaponId + "Controller");
        AddPrefabChild<ObjectPool>(primaryWeapon);
        primaryWeapon.GetComponent<PrimaryWeaponController>().weaponObject = Resources.Load<GameObject>(Global.Instance.primaryWeaponId);
        AddPrefabChild<ObjectPool>(Resources.Load<GameObject>("Weapons/SecondaryWeapons/" + Global.Instance.secondaryWeaponId + "Controller"));

        foreach (string dropId in GameData.Instance.stages[stageId].itemDropIdArray)
        {
            string itemId = GameData.Instance.itemDrops[dropId].itemId;
            GameObject itemPrefab = Resources.Load<GameObject>("Items/Prefabs/" + (GameData.Instance.items[itemId].itemType == "Schematic" ? "Schematic" : itemId));
            Item item = itemPrefab.AddComponent<Item>();
            item.bodyTransform = Object.Instantiate(Resources.Load<GameObject>("Body"), itemPrefab.transform).transform;
        }

        GameObject enemyPrefab = ActorPrefab<TEnemy>();
        enemyPrefab.GetComponent<TEnemy>().pointExplosionObject = null;
        PointMove path = enemyPrefab.GetComponentInChildren<PointMove>(true);
        for (int i = 0; path != null && i < 2; i++)
        {
            Object.Instantiate(Resources.Load<GameObject>("Point"), path.movePositionGroup).transform.localPosition = new Vector3(2f * i - 1f, 0f, 0f);
        }
        stage.enemyObject = Object.Instantiate(enemyPrefab);

        BindingFlags field = BindingFlags.Instance | BindingFlags.NonPublic;
        typeof(StageLoadManager).GetField("m_StageId", field).SetValue(loader, stageId);
        typeof(StageLoadManager).GetField("m_OriginalStageId", field).SetValue(loader, Utils.RemoveStageVersionString(stageId));
        loader.SendMessage("OnDownloadMap");
        StepUntil(() => stage.playerObject != null);
        return stage;
    }

    /// <summary>
    /// Steps frames until the condition holds, doing what the player and the communication
    /// panel's clips do: the open clip's end event, a tap on the shown line (or on an object's
    /// balloon), the close clip's end event.
    /// </summary>
    /// <summary>A finger on the joystick, dragged up and held for some frames, then lifted.</summary>
    protected static void PushStickUp(StageManager stage, int frames)
    {
        UnityEngine.EventSystems.PointerEventData touch = new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(100f, 100f) };
        stage.floatingJoystick.OnPointerDown(touch);
        stage.floatingJoystick.OnBeginDrag(touch);
        touch.position = new Vector2(100f, 160f);
        stage.floatingJoystick.OnDrag(touch);
        StepFrames(frames);
        stage.floatingJoystick.OnPointerUp(touch);
    }

    protected void PlayUntil(StageManager stage, Func<bool> condition, int maxFrames = 3000)
    {
        CommunicationPanel panel = stage.dialogueController.communicationPanel;
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            StandInEngine.Step();
            if (i % 10 != 0)
            {
                continue;
            }
            if (stage.dialogueController.objectTextBalloonController.screenButton.interactable)
            {
                stage.dialogueController.NextDialogue();
            }
            else if (!panel.gameObject.activeInHierarchy)
            {
                m_PanelOpened = false;
            }
            else if (!m_PanelOpened)
            {
                m_PanelOpened = true;
                panel.OnFinishOpen();
            }
            else if (panel.screenButton.interactable)
            {
                stage.dialogueController.NextDialogue();
            }
            else
            {
                panel.OnFinishClose();
            }
        }
        Assert.True(condition(), "condition not met within " + maxFrames + " frames");
    }

}

public class StagePlayTests : StageSceneTest
{
    [Fact]
    public void StageLoadsPlaysAndIsWonWithCombo()
    {
        LoadGameDataAndSave();
        int fuel = Global.Instance.GetFuel();
        StageInfo stageInfo = GameData.Instance.stages["RifleSoldiers"];
        StageManager stage = LoadStage<BasicEnemey2Work>("RifleSoldiers");
        PlayUntil(stage, () => stage.gameState == StageManager.GameState.Playing);

        Assert.Equal(StageManager.StageType.Normal, stage.stageType);
        Assert.Equal(fuel - stageInfo.costFuel, (int)Global.Instance.GetFuel());
        Assert.NotNull(WeaponManager.Instance.primaryWeaponController);

        // The bombs' explosions reach the boss through physics, which finds nothing here: the
        // test delivers their hits as an explosion would, after the provoke clip's end event.
        EnemyObject boss = stage.enemy;
        boss.OnFinishProvoke();
        for (int i = 0; i < 6; i++)
        {
            Assert.True(boss.OnHit(new HitInfo(50, boss.transform.position, Vector3.up, 0f, i, "Dynamite")));
            StepFrames(10);
        }
        Assert.Equal(6, StageScoreManager.Instance.GetMaxCombo());
        Assert.Contains(Object.FindObjectsOfType<ComboText>(), c => c.gameObject.activeInHierarchy && c.text.text == "6");

        boss.OnHit(new HitInfo(5000, boss.transform.position, Vector3.up, 0f, 9, "Dynamite"));
        Assert.Equal(StageManager.GameState.Finish, stage.gameState);
        // The blow passed every hit-drop point of the boss's hp: the stage's hit drops lie on the map.
        Assert.Contains(Object.FindObjectsOfType<Item>(), item => item.gameObject.activeInHierarchy && item.name == "Material2");
        PlayUntil(stage, () => GlobalUi.Instance.sceneLoader.currentSceneName == "GameResult", 6000);

        Assert.Equal(stageInfo.expReward + stageInfo.firstKillExpReward, StageScoreManager.Instance.Exp());
        foreach (string missionId in new[] { "M_RS_1", "M_RS_2" })
        {
            Assert.Equal(MissionManager.MissionClearType.NewClear, MissionManager.Instance.IsCompleteMission(GameData.Instance.missions[missionId], missionId, "RifleSoldiers"));
        }
    }

    [Fact]
    public void PauseStopsTimeAndRevivesAreFreeThenPaidThenRefused()
    {
        LoadGameDataAndSave();
        StageManager stage = LoadStage<BasicEnemey2Work>("RifleSoldiers");
        PlayUntil(stage, () => stage.gameState == StageManager.GameState.Playing);

        stage.OnPauseButtonClick();
        float pausedAt = Time.time;
        StepFrames(20);
        Assert.Equal(pausedAt, Time.time);
        Assert.True(stage.pausePopupPanelObject.activeSelf);
        stage.OnResumeButtonClick();
        Assert.False(stage.pausePopupPanelObject.activeSelf);
        StepFrames(20);
        Assert.True(Time.time > pausedAt);

        // The stick is pushed up until the player stands in the camera's view, then an enemy
        // bullet's hit comes as its collision would deliver it.
        Player player = stage.playerObject.GetComponent<Player>();
        float startY = player.transform.position.y;
        PushStickUp(stage, 150);
        Assert.True(player.transform.position.y > startY + 1f);
        void Die()
        {
            // The revive's blink of immortality ends first.
            StepUntil(() => !player.invincible, 400);
            Assert.True(player.OnHit(new HitInfo(player.hp + 1)));
            PlayUntil(stage, () => stage.gameFailPopup.gameObject.activeSelf);
            Assert.Equal(StageManager.GameState.GameResult, stage.gameState);
        }
        Die();
        Assert.Equal("0", stage.gameFailPopup.reviveCostPanelText.text);
        int coins = Global.Instance.platinumCoin;
        stage.OnRevive();
        Assert.Equal(StageManager.GameState.Playing, stage.gameState);
        Assert.False(player.isDead);
        Assert.Equal(coins, (int)Global.Instance.platinumCoin);
        Assert.Equal(1, StageScoreManager.Instance.GetReviveCount());
        Assert.Equal(MissionManager.MissionClearType.NoClear, MissionManager.Instance.IsCompleteMission(GameData.Instance.missions["M_RS_2"], "M_RS_2", "RifleSoldiers"));

        // Later revives cost the coins the popup shows, each dearer; without enough coins the
        // revive opens the cash shop and the player stays dead.
        Die();
        int price = int.Parse(stage.gameFailPopup.reviveCostPanelText.text);
        Assert.True(price > 0 && price <= coins);
        stage.OnRevive();
        Assert.Equal(coins - price, (int)Global.Instance.platinumCoin);
        Die();
        Assert.True(int.Parse(stage.gameFailPopup.reviveCostPanelText.text) > Math.Max(price, (int)Global.Instance.platinumCoin));
        // The launch's platform step after the licence starts the store, whose products the cash
        // shop lists; their icons, the shop's button prefabs and its place under the popup
        // controller, hidden, are the GlobalUi prefab's content (not written).
        GlobalUi.Instance.cashProductIconArray = Enumerable.Range(0, 8).Select(i => new Sprite()).ToArray();
        GlobalUi.Instance.unityInAppPurchasing.Init();
        CashShopPopupPanel shop = GlobalUi.Instance.globalPopup.cashShopPopupPanel;
        shop.ultimatePackButtonPrefab = shop.purchaseCoinButtonPrefab = Resources.Load<GameObject>("Shop/PurchaseCoinPanel");
        shop.rookiePackButtonPrefab = Resources.Load<GameObject>("Shop/RookiePackPanel");
        shop.cobraPackButtonPrefab = Resources.Load<GameObject>("Shop/CobraPackPanel");
        shop.unlimitedFuelButtonPrefab = Resources.Load<GameObject>("Shop/UnlimitedFuelPanel");
        shop.transform.SetParent(GlobalUi.Instance.globalPopup.lowerPopupController.transform, false);
        shop.gameObject.SetActive(false);
        stage.OnRevive();
        StepFrames(5);
        Assert.Equal(StageManager.GameState.GameResult, stage.gameState);
        Assert.Equal(2, StageScoreManager.Instance.GetReviveCount());
        Assert.True(shop.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheClearDialogueStartedWhenTheEventSceneLineEndsRunsToItsEnd()
    {
        LoadGameDataAndSave();
        StageManager stage = LoadStage<BasicEnemey2Work>("ElectricSoldiers");
        PlayUntil(stage, () => stage.gameState == StageManager.GameState.Playing);

        // The event scene's line over the player, whose end starts the clear dialogue.
        bool cleared = false;
        stage.dialogueController.StartDialogue(new[] { "ES_Event_1" }, () => stage.StartStageClearDialogue(() => cleared = true));
        PlayUntil(stage, () => cleared);
    }

    [Fact]
    public void MovesInFourAndEightDirectionsArriveAtTheirTarget()
    {
        foreach (FollowMove.DirectionType type in new[] { FollowMove.DirectionType.Four, FollowMove.DirectionType.Eight })
        {
            FollowMove move = new GameObject("Boss").AddComponent<FollowMove>();
            bool arrived = false;
            move.Init(3f, priority => arrived = true);
            move.directionType = type;
            move.secondFixedTargetPosition = new Vector3(2f, 1f, 0f);
            move.isFollow = true;
            StepUntil(() => arrived);
            Assert.True(Vector3.Distance(move.transform.position, move.secondFixedTargetPosition) <= 0.01f);
        }
    }

    [Fact]
    public void TimeLimitRunsOutOffNormalDifficulty()
    {
        LoadGameDataAndSave();
        Global.Instance.StartNewDifficulty("Hard");
        StageManager stage = LoadStage<BasicEnemey2Work>("ElectricSoldiers");
        PlayUntil(stage, () => stage.gameState == StageManager.GameState.Playing);
        StepFrames(5);
        Assert.Equal("02:00", stage.timeLimitViewer.text.text);

        StepUntil(() => stage.timeLimitViewer.timeResultText.gameObject.activeSelf, 7000);
        Assert.Equal(GameData.Instance.text["GamePlay_TimeLimitFail"], stage.timeLimitViewer.timeResultText.text);
        Assert.Equal(MissionManager.MissionClearType.NoClear, MissionManager.Instance.IsCompleteMission(GameData.Instance.missions["M_ES_2"], "M_ES_2", "ElectricSoldiers"));
    }
}
