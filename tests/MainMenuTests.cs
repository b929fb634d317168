// Main menu — stage selection by difficulty, chapter and floor, locked chapters, stage enter popup, a scroll list snapping to its cells.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main menu scene as the start program loads it (its root components), opened behind the
/// licence check, for the menu tests (cutscene menu, stage selection, menu dialogues, game modes).
/// </summary>
internal static class TbMainMenuScene
{
    const BindingFlags k_Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>A component of the game that the scene puts beside another on the same object.</summary>
    public static T Give<T>(Component beside) where T : Component
    {
        T found = beside.GetComponent<T>();
        return found != null ? found : beside.gameObject.AddComponent<T>();
    }

    /// <summary>An atlas image with its pivot fixer beside it, showing a blank sprite.</summary>
    static void Pivot(UnityEngine.UI.Image image)
    {
        Give<AtlasPivotToPositionOnce>(image);
        image.sprite = new Sprite();
    }

    /// <summary>The art the scene lists in arrays (sprite frames, sound clips): one blank each.</summary>
    public static void FillArtArrays(GameObject go)
    {
        foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
        {
            foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Array current = field.GetValue(behaviour) as Array;
                if ((field.FieldType == typeof(Sprite[]) || field.FieldType == typeof(AudioClip[])) && (current == null || current.Length == 0))
                {
                    Array blank = Array.CreateInstance(field.FieldType.GetElementType(), 1);
                    blank.SetValue(Activator.CreateInstance(field.FieldType.GetElementType()), 0);
                    field.SetValue(behaviour, blank);
                }
            }
        }
    }

    /// <summary>
    /// The main menu loaded as the start program loads it, its loading sequence run up to the
    /// licence check (refused), then the menu's own step that follows the check.
    /// </summary>
    public static void Open()
    {
        Action<string> sceneLoader = StandInEngine.SceneLoader;
        StandInEngine.SceneLoader = CreateScene;
        SceneManager.LoadScene("MainMenu");
        StandInEngine.Step();
        StandInEngine.SceneLoader = sceneLoader;
        for (int i = 0; i < 300 && Global.Instance.appLicensingState >= 0; i++)
        {
            StandInEngine.Step();
        }
        Assert.True(Global.Instance.appLicensingState < 0);

        // What the licence check's success would call: the menu's own load step.
        typeof(MainMenuLoadManager).GetMethod("OnLoadAll", k_Private).Invoke(SceneSingleton<MainMenuLoadManager>.Instance, null);
    }

    /// <summary>
    /// The menu dialogues waiting (new chapter, cleared stages) play one after another once the door
    /// has opened, each tapped through (the panel's open and close clips end with their events).
    /// </summary>
    public static void PlayWaitingDialogues()
    {
        MenuCommunicationPanel radio = SceneSingleton<MainMenuManager>.Instance.communicationPanel;
        for (int dialogue = 0; dialogue < 10 && Global.Instance.GetNewMenuDialogueCount() > 0; dialogue++)
        {
            string startPoint = Global.Instance.GetNewFirstStartPointMenuDialogue(0);
            radio.OnFinishOpen();
            for (int tap = 0; tap < 10 && !Global.Instance.ContainOldMenuDialogue(startPoint); tap++)
            {
                radio.OnTouchScreen();
            }
            radio.OnFinishClose();
        }
        Assert.Equal(0, Global.Instance.GetNewMenuDialogueCount());
    }

    /// <summary>
    /// The scene's roots (the start program's table), with what the scene holds that isn't written
    /// (prefabs, art, components beside others, its hierarchy) set before anything wakes.
    /// </summary>
    static void CreateScene(string sceneName)
    {
        StandInEngine.CreateSceneObject("MainMenuLoadManager", typeof(MainMenuLoadManager), typeof(AtlasContainer));
        MainMenuManager menu = StandInEngine.CreateSceneObject("MainMenuManager", typeof(MainMenuManager)).GetComponent<MainMenuManager>();
        MainMenuPopupManager popups = StandInEngine.CreateSceneObject("MainMenuPopupManager", typeof(MainMenuPopupManager)).GetComponent<MainMenuPopupManager>();

        // The menu's tab pages (stages, shop, inventory, etc.) are the tab scroller's children; the
        // inventory's panels are on its page.
        Transform[] tabs = new Transform[4];
        for (int tab = 0; tab < tabs.Length; tab++)
        {
            tabs[tab] = StandInEngine.CreateSceneObject("Tab" + tab, typeof(RectTransform)).transform;
            tabs[tab].SetParent(menu.tabScrollPanel.transform, false);
            tabs[tab].gameObject.SetActive(tab == 0);
        }
        foreach (Component panel in new Component[] { menu.inventoryMenuPanel, menu.primaryWeaponPanel, menu.secondaryWeaponPanel, menu.helmetPanel })
        {
            panel.transform.SetParent(tabs[2], false);
        }
        StageScrollPanel stages = menu.stageScrollPanel;
        stages.chapterBarPrefab = Resources.Load<GameObject>("ChapterBarPanel");
        stages.lockedChapterPrefab = Resources.Load<GameObject>("LockedChapterPanel");
        stages.stageInfoPrefab = Resources.Load<GameObject>("StageInfoPanel");
        FillArtArrays(stages.stageInfoPrefab);

        // Each popup sits under the controller whose queue shows it (it hands on to the next one on close).
        foreach (BasePopup upper in new BasePopup[] { popups.upperNormalPopupPanel, popups.chargeFuelPopupPanel, popups.goldIncreasePopupPanel })
        {
            upper.transform.SetParent(popups.upperPopupController.transform, false);
        }
        foreach (BasePopup lower in new BasePopup[] { popups.stageEnterPopupPanel, popups.gameModeEnterPopupPanel, popups.normalPopupPanel, popups.difficultyPopupPanel })
        {
            lower.transform.SetParent(popups.lowerPopupController.transform, false);
        }

        // Components the scene puts beside others.
        Pivot(menu.helmetIconImage_UpperMenu);
        Pivot(popups.stageEnterPopupPanel.helmetImage);
        Give<AutoPositionByTextWidth>(popups.stageEnterPopupPanel.clearTimeValueText);
        Give<AutoPositionByTextWidth>(popups.stageEnterPopupPanel.totalRunValueText);
        Give<AutoPositionByTextWidth>(popups.stageEnterPopupPanel.totalUseBombValueText);
        Give<AutoPositionByTextWidth>(popups.stageEnterPopupPanel.missionValueText);
        Pivot(popups.gameModeEnterPopupPanel.helmetImage);
        MenuCommunicationPanel radio = menu.communicationPanel;
        Give<SoundWave>(radio.soundWaveObject.transform).rightLightImage = radio.soundWaveObject.GetComponent<UnityEngine.UI.Image>();
        Pivot(radio.communicationController.upperTextBalloon.profileImage);
        Pivot(radio.communicationController.lowerTextBAlloon.profileImage);

        // The radio button sits on the menu, not inside the panel it opens; the radio points at the
        // inventory's weapon panel; the daily box panel opens on demand.
        radio.radioButtonNewmark.transform.SetParent(menu.transform, false);
        radio.secondaryWaponPanel.gameObject.SetActive(false);
        radio.waponInfoPanel.gameObject.SetActive(false);
        radio.secondaryWaponPanel = menu.secondaryWeaponPanel;
        radio.waponInfoPanel = menu.secondaryWeaponPanel.weaponInfoPanel;
        menu.dailyBoxPanel.gameObject.SetActive(false);
        foreach (GameObject go in StandInEngine.AllObjects)
        {
            FillArtArrays(go);
            foreach (ImageColorLooper looper in go.GetComponents<ImageColorLooper>())
            {
                looper.loopColorArray = new[] { Color.white };
                looper.loopIntervalArray = new[] { 0.5f };
            }
        }
    }
}

