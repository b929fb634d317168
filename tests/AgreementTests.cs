// The user agreement on the logo scene — asked in the listed countries until both terms are
// accepted, then on to the prologue (cutscene) or the title.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AgreementTests : GameTest
{
    static LogoManager OpenLogoScene()
    {
        SceneManager.LoadScene("Logo");
        StepFrames(1);
        // Only the manager: LogoLoadManager would start the loading sequence, which ends at the
        // licence check; the test stands behind it and calls what its callback calls.
        StandInEngine.CreateSceneObject("LogoManager", typeof(LogoManager));
        LogoManager logo = SceneSingleton<LogoManager>.Instance;
        // The scene holds the agreement panel hidden (scene content is not written).
        logo.userAgreementsGroup.SetActive(false);
        logo.Init();
        return logo;
    }

    static void SetDeviceCountry(string culture)
    {
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        // The loading sequence's NativeManager.Init asks the locale plug-in; asking again re-reads it.
        NativeManager.Instance.Init();
        UM_Location.Instance.GetLocale();
    }

    static bool Shown(string text)
    {
        return Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == text && t.gameObject.activeInHierarchy);
    }

    [Fact]
    public void InJapanBothTermsMustBeAcceptedThenThePrologueLoadsAndTheAgreementIsSaved()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            LoadGameDataAndSave();
            SetDeviceCountry("ja-JP");
            LogoManager logo = OpenLogoScene();

            // The logo clip's last event (LogoController.OnFinishLogoAnimation).
            logo.GotoNextScene();
            StepFrames(1);
            Assert.True(logo.userAgreementsGroup.activeSelf);
            Assert.False(logo.logoControllerObject.activeSelf);
            Assert.Equal(Color.gray, logo.agreementsButtonImage.color);

            // The links beside the toggles open the country's pages.
            logo.OnGotoTermsOfService();
            logo.OnGotoPrivacyPolicy();
            Assert.Contains("Application.OpenURL: " + GameData.Instance.etc.cyletixTermUrl_Japan, StandInEngine.Log);
            Assert.Contains("Application.OpenURL: " + GameData.Instance.etc.cyletixPrivacyUrl_Japan, StandInEngine.Log);

            // The toggles' change events call OnChangeToggle; one toggle is not enough.
            logo.termsToggle.isOn = true;
            logo.OnChangeToggle();
            Assert.Equal(Color.gray, logo.agreementsButtonImage.color);
            logo.OnAgreementClick();
            StepFrames(5);
            Assert.True(Shown(GameData.Instance.text["UserAgreements_CheckAgreePopup"]));
            Assert.False(Global.Instance.userAgreements);
            Assert.Equal("Logo", StandInEngine.ActiveSceneName);

            logo.privacyToogle.isOn = true;
            logo.OnChangeToggle();
            Assert.Equal(Color.white, logo.agreementsButtonImage.color);
            logo.OnAgreementClick();
            StepUntil(() => StandInEngine.ActiveSceneName == "CutScene");
            Assert.Equal("Logo", GlobalUi.Instance.sceneLoader.prevSceneName);

            // The next launch reads the agreement from the save.
            ResetStatic(typeof(Global), "m_Instance");
            Global.Instance.Init();
            Global.Instance.LoadOrSaveFirst();
            Assert.True(Global.Instance.userAgreements);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void NoAgreementOutsideTheListedCountriesOrOnceAcceptedAndThePlayedPrologueLeadsToTheTitle()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            LoadGameDataAndSave();

            // Not a listed country, prologue not played: straight to the prologue; skip does nothing.
            SetDeviceCountry("en-US");
            LogoManager logo = OpenLogoScene();
            logo.OnSkipButton();
            StepFrames(40);
            Assert.Equal("Logo", StandInEngine.ActiveSceneName);
            logo.GotoNextScene();
            StepUntil(() => StandInEngine.ActiveSceneName == "CutScene");
            Assert.False(logo);

            // Germany is listed, but the agreement was accepted before; the prologue was played.
            SetDeviceCountry("de-DE");
            Global.Instance.userAgreements = true;
            Global.Instance.GetStageOrNew("Waltz");
            logo = OpenLogoScene();
            logo.GotoNextScene();
            StepFrames(1);
            Assert.False(logo.userAgreementsGroup.activeSelf);
            StepUntil(() => StandInEngine.ActiveSceneName == "Title");
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
