// Cash shop and packs — the shop's buttons from the store's catalogue, the Japanese age check with
// parent agreement and purchase confirm, a purchase the store answers unpaid, and a paid purchase whose
// receipt the checks refuse.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class CashShopTests : GameTest
{
    /// <summary>
    /// What the start does behind the licence check (GameDataParser.OnInitPlatformRelatives): opens the
    /// store. Scene content stands in where it isn't written: the GlobalUi prefab's product icons,
    /// the shop's button prefabs, and each popup lying hidden under its controller.
    /// </summary>
    static GlobalPopup OpenStore()
    {
        StandInStore.Reset();
        // The icon array is filled with eight blank sprites before Init runs on the next line.
        GlobalUi.Instance.cashProductIconArray = Enumerable.Range(0, 8).Select(i => new Sprite()).ToArray();
        GlobalUi.Instance.unityInAppPurchasing.Init();

        GlobalPopup popups = GlobalUi.Instance.globalPopup;
        CashShopPopupPanel shop = popups.cashShopPopupPanel;
        shop.ultimatePackButtonPrefab = Resources.Load<GameObject>("Shop/PurchaseCoinPanel");
        shop.rookiePackButtonPrefab = Resources.Load<GameObject>("Shop/RookiePackPanel");
        shop.cobraPackButtonPrefab = Resources.Load<GameObject>("Shop/CobraPackPanel");
        shop.unlimitedFuelButtonPrefab = Resources.Load<GameObject>("Shop/UnlimitedFuelPanel");
        shop.purchaseCoinButtonPrefab = Resources.Load<GameObject>("Shop/PurchaseCoinPanel");
        Hide(shop, popups.lowerPopupController);
        foreach (BasePopup popup in new BasePopup[] { popups.systemPopupPanel, popups.checkAgePopupPanel, popups.confirmAgePopupPanel,
            popups.parentAgreePopupPanel, popups.purchaseProductPopupPanel, popups.confirmPurchasePopupPanel, popups.platinumCoinPopupPanel, popups.rookiePackPopupPanel })
        {
            Hide(popup, popups.upperPopupController);
        }
        // The loading popup starts inactive, so the later check that it is inactive after a failed
        // purchase depends on what the failure path does with it.
        popups.loadingPopup.gameObject.SetActive(false);
        return popups;
    }

    /// <summary>
    /// Reparenting without keeping world position, then deactivating, means WaitShown's
    /// activeInHierarchy check stays false until the popup's own show call activates it.
    /// </summary>
    static void Hide(BasePopup popup, PopupController controller)
    {
        popup.transform.SetParent(controller.transform, false);
        popup.gameObject.SetActive(false);
    }

    /// <summary>Confirms an open popup; its close clip's end would fire OnDeactive, which opens the next one.</summary>
    static void Confirm(BasePopup popup)
    {
        // The confirm handler runs first, so the choice is recorded before OnDeactive (standing in
        // for the close clip's end) moves on to the next popup.
        popup.OnConfirmEvent();
        popup.OnDeactive();
    }

    static void WaitShown(BasePopup popup)
    {
        // Passes 60 as StepUntil's step limit; activeInHierarchy is true only if the popup's
        // controller is also active.
        StepUntil(() => popup.gameObject.activeInHierarchy, 60);
    }

    [Fact]
    public void ShopListsTheCatalogueAndACoinPurchaseIsAnsweredUnpaid()
    {
        LoadGameDataAndSave();
        GlobalPopup popups = OpenStore();
        // Starting the rookie pack is what makes its button, child 1, active in the shop list
        // below.
        Global.Instance.StartRookiePack();
        int cashCoin = Global.Instance.cashCoin;

        popups.ShowCashShopPopupPanel();
        WaitShown(popups.cashShopPopupPanel);

        Transform group = popups.cashShopPopupPanel.purchaseItemGroupObject.transform;
        // The first four children follow the order ultimate, rookie, cobra, unlimited fuel. Child
        // 5 is a coin offer of 15 coins plus 2 bonus at $0.99.
        Assert.Equal(8, group.childCount);
        Assert.False(group.GetChild(0).gameObject.activeSelf);  // ultimate pack: not started
        Assert.True(group.GetChild(1).gameObject.activeSelf);   // rookie pack: started, running
        Assert.False(group.GetChild(2).gameObject.activeSelf);  // cobra pack: not started
        Assert.True(group.GetChild(3).gameObject.activeSelf);   // unlimited fuel: not owned
        PurchaseCoinPanel iap5 = group.GetChild(5).GetComponent<PurchaseCoinPanel>();
        string coin = GameData.Instance.text["Coin"];
        Assert.Equal("15 " + coin, iap5.coinText.text);
        Assert.Equal("+ 2 " + coin, iap5.bonusCoinText.text);
        Assert.Equal("$0.99", iap5.cashPriceText.text);

        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // The click runs under en-US rather than ja-JP, whose age check the second test walks
            // through. The finally block restores the caller's culture even if the click throws.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            iap5.GetComponent<Button>().onClick.Invoke();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        WaitShown(popups.systemPopupPanel);

        // The failure text is the localised message followed, on a new line, by the store's
        // failure reason.
        Assert.Equal(GameData.Instance.text["Popup_PurchasingFail"] + "\nFailure reason: PaymentDeclined", popups.systemPopupPanel.descriptionText.text);
        Assert.False(popups.loadingPopup.gameObject.activeSelf);
        Assert.Equal(cashCoin, (int)Global.Instance.cashCoin);
    }

    [Fact]
    public void RookiePackBoughtInJapanByAMinorNeedsAValidBirthDateAndParentAgreement()
    {
        LoadGameDataAndSave();
        GlobalPopup popups = OpenStore();
        int cashCoin = Global.Instance.cashCoin;
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // Under ja-JP, confirming the pack leads to the age check instead of straight to the
            // store.
            CultureInfo.CurrentCulture = new CultureInfo("ja-JP");
            // The main menu offers the running rookie pack on entry.
            Global.Instance.StartRookiePack();
            popups.ShowRookiePackPopupPanel(true);
            WaitShown(popups.rookiePackPopupPanel);
            Assert.Equal("$0.99", popups.rookiePackPopupPanel.priceText.text);
            Assert.True(popups.rookiePackPopupPanel.doNotShowTodayToggle.gameObject.activeSelf);
            Assert.NotEqual("00:00:00", popups.rookiePackPopupPanel.timerText.text);
            Confirm(popups.rookiePackPopupPanel);
            WaitShown(popups.checkAgePopupPanel);

            int birthYear = DateTime.Today.Year - 15;
            popups.checkAgePopupPanel.yearInputField.text = birthYear.ToString();
            // Month 13 is out of range, so the error text shows and buyerAge stays 0.
            // OnConfirmEvent is called alone here because the popup must stay open for the retry.
            popups.checkAgePopupPanel.monthInputField.text = "13";
            popups.checkAgePopupPanel.OnConfirmEvent();
            Assert.True(popups.checkAgePopupPanel.errorInputTextObject.activeSelf);
            Assert.Equal(0, Global.Instance.buyerAge);

            popups.checkAgePopupPanel.monthInputField.text = "1";
            Confirm(popups.checkAgePopupPanel);
            Assert.Equal(15, Global.Instance.buyerAge);
            WaitShown(popups.confirmAgePopupPanel);
            Assert.Contains(birthYear.ToString(), popups.confirmAgePopupPanel.descriptionText.text);

            Confirm(popups.confirmAgePopupPanel);
            WaitShown(popups.parentAgreePopupPanel);
            Assert.Contains(GameData.Instance.text["Popup_RookiePackTitleInShop"], popups.parentAgreePopupPanel.descriptionText.text);
            // A 15-year-old has reached parent agreement, but checkUnderAge is still false before
            // that popup is confirmed.
            Assert.False(Global.Instance.checkUnderAge);

            Confirm(popups.parentAgreePopupPanel);
            WaitShown(popups.purchaseProductPopupPanel);
            Assert.Equal(GameData.Instance.text["Popup_RookiePackTitleInShop"], popups.purchaseProductPopupPanel.descriptionText.text);

            Confirm(popups.purchaseProductPopupPanel);
            WaitShown(popups.confirmPurchasePopupPanel);
            string helmetName = GameData.Instance.text[GameData.Instance.helmets["Rookie"].displayNameTextId];
            // The confirm text starts with the pack's 30 blue coins, followed on the next line by
            // the Rookie helmet's display name.
            Assert.StartsWith(GameData.Instance.text["BlueCoin"] + " x 30\n" + helmetName, popups.confirmPurchasePopupPanel.descriptionText.text);

            Confirm(popups.confirmPurchasePopupPanel);
            WaitShown(popups.systemPopupPanel);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal(GameData.Instance.text["Popup_PurchasingFail"] + "\nFailure reason: PaymentDeclined", popups.systemPopupPanel.descriptionText.text);
        Assert.Equal(cashCoin, (int)Global.Instance.cashCoin);
        // A declined payment grants neither coins nor the pack's helmet.
        Assert.False(Global.Instance.ContainsHelmet("Rookie"));
    }

    [Fact]
    public void PaidPurchaseWhoseReceiptIsRefusedGivesNothingAndEndsTheGame()
    {
        LoadGameDataAndSave();
        GlobalPopup popups = OpenStore();
        int cashCoin = Global.Instance.cashCoin;

        // The refused receipt is still answered Complete, so the store no longer holds the
        // purchase as pending, while no coins or helmet are granted.
        PurchaseProcessingResult result = StandInStore.SimulatePaidPurchase("IAP10Ultimate");
        WaitShown(popups.systemPopupPanel);

        Assert.Equal(PurchaseProcessingResult.Complete, result);
        Assert.False(StandInStore.IsPending("IAP10Ultimate"));
        Assert.Equal(cashCoin, (int)Global.Instance.cashCoin);
        Assert.False(Global.Instance.ContainsHelmet("PaperBag"));
        Assert.Equal(GameData.Instance.text["Popup_PurchasingFail"], popups.systemPopupPanel.descriptionText.text);
        Assert.Contains("[IAP] Invalid receipt, not unlocking content.", StandInEngine.Log);
        // Besides the invalid-receipt line, the refusal writes a log line containing
        // Hacker_Billing.
        Assert.Contains(StandInEngine.Log, line => line.Contains("Hacker_Billing"));

        // Confirming the failure popup and stepping two frames is enough for the game to request
        // quitting.
        Confirm(popups.systemPopupPanel);
        StepFrames(2);
        Assert.True(StandInEngine.QuitRequested);
    }
}
