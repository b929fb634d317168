/*
 * Builds the parental-consent text for an in-app product. It looks up product info by the id in
 * values[0] and picks a label: a localized title for three pack ids and for unlimited fuel,
 * otherwise the coin count with an optional bonus. It then formats the consent template with that
 * label; base.Init runs first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParentAgreePopupPanel : BasePopup
{
	public Text descriptionText;

	public override void Init (OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init (confirmCallbackFunction, cancelCallbackFunction, values);

		string productId = values [0];
		ProductInfo productInfo = GlobalUi.Instance.unityInAppPurchasing.GetProduct (productId);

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
			// Example: 100 coins with 20 bonus gives "100 <Coin> + 20 <BonusCoins>"; with a bonus
			// of 0 the second part is dropped.
			countString = productInfo.platinumCoinCount.ToString () + " " + GameData.Instance.text ["Coin"];
			if (productInfo.bonusPlatinumCoinCount > 0) {
				countString += " + " + productInfo.bonusPlatinumCoinCount.ToString () + " " + GameData.Instance.text ["BonusCoins"];
			}
			break;
		}

		// The same label fills all five format slots, so the template may refer to it from {0}
		// through {4}.
		descriptionText.text = string.Format (GameData.Instance.text ["Popup_ParentAgree_Description"], countString, countString, countString, countString, countString);
	}
}
