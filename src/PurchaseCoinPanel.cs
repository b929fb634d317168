using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One product button of the cash shop: the coins it gives, any bonus coins and the store's
/// localized price. Tapping it buys the product. The pack panels (CobraPackPanel, RookiePackPanel,
/// UnlimitedFuelPanel) derive from it and change what a tap does or what the texts say.
/// </summary>
public class PurchaseCoinPanel : MonoBehaviour
{
    public Image productImage;
    public Text coinText;
    public Text bonusCoinText;
    public Text cashPriceText;

    protected string m_UnityProductId;
    protected ProductInfo m_ProductInfo;
    protected CashShopPopupPanel m_ParentPopup;

    private Button m_Button;

    /// <summary>
    /// The panel is its own button.
    /// </summary>
    protected virtual void Awake()
    {
        m_Button = GetComponent<Button>();
        m_Button.onClick.AddListener(OnPurchaseEvent);
    }

    /// <summary>
    /// Refreshes the texts each time the shop shows the panel, so a price the store reported after
    /// the panel was made is shown.
    /// </summary>
    protected virtual void OnEnable()
    {
        ResetText();
    }

    protected virtual void OnDisable()
    {
    }

    public void Init(string unityProductId, CashShopPopupPanel parentPopup)
    {
        m_UnityProductId = unityProductId;
        m_ParentPopup = parentPopup;

        m_ProductInfo = GlobalUi.Instance.unityInAppPurchasing.GetProduct(m_UnityProductId);
        productImage.sprite = m_ProductInfo.productSprite;

        ResetText();
    }

    /// <summary>
    /// Buys the product straight away; the purchasing flow shows its own confirmation popups.
    /// </summary>
    protected virtual void OnPurchaseEvent()
    {
        GlobalUi.Instance.unityInAppPurchasing.PurchaseProduct(m_UnityProductId, ResetText);
    }

    /// <summary>
    /// Does nothing until Init has named the product (the panel is enabled once before Init when
    /// the shop instantiates it).
    /// </summary>
    protected virtual void ResetText()
    {
        if (string.IsNullOrEmpty(m_UnityProductId))
        {
            return;
        }

        m_ProductInfo = GlobalUi.Instance.unityInAppPurchasing.GetProduct(m_UnityProductId);

        coinText.text = m_ProductInfo.platinumCoinCount.ToString() + " " + GameData.Instance.text["Coin"];
        // The bonus line is left empty when the product has no bonus coins.
        bonusCoinText.text = m_ProductInfo.bonusPlatinumCoinCount > 0 ? "+ " + m_ProductInfo.bonusPlatinumCoinCount.ToString() + " " + GameData.Instance.text["Coin"] : string.Empty;
        cashPriceText.text = m_ProductInfo.localizedPriceString;
    }
}
