// Shop — buy a shop weapon, develop and upgrade with the timer and the skip, buy schematics,
// sell items, the daily supply box.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main menu's parts that the shop and inventory tests drive, opened behind the
/// licence check, with the scene content that isn't written (prefab links, art) set as the scene
/// would set it.
/// </summary>
internal static class TdMenu
{
    static readonly string[] k_UpperPopups = { "goldIncreasePopupPanel", "achievementClearPopupPanel", "upperNormalPopupPanel", "chargeFuelPopupPanel", "chargeCartridgePopupPanel", "helmetChangePopupPanel", "useAgePopup" };

    public static MainMenuPopupManager Popups
    {
        get { return SceneSingleton<MainMenuPopupManager>.Instance; }
    }

    public static MainMenuManager Menu
    {
        get { return SceneSingleton<MainMenuManager>.Instance; }
    }

    /// <summary>
    /// The menu's load manager (its loading sequence stops at the licence check, so it is kept
    /// from starting and its atlas loads are called here), the popup manager, and the menu with
    /// its panels inactive until a tab opens them.
    /// </summary>
    public static void Open()
    {
        GameObject loadObject = StandInEngine.CreateSceneObject("MainMenuLoadManager", typeof(AtlasContainer), typeof(MainMenuLoadManager));
        MainMenuLoadManager load = loadObject.GetComponent<MainMenuLoadManager>();
        load.enabled = false;
        load.LoadHelmetIcons();
        load.LoadWeaponIcons();
        load.LoadBonusStageThumbnails();
        // The shop tab's page, whose opening loads the item icons.
        StandInEngine.CreateSceneObject("ShopMenuPanel", typeof(ShopMenuPanel));

        // The popups sit under their controllers and start hidden, as in the scene.
        Create<MainMenuPopupManager>(popups =>
        {
            foreach (FieldInfo field in typeof(MainMenuPopupManager).GetFields().Where(f => typeof(BasePopup).IsAssignableFrom(f.FieldType)))
            {
                BasePopup popup = (BasePopup)field.GetValue(popups);
                popup.gameObject.SetActive(false);
                popup.transform.SetParent((k_UpperPopups.Contains(field.Name) ? popups.upperPopupController : popups.lowerPopupController).transform, false);
            }
            popups.weaponObtainPopupPanel.weaponIconImage.gameObject.AddComponent<AtlasPivotToPositionOnce>();
        }).Init();

        // The menu, from its prefab: the links, icon pivot helpers and sprites that the scene holds
        // are set first; its Init isn't called (the stage list and the opening need content of
        // their own, not these jobs').
        GameObject menuPrefab = Resources.Load<GameObject>("MainMenuManager");
        MainMenuManager menu = menuPrefab.GetComponent<MainMenuManager>();
        menu.helmetIconImage_UpperMenu.gameObject.AddComponent<AtlasPivotToPositionOnce>();
        menu.primaryWeaponPanel.isPrimaryWeapon = true;
        menu.communicationPanel.secondaryWaponPanel.gameObject.SetActive(false);
        menu.communicationPanel.secondaryWaponPanel = menu.secondaryWeaponPanel;
        menu.communicationPanel.waponInfoPanel.gameObject.SetActive(false);
        menu.communicationPanel.waponInfoPanel = menu.secondaryWeaponPanel.weaponInfoPanel;
        menu.characterImageSetter_UpperMenu.difficultySpriteArray = new[] { new Sprite(), new Sprite() };
        menu.helmetIconImage_UpperMenu.sprite = new Sprite();
        foreach (WeaponPanel weaponPanel in new[] { menu.primaryWeaponPanel, menu.secondaryWeaponPanel })
        {
            weaponPanel.weaponListIconPrefab = Resources.Load<GameObject>("WeaponListIconPanel");
            weaponPanel.weaponListIconPrefab.GetComponent<WeaponListIconPanel>().weaponIconImage.gameObject.AddComponent<AtlasPivotToPositionOnce>();
            weaponPanel.weaponInfoPanel.iconImage.gameObject.AddComponent<AtlasPivotToPositionOnce>();
        }
        menu.helmetPanel.helmetInfoPrefab = Resources.Load<GameObject>("HelmetInfoPanel");
        menu.helmetPanel.helmetInfoPrefab.GetComponent<HelmetInfoPanel>().helmetIconImage.gameObject.AddComponent<AtlasPivotToPositionOnce>();
        menu.helmetPanel.helmetInfoEmptyPrefab = Resources.Load<GameObject>("HelmetInfoEmptyPanel");
        menu.dailyBoxPanel.dailyBoxImageArray = new[] { menu.dailyBoxPanel.dailyBoxButton.GetComponent<Image>() };
        menu.inventoryMenuPanel.primaryWeaponIconImage.gameObject.AddComponent<AtlasPivotToPositionOnce>();
        menu.inventoryMenuPanel.secondaryWeaponIconImage.gameObject.AddComponent<AtlasPivotToPositionOnce>();
        foreach (MonoBehaviour panel in new MonoBehaviour[] { menu.inventoryMenuPanel, menu.primaryWeaponPanel, menu.secondaryWeaponPanel, menu.dailyBoxPanel, menu.helmetPanel })
        {
            panel.gameObject.SetActive(false);
        }
        UnityEngine.Object.Instantiate(menuPrefab).name = "MainMenuManager";
    }

