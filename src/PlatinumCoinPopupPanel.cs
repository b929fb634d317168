/*
 * Fills a purchase confirmation with the product sprite and a description. Unlimited fuel uses its
 * own template with the argument 5. Every other product gets an optional pack title line and a
 * coin clause, then for the three pack ids a helmet name, plus gold for one of them. Product data
 * comes from the purchasing service by the id in values[0].
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatinumCoinPopupPanel : BasePopup
{
	public Image productImage;
	public Text descriptionText;

	public override void Init (OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init (confirmCallbackFunction, cancelCallbackFunction, values);

		string productId = values [0];
		ProductInfo productInfo = GlobalUi.Instance.unityInAppPurchasing.GetProduct (productId);

		productImage.sprite = productInfo.productSprite;

		string productFullString = string.Empty;
		if (productId == "IAPUnlimitedFuel") {
			productFullString = string.Format (GameData.Instance.text ["Popup_PurchaseUnlimitedFuel"], 5);
		}
		else {
			// Ids outside the three pack cases add no title line, so plain coin products start
			// directly with the coin clause.
			switch (productId) {
			// 얼티밋 팩
			case "IAP10Ultimate":
				productFullString += GameData.Instance.text ["Popup_PurchaseUltimatePack"] + "\n";
				break;
			// 루키 팩
			case "IAP5Starter":
				productFullString += GameData.Instance.text ["Popup_PurchaseRookiePack"] + "\n";
				break;
			// 에이스 팩
			case "IAP2Cobra":
				productFullString += GameData.Instance.text ["Popup_PurchaseCobraPack"] + "\n";
				break;
			}

			string coinString = productInfo.platinumCoinCount.ToString ();
			if (productInfo.bonusPlatinumCoinCount > 0) {
				// Example: 500 coins with a bonus of 50 gives "500 + 50"; a bonus of 0 leaves just
				// "500".
				coinString += " + " + productInfo.bonusPlatinumCoinCount.ToString ();
			}

			productFullString += string.Format (GameData.Instance.text ["Popup_PurchasePlatinumCoin"], coinString);

			// Runs after the coin clause, so the helmet and gold extras follow the coin amount on
			// the same line.
			switch (productId) {
			// 얼티밋 팩
			case "IAP10Ultimate":
				productFullString += " + " + GameData.Instance.text [GameData.Instance.helmets ["PaperBag"].displayNameTextId] + " " + GameData.Instance.text ["Helmet"];
				// The "#,##0" format adds group separators, giving "10,000" under a culture that
				// uses commas.
				productFullString += " + " + 10000.ToString ("#,##0") + GameData.Instance.text ["Gold"];
				break;
			// 루키 팩
			case "IAP5Starter":
				productFullString += " + " + GameData.Instance.text [GameData.Instance.helmets ["Rookie"].displayNameTextId] + " " + GameData.Instance.text ["Helmet"];
				break;
			// 에이스 팩
			case "IAP2Cobra":
				productFullString += " + " + GameData.Instance.text [GameData.Instance.helmets ["WhiteTiger"].displayNameTextId] + " " + GameData.Instance.text ["Helmet"];
				break;
			}
		}
		descriptionText.text = productFullString;
	}
}
