// Settings — sound, joystick layout and language from the settings popup, kept in the save; the
// save/load, services and rating popups' branches.
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from LoadGameDataAndSave and calls the popup handlers directly, as the scene's
/// UI events would. It then rebuilds Global from the save to check which choices were persisted.
/// </summary>
public class SettingsTests : GameTest
{
    /// <summary>
    /// The main menu's popup manager as MainMenuManager starts it. Scene content stands in where it isn't
    /// written: each popup lies hidden under its controller.
    /// </summary>
    static MainMenuPopupManager OpenMenuPopups()
    {
        StandInEngine.CreateSceneObject("MainMenuPopupManager", typeof(MainMenuPopupManager));
        MainMenuPopupManager manager = SceneSingleton<MainMenuPopupManager>.Instance;
        manager.Init();
        // The three lower popups go under lowerPopupController. The upper confirm popup and the
        // global rating popup go under the upper controllers, and the joystick popup under the
        // global lower one.
        foreach (BasePopup popup in new BasePopup[] { manager.settingPopupPanel, manager.savePopupPanel, manager.servicesPopupPanel })
        {
            Hide(popup, manager.lowerPopupController);
        }
        Hide(manager.upperNormalPopupPanel, manager.upperPopupController);
        Hide(GlobalUi.Instance.globalPopup.joystickSettingPopupPanel, GlobalUi.Instance.globalPopup.lowerPopupController);
        Hide(GlobalUi.Instance.globalPopup.ratingPopupPanel, GlobalUi.Instance.globalPopup.upperPopupController);
        return manager;
    }

    static void Hide(BasePopup popup, PopupController controller)
    {
        // Passing false keeps the popup's local position and scale under the controller instead of
        // recomputing them to hold its world position.
        popup.transform.SetParent(controller.transform, false);
        // Starting inactive is what lets WaitShown detect the opening, since activeInHierarchy
        // becomes true only when the popup is shown.
        popup.gameObject.SetActive(false);
    }

    static void WaitShown(BasePopup popup)
    {
        // Steps frames until the popup is active, with 60 passed to StepUntil as its limit, so a
        // popup that never opens ends the wait.
        StepUntil(() => popup.gameObject.activeInHierarchy, 60);
    }

    /// <summary>Closing a popup: its close clip's end fires OnDeactive (an animation event).</summary>
    static void Closed(BasePopup popup)
    {
        // No clip plays here, so the test fires the handler itself to finish the close.
        popup.OnDeactive();
    }

    static void ReloadSave()
    {
        StepFrames(1);
        // Clearing the static instance makes the next Global.Instance a new object, so every value
        // read after LoadOrSaveFirst comes from the save, not from the live state.
        ResetStatic(typeof(Global), "m_Instance");
        Global.Instance.Init();
        Global.Instance.LoadOrSaveFirst();
    }

    [Fact]
    public void SoundJoystickAndLanguageChangesAreAppliedAndSaved()
    {
        LoadGameDataAndSave();
        StandInEngine.SceneLoader = null;
        MainMenuPopupManager manager = OpenMenuPopups();
        SettingPopupPanel settings = manager.settingPopupPanel;

        manager.ShowSettingPopup();
        WaitShown(settings);
        // A fresh save starts with sound on, and the dropdown holds one option per entry of
        // GameData.languageArray.
        Assert.True(settings.soundToggle.isOn);
        Assert.Equal(GameData.languageArray.Length, settings.languageDropdown.options.Count);
        Assert.Equal(GameData.GetGameLanguageIndex(Global.Instance.language), settings.languageDropdown.value);

        // The toggles' and dropdown's change events are wired to these handlers in the scene.
        settings.soundToggle.isOn = false;
        settings.OnToggleSound();
        Assert.False(Global.Instance.soundOn);

        settings.OnClickJoystickSetting();
        JoystickSettingPopupPanel joystick = GlobalUi.Instance.globalPopup.joystickSettingPopupPanel;
        WaitShown(joystick);
        RectTransform stick = joystick.joystickButton.GetComponent<RectTransform>();
        Assert.True(joystick.joystickToggle_Left.isOn);
        Assert.Equal(MetaData.k_JoystickButtonDefaultPosition, stick.anchoredPosition);
        joystick.joystickToggle_Left.isOn = false;
        joystick.OnToggleJoystick();
        Assert.False(Global.Instance.isLeftControl);
        // Switching to right-hand control mirrors the stick's x position: the default x becomes
        // -x, and that value is also stored in PlayerPrefs under "JoystickButtonX".
        Assert.Equal(-MetaData.k_JoystickButtonDefaultPosition.x, stick.anchoredPosition.x);
        Assert.Equal(-MetaData.k_JoystickButtonDefaultPosition.x, PlayerPrefs.GetFloat("JoystickButtonX"));
        joystick.joystickHideDPad.isOn = true;
        joystick.OnToggleHideDPad();
        // Hiding the D-pad deactivates the joystick button itself.
        Assert.False(joystick.joystickButton.gameObject.activeSelf);

        settings.languageDropdown.value = GameData.GetGameLanguageIndex(SystemLanguage.Korean);
        settings.OnLanguageDropdownValueChange();
        // Changing the language ends by loading the Title scene, so the test waits for it before
        // reading the save.
        StepUntil(() => StandInEngine.ActiveSceneName == "Title");

        ReloadSave();
        Assert.False(Global.Instance.soundOn);
        Assert.False(Global.Instance.isLeftControl);
        Assert.True(Global.Instance.joystickHideDPad);
        Assert.Equal(SystemLanguage.Korean, Global.Instance.language);
    }