    /// <summary>A panel made from its prefab after the prefab's links are set.</summary>
    public static T Create<T>(Action<T> setLinks) where T : Component
    {
        GameObject prefab = Resources.Load<GameObject>(typeof(T).Name);
        setLinks(prefab.GetComponent<T>());
        return UnityEngine.Object.Instantiate(prefab).GetComponent<T>();
    }

    /// <summary>Waits for the popup to open (the controllers open one at a time, a moment after the request).</summary>
    public static void WaitFor(BasePopup popup)
    {
        for (int i = 0; i < 300 && !popup.gameObject.activeInHierarchy; i++)
        {
            StandInEngine.Step();
        }
        Assert.True(popup.gameObject.activeInHierarchy, popup.GetType().Name + " did not open");
    }

    /// <summary>Presses the popup's confirm button, then its closing clip's end event hands on to the next popup.</summary>
    public static void Confirm(BasePopup popup)
    {
        WaitFor(popup);
        popup.confirmButton.onClick.Invoke();
        popup.OnDeactive();
    }
}

public class ShopTests : GameTest
{
    [Fact]
    public void BuyingAShopWeaponSpendsCoinsAndGivesTheWeapon()
    {
        LoadGameDataAndSave();
        TdMenu.Open();
        Global g = Global.Instance;
        string shopWeaponId = "ShopWeapon2";
        ShopWeaponInfo info = GameData.Instance.shopWeapons[shopWeaponId];
        g.AddStageClearScore(info.stageId, 0f, 0);
        g.IncreaseExp(GameData.Instance.levels[info.level - 1].nextLevelExp);

        WeaponBuyPanel shop = TdMenu.Create<WeaponBuyPanel>(p =>
        {
            p.shopWeaponInfoPrefab = Resources.Load<GameObject>("ShopWeaponInfoPanel");
            p.schematicBuyPanelPrefab = Resources.Load<GameObject>("SchematicBuyPanel");
            p.schematicBuyPanelPrefab.GetComponent<SchematicBuyPanel>().schematicItemEmptyPrefab = Resources.Load<GameObject>("SchematicItemEmpty");
            p.weaponListTransform.gameObject.AddComponent<VerticalLayoutGroup>();
            // The shop's scroller: its tab 2 is the detail view.
            Resources.Load<GameObject>("ShopTab0").transform.SetParent(p.parentHorizontalScroller.transform, false);
            Resources.Load<GameObject>("ShopTab1").transform.SetParent(p.parentHorizontalScroller.transform, false);
            p.weaponBuyDetailPanel.transform.SetParent(p.parentHorizontalScroller.transform, false);
        });
        // The list: the schematic shop on top, then the weapon whose stage is cleared.
        Assert.Equal(2, shop.weaponListTransform.childCount);
        ShopWeaponInfoPanel entry = shop.weaponListTransform.GetChild(1).GetComponent<ShopWeaponInfoPanel>();
        string name = GameData.Instance.text[GameData.Instance.weapons[info.weaponId].upgradeInfoArray[0].nameTextId];
        Assert.Equal(name, entry.nameText.text);
        Assert.Equal(info.costPlatinumCoin.ToString(), entry.priceText.text);

        // Too few coins: the detail's buy button is off.
        g.DecreasePlatinumCoin(g.platinumCoin - (info.costPlatinumCoin - 1));
        WeaponBuyDetailPanel detail = shop.weaponBuyDetailPanel;
        Assert.False(detail.gameObject.activeSelf);
        entry.GetComponent<Button>().onClick.Invoke();
        Assert.True(detail.gameObject.activeSelf);
        Assert.Equal(name, detail.nameText.text);
        Assert.False(detail.buyButton.interactable);
        StepFrames(60);

        g.IncreasePlatinumCoin(info.costPlatinumCoin - g.platinumCoin);
        entry.GetComponent<Button>().onClick.Invoke();
        Assert.True(detail.buyButton.interactable);
        int coins = g.platinumCoin;
        detail.buyButton.onClick.Invoke();
        TdMenu.Confirm(TdMenu.Popups.normalPopupPanel);
        // The development gauge confirms itself when it is full.
        TdMenu.WaitFor(TdMenu.Popups.buyWeaponPopupPanel);
        StandInEngine.Step();
        Assert.False(g.ContainsWeapon(info.weaponId));
        for (int i = 0; i < 400 && !g.ContainsWeapon(info.weaponId); i++)
        {
            StandInEngine.Step();
        }
        TdMenu.Popups.buyWeaponPopupPanel.OnDeactive();
        TdMenu.WaitFor(TdMenu.Popups.weaponObtainPopupPanel);

        Assert.Equal(coins - info.costPlatinumCoin, (int)g.platinumCoin);
        Assert.Equal(Global.WeaponState.Open, g.GetWeapon(info.weaponId).state);
        Assert.Equal(name, TdMenu.Popups.weaponObtainPopupPanel.titleText.text);
        // Closing it equips the new weapon and goes back to the list.
        TdMenu.Confirm(TdMenu.Popups.weaponObtainPopupPanel);
        Assert.Equal(info.weaponId, g.secondaryWeaponId);
        StepFrames(60);
        Assert.False(detail.gameObject.activeSelf);
        // Saved: the weapon and the spent coins survive a reload.
        StandInEngine.Reset();
        ResetStatic(typeof(Global), "m_Instance");
        Global.Instance.Init();
        Global.Instance.LoadOrSaveFirst();
        Assert.True(Global.Instance.ContainsWeapon(info.weaponId));
        Assert.Equal(coins - info.costPlatinumCoin, (int)Global.Instance.platinumCoin);
    }

