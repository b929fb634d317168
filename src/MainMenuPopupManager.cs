/*
 * Routes main-menu popup requests into two independent PopupController queues: the lower one for
 * most dialogs and the upper one for notices such as gold gain, achievement clear, fuel and
 * cartridge charging, helmet change and the age-rating notice. Each Show method packs a panel
 * reference, a string array and optional callbacks into a PopupInfo and enqueues it. The
 * controller then opens one entry at a time and hands that array to the panel's Init, which reads
 * it by index, so the order of strings in each array is part of the contract with its panel. Init
 * has to run first: until a controller's Init sets its open gate, AddPopup only queues, and that
 * Init also discards anything queued before it.
 */
using UnityEngine;

public class MainMenuPopupManager : SceneSingleton<MainMenuPopupManager>
{
	[Header ("Popup Conrollers")]
	[Space]
	public PopupController lowerPopupController;
	public PopupController upperPopupController;

	// Upper Popup
	[Header ("Upper Popups")]
	[Space]
	public GoldIncreasePopupPanel goldIncreasePopupPanel;	// 골드 획득 표시
	public AchievementClearPopupPanel achievementClearPopupPanel;	// 연적 작업 클리어
	/// <summary>
	/// Same panel type as normalPopupPanel but queued on the upper controller, so it does not wait
	/// behind lower dialogs.
	/// </summary>
	public NormalPopupPanel upperNormalPopupPanel;
	public ChargeFuelPopupPanel chargeFuelPopupPanel;
	public ChargeCartridgePopupPanel chargeCartridgePopupPanel;
	public HelmetChangePopupPanel helmetChangePopupPanel;
	public BasePopup useAgePopup;	// 사용연령 표시

	// Lower Popup
	[Header ("Lower Popups")]
	[Space]
	public ItemSellPopupPanel itemSellPopupPanel;	// 아이템 판매
	public StageEnterPopupPanel stageEnterPopupPanel;
	public GameModeEnterPopup gameModeEnterPopupPanel;
	public BonusStageEnterPopupPanel bonusStageEnterPopupPanel;
	public BuyWeaponPopupPanel buyWeaponPopupPanel;	// 무기 구매
	public WeaponObtainPopupPanel weaponObtainPopupPanel;	// 무기 획득 표시
	public AchievementPopupPanel achivementPopupPanel;	// 업적 화면
	public SchematicPopupPanel schematicPopupPanel;
	/// <summary>
	/// A second SchematicPopupPanel instance, so the daily-box flow and the regular schematic popup
	/// each use their own panel object.
	/// </summary>
	public SchematicPopupPanel dailyBoxSchematicPopupPanel;	// 일일 획득 상자 기술 정보
	public ResourcePopupPanel dailyBoxResourcePopupPanel;	// 일일 획득 상자 재화 정보
	public NormalPopupPanel normalPopupPanel;
	public SettingPopupPanel settingPopupPanel;	// 설정 화면
	public ServicesPopupPanel servicesPopupPanel;	// 서비스 화면
	public DifficultyPopupPanel difficultyPopupPanel;	// 난이도 화면
	public SavePopupPanel savePopupPanel;	// 저장 및 불러오기
	public BasePopup cheatPopupPanel;	// 치트
	public ItemBuyDescriptionPopupPanel itemBuyDescriptionPopupPanel;	// 아이템 구매 설명창
	public WeaponDevelopSkipPopupPanel weaponDevelopSkipPopupPanel;	// 무기 개발 완료 확인창
	public CostCoinPopupPanel costCoinPopupPanel;	// 코인 소비 확인창


	/// <summary>
	/// The controllers start with their gate closed, so Show calls made before this only queue;
	/// Init opens the gate and clears those earlier entries.
	/// </summary>
	public void Init ()
	{
		lowerPopupController.Init ();
		upperPopupController.Init ();
	}

	/// <summary>
	/// Empties both queues and stops timer coroutines so that queued popups do not reappear when
	/// the menu is enabled again.
	/// </summary>
	private void OnDisable ()
	{
		ClearPopup ();
	}

	// 열려있는 모든 팝업을 정지하고 팝업 큐를 모두 제거한다
	private void ClearPopup ()
	{
		lowerPopupController.ClearAllPopup ();
		upperPopupController.ClearAllPopup ();
	}

	// 모든 타이머 팝업 정지시킴
	private void StopTimerPopup ()
	{
		lowerPopupController.StopTimerPopups ();
		upperPopupController.StopTimerPopups ();
	}

