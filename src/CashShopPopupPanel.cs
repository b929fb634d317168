/*
 * Fills the cash shop with one button per in-app product. Four known product ids get their own
 * prefab, and every other id uses the coin prefab. The buttons are built only when the group is
 * empty, so later Init calls reuse them and just toggle the first four by Global's purchase state.
 * For Japan the commercial-law link button replaces the promotion bar.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CashShopPopupPanel : BasePopup
{
	public GameObject ultimatePackButtonPrefab;
	public GameObject rookiePackButtonPrefab;
	public GameObject cobraPackButtonPrefab;
	public GameObject unlimitedFuelButtonPrefab;
	public GameObject purchaseCoinButtonPrefab;
	public GameObject purchaseItemGroupObject;

	public GameObject commercialLawButtonObject;
	public GameObject promotionBarObject;
	public Text promotionText;

	public void Load()
	{
		// Buttons are added in the order the product dictionary enumerates, and that order sets
		// their child positions.
		Dictionary<string, ProductInfo>.Enumerator enumerator = GlobalUi.Instance.unityInAppPurchasing.GetProducts().GetEnumerator();

		while (enumerator.MoveNext())
		{
			KeyValuePair<string, ProductInfo> item = enumerator.Current;
			string productId = item.Key;

			GameObject obj;

			if (productId == "IAP10Ultimate")
			{
				// The ultimate pack has its own prefab but is set up through the PurchaseCoinPanel
				// component.
				obj = Instantiate(ultimatePackButtonPrefab);
				PurchaseCoinPanel purchaseCoinPanel = obj.GetComponent<PurchaseCoinPanel>();
				purchaseCoinPanel.Init(productId, this);
			}
			else if (productId == "IAP5Starter")
			{
				obj = Instantiate(rookiePackButtonPrefab);
				RookiePackPanel rookieItemButton = obj.GetComponent<RookiePackPanel>();
				rookieItemButton.Init(productId, this);
			}
			else if (productId == "IAP2Cobra")
			{
				obj = Instantiate(cobraPackButtonPrefab);
				CobraPackPanel cobraItemButton = obj.GetComponent<CobraPackPanel>();
				cobraItemButton.Init(productId, this);
			}
			else if (productId == "IAPUnlimitedFuel")
			{
				obj = Instantiate(unlimitedFuelButtonPrefab);
				UnlimitedFuelPanel unlimitedFuelButton = obj.GetComponent<UnlimitedFuelPanel>();
				unlimitedFuelButton.Init(productId, this);
			}
			else
			{
				obj = Instantiate(purchaseCoinButtonPrefab);
				PurchaseCoinPanel purchaseCoinPanel = obj.GetComponent<PurchaseCoinPanel>();
				purchaseCoinPanel.Init(productId, this);
			}

			// Passing false keeps the prefab's local layout values instead of its world position.
			obj.transform.SetParent(purchaseItemGroupObject.transform, false);
		}
	}

	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

		promotionText.text = GameData.Instance.text["CoinShopUI_Promotion"];

		// Loading only into an empty group stops the buttons from being duplicated each time the
		// shop opens.
		if (purchaseItemGroupObject.transform.childCount == 0)
		{
			Load();
		}

		// These indices assume children 0 to 3 are the ultimate, rookie, cobra and unlimited fuel
		// buttons. That holds only when GetProducts enumerates those four first, in that order.
		purchaseItemGroupObject.transform.GetChild(0).gameObject.SetActive(Global.Instance.CanShowUltimatePack());
		purchaseItemGroupObject.transform.GetChild(1).gameObject.SetActive(Global.Instance.CanShowRookiePack());
		purchaseItemGroupObject.transform.GetChild(2).gameObject.SetActive(Global.Instance.CanShowCobraPack());
		purchaseItemGroupObject.transform.GetChild(3).gameObject.SetActive(!Global.Instance.IsUnlimitedFuel());

		commercialLawButtonObject.SetActive(Utils.GetCountryCode() == "JP");

		// Exactly one of the commercial-law button and the promotion bar is visible.
		promotionBarObject.SetActive(!commercialLawButtonObject.activeSelf);
	}

	public void OnCommercialLawButtonEvent()
	{
		// Android opens the Android URL; every other platform opens the iOS URL.
		if (Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL(GameData.Instance.etc.cyletixCommercialLawUrl_Japan_Android);
		}
		else
		{
			Application.OpenURL(GameData.Instance.etc.cyletixCommercialLawUrl_Japan_iOS);
		}
	}
}