    [Fact]
    public void UpgradeRunsOnTheTimerAndTheSkipFinishesItForCoins()
    {
        LoadGameDataAndSave();
        TdMenu.Open();
        Global g = Global.Instance;
        string weaponId = g.primaryWeaponId;
        UpgradeInfo step = GameData.Instance.weapons[weaponId].upgradeInfoArray[1];
        WeaponPanel weapons = TdMenu.Menu.primaryWeaponPanel;
        weapons.gameObject.SetActive(true);
        WeaponInfoPanel info = weapons.weaponInfoPanel;

        // Without the schematic pieces the upgrade button is off.
        Assert.Equal(GameData.Instance.text["MainUI_UpgradeButton"], info.buttonText.text);
        Assert.False(info.developButton.interactable);

        g.AddItem(weaponId, step.schematicCount);
        g.IncreaseTotalGold(step.cost);
        info.Reset();
        Assert.True(info.developButton.interactable);
        int gold = g.totalGold;
        info.developButton.onClick.Invoke();
        Assert.Equal(Global.WeaponState.Developing, g.GetWeapon(weaponId).state);
        Assert.Equal(gold - step.cost, (int)g.totalGold);
        Assert.Equal(0, (int)g.GetItemCount(weaponId));
        StandInEngine.Step();
        Assert.Equal(Utils.GetRemainTimeText(g.GetWeapon(weaponId).developStartTime.AddSeconds(1), step.time), info.remainTimeText.text);

        // The menu finishes developments once its opening (door, dialogues: scene content) is
        // over; what that opening ends in is set here.
        SetPrivate(TdMenu.Menu, "m_Weapons", g.GetWeapons());
        SetPrivate(TdMenu.Menu, "m_CanWeaponPopup", true);
        StepFrames(5);
        Assert.Equal(Global.WeaponState.Developing, g.GetWeapon(weaponId).state);

        // The skip: the time's cost in coins, confirmed.
        info.OnWatchedAd();
        WeaponDevelopSkipPopupPanel skip = TdMenu.Popups.weaponDevelopSkipPopupPanel;
        TdMenu.WaitFor(skip);
        int cost = Math.Max(1, step.time / GameData.Instance.etc.platinumCoinSkipTime);
        Assert.Equal(string.Format(GameData.Instance.text["Popup_UpgradeTimeShort"], cost), skip.descriptionText.text);
        int coins = g.platinumCoin;
        skip.confirmButton.onClick.Invoke();
        // The closing clip's event plays the skip animation first; its own end event closes.
        skip.OnDeactive();
        skip.OnDeactive();
        Assert.Equal(coins - cost, (int)g.platinumCoin);

        TdMenu.WaitFor(TdMenu.Popups.weaponObtainPopupPanel);
        Assert.Equal(Global.WeaponState.Open, g.GetWeapon(weaponId).state);
        Assert.Equal(2, (int)g.GetWeapon(weaponId).nextUpgradeCount);
        Assert.Equal(GameData.Instance.text["WeaponPopup_UpgradeWeapon"], TdMenu.Popups.weaponObtainPopupPanel.gainText.text);
    }

