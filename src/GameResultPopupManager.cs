/*
 * Collects the result-screen popups and hands each to the shared PopupController as a PopupInfo
 * that holds the panel, its string values and its callbacks. CheckPopups reads what the run earned
 * from StageScoreManager and GameResultManager, then adds level-up, helmet, schematic, cartridge
 * and coupon popups in that order. The Show methods can also be called on their own.
 */
using UnityEngine;

public class GameResultPopupManager : SceneSingleton<GameResultPopupManager>
{
    [Header("Popup Controllers"), Space]

    public PopupController popupController;

    [Header("Popups"), Space]

    public GameResultHelmetPopupPanel gameResultHelmetPopup;
    public GameResultLevelUpPopupPanel gameResultLevelUpPopup;
    public SchematicPopupPanel gameResultSchematicPopup;
    public SachikaCouponPopup sachikaCouponPopop;
    public ChargeFuelPopupPanel chargeFuelPopupPanel;

    public CartridgePopupPanel cartridgePopupPanel;
    public NormalPopupPanel normalPopupPanel;

    public void Init()
    {
        popupController.Init();
    }

    public int GetPopupCount()
    {
        return popupController.GetPopupCount();
    }

    public void CheckPopups()
    {
        // LevelUp
        int levelUpCount = Singleton<StageScoreManager>.Instance.levelUpCount;
        // The loop bound rereads the unchanged manager count while the local copy counts down.
        // With 2 level-ups and Global level 7, the popups show levels 6 then 7, ending at the
        // current level.
        for (int i = 0 ; i < Singleton<StageScoreManager>.Instance.levelUpCount ; i++)
        {
            levelUpCount--;
            int showLevel = (int)Global.Instance.level - levelUpCount;
            ShowGameResultLevelUpPopup(showLevel);
        }

        // HELMET
        if (!string.IsNullOrEmpty(SceneSingleton<GameResultManager>.Instance.gainHelmetId))
        {
            // The helmet is equipped only through the popup's confirm callback, WearHelmet.
            ShowGameResultHelmetPopup(SceneSingleton<GameResultManager>.Instance.gainHelmetId, WearHelmet);
        }

        // SCHEMATIC
        while(SceneSingleton<GameResultManager>.Instance.gainSchematics.Count > 0)
        {
            // Schematic and cartridge queues are emptied as they are read. The level-up count,
            // helmet id and coupon flag are only read, so another CheckPopups call would add those
            // again.
            ShowGameResultSchematicPopup(SceneSingleton<GameResultManager>.Instance.gainSchematics.Dequeue());
        }

        // CARTRIDGE
        while (SceneSingleton<GameResultManager>.Instance.gainCartridges.Count > 0)
        {
            ShowCartridegePopup(SceneSingleton<GameResultManager>.Instance.gainCartridges.Dequeue());
        }

        // SACHIKA COUPON
        if (SceneSingleton<GameResultManager>.Instance.gainSachikaCoupon)
        {
            ShowSachikaCouponPopup();
        }
    }

    void WearHelmet()
    {
        // Equips the gained helmet, counts a ChangeHelmet log entry, saves, then reloads the
        // current player helmet through the result loader.
        Global.Instance.helmetId = SceneSingleton<GameResultManager>.Instance.gainHelmetId;
        Global.Instance.IncreaseLog("ChangeHelmet", 1);
        Global.Instance.SaveDifficulties();

        SceneSingleton<GameResultLoadManager>.Instance.LoadCurrentPlayerHelmet();
    }

    public void ShowGameResultHelmetPopup(string helmetId, BasePopup.OnConfirmCallbackEvent callbackFunction = null)
    {
        // The helmet id travels as values[0], which GameResultHelmetPopupPanel reads.
        var popupInfo = new PopupInfo(gameResultHelmetPopup, new string[] { helmetId }, callbackFunction);
        popupController.AddPopup(popupInfo);
    }

    public void ShowGameResultLevelUpPopup(int level, BasePopup.OnConfirmCallbackEvent callbackFunction = null)
    {
        // The level travels as text and is parsed back with int.Parse in the level-up panel.
        var popupInfo = new PopupInfo(gameResultLevelUpPopup, new string[] { level.ToString() }, callbackFunction);
        popupController.AddPopup(popupInfo);
    }

    public void ShowGameResultSchematicPopup(string itemId, BasePopup.OnConfirmCallbackEvent callbackFunction = null)
    {
        var popupInfo = new PopupInfo(gameResultSchematicPopup, new string[] { itemId }, callbackFunction);
        popupController.AddPopup(popupInfo);
    }

    public void ShowSachikaCouponPopup(BasePopup.OnConfirmCallbackEvent callbackFunction = null)
    {
        // No values are passed; the coupon popup reads its count from Global instead.
        var popupInfo = new PopupInfo(sachikaCouponPopop, null, callbackFunction);
        popupController.AddPopup(popupInfo);
    }

    public void ShowChargeFuelPopup(bool showAdGroup, BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null, BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null, BasePopup.OnConfirmCallbackEvent watchAdsCallbackEvent = null)
    {
        var popupInfo = new PopupInfo(chargeFuelPopupPanel, new string[] { }, confirmCallbackFunction, cancelCallbackFunction);
        // The ads callback is set directly on the shared panel rather than in the PopupInfo, so
        // each call replaces the previous one.
        chargeFuelPopupPanel.SetWatchedAdsCallbackEvent(showAdGroup, watchAdsCallbackEvent);
        popupController.AddPopup(popupInfo);
    }

    public void ShowCartridegePopup(string itemId, BasePopup.OnConfirmCallbackEvent callbackFunction = null)
    {
        var popupInfo = new PopupInfo(cartridgePopupPanel, new string[] { itemId }, callbackFunction);
        popupController.AddPopup(popupInfo);
    }

    public void ShowNormalPopup(string description, bool isSingleButton = false, BasePopup.OnConfirmCallbackEvent confirmCallbackFunction = null, BasePopup.OnCancelCallbackEvent cancelCallbackFunction = null)
    {
        // The button mode, "Single" or "Double", goes as the second value after the description.
        string buttonState = isSingleButton ? "Single" : "Double";
        var popupInfo = new PopupInfo(normalPopupPanel, new string[] { description, buttonState }, confirmCallbackFunction, cancelCallbackFunction);
        popupController.AddPopup(popupInfo);
    }
}
