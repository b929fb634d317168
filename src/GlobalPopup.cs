/*
 * Routes requests to show popups to one of two PopupController queues. Each Show method packs its
 * panel, a string argument array and optional confirm and cancel callbacks into a PopupInfo. It
 * hands that to the upper controller, except for the cash shop and joystick setting panels, which
 * go to the lower one. The panels read the argument array, so the order and spelling of its
 * strings must match what each panel expects. The two loading panels skip the controllers entirely
 * and are switched on and off through their GameObjects.
 */
using UnityEngine;

public class GlobalPopup : MonoBehaviour
{
    [Space]
    [Header("Popup Conrollers")]
    public PopupController lowerPopupController;
    public PopupController upperPopupController;

    [Space]
    [Header("Upper Popups")]
    public RookiePackPopupPanel rookiePackPopupPanel;
    public CobraPackPopupPanel cobraPackPopupPanel;
    public UltimatePackPopupPanel ultimatePackPopupPanel;
    public NormalPopupPanel systemPopupPanel;
    public PlatinumCoinPopupPanel platinumCoinPopupPanel;
    public RatingPopupPanel ratingPopupPanel;
    /// <summary>
    /// Not queued through either controller: ShowLoadingPopup and CloseLoadingPopup toggle its
    /// GameObject directly, and backgroundLoading is handled the same way by its own pair of
    /// methods.
    /// </summary>
    public LoadingPopupPanel loadingPopup;
    public LoadingPopupPanel backgroundLoading;
    public CheckAgePopupPanel checkAgePopupPanel;
    public ConfirmAgePopupPanel confirmAgePopupPanel;
    public ParentAgreePopupPanel parentAgreePopupPanel;
    public PurchaseProductPopupPanel purchaseProductPopupPanel;
    public ConfirmPurchasePopupPanel confirmPurchasePopupPanel;

    [Header("Lower Popups")] [Space]
    public CashShopPopupPanel cashShopPopupPanel;
    public JoystickSettingPopupPanel joystickSettingPopupPanel;

    private void OnEnable()
    {
        // Runs on every enable, not just the first, so disabling and re-enabling this object calls
        // Init on both controllers again.
        Init();
    }

    public void Init()
    {
        lowerPopupController.Init();
        upperPopupController.Init();
    }

    public void ShowSystemPopupPanel(string text, 
        bool isSingleButton = false,
        BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
        BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        // Sent as the second argument after the message text, e.g. isSingleButton true gives {
        // text, "Single" }; the panel decides what the word means.
        string buttonType = isSingleButton ? "Single" : "Double";

        PopupInfo popupInfo = new PopupInfo(systemPopupPanel,
            new[] { text, buttonType },
            confirmCallbackFunction,
            cancelCallbackFunction);

        upperPopupController.AddPopup(popupInfo);
    }

    public void ShowRookiePackPopupPanel(bool showDoNotShowToday,
        BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
        BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        // The pack popups receive a one-element array, "ShowToggle" or "NotShowToggle", chosen
        // from showDoNotShowToday; the Cobra and Ultimate versions below build it the same way.
        string toggleType = showDoNotShowToday ? "ShowToggle" : "NotShowToggle";

        PopupInfo popupInfo = new PopupInfo(rookiePackPopupPanel,
            new[] { toggleType },
            confirmCallbackFunction,
            cancelCallbackFunction);

        upperPopupController.AddPopup(popupInfo);
    }

    public void ShowCobraPackPopupPanel(bool showDoNotShowToday,
        BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
        BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        string toggleType = showDoNotShowToday ? "ShowToggle" : "NotShowToggle";

        PopupInfo popupInfo = new PopupInfo(cobraPackPopupPanel,
            new[] { toggleType },
            confirmCallbackFunction,
            cancelCallbackFunction);

        upperPopupController.AddPopup(popupInfo);
    }

    public void ShowUltimatePackPopupPanel(bool showDoNotShowToday,
        BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
        BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        string toggleType = showDoNotShowToday ? "ShowToggle" : "NotShowToggle";

        PopupInfo popupInfo = new PopupInfo(ultimatePackPopupPanel,
            new[] { toggleType },
            confirmCallbackFunction,
            cancelCallbackFunction);

        upperPopupController.AddPopup(popupInfo);
    }