    [Fact]
    public void SchematicShopOpensAfterUlrichAndSellsPiecesForCoins()
    {
        LoadGameDataAndSave();
        TdMenu.Open();
        Global g = Global.Instance;

        // Locked before the Ulrich stage's dialogue.
        SchematicBuyPanel locked = CreateSchematicShop();
        locked.Load();
        Assert.True(locked.noticeObject.activeSelf);
        string floor = GameData.Instance.text["DifficultyFloorPrefix_Normal"] + GameData.Instance.stages["Ulrich"].floorNumber;
        Assert.Equal(string.Format(GameData.Instance.text["ShopUI_LockedSchematicShop"], floor), locked.noticeText.text);

        g.AddNewMenuDialogue("ClearStageUlrich");
        g.RefreshShopSchematics();
        SchematicBuyPanel shop = CreateSchematicShop();
        shop.Load();
        Assert.False(shop.noticeObject.activeSelf);
        SchematicItemInfo item = shop.schematicItemListTransform.GetComponentsInChildren<SchematicItemInfo>().First();
        string weaponId = (string)typeof(SchematicItemInfo).GetField("m_SchematicItemId", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);
        int price = g.GetCoinCostBuySchematic(weaponId);
        Assert.Equal(price.ToString(), item.platinumCoinText.text);

        int coins = g.platinumCoin;
        int pieces = g.GetItemCount(weaponId);
        item.OnButtonClick();
        TdMenu.Confirm(TdMenu.Popups.costCoinPopupPanel);
        Assert.Equal(coins - price, (int)g.platinumCoin);
        Assert.Equal(pieces + 1, (int)g.GetItemCount(weaponId));
        Assert.True(g.GetShopSchematics()[weaponId].buyCount == 1);

        // Too few coins: the cash shop opens instead and nothing is bought.
        g.DecreasePlatinumCoin(g.platinumCoin);
        item.Reset();
        item.OnButtonClick();
        StepFrames(5);
        Assert.Equal(pieces + 1, (int)g.GetItemCount(weaponId));
        Assert.True(GlobalUi.Instance.globalPopup.cashShopPopupPanel.gameObject.activeInHierarchy);
    }

    [Fact]
    public void SchematicShopWithEveryWeaponAtItsLastUpgradeWaitsForItsNextRefresh()
    {
        LoadGameDataAndSave();
        TdMenu.Open();
        Global g = Global.Instance;
        g.AddNewMenuDialogue("ClearStageUlrich");
        foreach (var weapon in g.GetWeapons())
        {
            weapon.Value.nextUpgradeCount = GameData.Instance.weapons[weapon.Key].upgradeInfoArray.Length;
        }
        g.RefreshShopSchematics();

        SchematicBuyPanel shop = CreateSchematicShop();
        shop.Load();
        StepFrames(60);
        Assert.Equal(Text("ShopUI_AllWeaponMax"), shop.noticeText.text);
    }

    static SchematicBuyPanel CreateSchematicShop()
    {
        return TdMenu.Create<SchematicBuyPanel>(p =>
        {
            p.schematicItemPanelPrefab = Resources.Load<GameObject>("SchematicItemInfo");
            p.schematicItemEmptyPrefab = Resources.Load<GameObject>("SchematicItemEmpty");
            p.gameObject.AddComponent<VerticalLayoutGroup>();
        });
    }