	public void ShowNormalPopup (string description, bool isSingleButton = false, BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null, BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
	{
		// NormalPopupPanel reads this as values[1]: with "Single" it shows only confirm if a
		// confirm callback exists, else only cancel; with "Double" it shows both buttons if either
		// callback exists, else only cancel. For example, ShowNormalPopup("Saved", true) with no
		// callbacks shows a lone cancel button.
		string singleCheckString = isSingleButton ? "Single" : "Double";

		var popupInfo = new PopupInfo (normalPopupPanel, new string[]{ description, singleCheckString }, confirmCallbackFunction, cancelCallbackFunction);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowCostCoinPopupPanel (string description, string costCoinText, BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null, BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
	{
		// Order is description first, then the cost text; the panel reads them by index.
		var popupInfo = new PopupInfo (costCoinPopupPanel, new string[]{ description, costCoinText }, confirmCallbackFunction, cancelCallbackFunction);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowItemBuyDescriptionPopup (string description, string itemName, BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null)
	{
		// Item name goes first and the description second, the reverse of the parameter order.
		var popupInfo = new PopupInfo (itemBuyDescriptionPopupPanel, new string[]{ itemName, description }, confirmCallbackFunction, null);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowItemSellPopup (string itemId, int count)
	{
		// The count travels as a string, for example 3 becomes "3", because every panel argument
		// is a string.
		var popupInfo = new PopupInfo (itemSellPopupPanel, new string[]{ itemId, count.ToString () });
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowBuyWeaponPopup (BasePopup.OnConfirmCallbackEvent callbackFunction = null)
	{
		// An empty array rather than null, so the panel gets a zero-length values array.
		var popupInfo = new PopupInfo (buyWeaponPopupPanel, new string[]{ }, callbackFunction);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowWeaponObtainPopup (string weaponId, BasePopup.OnConfirmCallbackEvent callbackFunction = null)
	{
		var popupInfo = new PopupInfo (weaponObtainPopupPanel, new string[]{ weaponId }, callbackFunction);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowStageEnterPopup (string stageId)
	{
		var popupInfo = new PopupInfo (stageEnterPopupPanel, new string[]{ stageId });
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowGameModeEnterPopup (string gameModeId)
	{
		var popupInfo = new PopupInfo (gameModeEnterPopupPanel, new string[]{ gameModeId });
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowBonusStageEnterPopup (string bonusStageId)
	{
		var popupInfo = new PopupInfo (bonusStageEnterPopupPanel, new string[]{ bonusStageId });
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowSchematicPopup (string itemId, BasePopup.OnConfirmCallbackEvent callbackFunction = null)
	{
		var popupInfo = new PopupInfo (schematicPopupPanel, new string[]{ itemId }, callbackFunction);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowDailyBoxSchematicPopup (string itemId, BasePopup.OnConfirmCallbackEvent callbackFunction = null)
	{
		var popupInfo = new PopupInfo (dailyBoxSchematicPopupPanel, new string[]{ itemId }, callbackFunction);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowDailyBoxResourcePopup (string resourceType, int count, BasePopup.OnConfirmCallbackEvent callbackFunction = null)
	{
		var popupInfo = new PopupInfo (dailyBoxResourcePopupPanel, new string[]{ resourceType, count.ToString () }, callbackFunction);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowAchivementPopup (BasePopup.OnCancelCallbackEvent callbackFunction = null)
	{
		// The parameter array is null here, not empty, so the panel's Init receives null values;
		// only a cancel callback is attached.
		var popupInfo = new PopupInfo (achivementPopupPanel, null, null, callbackFunction);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowSettingPopup (BasePopup.OnConfirmCallbackEvent callbackFuction = null)
	{
		// The parameter array is null and only a confirm callback is passed; the services,
		// difficulty, save and cheat popups below follow the same pattern.
		var popupInfo = new PopupInfo (settingPopupPanel, null, callbackFuction, null);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowServicesPopup (BasePopup.OnConfirmCallbackEvent callbackFunction = null)
	{
		var popupInfo = new PopupInfo (servicesPopupPanel, null, callbackFunction, null);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowDifficultyPopup (BasePopup.OnConfirmCallbackEvent callbackFunction = null)
	{
		PopupInfo popupInfo = new PopupInfo (difficultyPopupPanel, null, callbackFunction, null);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowSavePopup (BasePopup.OnConfirmCallbackEvent callbackFunction = null)
	{
		PopupInfo popupInfo = new PopupInfo (savePopupPanel, null, callbackFunction, null);
		lowerPopupController.AddPopup (popupInfo);
	}

	public void ShowCheatPopup (BasePopup.OnConfirmCallbackEvent callbackFuction = null)
	{
		PopupInfo popupInfo = new PopupInfo (cheatPopupPanel, null, callbackFuction, null);
		lowerPopupController.AddPopup (popupInfo);
	}

	#region Weapon
	public void ShowWeaponDevelopSkipPopup (string weaponId, BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null, BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null, WeaponDevelopSkipPopupPanel.OnWatchAdsCallbackEvent watchAdsCallbackEvent = null)
	{
		var popupInfo = new PopupInfo (weaponDevelopSkipPopupPanel, new string[]{ weaponId }, confirmCallbackFunction, cancelCallbackFunction);
		// The ad callback is set on the shared panel right away rather than carried in the
		// PopupInfo, so it takes effect at this call, not when the queued entry opens.
		weaponDevelopSkipPopupPanel.SetWatchedAdsCallbackEvent (watchAdsCallbackEvent);
		lowerPopupController.AddPopup (popupInfo);
	}
	#endregion

	#region UpperPopup
	// 골드 증가 표시 팝업
	public void ShowUpperGoldIncreasePopup (string text, float autoCloseTime, BasePopup.OnConfirmCallbackEvent callbackFunction = null)
	{
		// The close time is turned into text for the panel, for example 1.5f becomes "1.5".
		var popupInfo = new PopupInfo (goldIncreasePopupPanel, new string[]{ text, autoCloseTime.ToString () }, callbackFunction);
		upperPopupController.AddPopup (popupInfo);
	}

	// 업적 클리어 팝업
	public void ShowUpperAchievementClearPopup (string text, float autoCloseTime, BasePopup.OnConfirmCallbackEvent callbackFunction = null)
	{
		// Same two-string layout as the gold popup: the text, then the auto-close time.
		var popupInfo = new PopupInfo (achievementClearPopupPanel, new string[]{ text, autoCloseTime.ToString () }, callbackFunction);
		upperPopupController.AddPopup (popupInfo);
	}

	public void ShowUpperNormalPopup (string text, bool isSingleButton = false, BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null, BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
	{
		// Same Single/Double button scheme as ShowNormalPopup, but on the upper queue.
		string singleCheckString = isSingleButton ? "Single" : "Double";

		var popupInfo = new PopupInfo (upperNormalPopupPanel, new string[]{ text, singleCheckString }, confirmCallbackFunction, cancelCallbackFunction);
		upperPopupController.AddPopup (popupInfo);
	}

	public void ShowUpperUseAgePopup ()
	{
		var popupInfo = new PopupInfo (useAgePopup, new string[]{ }, null, null);
		upperPopupController.AddPopup (popupInfo);
	}

	public void ShowChargeFuelPopup (bool showAdGroup, BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null, BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null, BasePopup.OnConfirmCallbackEvent watchAdsCallbackEvent = null)
	{
		var popupInfo = new PopupInfo (chargeFuelPopupPanel, new string[]{ }, confirmCallbackFunction, cancelCallbackFunction);
		// Whether the ad group shows and the ad callback are both set on the panel before
		// enqueuing; the ad callback here uses the confirm-callback type.
		chargeFuelPopupPanel.SetWatchedAdsCallbackEvent (showAdGroup, watchAdsCallbackEvent);
		upperPopupController.AddPopup (popupInfo);
	}

	public void ShowChargeCartridgePopup (string bonusStageId, BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null, BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null, ChargeCartridgePopupPanel.OnWatchAdsCallbackEvent watchAdsCallbackEvent = null)
	{
		// The bonus stage id is the only string argument; the ad callback is set on the panel
		// directly, as in the develop-skip popup.
		var popupInfo = new PopupInfo (chargeCartridgePopupPanel, new string[]{ bonusStageId }, confirmCallbackFunction, cancelCallbackFunction);
		chargeCartridgePopupPanel.SetWatchedAdsCallbackEvent (watchAdsCallbackEvent);
		upperPopupController.AddPopup (popupInfo);
	}

	/// <summary>
	/// The confirm callback has no default here, so every caller must pass one, even if it passes
	/// null.
	/// </summary>
	public void ShowHelmetChangePopup (string helmetId, BasePopup.OnConfirmCallbackEvent callbackFunction)
	{
		var popupInfo = new PopupInfo (helmetChangePopupPanel, new string[]{ helmetId }, callbackFunction, null);
		upperPopupController.AddPopup (popupInfo);
	}
	#endregion
}
