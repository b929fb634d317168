/*
 * A purchase panel for unlimited fuel. It shows a sold-out overlay and stops taking input once the
 * player has unlimited fuel, and it fills its texts from the store product.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class UnlimitedFuelPanel : PurchaseCoinPanel
{
    public GameObject soldOutObject;

    CanvasGroup m_CanvasGroup;

    protected override void Awake()
    {
        base.Awake();
        m_CanvasGroup = GetComponent<CanvasGroup>();
    }

    protected override void OnEnable()
    {
        // With blocksRaycasts false, the panel and its children receive no pointer input.
        if ((bool)Global.Instance.IsUnlimitedFuel())
        {
            soldOutObject.SetActive(true);
            m_CanvasGroup.blocksRaycasts = false;
        }
        else
        {
            soldOutObject.SetActive(false);
            m_CanvasGroup.blocksRaycasts = true;
        }

        ResetText();
    }

    protected override void ResetText()
    {
        coinText.text = GameData.Instance.text["Popup_UnlimitedFuel"];

        // Without a product id, the price and bonus texts keep whatever they showed before.
        if (!string.IsNullOrEmpty(m_UnityProductId))
        {
            m_ProductInfo = GlobalUi.Instance.unityInAppPurchasing.GetProduct(m_UnityProductId);
            cashPriceText.text = m_ProductInfo.localizedPriceString;
            // The bonus line appears only when the product grants coins.
            bonusCoinText.text = m_ProductInfo.platinumCoinCount > 0 ? "+ " + m_ProductInfo.platinumCoinCount.ToString() + " " + GameData.Instance.text["Coin"] : string.Empty;
        }
    }
}
