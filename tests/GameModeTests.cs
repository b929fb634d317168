// Game modes — the weekly list, the first visit's dialogue, the weekend rule, entering a mode
// and what keeps one shut.
using System;
using UnityEngine;
using Xunit;

public class GameModeTests : GameTest
{
    static bool Weekend
    {
        get { return DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday; }
    }

    /// <summary>Cleared stages, then the main menu opened and the dialogues they bring played.</summary>
    static void OpenMenuAfterClearing(params string[] stageIds)
    {
        Global.Instance.AddStageClearScore("Waltz", 10f, 0);
        foreach (string stageId in stageIds)
        {
            Global.Instance.AddStageClearScore(stageId, 30f, 1);
        }
        Global.Instance.SaveStages();
        TbMainMenuScene.Open();
        StepFrames(90);
        TbMainMenuScene.PlayWaitingDialogues();

        // Then the notice of chapter 2, which the clears opened; its clip's end closes it.
        GoldIncreasePopupPanel notice = SceneSingleton<MainMenuPopupManager>.Instance.goldIncreasePopupPanel;
        StepUntil(() => notice.text.text == Text("Popup_CanEnterChapter"));
        notice.OnDeactive();
    }

    /// <summary>
    /// The modes page (a tab page of the menu; its prefab and the list entry's aren't written), as
    /// its tab button shows it.
    /// </summary>
    static GameModePanel ShowGameModePanel()
    {
        GameObject entry = Resources.Load<GameObject>("GameModeInfoPanel");
        entry.GetComponent<GameModeInfoPanel>().lockObject.SetActive(false);
        entry.GetComponent<GameModeInfoPanel>().clearedMark.SetActive(false);
        GameObject page = Resources.Load<GameObject>("GameModePanel");
        page.GetComponent<GameModePanel>().gameModeInfoObject = entry;
        return UnityEngine.Object.Instantiate(page).GetComponent<GameModePanel>();
    }

    [Fact]
    public void FirstVisitIntroducesTheModesAndAnOpenModeIsEnteredOnTheWeekend()
    {
        LoadGameDataAndSave();
        OpenMenuAfterClearing("ElectricSoldiers", "RifleSoldiers");
        MenuCommunicationPanel radio = SceneSingleton<MainMenuManager>.Instance.communicationPanel;

        // The list: each mode with its level limit and title; the countdown shows on the weekend only.
        GameModePanel page = ShowGameModePanel();
        GameModeInfoPanel[] entries = page.gameModeListTransform.GetComponentsInChildren<GameModeInfoPanel>();
        Assert.Equal(GameData.Instance.gameModes.Count, entries.Length);
        GameModeInfo mode = GameData.Instance.gameModes["GameMode1"];
        Assert.Equal(Text(mode.titleNameTextId), entries[0].stageNameText.text);
        Assert.Equal("Lv. " + mode.levelLimit, entries[0].levelLimitText.text);
        Assert.False(entries[0].lockObject.activeSelf);
        Assert.True(entries[1].lockObject.activeSelf);
        Assert.Equal(Weekend, page.remainTimeText.gameObject.activeSelf);
        Assert.Equal(!Weekend, page.noEventTimeText.gameObject.activeSelf);

        // The first visit's dialogue, kept as seen when it closes.
        radio.OnFinishOpen();
        Assert.Equal(Text("MenuDialogue_MD_FEGM_1"), radio.communicationController.upperTextBalloon.messageText.text);
        radio.OnTouchScreen();
        radio.OnFinishClose();
        Assert.True(Global.Instance.ContainOldMenuDialogue("FirstEnterGameMode"));

        // The entry's popup: title and fuel cost; enterable on the weekend.
        entries[0].OnButtonClicked();
        GameModeEnterPopup popup = SceneSingleton<MainMenuPopupManager>.Instance.gameModeEnterPopupPanel;
        StepUntil(() => popup.titleNameText.text == Text(mode.titleNameTextId));
        Assert.Equal(mode.costFuel.ToString(), popup.fuelCostText.text);
        Assert.Equal(Weekend, popup.enterButton.gameObject.activeSelf);
        (Weekend ? popup.confirmButton : popup.disableEnterButton).onClick.Invoke();
        if (Weekend)
        {
            StepUntil(() => StandInEngine.ActiveSceneName == "GamePlay");
            Assert.Equal(GameData.Instance.FindStartGameModeId("GameMode1"), (string)Global.Instance.stageId);
            Assert.True(Global.Instance.isBackGameMode);
        }
        else
        {
            MainMenuPopupManager popups = SceneSingleton<MainMenuPopupManager>.Instance;
            StepUntil(() => popups.upperNormalPopupPanel.descriptionText.text == Text("GameMode_NoEventTime"));
            Assert.Equal("MainMenu", StandInEngine.ActiveSceneName);
        }
    }

    [Fact]
    public void ClearedModeIsNotPlayedAgainAndALowLevelCantEnter()
    {
        LoadGameDataAndSave();
        OpenMenuAfterClearing("ElectricSoldiers", "RifleSoldiers", "Ulrich", "GameMode1");
        MainMenuPopupManager popups = SceneSingleton<MainMenuPopupManager>.Instance;
        GameModeInfoPanel[] entries = ShowGameModePanel().gameModeListTransform.GetComponentsInChildren<GameModeInfoPanel>();

        // The cleared mode is marked and only says so.
        Assert.True(entries[0].clearedMark.activeSelf);
        entries[0].OnButtonClicked();
        StepUntil(() => popups.upperNormalPopupPanel.descriptionText.text == Text("GameMode_AlreadyClear"));
        popups.upperNormalPopupPanel.OnDeactive();

        // The next mode is open (its stage is cleared) but above the player's level: its popup
        // offers only the shut button, which says why (on a weekday, that it's no event day).
        GameModeInfo mode = GameData.Instance.gameModes["GameMode2"];
        Assert.True(Global.Instance.level < mode.levelLimit);
        Assert.False(entries[1].lockObject.activeSelf);
        entries[1].OnButtonClicked();
        GameModeEnterPopup popup = popups.gameModeEnterPopupPanel;
        StepUntil(() => popup.titleNameText.text == Text(mode.titleNameTextId));
        Assert.True(popup.disableEnterButton.gameObject.activeSelf);
        Assert.False(popup.enterButton.gameObject.activeSelf);
        popup.disableEnterButton.onClick.Invoke();
        string reason = Weekend ? string.Format(Text("GameMode_CantEnterLowLevel"), mode.levelLimit) : Text("GameMode_NoEventTime");
        StepUntil(() => popups.upperNormalPopupPanel.descriptionText.text == reason);
        StepFrames(30);
        Assert.Equal("MainMenu", StandInEngine.ActiveSceneName);
    }
}
