/*
 * Runs the main menu scene once MainMenuLoadManager has loaded data and atlases and called Init.
 * Init resets timers and coroutines, then opens the scene door. Depending on the previous scene,
 * it either jumps to a tab or plays the menu dialogues. FinishMenuDialogue then queues info
 * popups, schedules the special pack event and sets m_CanWeaponPopup, which lets Update finish
 * developed weapons each frame. Meanwhile a repeating invoke refreshes the daily box timer, and a
 * coroutine adds the daily box new mark when the next charge comes due. Most state is kept in the
 * Global singleton, which these methods read, change and save.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : SceneSingleton<MainMenuManager>
{
    // -------------------- Public : Initialized by Editor --------------------

    public AudioClip tapChangeClip;
    public RectTransform lowerMenuSelectMark;
    /// <summary>
    /// Indexed by tab index; GotoTab moves the select mark only for indices inside this array.
    /// </summary>
    public Vector2[] lowerMenuSelectMarkPositionArray;

    public MenuCommunicationPanel communicationPanel;
    public Image helmetIconImage_UpperMenu;
    public DifficultyImageSetter characterImageSetter_UpperMenu;

    public HorizontalScroller tabScrollPanel;
    public StageScrollPanel stageScrollPanel;

    public NewMarkViewer shopTabExclamationMarkViewer;
    public MultiNewMarkViewer shopTabNewMarkViewer;

    public NewMarkViewer inventoryTabExclamationMarkViewer;
    public NewMarkViewer inventoryTabNewMarkViewer;

    public NewMarkViewer etcTabNewMarkViewer;
    public NewMarkViewer achievementMarkViewer;

    public static bool hasNewChapter = false;

    public AudioClip outGameBgm;

    // Group 1
    public HorizontalButton bonusStageHorizontalButton;
    public HorizontalButton cutSceneHorizontalButton;
    public HorizontalButton gameModeHorizontalButton;

    // Group 2
    public InventoryMenuPanel inventoryMenuPanel;
    public WeaponPanel primaryWeaponPanel;
    public WeaponPanel secondaryWeaponPanel;

    // -------------------- Public : Place Variables --------------------
    public Animator upperMenuPanelAnimator;
    public Animator lowerMenuPanelAnimator;

    // DailyBox
    public Button dailyBoxButton;
    public Text dailyBoxButtonBoxCount;
    public Text dailyBoxButtonTimerText;
    public Image dailyBoxExclamationMark;
    public DailyBoxPanel dailyBoxPanel;
    public NewMarkViewer dailyBoxButtonNewMark;
    public GameObject dailyBoxLockedObject;

    public GameObject specialPackEventGroupObject;

    public HelmetPanel helmetPanel;

    // -------------------- Public : Etc Variables --------------------

    public bool isUpperLowerMenuAnimation
    {
        get
        {
            return m_IsUpperLowerMenuAnimation;
        }
    }

    // -------------------- Private Variables --------------------

    private bool m_CanWeaponPopup;

    /// <summary>
    /// Buffer of item ids to grant after the weapon loop in Update; it is cleared at the start of
    /// each pass.
    /// </summary>
    private List<string> m_AutoGainItemIdList;

    /// <summary>
    /// Taken from Global.GetWeapons in Init and read every frame by Update.
    /// </summary>
    private Dictionary<string, WeaponSaveData> m_Weapons;
    private string m_WeaponId;
    private WeaponSaveData m_WeaponSaveData;
    private WeaponInfo m_WeaponInfo;

    /// <summary>
    /// Set true by OpenUpperLowerMenus and false by CloseUpperLowerMenus.
    /// </summary>
    private bool m_IsUpperLowerMenuAnimation;

    /// <summary>
    /// Requests a special pack popup; OpenSpecialPackPopupInStagePage consumes the request and
    /// clears it.
    /// </summary>
    private bool m_ShowSpecialPackPopup;

    // -------------------- Unity --------------------

    private void Awake()
    {
        // Allocated once here and reused by Update, so no new list is built each frame.
        m_AutoGainItemIdList = new List<string>();
    }

    // -------------------- Public --------------------

    public void Init()
    {
        // Stop all coroutine to restart game.
        StopAllCoroutines();
        // CancelInvoke pairs with StopAllCoroutines so that a repeated Init does not leave a
        // second timer invoke or a pending StartSpecialPackEvent behind.
        CancelInvoke();

        // Weapon popups stay off until FinishMenuDialogue runs, so Update does nothing while the
        // door opens and the dialogues play.
        m_CanWeaponPopup = false;
        m_IsUpperLowerMenuAnimation = false;

        // Get
        m_Weapons = Global.Instance.GetWeapons();

        // Play BGM
        GlobalUi.Instance.sceneLoader.SetMusicClip(outGameBgm);

        // Set character (UpperMenu)
        characterImageSetter_UpperMenu.Init();

        SetHelmetIcon();

        // Popup
        SceneSingleton<MainMenuPopupManager>.Instance.Init();

        // Set StagePanel.
        stageScrollPanel.Init();

        // Runs before the tab marks are refreshed, so any shop weapon marks it adds show up in
        // RefreshShopTabMark.
        ResetShopWeaponMarks();

        RefreshShopTabMark();
        RefreshInventoryTabMark();
        RefreshAchievementMark();

        // start
        StartCoroutine(DisplayOpenDoor());

        InitDailyBoxNewMark();
        // Refreshes the daily box timer text twice a second, starting after half a second.
        InvokeRepeating("ChangeDailyBoxButtonTimerText", 0.5f, 0.5f);

        m_ShowSpecialPackPopup = false;
        RefreshSpecialPackSaleEvent();
        // Refreshes the special pack group once the longer of the rookie and cobra remaining times
        // has passed.
        StartCoroutine(DisableSpecialPackSaleEvent());

        UnityAnalytics.Instance.CustomEvent("MainMenu");
        Global.Instance.SetFunnelStep(Global.FunnelStep.MainMenu);
        Global.Instance.SetFunnelStep(Global.FunnelStep.FtueEnd);
    }

    private System.Collections.IEnumerator DisplayOpenDoor()
    {
        // The three return branches open tab 3 and press one of its buttons without the tab sound.
        // They pass FinishMenuDialogue straight to OpenDoor and so skip the menu dialogues, which
        // the normal branch plays through OnOpenDoorCompleted.
        yield return new WaitForEndOfFrame();

        // from bonus stage
        if (GlobalUi.Instance.sceneLoader.prevSceneName == "BonusStage")
        {
            GotoTab(3, false);
            bonusStageHorizontalButton.ButtonClickWithoutTabChangeSound();

            yield return new WaitForEndOfFrame();
            GlobalUi.Instance.sceneLoader.OpenDoor(FinishMenuDialogue);
        }
        else if (Global.Instance.isBackWhenCutSceneByMainMenu)
        {
            // cutscene unlock
            Global.Instance.isBackWhenCutSceneByMainMenu = false;
            GotoTab(3, false);
            cutSceneHorizontalButton.ButtonClickWithoutTabChangeSound();

            yield return new WaitForEndOfFrame();
            GlobalUi.Instance.sceneLoader.OpenDoor(FinishMenuDialogue);
        }
        else if (Global.Instance.isBackGameMode)
        {
            // back game mode
            GotoTab(3, false);
            gameModeHorizontalButton.ButtonClickWithoutTabChangeSound();

            yield return new WaitForEndOfFrame();
            GlobalUi.Instance.sceneLoader.OpenDoor(FinishMenuDialogue);

            // Unlike the cutscene flag, this flag is cleared only after OpenDoor has been called.
            Global.Instance.isBackGameMode = false;
        } else
        {
            // normal
            yield return new WaitForEndOfFrame();
            GlobalUi.Instance.sceneLoader.OpenDoor(OnOpenDoorCompleted);
        }

    }

    private void OnOpenDoorCompleted()
    {
        // The menu dialogues play first, and FinishMenuDialogue is passed to be called when they
        // end.
        communicationPanel.StartMenuDialogues(FinishMenuDialogue);
    }

    private void FinishMenuDialogue()
    {
        // Each info popup lasts 2.5 seconds and adds that much delay. For example, a bonus stage
        // string plus a chapter popup means StartSpecialPackEvent runs after 5 seconds.
        float delay = 0f;

        if (string.IsNullOrEmpty(Global.Instance.afterBonusStagePopupString) == false)
        {
            SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperGoldIncreasePopup(Global.Instance.afterBonusStagePopupString, 2.5f);
            Global.Instance.afterBonusStagePopupString = string.Empty;
            delay += 2.5f;
        }

        if (Global.Instance.isChapterOpenPopup)
        {
            Global.Instance.isChapterOpenPopup = false;
            // This popup also passes RateUsPopup as its callback.
            SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperGoldIncreasePopup(GameData.Instance.text["Popup_CanEnterChapter"], 2.5f, RateUsPopup);
            delay += 2.5f;
        }

        if (Global.Instance.isNewShopWeaponPopup)
        {
            Global.Instance.isNewShopWeaponPopup = false;
            SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperGoldIncreasePopup(GameData.Instance.text["Popup_NewShopWeapon"], 2.5f);
            delay += 2.5f;
        }

        Invoke("StartSpecialPackEvent", delay);

        // From this point Update starts checking developed weapons.
        m_CanWeaponPopup = true;
    }

    // Pop up 27, 16, 4
    private void StartSpecialPackEvent()
    {
        // A pack starts only if its started flag is false and the clear count reaches its
        // threshold. For example, with 20 cleared stages and no pack started, the rookie and cobra
        // packs start and the ultimate pack does not.
        if (Global.Instance.isUltimatePackStarted == false
            && Global.Instance.GetClearStageCount() >= 27)
        {
            Global.Instance.StartUltimatePack();
            m_ShowSpecialPackPopup = true;
        }

        if (Global.Instance.isRookiePackStarted == false
            && Global.Instance.GetClearStageCount() >= 16)
        {
            Global.Instance.StartRookiePack();
            m_ShowSpecialPackPopup = true;
        }

        if (Global.Instance.isCobraPackStarted == false
            && Global.Instance.GetClearStageCount() >= 4)
        {
            Global.Instance.StartCobraPack();
            m_ShowSpecialPackPopup = true;
        }

        if (GlobalUi.Instance.sceneLoader.prevSceneName == "Title")
        {
            m_ShowSpecialPackPopup = true;
        }

        OpenSpecialPackPopupInStagePage();
    }

    private void OpenSpecialPackPopupInStagePage()
    {
        if (m_ShowSpecialPackPopup == false)
        {
            return;
        }

        // Cleared before showing, so one request gives one attempt at a popup.
        m_ShowSpecialPackPopup = false;

        RefreshSpecialPackSaleEvent();

        ShowSpecialPacksPopup();
    }

    private void ShowSpecialPacksPopup()
    {
        // Ultimate, rookie and cobra are tried in that order, each gated by its Can check and
        // Utils.CanShowPopupToday; only the first that passes is opened.
        if (Global.Instance.CanShowUltimatePack() && Utils.CanShowPopupToday("UltimatePackPopup"))
        {
            GlobalUi.Instance.globalPopup.ShowUltimatePackPopupPanel(true);
            return;
        }

        ShowRookiePackPopup();
    }

    private void ShowRookiePackPopup()
    {
        if (Global.Instance.CanShowRookiePack() && Utils.CanShowPopupToday("RookiePackPopup"))
        {
            GlobalUi.Instance.globalPopup.ShowRookiePackPopupPanel(true);
            return;
        }

        ShowCobraPackPopup();
    }

    private void ShowCobraPackPopup()
    {
        if (Global.Instance.CanShowCobraPack() && Utils.CanShowPopupToday("CobraPackPopup"))
        {
            GlobalUi.Instance.globalPopup.ShowCobraPackPopupPanel(true);
        }
    }

    private void RateUsPopup()
    {
        // The rating popup opens only while rateUs is None or Remind.
        if (Global.Instance.rateUs == Global.RateUs.None || Global.Instance.rateUs == Global.RateUs.Remind)
        {
            GlobalUi.Instance.globalPopup.ShowRatingPopupPanel();
        }
    }

    public void StageSelected(string stageId)
    {
        StageInfo stage = GameData.Instance.stages[stageId];

        // Entry requires CanEnterStage to accept the stage's previous stage; otherwise a blocking
        // message is shown.
        if (Global.Instance.CanEnterStage(stage.prevStageId) == false)
        {
            SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperNormalPopup(GameData.Instance.text["Popup_BlockEnterStage"], false, null);
            return;
        }

        SceneSingleton<MainMenuPopupManager>.Instance.ShowStageEnterPopup(stageId);
    }

    private System.Collections.IEnumerator DisableSpecialPackSaleEvent()
    {
        // If neither pack can currently be shown, nothing is scheduled.
        bool canShowRookiePack = Global.Instance.CanShowRookiePack();
        bool canShowCobraPack = Global.Instance.CanShowCobraPack();

        if (canShowRookiePack == false && canShowCobraPack == false)
        {
            yield break;
        }

        float rookiePackRemindTime = 0;
        float cobraPackRemindTime = 0;

        if (canShowRookiePack)
        {
            rookiePackRemindTime = (float)Utils.GetRemainTime(Global.Instance.rookiePackStartTime, GameData.Instance.etc.rookiePackTime).TotalSeconds;
        }

        if (canShowCobraPack)
        {
            cobraPackRemindTime = (float)Utils.GetRemainTime(Global.Instance.cobraPackStartTime, GameData.Instance.etc.cobraPackTime).TotalSeconds;
        }

        // Waits for the longer of the two times. For example, with 120 s left on rookie and 300 s
        // left on cobra it waits 300 s, then does one refresh that hides or keeps the group.
        float specialPackRemindTime = Mathf.Max(cobraPackRemindTime, rookiePackRemindTime);

        yield return new WaitForSeconds(specialPackRemindTime);

        RefreshSpecialPackSaleEvent();
    }

    public void RefreshSpecialPackSaleEvent()
    {
        // Only the rookie and cobra packs control this group; the ultimate pack does not.
        if (Global.Instance.CanShowRookiePack() || Global.Instance.CanShowCobraPack())
        {
            specialPackEventGroupObject.SetActive(true);
        }
        else
        {
            specialPackEventGroupObject.SetActive(false);
        }
    }

    // -------------------- Helmet --------------------

    public void RefreshHelmets()
    {
        helmetPanel.Reset();
    }

    public void SetHelmetIcon()
    {
        helmetIconImage_UpperMenu.sprite = SceneSingleton<MainMenuLoadManager>.Instance.GetSprite("Ui/HelmetIcons", Global.Instance.helmetIdForResourceLoad);
        // The sprite comes from the helmet icon atlas loaded by MainMenuLoadManager, so that atlas
        // must be loaded first.
        helmetIconImage_UpperMenu.GetComponent<AtlasPivotToPositionOnce>().Init();
    }

    public void ChangeWeaponDirectly(string weaponId)
    {
        WeaponInfo weaponInfo = GameData.Instance.weapons[weaponId];

        // A weapon type other than Primary or Secondary changes no panel, but the inventory icons
        // are still refreshed while that panel is active.
        if (weaponInfo.weaponType == "Primary")
        {
            primaryWeaponPanel.ChangeSelectedWeapon(weaponId);
        }
        else if (weaponInfo.weaponType == "Secondary")
        {
            secondaryWeaponPanel.ChangeSelectedWeapon(weaponId);
        }

        if (inventoryMenuPanel.gameObject.activeSelf)
        {
            inventoryMenuPanel.SetWeaponIcons();
        }
    }

    // -------------------- TabPanel --------------------

    public void GotoTab(int tabIndex)
    {
        GotoTab(tabIndex, true);
    }

    public void GotoTab(int tabIndex, bool withSound)
    {
        // tabScrollPanel.GotoTab reports whether the tab actually changed; the sound, the shop
        // visit log and the mark move happen only then.
        bool sceneChanged = tabScrollPanel.GotoTab(tabIndex);

        if (sceneChanged)
        {
            if (tabIndex == 1)
            {
                // Tab 1 is logged as a shop visit.
                Global.Instance.IncreaseLog("VisitShop", 1);
            }

            if (withSound)
            {
                SoundManager.Instance.PlayEffect(tapChangeClip);
            }
        }

        // change mark position
        if (lowerMenuSelectMarkPositionArray.Length > tabIndex && sceneChanged)
        {
            lowerMenuSelectMark.anchoredPosition = lowerMenuSelectMarkPositionArray[tabIndex];
        }
    }

    // -------------------- Cash --------------------
    public bool ChargeFuelByPlatinumCoin()
    {
        // If coins are short, the cash shop opens and false is returned with nothing spent; on
        // success, resources are saved locally and then to the cloud.
        if (Global.Instance.platinumCoin < GameData.Instance.etc.fuelChargePlatinumCoinCost)
        {
            OnCashShopPopup();
            return false;
        }

        Global.Instance.ChargeFuelByPlatinumCoin();

        Global.Instance.SaveResources();
        NativeManager.Instance.SaveDataToCloud_Auto();

        return true;
    }

    // -------------------- Popup --------------------

    public void OnLockedChapterPopup()
    {
        SceneSingleton<MainMenuPopupManager>.Instance.ShowUpperNormalPopup(GameData.Instance.text["Popup_BlockEnterChapter"], false, null);
    }

    public void OnSettingPopup()
    {
        SceneSingleton<MainMenuPopupManager>.Instance.ShowSettingPopup();
    }

    public void OnServicesPopup() {
        SceneSingleton<MainMenuPopupManager>.Instance.ShowServicesPopup();
    }

    public void OnDifficultyPopup()
    {
        SceneSingleton<MainMenuPopupManager>.Instance.ShowDifficultyPopup();
    }

    public void OnSavePopup()
    {
        SceneSingleton<MainMenuPopupManager>.Instance.ShowSavePopup();
    }

    public void OnCheatPopup()
    {
        SceneSingleton<MainMenuPopupManager>.Instance.ShowCheatPopup();
    }

    public void OnCashShopPopup()
    {
        GlobalUi.Instance.globalPopup.ShowCashShopPopupPanel();
    }

    // -------------------- New mark --------------------

    public void RefreshShopTabMark()
    {
        shopTabExclamationMarkViewer.Refresh();
        shopTabNewMarkViewer.Refresh();
    }

    // -------------------- New mark --------------------

    public void RefreshInventoryTabMark()
    {
        inventoryTabExclamationMarkViewer.Refresh();
        inventoryTabNewMarkViewer.Refresh();
    }

    // -------------------- New mark --------------------

    public void RefreshEtcTabMark()
    {
        etcTabNewMarkViewer.Refresh();
    }

    // -------------------- New mark --------------------

    public void RefreshAchievementMark()
    {
        achievementMarkViewer.Refresh();
    }

    // -------------------- Private --------------------

    private void ResetShopWeaponMarks()
    {
        // Delay new mark of shop weapon until FirstGetMaterial.
        if (Global.Instance.ContainMenuDialogue("FirstGetMaterial") == false)
        {
            return;
        }

        // Each shop weapon whose stage has been cleared at least once gets a new mark if it has
        // none yet. Adding a mark also flags the new-shop-weapon popup that FinishMenuDialogue
        // shows.
        foreach (var shopWeaponPair in GameData.Instance.shopWeapons)
        {
            string shopWeaponId = shopWeaponPair.Key;

            if (Global.Instance.GetStageTotalClearCount(shopWeaponPair.Value.stageId) > 0)
            {
                if (NewMarkManager.Instance.IsExist(NewMarkManager.NewIconMarkType.ShopWeapon, shopWeaponId) == false)
                {
                    NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.ShopWeapon, shopWeaponId, true);
                    Global.Instance.isNewShopWeaponPopup = true;
                }
            }
        }
    }

    // -------------------- UpperLowerMenu --------------------

    public void OpenUpperLowerMenus()
    {
        // Opening also resets any pending Close trigger so a queued close does not fire after the
        // open.
        m_IsUpperLowerMenuAnimation = true;

        upperMenuPanelAnimator.ResetTrigger(MetaData.k_Hash_Close);
        upperMenuPanelAnimator.SetTrigger(MetaData.k_Hash_Open);

        lowerMenuPanelAnimator.ResetTrigger(MetaData.k_Hash_Close);
        lowerMenuPanelAnimator.SetTrigger(MetaData.k_Hash_Open);
    }

    public void CloseUpperLowerMenus()
    {
        m_IsUpperLowerMenuAnimation = false;

        upperMenuPanelAnimator.SetTrigger(MetaData.k_Hash_Close);
        lowerMenuPanelAnimator.SetTrigger(MetaData.k_Hash_Close);
    }

    // -------------------- Make Weapons --------------------

    private void Update()
    {
        // Runs every frame once the menu dialogues finish, so a weapon whose development time runs
        // out while the menu is open is opened on the next frame.
        if (m_CanWeaponPopup == false)
        {
            return;
        }

        bool shouldSave = false;

        Dictionary<string, WeaponSaveData>.Enumerator weaponEnum = m_Weapons.GetEnumerator();

        m_AutoGainItemIdList.Clear();

        while (weaponEnum.MoveNext())
        {            
            KeyValuePair<string, WeaponSaveData> pair = weaponEnum.Current;

            m_WeaponId = pair.Key;
            m_WeaponSaveData = pair.Value;

            if (m_WeaponSaveData.state == Global.WeaponState.Developing)
            {
                m_WeaponInfo = GameData.Instance.weapons[m_WeaponId];

                // Remaining time uses the upgrade entry at nextUpgradeCount, so that index must be
                // inside upgradeInfoArray; zero or less means development is done.
                float remindTime = (float)Utils.GetRemainTime(m_WeaponSaveData.developStartTime, GameData.Instance.weapons[m_WeaponId].upgradeInfoArray[m_WeaponSaveData.nextUpgradeCount].time).TotalSeconds;

                if (remindTime <= 0)
                {
                    Global.Instance.OpenWeapon(m_WeaponId);

                    // The auto-gain item is granted only when the weapon defines one and
                    // nextUpgradeCount is 1.
                    if (string.IsNullOrEmpty(m_WeaponInfo.autoGainItemId) == false && m_WeaponSaveData.nextUpgradeCount == 1)
                    {
                        m_AutoGainItemIdList.Add(m_WeaponInfo.autoGainItemId);
                    }

                    SceneSingleton<MainMenuPopupManager>.Instance.ShowWeaponObtainPopup(m_WeaponId);

                    shouldSave = true;
                }
            }
        }

        // Items are granted after the weapon loop. Schematics get their own popup; any other item
        // gets a gain-item message built from the text templates.
        for (int i = 0; i < m_AutoGainItemIdList.Count; i++)
        {
            string itemId = m_AutoGainItemIdList[i];
            ItemInfo item = GameData.Instance.items[itemId];

            Global.Instance.AddItem(item, itemId, 1);

            if (item.itemType == "Schematic")
            {
                SceneSingleton<MainMenuPopupManager>.Instance.ShowSchematicPopup(itemId);
            }
            else
            {
                string message = Utils.SelectPostPosition(string.Format(GameData.Instance.text["Popup_GainItem"], GameData.Instance.text[item.displayNameTextId]));
                SceneSingleton<MainMenuPopupManager>.Instance.ShowNormalPopup(message, false, null);
            }
        }

        // Items and weapons are saved only when something changed in this pass, so most frames
        // write nothing.
        if (m_AutoGainItemIdList.Count > 0)
        {
            Global.Instance.SaveItems();
        }

        if (shouldSave)
        {
            Global.Instance.SaveWeapons();
            RefreshInventoryTabMark();
            NativeManager.Instance.SaveDataToCloud_Auto();
        }
    }

    // -------------------- DailyBox --------------------

    public void InitDailyBoxNewMark()
    {
        // Until the ClearStageRifleSoldiers dialogue has been seen, the button stays locked and
        // shows the RifleSoldiers stage floor instead of a timer.
        if (Global.Instance.ContainMenuDialogue("ClearStageRifleSoldiers") == false)
        {
            dailyBoxButtonTimerText.gameObject.SetActive(false);
            dailyBoxLockedObject.SetActive(true);
            dailyBoxExclamationMark.enabled = false;

            dailyBoxButtonBoxCount.text = GameData.Instance.text["DifficultyFloorPrefix_Normal"] + GameData.Instance.stages["RifleSoldiers"].floorNumber;
        }
        else
        {
            dailyBoxButtonTimerText.gameObject.SetActive(true);
            dailyBoxLockedObject.SetActive(false);

            // While the daily box menu has never been opened, both texts stay empty. Otherwise, a
            // rise in the box count is saved and marked new before the countdown starts.
            if (Global.Instance.isOpenDailyBoxMenu == false)
            {
                dailyBoxButtonBoxCount.text = string.Empty;
                dailyBoxButtonTimerText.text = string.Empty;
            }
            else
            {
                int lastDailyBoxCount = Global.Instance.dailyBoxCount;
                int nowDailyBoxCount = Global.Instance.SetAndGetDailyBoxCount();

                if (lastDailyBoxCount < nowDailyBoxCount)
                {
                    Global.Instance.SaveResources();

                    // add new mark from Scene Entered
                    NewMarkManager.Instance.AddNewDailyBox();
                    dailyBoxButtonNewMark.Refresh();
                    RefreshShopTabMark();
                }

                StartDailyBoxNewMark();
            }
        }
    }

    public void StartDailyBoxNewMark()
    {
        StopCoroutine(DisplayDailyBoxNewMark());

        // No countdown starts while at least one box is available.
        if (Global.Instance.SetAndGetDailyBoxCount() >= 1)
        {
            return;
        }

        StartCoroutine(DisplayDailyBoxNewMark());
    }

    private IEnumerator DisplayDailyBoxNewMark()
    {
        TimeSpan timeSpan = Utils.GetElapsedTime(Global.Instance.dailyBoxChargeTime);

        int dailyBoxChargeTime_sec = GameData.Instance.etc.dailyBoxChargeTime;

        // The time to the next charge is whatever is left of the current period. For example, a
        // 3600 s period with 5000 s elapsed gives 3600 - 1400 = 2200 s.
        int remindTime = dailyBoxChargeTime_sec - (int)(timeSpan.TotalSeconds % dailyBoxChargeTime_sec);

        yield return new WaitForSeconds(remindTime);

        // add new mark from Scene Entered
        NewMarkManager.Instance.AddNewDailyBox();
        dailyBoxButtonNewMark.Refresh();
        RefreshShopTabMark();
        // Calls StartDailyBoxNewMark again, which schedules another wait only if no box is
        // available.
        StartDailyBoxNewMark();
    }

    private void ChangeDailyBoxButtonTimerText()
    {
        if (Global.Instance.isOpenDailyBoxMenu == false)
        {
            return;
        }

        // With a box ready, the exclamation mark shows and the timer reads zero; otherwise the
        // countdown text comes from GetDailyBoxTimerText.
        if (Global.Instance.SetAndGetDailyBoxCount() >= 1)
        {
            dailyBoxButtonBoxCount.text = string.Empty;
            dailyBoxExclamationMark.enabled = true;
            dailyBoxButtonTimerText.text = "00 : 00 : 00";
        }
        else
        {
            dailyBoxButtonBoxCount.text = string.Empty;
            dailyBoxExclamationMark.enabled = false;
            dailyBoxButtonTimerText.text = GetDailyBoxTimerText();
        }
    }

    public string GetDailyBoxTimerText()
    {
        // Returns the zero string whenever a box is available; otherwise it formats the same
        // remaining-time calculation as DisplayDailyBoxNewMark as hours, minutes and seconds.
        string timerText = "00 : 00 : 00";

        int dailyBoxCount = Global.Instance.SetAndGetDailyBoxCount();

        if (dailyBoxCount < 1)
        {
            TimeSpan timeSpan = Utils.GetElapsedTime(Global.Instance.dailyBoxChargeTime);

            int dailyBoxChargeTime_sec = GameData.Instance.etc.dailyBoxChargeTime;

            int remindTime = dailyBoxChargeTime_sec - (int)(timeSpan.TotalSeconds % dailyBoxChargeTime_sec);

            if (remindTime >= 0)
            {
                timerText = Utils.TimeToStringHHMMSS(remindTime, true);
            }
        }

        return timerText;
    }
}
