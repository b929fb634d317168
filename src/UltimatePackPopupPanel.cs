/*
 * Popup offering a single in-app product. Init shows or hides the do-not-show-today toggle based
 * on its first value, reads the product's localized price and picks a banner sprite for the
 * current language. Confirming starts the purchase, and the toggle stores whether the popup is
 * skipped for today.
 */
using UnityEngine;
using UnityEngine.UI;

public class UltimatePackPopupPanel : BasePopup {
    public Sprite englishSprite;
    public Sprite koreanSprite;
    public Sprite japaneseSprite;
    public Sprite chineseSprite;
    public Sprite chineseTraditionalSprite;
    public Sprite frenchSprite;
    public Sprite italianSprite;
    public Sprite germanSprite;
    public Sprite spanishSprite;
    public Sprite portugueseSprite;
    public Image bannerImage;
    public Text priceText;
    public Toggle doNotShowTodayToggle;

    private ProductInfo m_ProductInfo;

    /// <summary>
    /// Logs a warning for each language sprite left unassigned and changes nothing else.
    /// </summary>
    private void Validate() {
        if (englishSprite == null) Debug.LogWarning("Must : englishSprite != null");
        if (koreanSprite == null) Debug.LogWarning("Must : koreanSprite != null");
        if (japaneseSprite == null) Debug.LogWarning("Must : japaneseSprite != null");
        if (chineseSprite == null) Debug.LogWarning("Must : chineseSprite != null");
        if (chineseTraditionalSprite == null) Debug.LogWarning("Must : chineseTraditionalSprite != null");
        if (frenchSprite == null) Debug.LogWarning("Must : frenchSprite != null");
        if (italianSprite == null) Debug.LogWarning("Must : italianSprite != null");
        if (germanSprite == null) Debug.LogWarning("Must : germanSprite != null");
        if (spanishSprite == null) Debug.LogWarning("Must : spanishSprite != null");
        if (portugueseSprite == null) Debug.LogWarning("Must : portugueseSprite != null");
    }

    private void OnEnable() {
        // The toggle shows the inverse of "can show today", so it appears checked when the popup
        // is already muted for today. It is written only when out of step, because setting isOn
        // raises the toggle's value-changed event.
        bool isOnToday = Utils.CanShowPopupToday("UltimatePackPopup");
        if ((doNotShowTodayToggle != null) && (doNotShowTodayToggle.isOn == isOnToday)) {
            doNotShowTodayToggle.isOn = !isOnToday;
        }
    }

    private void OnDisable() {
        CancelInvoke();
    }

    public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values) {
        base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

        // values[0] : string doNotShowTodayToggleShow
        doNotShowTodayToggle.gameObject.SetActive((values[0] == "ShowToggle") ? true : false);
        // Looks up the product each time Init runs and shows the store's localized price string.
        m_ProductInfo = GlobalUi.Instance.unityInAppPurchasing.GetProduct("IAP10Ultimate");
        priceText.text = m_ProductInfo.localizedPriceString;

        SelectSprite();
    }

    /// <summary>
    /// Ten languages map to their own sprite, and every other language falls back to the English
    /// sprite.
    /// </summary>
    private void SelectSprite() {
        switch (Global.Instance.language) {
            case SystemLanguage.English:
                bannerImage.sprite = englishSprite;
                break;
            case SystemLanguage.Korean:
                bannerImage.sprite = koreanSprite;
                break;
            case SystemLanguage.Japanese:
                bannerImage.sprite = japaneseSprite;
                break;
            case SystemLanguage.Chinese:
                bannerImage.sprite = chineseSprite;
                break;
            case SystemLanguage.ChineseTraditional:
                bannerImage.sprite = chineseTraditionalSprite;
                break;
            case SystemLanguage.French:
                bannerImage.sprite = frenchSprite;
                break;
            case SystemLanguage.Italian:
                bannerImage.sprite = italianSprite;
                break;
            case SystemLanguage.German:
                bannerImage.sprite = germanSprite;
                break;
            case SystemLanguage.Spanish:
                bannerImage.sprite = spanishSprite;
                break;
            case SystemLanguage.Portuguese:
                bannerImage.sprite = portugueseSprite;
            break;
        default:
                bannerImage.sprite = englishSprite;
                break;
        }
    }

    /// <summary>
    /// Stores the toggle state under the same key that OnEnable reads through CanShowPopupToday.
    /// </summary>
    public void OnToogleDoNotShowToday() {
        Utils.SetDoNotShowPopupToday("UltimatePackPopup", doNotShowTodayToggle.isOn);
    }

    /// <summary>
    /// Runs the base confirm handling first, then starts the purchase with SuccessPurchase as the
    /// success callback and no failure callback.
    /// </summary>
    public override void OnConfirmEvent() {
        base.OnConfirmEvent();
        GlobalUi.Instance.unityInAppPurchasing.PurchaseProduct("IAP10Ultimate", SuccessPurchase, null);
    }

    public void SuccessPurchase() { }

}
