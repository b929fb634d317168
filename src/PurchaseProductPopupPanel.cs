/*
 * Shows a product's sprite and a short label: a localized title for three pack ids and for
 * unlimited fuel, otherwise the coin count with an optional bonus. The product id comes from
 * values[0]. A separate button handler opens a legal-information page chosen by platform.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseProductPopupPanel : BasePopup
{
	public Text descriptionText;
	public Image productImage;

	public override void Init (OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init (confirmCallbackFunction, cancelCallbackFunction, values);

		string productId = values [0];
		ProductInfo productInfo = GlobalUi.Instance.unityInAppPurchasing.GetProduct (productId);

		productImage.sprite = productInfo.productSprite;

		string countString = string.Empty;

		switch (productId) {
		// 얼티밋 팩
		case "IAP10Ultimate":
			countString = GameData.Instance.text ["Popup_UltimatePackTitleInShop"];
			break;
		// 루키 팩
		case "IAP5Starter":
			countString = GameData.Instance.text ["Popup_RookiePackTitleInShop"];
			break;
		// 에이스 팩
		case "IAP2Cobra":
			countString = GameData.Instance.text ["Popup_CobraPackTitleInShop"];
			break;
		// 무제한 연료
		case "IAPUnlimitedFuel":
			countString = GameData.Instance.text ["Popup_UnlimitedFuel"];
			break;
		default:
			// Example: 300 coins and 0 bonus gives "300 <Coin>"; a positive bonus appends " + N
			// <BonusCoins>".
			countString = productInfo.platinumCoinCount.ToString () + " " + GameData.Instance.text ["Coin"];
			if (productInfo.bonusPlatinumCoinCount > 0) {
				countString += " + " + productInfo.bonusPlatinumCoinCount.ToString () + " " + GameData.Instance.text ["BonusCoins"];
			}
			break;
		}

		descriptionText.text = countString;
	}

	public void OnCommercialLawButtonEvent ()
	{
		// Only Android takes the first address; every other platform, including the editor, opens
		// the iOS one.
		if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL (GameData.Instance.etc.cyletixCommercialLawUrl_Japan_Android);
		}
		else {
			Application.OpenURL (GameData.Instance.etc.cyletixCommercialLawUrl_Japan_iOS);
		}
	}
}
