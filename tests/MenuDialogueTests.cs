// Menu dialogues and radio — the dialogue that greets a new chapter, mandatory radio
// dialogues, tutorial buttons and the coupon animation of the communication panel.
using UnityEngine;
using Xunit;

public class MenuDialogueTests : GameTest
{
    static CommunicationTextBalloon Upper
    {
        get { return SceneSingleton<MainMenuManager>.Instance.communicationPanel.communicationController.upperTextBalloon; }
    }

    static CommunicationTextBalloon Lower
    {
        get { return SceneSingleton<MainMenuManager>.Instance.communicationPanel.communicationController.lowerTextBAlloon; }
    }

    [Fact]
    public void OpeningTheMenuPlaysTheNewChapterDialogueLineByLineAndKeepsItAsSeen()
    {
        LoadGameDataAndSave();
        Global.Instance.AddStageClearScore("Waltz", 10f, 0);
        Global.Instance.SaveStages();
        Assert.Equal("EnterChapter1", Global.Instance.GetNewFirstStartPointMenuDialogue(0));
        TbMainMenuScene.Open();
        MenuCommunicationPanel panel = SceneSingleton<MainMenuManager>.Instance.communicationPanel;

        // The door opens, the panel opens (its clip's end event), and the first line shows.
        StepFrames(90);
        panel.OnFinishOpen();
        Assert.Equal(Text("MenuDialogue_MD_EC1_1"), Upper.messageText.text);
        Assert.Equal(Text("Dialogue_CharacterName_Yui"), Upper.nameText.text);

        // A tap: the hero answers below.
        panel.OnTouchScreen();
        Assert.Equal(Text("MenuDialogue_MD_EC1_2"), Lower.messageText.text);

        // The last tap ends it: kept as seen, and nothing else waits.
        panel.OnTouchScreen();
        Assert.True(Global.Instance.ContainOldMenuDialogue("EnterChapter1"));
        Assert.Equal(0, Global.Instance.GetNewMenuDialogueCount());
        panel.OnFinishClose();
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void MandatoryRadioOfAClearedStagePlaysOnceThenTheRadioPicksAnOpenDialogue()
    {
        LoadGameDataAndSave();
        Global.Instance.AddStageClearScore("Waltz", 10f, 0);
        Global.Instance.AddStageClearScore("ElectricSoldiers", 30f, 1);
        Global.Instance.SaveStages();
        TbMainMenuScene.Open();
        StepFrames(90);
        TbMainMenuScene.PlayWaitingDialogues();
        MenuCommunicationPanel panel = SceneSingleton<MainMenuManager>.Instance.communicationPanel;
        RadioButtonNewMark mark = panel.radioButtonNewmark;

        // Normal's mandatory radio (its stage is cleared) is marked and comes first.
        Assert.True(mark.newMarkImage.enabled);
        mark.radioButtonController.OnClickRadio();
        panel.OnFinishOpen();
        Assert.Equal(Text("MandatoryRadio_MR1_1"), Upper.messageText.text);
        panel.OnTouchScreen();
        Assert.Equal(Text("MandatoryRadio_MR1_2"), Lower.messageText.text);
        panel.OnTouchScreen();
        panel.OnFinishClose();
        Assert.True(Global.Instance.IsShowedMandatoryRadioDialogue("MandatoryRadio1"));
        StepFrames(2);
        Assert.False(mark.newMarkImage.enabled);

        // Hard's mandatory radio doesn't play on Normal: the radio picks one of Normal's open dialogues.
        mark.radioButtonController.OnClickRadio();
        panel.OnFinishOpen();
        Assert.Contains(Upper.messageText.text, new[] { Text("Radio_R1_1"), Text("Radio_R2_1") });
        Assert.Equal(1, Global.Instance.GetLogCount("Radio"));
        Assert.False(Global.Instance.IsShowedMandatoryRadioDialogue("MandatoryRadio2"));
    }

    [Fact]
    public void TutorialButtonHoldsTheDialogueUntilTappedAndTheCouponAnimationAddsSachikasStage()
    {
        LoadGameDataAndSave();
        Global.Instance.AddStageClearScore("Waltz", 10f, 0);
        Global.Instance.SaveStages();
        Global.Instance.SetOldMenuDialogue("EnterChapter1");
        Global.Instance.AddNewMenuDialogue("FirstGetHelmet");
        Global.Instance.AddNewMenuDialogue("SachikaStageOpen");
        TbMainMenuScene.Open();
        MenuCommunicationPanel panel = SceneSingleton<MainMenuManager>.Instance.communicationPanel;

        // The inventory tab's button, which the scene lists as a tutorial button.
        GameObject itemsTab = StandInEngine.CreateSceneObject("ItemsTab", typeof(UnityEngine.UI.Button), typeof(MenuTutorialButton));
        itemsTab.transform.SetParent(StandInEngine.CreateSceneObject("LowerMenu").transform, false);
        itemsTab.GetComponent<MenuTutorialButton>().buttonType = MenuTutorialButton.ButtonType.items;
        int tabClicks = 0;
        itemsTab.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => tabClicks++);
        panel.tutorialButtonArray = new[] { itemsTab.GetComponent<MenuTutorialButton>() };
        Transform tabParent = itemsTab.transform.parent;

        // First helmet: a notice, then the items button is lifted above the panel; taps wait for it.
        StepFrames(90);
        panel.OnFinishOpen();
        Assert.Equal(panel.tutorialButtonParent, itemsTab.transform.parent);
        panel.OnTouchScreen();
        Assert.False(Global.Instance.ContainOldMenuDialogue("FirstGetHelmet"));
        itemsTab.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal(1, tabClicks);
        Assert.Equal(tabParent, itemsTab.transform.parent);
        Assert.True(Global.Instance.ContainOldMenuDialogue("FirstGetHelmet"));
        StepUntil(() => SceneSingleton<MainMenuPopupManager>.Instance.goldIncreasePopupPanel.text.text == Text("MenuDialogue_MD_FGH_1"));

        // Next in line: Sachika's stage opens with the coupon animation (its clip's events).
        panel.OnFinishOpen();
        Assert.Equal(Text("MenuDialogue_MD_SSO_1"), Upper.messageText.text);
        panel.OnTouchScreen();
        SachikaCouponAnimation coupon = panel.sachikaCouponAnimation;
        Assert.True(coupon.gameObject.activeSelf);
        Transform list = SceneSingleton<MainMenuManager>.Instance.stageScrollPanel.stageListTransform;
        int rows = list.childCount;
        coupon.OnGotoMain();
        Assert.Equal(rows + 1, list.childCount);
        Assert.Equal(Text("StageSubtitle_Sachika_V2"), list.GetChild(rows).GetComponent<StageInfoPanel>().stageNameText.text);
        coupon.OnFinishiAnimation();
        Assert.True(Global.Instance.ContainOldMenuDialogue("SachikaStageOpen"));
        Assert.False(coupon.gameObject.activeSelf);
        // The coupon step was the dialogue's last: the panel closes.
        Assert.False(panel.gameObject.activeSelf);

        // The coupon book's tab stays shut until Hard's first stage is cleared.
        MainMenuPopupManager popups = SceneSingleton<MainMenuPopupManager>.Instance;
        popups.goldIncreasePopupPanel.OnDeactive();
        GameObject couponTab = StandInEngine.CreateSceneObject("CouponTab", typeof(UnityEngine.UI.Button), typeof(SachikaCouponButton));
        couponTab.GetComponent<SachikaCouponButton>().OnButtonClick();
        StepUntil(() => popups.upperNormalPopupPanel.descriptionText.text == Text("Popup_CanOpenAfterNormalMode"));
    }
}