    public void ShowPlatinumCoinPopupPanel(string unityProductId,
        BasePopup.OnConfirmCallbackEvent callbackFunction = null)
    {
        // Only a confirm callback can be supplied here; the cancel slot of this PopupInfo is
        // always null.
        PopupInfo popupInfo = new PopupInfo(platinumCoinPopupPanel,
            new[] { unityProductId },
            callbackFunction,
            null);

        upperPopupController.AddPopup(popupInfo);
    }

    public void ShowRatingPopupPanel(BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
        BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        // Panels that need no data still get an empty array rather than null; the age check, age
        // confirm, cash shop and joystick setting popups do the same.
        PopupInfo popupInfo = new PopupInfo(ratingPopupPanel,
            new string[] { },
            confirmCallbackFunction,
            cancelCallbackFunction);

        upperPopupController.AddPopup(popupInfo);
    }

    public void ShowCheckAgePopupPanel(BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
        BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        PopupInfo popupInfo = new PopupInfo(checkAgePopupPanel,
            new string[] { },
            confirmCallbackFunction,
            cancelCallbackFunction);

        upperPopupController.AddPopup(popupInfo);
    }

    public void ShowConfirmAgePopupPanel(BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
        BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        PopupInfo popupInfo = new PopupInfo(confirmAgePopupPanel,
            new string[] { },
            confirmCallbackFunction,
            cancelCallbackFunction);

        upperPopupController.AddPopup(popupInfo);
    }

    public void ShowParentAgreePopupPanel(string unityProductId,
        BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
        BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        // The product id is the sole argument; the purchase and purchase-confirmation popups below
        // pass it the same way.
        PopupInfo popupInfo = new PopupInfo(parentAgreePopupPanel,
            new[] { unityProductId },
            confirmCallbackFunction,
            cancelCallbackFunction);

        upperPopupController.AddPopup(popupInfo);
    }

    public void ShowPurchaseProductPopupPanel(string unityProductId,
        BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
        BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        PopupInfo popupInfo = new PopupInfo(purchaseProductPopupPanel,
            new[] { unityProductId },
            confirmCallbackFunction,
            cancelCallbackFunction);

        upperPopupController.AddPopup(popupInfo);
    }

    public void ShowConfirmPurchasePopupPanel(string unityProductId,
        BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
        BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        PopupInfo popupInfo = new PopupInfo(confirmPurchasePopupPanel,
            new[] { unityProductId },
            confirmCallbackFunction,
            cancelCallbackFunction);

        upperPopupController.AddPopup(popupInfo);
    }

    // region. lower
    public void ShowCashShopPopupPanel(BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
        BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        PopupInfo popupInfo = new PopupInfo(cashShopPopupPanel,
            new string[] { },
            confirmCallbackFunction,
            cancelCallbackFunction);

        // Queued on the lower controller, unlike every panel above.
        lowerPopupController.AddPopup(popupInfo);
    }

    public void ShowJoystickSettingPopupPanel(BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null,
        BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        PopupInfo popupInfo = new PopupInfo(joystickSettingPopupPanel,
            new string[] { },
            confirmCallbackFunction,
            cancelCallbackFunction);

        lowerPopupController.AddPopup(popupInfo);
    }

    public void ShowLoadingPopup(string text,
        float autoCloseTime = 0.0f)
    {
        // A second call while the popup is already showing returns here, so its text and
        // auto-close time stay as the first call set them.
        if (loadingPopup.gameObject.activeSelf)
            return;

        // Activating first means the panel's own enable-time Unity callbacks run before Init, so
        // the values passed to Init are applied after them.
        loadingPopup.gameObject.SetActive(true);
        // Called with null confirm and cancel callbacks; autoCloseTime travels as text, so the
        // default 0.0f arrives as "0".
        loadingPopup.Init(null, null, new[] { text, autoCloseTime.ToString() });
    }

    public void CloseLoadingPopup()
    {
        // Closing only deactivates the GameObject; no callback is invoked, and a call while
        // already hidden does nothing.
        if (!loadingPopup.gameObject.activeSelf)
            return;

        loadingPopup.gameObject.SetActive(false);
    }

    public void ShowBackgroundLoading(float autoCloseTime = 0.0f)
    {
        if (backgroundLoading.gameObject.activeSelf)
            return;

        backgroundLoading.gameObject.SetActive(true);
        // Same argument layout as the loading popup, with an empty string in the text slot.
        backgroundLoading.Init(null, null, new[] { string.Empty, autoCloseTime.ToString() });
    }

    public void CloseBackgroundLoading()
    {
        if (!backgroundLoading.gameObject.activeSelf)
            return;

        backgroundLoading.gameObject.SetActive(false);
    }
}