public class MainMenuTests : GameTest
{
    /// <summary>The prologue stage cleared, as the first play leaves the save before the main menu.</summary>
    static void ClearPrologue()
    {
        Global.Instance.AddStageClearScore("Waltz", 10f, 0);
        Global.Instance.SaveStages();
    }

    [Fact]
    public void AFlungListSnapsToTheNearestCellOnEitherAxis()
    {
        foreach (GridLayoutGroup.Axis axis in new[] { GridLayoutGroup.Axis.Horizontal, GridLayoutGroup.Axis.Vertical })
        {
            // A 600 by 600 view over ten cells of 200, resting at the start.
            ScrollRect scroll = new GameObject("List", typeof(RectTransform)).AddComponent<ScrollRect>();
            scroll.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 600f);
            scroll.content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
            for (int i = 0; i < 10; i++)
            {
                new GameObject("Cell", typeof(RectTransform)).transform.SetParent(scroll.content);
            }
            UICenterOnChild snap = scroll.gameObject.AddComponent<UICenterOnChild>();
            snap.type = axis;
            snap.targetScrollRect = scroll;
            snap.cellSize = 200f;
            StepFrames(1);

            // Flung 2.25 cells forward (a horizontal list's content moves left, a vertical one's
            // up), it settles two cells on.
            Vector2 forward = axis == GridLayoutGroup.Axis.Horizontal ? new Vector2(-1f, 0f) : new Vector2(0f, 1f);
            snap.OnBeginDrag(new PointerEventData(null));
            scroll.content.anchoredPosition = forward * 450f;
            snap.OnEndDrag(new PointerEventData(null));
            StepUntil(() => scroll.content.anchoredPosition == forward * 400f);
        }
    }

    [Fact]
    public void StageListShowsTheOpenChapterAndTheEnterPopupLeadsIntoTheStage()
    {
        LoadGameDataAndSave();
        ClearPrologue();
        TbMainMenuScene.Open();
        StepFrames(5);
        // The helmet icon comes from the atlas folder that the menu's load read (data/Resources).
        Assert.Equal(Global.Instance.helmetIdForResourceLoad, SceneSingleton<MainMenuManager>.Instance.helmetIconImage_UpperMenu.sprite.name);

        // Chapter 1 (open) with its stages by floor, then chapter 2 as one locked block.
        Transform list = SceneSingleton<MainMenuManager>.Instance.stageScrollPanel.stageListTransform;
        ChapterInfo chapter1 = GameData.Instance.chapters["1"];
        ChapterBarPanel bar1 = list.GetChild(0).GetComponent<ChapterBarPanel>();
        Assert.Equal(Text(chapter1.chapterNumShortTextId), bar1.chapterNoText.text);
        Assert.Equal(Text(chapter1.chapterNameTextId), bar1.chapterNameText.text);
        StageInfoPanel[] rows = list.GetComponentsInChildren<StageInfoPanel>();
        Assert.Equal(chapter1.stageIdArray.Length, rows.Length);
        StageInfo first = GameData.Instance.stages[chapter1.stageIdArray[0]];
        Assert.Equal(Text("DifficultyFloorPrefix_Normal") + first.floorNumber, rows[0].floorText.text);
        Assert.Equal(Text(first.subtitleNameTextId), rows[0].stageNameText.text);
        ChapterBarPanel bar2 = list.GetChild(list.childCount - 2).GetComponent<ChapterBarPanel>();
        Assert.Equal(Text(GameData.Instance.chapters["2"].chapterNumLongTextId), bar2.chapterLongNoText.text);
        Assert.Equal(string.Empty, bar2.chapterNameText.text);
        Assert.NotNull(list.GetChild(list.childCount - 1).GetComponent<LockedChapterPanel>());

        // The first stage's row opens the enter popup: title, floor and fuel cost.
        string stageId = chapter1.stageIdArray[0];
        rows[0].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        StageEnterPopupPanel popup = SceneSingleton<MainMenuPopupManager>.Instance.stageEnterPopupPanel;
        StepUntil(() => popup.titleNameText.text == Text(first.titleNameTextId));
        Assert.Equal(Text("DifficultyFloorPrefix_Normal") + first.floorNumber, popup.floorText.text);
        Assert.Equal(first.costFuel.ToString(), popup.fuelCostText.text);
        Assert.True(popup.enterButton.interactable);

        // Enough fuel: the enter button (the popup's confirm button) takes it in through the door.
        Assert.True(Global.Instance.GetFuel() >= first.costFuel);
        popup.confirmButton.onClick.Invoke();
        StepUntil(() => StandInEngine.ActiveSceneName == "GamePlay");
        Assert.Equal(GameData.Instance.FindStartStageId(stageId), (string)Global.Instance.stageId);
    }

    [Fact]
    public void LockedStagesAndChaptersAreRefusedAndMissingFuelAsksForACharge()
    {
        LoadGameDataAndSave();
        ClearPrologue();
        TbMainMenuScene.Open();
        MainMenuPopupManager popups = SceneSingleton<MainMenuPopupManager>.Instance;
        string[] stageIds = GameData.Instance.chapters["1"].stageIdArray;

        // The second stage waits for the first to be cleared.
        SceneSingleton<MainMenuManager>.Instance.StageSelected(stageIds[1]);
        StepUntil(() => popups.upperNormalPopupPanel.descriptionText.text == Text("Popup_BlockEnterStage"));

        // The locked chapter's block, once the first notice is closed (its clip's end event).
        Transform list = SceneSingleton<MainMenuManager>.Instance.stageScrollPanel.stageListTransform;
        list.GetChild(list.childCount - 1).GetComponent<LockedChapterPanel>().OnLockedChapterPopup();
        popups.upperNormalPopupPanel.OnDeactive();
        StepUntil(() => popups.upperNormalPopupPanel.descriptionText.text == Text("Popup_BlockEnterChapter"));
        popups.upperNormalPopupPanel.OnDeactive();

        // An open stage costing more fuel than there is: a charge is offered, the stage isn't entered.
        Global.Instance.DecreaseFuel((int)Global.Instance.GetFuel());
        Assert.True(GameData.Instance.stages[stageIds[0]].costFuel > (int)Global.Instance.GetFuel());
        SceneSingleton<MainMenuManager>.Instance.StageSelected(stageIds[0]);
        StepUntil(() => popups.stageEnterPopupPanel.titleNameText.text == Text(GameData.Instance.stages[stageIds[0]].titleNameTextId));
        popups.stageEnterPopupPanel.confirmButton.onClick.Invoke();
        string noFuel = string.Format(Text("FuelNotEnough"), Global.Instance.platinumCoin.ToString("#,##0"));
        StepUntil(() => popups.chargeFuelPopupPanel.descriptionText.text == noFuel);
        StepFrames(60);
        Assert.Equal("MainMenu", StandInEngine.ActiveSceneName);
    }

    [Fact]
    public void ClearingNormalOpensHardWhoseFloorsAreListedAndTheDifficultyPopupSwitchesBack()
    {
        LoadGameDataAndSave();
        ClearPrologue();
        Global.Instance.AddStageClearScore(GameData.Instance.GetLastStageIdInCurrentDifficulty(), 60f, 1);
        Global.Instance.SaveStages();
        TbMainMenuScene.Open();

        // The menu's load opened Hard and moved onto it: its first chapter's floors are listed.
        Assert.Equal("Hard", Global.Instance.difficultyId);
        ChapterInfo hardChapter = GameData.Instance.chapters[GameData.Instance.GetFirstChapterId("Hard")];
        StageInfoPanel[] rows = SceneSingleton<MainMenuManager>.Instance.stageScrollPanel.stageListTransform.GetComponentsInChildren<StageInfoPanel>();
        Assert.Equal(hardChapter.stageIdArray.Length, rows.Length);
        Assert.Equal(Text("DifficultyFloorPrefix_Hard") + GameData.Instance.stages[hardChapter.stageIdArray[0]].floorNumber, rows[0].floorText.text);

        // The difficulty popup offers Hard (unlocked); choosing Normal saves it and reloads the menu.
        DifficultyPopupPanel difficulty = SceneSingleton<MainMenuPopupManager>.Instance.difficultyPopupPanel;
        difficulty.evilButton.interactable = false; // as the scene leaves it until the popup's Init
        SceneSingleton<MainMenuManager>.Instance.OnDifficultyPopup();
        StepUntil(() => difficulty.evilButton.interactable);
        difficulty.OnSelectNormalDifficulty();
        StepUntil(() => StandInEngine.ActiveSceneName == "MainMenu" && !SceneSingleton<MainMenuManager>.hasInstance);

        ResetStatic(typeof(Global), "m_Instance");
        Global.Instance.Init();
        Global.Instance.LoadOrSaveFirst();
        Assert.Equal("Normal", Global.Instance.difficultyId);
        Assert.True(Global.Instance.ContainDifficulty("Hard"));
    }
}
