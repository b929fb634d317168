/*
 * Builds the confirmation text for an in-app product. It adds a coin line when the product gives
 * coins, then any extra items for the four known product ids. It also shows a legal notice and a
 * cooling-off link depending on the country code.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPurchasePopupPanel : BasePopup
{
	public Text descriptionText;

	public GameObject noticeTextObject;
	public GameObject coolingoffRightButtonObject;

	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

		string productId = values[0];

		ProductInfo productInfo = GlobalUi.Instance.unityInAppPurchasing.GetProduct(productId);

		StringBuilder sb = new StringBuilder();

		// The coin line appears only when the product gives coins, with the bonus in brackets only
		// when the bonus is positive. For example, 100 coins with 20 bonus gives "BlueCoin x 100
		// (+ 20 BonusCoins)", using the localized words.
		if (productInfo.platinumCoinCount > 0)
		{
			sb.Append(GameData.Instance.text["BlueCoin"]);
			sb.Append(" x ");
			sb.Append(productInfo.platinumCoinCount.ToString());

			if (productInfo.bonusPlatinumCoinCount > 0)
			{
				sb.Append(" (+ ");
				sb.Append(productInfo.bonusPlatinumCoinCount.ToString());
				sb.Append(" ");
				sb.Append(GameData.Instance.text["BonusCoins"]);
				sb.Append(")");
			}

			sb.Append("\n");
		}
		
		// Product ids other than these four add no item lines.
		switch (productId)
		{
			case "IAP10Ultimate":
				{
					sb.Append(GameData.Instance.text[GameData.Instance.helmets["PaperBag"].displayNameTextId]);
					sb.Append(" ");
					sb.Append(GameData.Instance.text["Helmet"]);
					sb.Append(" x 1 \n");
					// The gold amount is fixed in code and formatted with grouping, for example
					// "10,000".
					sb.Append(10000.ToString("#,##0") + GameData.Instance.text["Gold"]);
				}
				break;
			case "IAP5Starter":
				{
					sb.Append(GameData.Instance.text[GameData.Instance.helmets["Rookie"].displayNameTextId]);
					sb.Append(" ");
					sb.Append(GameData.Instance.text["Helmet"]);
					sb.Append(" x 1 \n");
				}
				break;
			case "IAP2Cobra":
				{
					sb.Append(GameData.Instance.text[GameData.Instance.helmets["WhiteTiger"].displayNameTextId]);
					sb.Append(" ");
					sb.Append(GameData.Instance.text["Helmet"]);
					sb.Append(" x 1 \n");
				}
				break;
			case "IAPUnlimitedFuel":
				{
					sb.Append(GameData.Instance.text["Popup_UnlimitedFuel"]);
					sb.Append(" x 1 \n");
				}
				break;
		}
		
		descriptionText.text = sb.ToString();

		// DE shows the notice only, KR shows the notice and the cooling-off button, and every
		// other country shows neither.
		switch (Utils.GetCountryCode())
		{
			case "DE":
				noticeTextObject.SetActive(true);
				coolingoffRightButtonObject.SetActive(false);
				break;
			case "KR":
				noticeTextObject.SetActive(true);
				coolingoffRightButtonObject.SetActive(true);
				break;
			default:
				noticeTextObject.SetActive(false);
				coolingoffRightButtonObject.SetActive(false);
				break;
		}
	}

	public void OnCoolingoffRightButtonEvent()
	{
		Application.OpenURL(GameData.Instance.etc.cyletixCoolingoffRight_Korea);
	}
}