    [Fact]
    public void SellingMaterialsGivesTheirPriceInGoldAndKeepsSchematics()
    {
        LoadGameDataAndSave();
        TdMenu.Open();
        Global g = Global.Instance;
        g.AddItem("Material1", 3);
        g.AddItem("Material2", 1);
        g.AddItem("C4", 1);
        ItemSellPanel panel = TdMenu.Create<ItemSellPanel>(p => p.itemInfoPrefab = Resources.Load<GameObject>("ItemInfoPanel"));

        // Schematics are not for sale: two rows.
        ItemInfoPanel[] rows = panel.itemListGridGroup.GetComponentsInChildren<ItemInfoPanel>();
        Assert.Equal(new[] { "Material1", "Material2" }, rows.Select(r => r.itemId).OrderBy(i => i).ToArray());
        ItemInfoPanel row = rows.First(r => r.itemId == "Material1");
        Assert.Equal(GameData.Instance.text["ItemName_Material1"], row.nameText.text);
        Assert.Equal("x 3", row.countText.text);

        int value = 3 * GameData.Instance.items["Material1"].sellPrice + GameData.Instance.items["Material2"].sellPrice;
        int gold = g.totalGold;
        panel.OnSellAllMaterial();
        TdMenu.WaitFor(TdMenu.Popups.normalPopupPanel);
        Assert.Equal(string.Format(GameData.Instance.text["Popup_DoYouSellAllMaterialItem"], value.ToString("#,##0")), TdMenu.Popups.normalPopupPanel.descriptionText.text);
        TdMenu.Confirm(TdMenu.Popups.normalPopupPanel);

        Assert.Equal(gold + value, (int)g.totalGold);
        Assert.False(g.ContainsItem("Material1"));
        Assert.Equal(1, (int)g.GetItemCount("C4"));
        Assert.Empty(panel.itemListGridGroup.GetComponentsInChildren<ItemInfoPanel>());

        // Nothing left to sell: the game says so.
        panel.OnSellAll();
        TdMenu.WaitFor(TdMenu.Popups.normalPopupPanel);
        Assert.Equal(GameData.Instance.text["Popup_NoHaveItem"], TdMenu.Popups.normalPopupPanel.descriptionText.text);
    }

    [Fact]
    public void DailyBoxIsReadyOnTheFirstVisitAndOpeningItGivesCoinsAndGold()
    {
        LoadGameDataAndSave();
        TdMenu.Open();
        Global g = Global.Instance;
        EtcInfo etc = GameData.Instance.etc;
        DailyBoxPanel box = TdMenu.Menu.dailyBoxPanel;
        box.gameObject.SetActive(true);
        Assert.True(g.isOpenDailyBoxMenu);
        Assert.True(box.dailyBoxButton.interactable);
        Assert.True(box.fullText.gameObject.activeSelf);

        int coins = g.platinumCoin, gold = g.totalGold;
        box.dailyBoxButton.onClick.Invoke();
        Assert.False(box.dailyBoxButton.interactable);
        Assert.Equal(coins + etc.dailyBoxPlatinumCoinFirst, (int)g.platinumCoin);
        Assert.Equal(gold + etc.dailyBoxGoldFirst, (int)g.totalGold);

        // The rewards show after the opening animation: coins, then gold, whose popup closes the box.
        ResourcePopupPanel reward = TdMenu.Popups.dailyBoxResourcePopupPanel;
        TdMenu.WaitFor(reward);
        Assert.Equal(etc.dailyBoxPlatinumCoinFirst.ToString(), reward.countText.text);
        reward.confirmButton.onClick.Invoke();
        reward.OnDeactive();
        TdMenu.WaitFor(reward);
        Assert.Equal(etc.dailyBoxGoldFirst.ToString(), reward.countText.text);
        TdMenu.Confirm(reward);
        Assert.True(box.timeFrameObject.activeSelf);

        // The next box needs the charge time: the countdown shows and the box can't be opened.
        StepFrames(30);
        Assert.Equal(0, (int)g.SetAndGetDailyBoxCount());
        Assert.True(box.nextOpenTime.gameObject.activeSelf);
        Assert.False(box.dailyBoxButton.interactable);
    }
}
