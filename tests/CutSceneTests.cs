// Cutscenes — the prologue's cuts, narration and chapter title, a chapter's cutscene played once
// on the way to the menu after its last stage, and its replay from the main menu's cutscene menu.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CutSceneTests : GameTest
{
    public CutSceneTests()
    {
        StandInEngine.SceneLoader = CreateScene;
    }

    /// <summary>The CutScene scene's roots (the start program's table).</summary>
    static void CreateScene(string sceneName)
    {
        if (sceneName == "CutScene")
        {
            StandInEngine.CreateSceneObject("CutSceneLoadManager", typeof(CutSceneLoadManager));
            StandInEngine.CreateSceneObject("CutSceneManager", typeof(CutSceneManager));
        }
    }

    /// <summary>
    /// The CutScene scene (loaded unless a scene change has just loaded it), its loading sequence
    /// run up to the licence check (refused), then the scene's own step that follows the check:
    /// which cutscene to show.
    /// </summary>
    static void OpenCutSceneScene()
    {
        if (StandInEngine.ActiveSceneName != "CutScene")
        {
            SceneManager.LoadScene("CutScene");
            StandInEngine.Step();
        }
        StepUntil(() => Global.Instance.appLicensingState < 0);
        typeof(CutSceneLoadManager).GetMethod("OnDownloadCutScene", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(SceneSingleton<CutSceneLoadManager>.Instance, null);
    }

    /// <summary>
    /// The cutscene's bundle is loaded by the scene's loader, which places its cutscene under the
    /// canvas and starts the manager; its cuts (art and animation) aren't written, so that start
    /// finds no cut. Cuts carrying CutScene with the given narration text ids are put into the
    /// loaded cutscene, and the manager is started again.
    /// </summary>
    static CutScene[] StartCuts(params string[][] narrations)
    {
        CutSceneManager manager = SceneSingleton<CutSceneManager>.Instance;
        StepUntil(() => manager.cutSceneGroupTransform != null);
        Assert.Same(SceneSingleton<CutSceneLoadManager>.Instance.uiCanvas.transform, manager.cutSceneGroupTransform.parent);
        CutScene[] cuts = new CutScene[narrations.Length];
        for (int i = 0; i < narrations.Length; i++)
        {
            cuts[i] = StandInEngine.CreateSceneObject("Cut" + i, typeof(CutScene)).GetComponent<CutScene>();
            cuts[i].narrationTextIdArray = narrations[i];
            cuts[i].transform.SetParent(manager.cutSceneGroupTransform, false);
        }
        manager.Init();
        return cuts;
    }

    [Fact]
    public void ProloguePlaysItsCutsWithNarrationAndTitleThenStartsTheFirstStage()
    {
        LoadGameDataAndSave();
        OpenCutSceneScene();
        Assert.Equal("CutScene0", SceneSingleton<CutSceneLoadManager>.Instance.cutSceneId);
        Assert.False(SceneSingleton<CutSceneLoadManager>.Instance.isCutSceneByMainMenu);

        // Two lines of the Text sheet stand for the first cut's narration (the cut's own isn't written).
        CutScene[] cuts = StartCuts(new[] { "Dialogue_T_Start_1", "Dialogue_T_Start_2" }, new string[0]);
        CutSceneNarration narration = SceneSingleton<CutSceneManager>.Instance.cutSceneNarration;
        Assert.True(cuts[0].gameObject.activeSelf);
        Assert.False(cuts[1].gameObject.activeSelf);

        // The cut's clip ends: its narration, line by line (the text clip's events set the text
        // and finish it); taps before a line finishes are ignored.
        cuts[0].OnFinishCut();
        Assert.True(narration.gameObject.activeSelf);
        narration.SetText();
        Assert.Equal(GameData.Instance.text["Dialogue_T_Start_1"], narration.narrationText.text);
        narration.OnNextButton();
        narration.FinishNarration();
        narration.OnNextButton();
        narration.SetText();
        Assert.Equal(GameData.Instance.text["Dialogue_T_Start_2"], narration.narrationText.text);
        Assert.True(cuts[0].gameObject.activeSelf);
        narration.FinishNarration();
        narration.OnNextButton();
        Assert.False(cuts[0].gameObject.activeSelf);
        Assert.True(cuts[1].gameObject.activeSelf);
        Assert.False(narration.gameObject.activeSelf);

        // A cut without narration waits for one tap, then the prologue's chapter title shows.
        cuts[1].OnFinishCut();
        narration.OnNextButton();
        ChapterTitle title = SceneSingleton<CutSceneManager>.Instance.chapterTitle;
        Assert.True(title.gameObject.activeSelf);
        Assert.Equal(GameData.Instance.text["ChapterName_Prologue"], title.chapterNameText.text);

        // The title's clip ends: on to the first stage, which the prologue is.
        title.SendMessage("OnFinishChapterTitle");
        StepUntil(() => StandInEngine.ActiveSceneName == "GamePlay");
        Assert.Equal("Waltz", (string)Global.Instance.stageId);
    }

    [Fact]
    public void ChapterCutScenePlaysOnceOnTheWayToTheMenuAfterItsLastStageAndReplaysFromTheCutSceneMenu()
    {
        LoadGameDataAndSave();
        // The prologue played and chapter 1 cleared up to its last stage, whose first clear is this result.
        string[] stageIds = GameData.Instance.chapters["1"].stageIdArray;
        Global.Instance.AddStageClearScore("Waltz", 10f, 0);
        for (int i = 0; i < stageIds.Length - 1; i++)
        {
            Global.Instance.AddStageClearScore(stageIds[i], 10f, 0);
        }
        string lastStageId = stageIds[stageIds.Length - 1];
        Global.Instance.stageId = lastStageId;
        GameResultManager result = GameResultTests.CreateResultScene();
        GameResultPopupManager resultPopups = SceneSingleton<GameResultPopupManager>.Instance;
        SceneSingleton<GameResultLoadManager>.Instance.SendMessage("OnLoadAll");
        StepUntil(() => resultPopups.sachikaCouponPopop.gameObject.activeSelf);
        GameResultTests.Confirm(resultPopups.sachikaCouponPopop);
        StepFrames(220);

        // The result screen's way to the menu plays chapter 1's cutscene first.
        result.OnFinishAndGotoMainMenu();
        StepUntil(() => StandInEngine.ActiveSceneName == "CutScene");
        OpenCutSceneScene();
        Assert.Equal("1", SceneSingleton<CutSceneLoadManager>.Instance.chapterId);
        Assert.Equal("CutScene1", SceneSingleton<CutSceneLoadManager>.Instance.cutSceneId);
        Assert.False(Global.Instance.IsPlayedCutScene("1"));

        // Its end: the title shows the next chapter, then the menu, where chapter 2 opens.
        CutScene[] cuts = StartCuts(new string[0]);
        cuts[0].OnFinishCut();
        SceneSingleton<CutSceneManager>.Instance.cutSceneNarration.OnNextButton();
        ChapterTitle title = SceneSingleton<CutSceneManager>.Instance.chapterTitle;
        Assert.Equal(GameData.Instance.text[GameData.Instance.chapters["2"].chapterNameTextId], title.chapterNameText.text);
        title.SendMessage("OnFinishChapterTitle");
        StepUntil(() => StandInEngine.ActiveSceneName == "MainMenu");
        Assert.True(Global.Instance.IsPlayedCutScene("1"));

        // The cutscene menu (a tab page of the menu; its prefab isn't written) lists it, marked new.
        TbMainMenuScene.Open();
        Assert.Equal("2", Global.Instance.chapterId);
        Assert.Equal(Global.OpenState.Open, Global.Instance.GetChapterState("2"));
        GameObject panelPrefab = Resources.Load<GameObject>("CutSceneMenuPanel");
        panelPrefab.GetComponent<CutSceneMenuPanel>().cutsceneInfoObject = Resources.Load<GameObject>("CutSceneMenuButton");
        CutSceneMenuPanel panel = Object.Instantiate(panelPrefab).GetComponent<CutSceneMenuPanel>();
        CutSceneMenuButton[] buttons = panel.gridLayoutGroup.GetComponentsInChildren<CutSceneMenuButton>();
        Assert.Single(buttons);
        var text = GameData.Instance.text;
        Assert.Equal(text["ChapterNumLong_1"] + " " + text["ChapterName_1"], buttons[0].nameText.text);
        Assert.True(buttons[0].newMark.activeSelf);
        Assert.Equal(text["ChapterNumLongTextId_Prologue"] + " " + text["ChapterName_Prologue"], panel.prologueButton.nameText.text);
        Assert.False(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.CutScene, "1"));

        // Replay: the cutscene again, by the menu, then skipped straight back to the menu.
        buttons[0].OnButtonClick();
        StepUntil(() => StandInEngine.ActiveSceneName == "CutScene");
        OpenCutSceneScene();
        Assert.True(SceneSingleton<CutSceneLoadManager>.Instance.isCutSceneByMainMenu);
        Assert.Equal(GameData.Instance.chapters["1"].cutSceneId, SceneSingleton<CutSceneLoadManager>.Instance.cutSceneId);
        cuts = StartCuts(new string[0], new string[0]);
        cuts[0].OnGotoMainMenu();
        StepUntil(() => StandInEngine.ActiveSceneName == "MainMenu");
        Assert.True(Global.Instance.isBackWhenCutSceneByMainMenu);
        Assert.False(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.CutScene, "1"));
    }
}
