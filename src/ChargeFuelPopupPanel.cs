/*
 * Shown when fuel runs short. It offers either buying unlimited fuel or watching a rewarded video
 * for extra fuel. After a video, the fuel is added and saved, the popup closes through the cancel
 * path, and the callback stored by SetWatchedAdsCallbackEvent runs. The same callback is handed to
 * the unlimited fuel purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ChargeFuelPopupPanel : BasePopup
{
	public Text descriptionText;

	public GameObject adGroup;
	public Text unlimitedFuelCoinText;
	public Text unlimitedFuelPriceText;

	public Color ultimatedFuelCoinTextColor;

	protected OnConfirmCallbackEvent m_WatchAdsCallbackEvent;

	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

		descriptionText.text = string.Format(GameData.Instance.text["FuelNotEnough"], Global.Instance.platinumCoin.ToString("#,##0"));

		// The "+5" coin figure is fixed in code and is not read from the product data.
		unlimitedFuelCoinText.text = "+" + 5.ToString() + " " + GameData.Instance.text["Coin"];
		unlimitedFuelPriceText.text = GlobalUi.Instance.unityInAppPurchasing.GetProduct("IAPUnlimitedFuel").localizedPriceString;
	}

	public void SetWatchedAdsCallbackEvent(bool showAdGroup, OnConfirmCallbackEvent watchAdsCallbackEvent = null)
	{
		m_WatchAdsCallbackEvent = watchAdsCallbackEvent;

		// The ad group is hidden whenever fuel is already unlimited, whatever showAdGroup says.
		adGroup.SetActive(showAdGroup && !Global.Instance.IsUnlimitedFuel());
	}

	public void OnUnlimitedFuelButtonClick()
	{
		// The purchase call is handed OnCancelEvent and the stored callback.
		GlobalUi.Instance.unityInAppPurchasing.PurchaseProduct("IAPUnlimitedFuel", OnCancelEvent, m_WatchAdsCallbackEvent);
	}

	public void OnWatchedAd()
	{
		GlobalUi.Instance.fyberSdk.ShowVideo(RewardAds);
	}

	private void RewardAds()
	{
		// Fuel is added and saved before the popup closes and before the callback runs.
		Global.Instance.IncreaseFuel(GameData.Instance.etc.watchingAdChargeFuel);
		Global.Instance.SaveResources();

		OnCancelEvent();

		if (m_WatchAdsCallbackEvent != null)
		{
			m_WatchAdsCallbackEvent();
		}
	}
}
