/*
 * Gates the move from the logo screen to the next scene. GotoNextScene starts a coroutine that
 * waits frame by frame until GameData reports it is initialized, then either shows the
 * user-agreement panel or moves on at once. The agreement toggles and buttons, wired to the public
 * handlers, finish that path through GotoNextSceneWithOutCheck. That method sends the player to
 * the title scene if the prologue has been played, otherwise to the cutscene scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoManager : SceneSingleton<LogoManager>
{
    public GameObject logoControllerObject;
    public GameObject userAgreementsGroup;
    public Toggle termsToggle;
    public Toggle privacyToogle;
    public Image agreementsButtonImage;
    public Text agreementsButtonText;

    public void Init()
    {
        NativeManager.Instance.StartLoginGameService();

        UnityAnalytics.Instance.CustomEvent("Logo");

        Global.Instance.SetFunnelStep(Global.FunnelStep.FtueStart);
    }

    public void OnSkipButton()
    {
        // Skipping is ignored until game data has loaded, and does nothing at all while the
        // prologue has not been played.
        if (GameData.Instance.isInitialized == false)
        {
            return;
        }

        if (Global.Instance.IsPlayedPrologue())
        {
            GlobalUi.Instance.sceneLoader.GotoTitle();
        }
    }

    // -------------------- Private --------------------

    public void GotoNextScene()
    {
        // A coroutine is used because the check may have to wait several frames for GameData to
        // finish initializing.
        StartCoroutine(CheckAndGotoNextScene());
    }

    private System.Collections.IEnumerator CheckAndGotoNextScene()
    {
        while (GameData.Instance.isInitialized == false)
        {
            yield return null;
        }

        // The panel appears only while the player has not agreed and the country code is one of
        // the four listed; the button starts grey because both toggles must be on before it looks
        // enabled.
        if (!Global.Instance.userAgreements && IsNeedUseAgreement())
        {
            logoControllerObject.SetActive(false);
            userAgreementsGroup.SetActive(true);
            SetAgreementsButtonVisual(false);

            GlobalUi.Instance.spectrum.ActivityEvent(string.Empty, "nx_terms_view", string.Empty);
            // Navigation now continues only from OnAgreementClick.
            yield break;
        }
        
        GotoNextSceneWithOutCheck();
    }

    private void SetAgreementsButtonVisual(bool likeEnable)
    {
        if (likeEnable)
        {
            agreementsButtonImage.color = Color.white;
            agreementsButtonText.color = Color.white;
        }
        else
        {
            agreementsButtonImage.color = Color.gray;
            agreementsButtonText.color = Color.gray;
        }
    }

    private bool IsNeedUseAgreement()
    {
        string countryCode = Utils.GetCountryCode();

        if (countryCode == "JP" || countryCode == "KR" || countryCode == "TW" || countryCode == "DE")
        {
            return true;
        }
        return false;
    }

    private void GotoNextSceneWithOutCheck()
    {
        if (Global.Instance.IsPlayedPrologue())
        {
            GlobalUi.Instance.sceneLoader.GotoTitle();
        }
        else
        {
            CutSceneLoadManager.targetCutSceneIdByMainMenu = string.Empty;
            GlobalUi.Instance.sceneLoader.GotoCutScene();
        }
    }

    // -------------------- Agreements --------------------

    public void OnGotoTermsOfService()
    {
        Utils.GotoTermsOfService();
    }

    public void OnChangeToggle()
    {
        // The button looks enabled only while both the terms and the privacy toggles are on.
        SetAgreementsButtonVisual(termsToggle.isOn && privacyToogle.isOn);
    }

    public void OnGotoPrivacyPolicy()
    {
        Utils.GotoPrivacyPolicy();
    }

    public void OnDontAgreementClick()
    {
        GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["UserAgreements_DontAgreePopup"], true);
    }

    public void OnAgreementClick()
    {
        if (termsToggle.isOn && privacyToogle.isOn)
        {
            // Once userAgreements is true and saved, CheckAndGotoNextScene no longer shows the
            // panel.
            Global.Instance.userAgreements = true;
            Global.Instance.SaveResources();
            GotoNextSceneWithOutCheck();

            GlobalUi.Instance.spectrum.ActivityEvent(string.Empty, "nx_terms_agree", string.Empty);
        }
        else
        {
            GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["UserAgreements_CheckAgreePopup"], true);
        }
    }
}
