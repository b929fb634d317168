/*
 * Offers cartridges for a bonus stage in exchange for watching a rewarded video. After the video,
 * the cartridge item gains the amount set in the etc data and the items are saved. The popup then
 * closes through the cancel path, and the callback stored by SetWatchedAdsCallbackEvent runs if
 * one was set.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ChargeCartridgePopupPanel : BasePopup
{
	public delegate void OnWatchAdsCallbackEvent();

	public Text descriptionText;
	public Image cartridgeImage;
	public Text cartridgeCountText;

	protected OnWatchAdsCallbackEvent m_WatchAdsCallbackEvent;

	private string m_BonusStageId;
	private string m_CartridgeItemId;

	public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
	{
		base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

		// values[0] is a bonus stage id. Its cartridgeItemId must also be a key in
		// GameData.Instance.items.
		m_BonusStageId = values[0];
		m_CartridgeItemId = GameData.Instance.bonusStages[m_BonusStageId].cartridgeItemId;

		string itemName = GameData.Instance.text[GameData.Instance.items[m_CartridgeItemId].displayNameTextId];
		// The item name goes into the localized template, and the result is passed through
		// Utils.SelectPostPosition.
		descriptionText.text = Utils.SelectPostPosition(string.Format(GameData.Instance.text["Popup_NoHaveCartridgeItem"], itemName));

		// The amount shown comes from watchingAdChargeCatridge, which RewardAds also adds.
		cartridgeCountText.text = "x " + GameData.Instance.etc.watchingAdChargeCatridge.ToString();
		cartridgeImage.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/BonusStageThumbnail", "Cartridge_" + m_BonusStageId);
	}

	public void SetWatchedAdsCallbackEvent(OnWatchAdsCallbackEvent watchAdsCallbackEvent = null)
	{
		m_WatchAdsCallbackEvent = watchAdsCallbackEvent;
	}

	public void OnWatchedAd()
	{
		GlobalUi.Instance.fyberSdk.ShowVideo(RewardAds);
	}

	private void RewardAds()
	{
		// The item total changes and is saved before the popup closes, so the callback sees the
		// new count.
		Global.Instance.AddItem(m_CartridgeItemId, (ObscuredInt)GameData.Instance.etc.watchingAdChargeCatridge);
		Global.Instance.SaveItems();

		// The popup is closed before the stored callback runs.
		OnCancelEvent();
		if(m_WatchAdsCallbackEvent != null)
		{
			m_WatchAdsCallbackEvent();
		}
	}
}