    [Fact]
    public void SaveServicesAndRatingPopupsFollowSignInCountryAndChoice()
    {
        LoadGameDataAndSave();
        MainMenuPopupManager manager = OpenMenuPopups();

        // Not signed in: auto-save is dimmed; switching it off asks first, and a cancel keeps it on.
        SavePopupPanel save = manager.savePopupPanel;
        manager.ShowSavePopup();
        WaitShown(save);
        Assert.True(save.autoSaveToggle.isOn);
        // Signed out, the toggle stays on but its canvas group lets no clicks through.
        Assert.False(save.autoSaveCanvasGroup.blocksRaycasts);
        save.autoSaveToggle.isOn = false;
        save.OnToggleAutoSave();
        WaitShown(manager.upperNormalPopupPanel);
        Assert.Equal(GameData.Instance.text["MainUI_CloudPopup"], manager.upperNormalPopupPanel.descriptionText.text);
        manager.upperNormalPopupPanel.OnCancelEvent();
        // The first request is cancelled and closed, so auto-save stays on and the same popup can
        // open again for the second attempt.
        Closed(manager.upperNormalPopupPanel);
        Assert.True(save.autoSaveToggle.isOn);
        Assert.True(Global.Instance.isAutoCloudSave);
        save.autoSaveToggle.isOn = false;
        save.OnToggleAutoSave();
        WaitShown(manager.upperNormalPopupPanel);
        // This time the user confirms, which turns auto-save off.
        manager.upperNormalPopupPanel.OnConfirmEvent();
        Assert.False(Global.Instance.isAutoCloudSave);
        save.OnCancelEvent();
        Closed(save);

        // Services: log-in offered while signed out; the commercial-law link only in Japan.
        ServicesPopupPanel services = manager.servicesPopupPanel;
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // The culture is changed only while the services popup opens, and the finally block
            // restores it even if the wait fails. The asserts after the restore show the country
            // choice is made during the opening.
            CultureInfo.CurrentCulture = new CultureInfo("ja-JP");
            manager.ShowServicesPopup();
            WaitShown(services);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.True(services.loginButtonObject.activeSelf);
        Assert.False(services.logoutButtonObject.activeSelf);
        Assert.True(services.commercialLawOrUseAgeObject.activeSelf);
        Assert.Equal(GameData.Instance.text["ServiceCommercialLaw"], services.CommercialLawOrUseAgeText.text);

        // Rating: "later" asks again another time, "rate" is final; both kept in the save.
        GlobalPopup popups = GlobalUi.Instance.globalPopup;
        popups.ShowRatingPopupPanel();
        WaitShown(popups.ratingPopupPanel);
        popups.ratingPopupPanel.OnLaterEvent();
        // "Later" stores Remind, so the rating popup can be shown again.
        Assert.Equal(Global.RateUs.Remind, Global.Instance.rateUs);
        Closed(popups.ratingPopupPanel);
        popups.ShowRatingPopupPanel();
        WaitShown(popups.ratingPopupPanel);
        // Confirming on the second showing replaces Remind with Rated, which the reload below
        // checks.
        popups.ratingPopupPanel.OnConfirmEvent();

        ReloadSave();
        Assert.Equal(Global.RateUs.Rated, Global.Instance.rateUs);
        Assert.False(Global.Instance.isAutoCloudSave);
    }
}
