/*
 * Runs the stage result screen. Init is started by the load manager. It first computes and stores
 * rewards in SetAndSaveData, which fills labels, mission boxes, medals, item icons and helmet
 * state and saves progress, then plays the elevator intro in a coroutine. Medal animations and the
 * intro share one timeline built from k_MedalObtainDelay and k_MedalObtainInterval. Buttons stay
 * locked through m_CanButton until the last new medal has started and popups have been checked.
 * The retry and main menu handlers both leave through DisplayFinishGameResult, which resets the
 * stage id to the start of its sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameResultManager : SceneSingleton<GameResultManager> {
    public AudioClip medalClip;

    public GameObject gameResultPanel;
    public GameObject leftBarObject;
    public GameObject firstKillObject;
    public GameObject playerObject;
    public GameResultElevatorController elevatorController;

    public AudioClip stageSuccessClip;
    public AudioClip elevatorDownClip;
    public AudioClip bgmClip;

    public Text textStageLevel;
    public Text firstKillText;
    public GameObject firstKillExpRewardObject;
    public Text clearTimeText;
    public GameObject clearTimeNewMarObject;
    public Text deadBodyText;
    public Text missionBonusText;
    public Text moveDistanceText;
    public Text expText;    
    public Text totalGoldText;
    public MissionInfoBox[] missionInfoBoxArray;
    public Transform medalGroupTransform;
    public GameObject medalPrefab;
    public Sprite medalObtainedSprite;

    public Text fuelCostText;
    public GameObject replayCostPanel;
    public Text replayCostText;
    public Button replayButton;

    public Image helmetImage;
    public GameObject helmetBox;
    public GameObject helmetCheckImage;

    public ObjectPool itemIconPool;

    public GameObject itemIconPrefab;
    public RawImage getItemBackImage;

    Player m_Player;
    /// <summary>
    /// Set to true only by DisplayStartGameResult. While it is false, CanPopup turns away the retry
    /// and main menu handlers.
    /// </summary>
    bool m_CanButton;

    /// <summary>
    /// Last fuel value rendered. Update compares it with the current fuel and refreshes the label
    /// only when the value changes.
    /// </summary>
    int m_LastShowingFuel;
    int m_ReplayFuelCost;

    /// <summary>
    /// Number of missions newly cleared this run. It sets how many medals animate and lengthens the
    /// intro's second wait.
    /// </summary>
    int m_NewClearCount;

    public string gainHelmetId { get; set; }
    public bool gainSachikaCoupon { get; private set; }
    /// <summary>
    /// Item ids queued while the items are listed. Every schematic goes here and gets no icon.
    /// </summary>
    public Queue<string> gainSchematics { get; set; }
    public Queue<string> gainCartridges { get; set; }

    void Awake() {
        m_Player = playerObject.GetComponent<Player>();
        // Snaps the player onto its parent's position. Init does the same again after
        // m_Player.Init.
        m_Player.transform.position = m_Player.transform.parent.transform.position;

        gainHelmetId = string.Empty;
        gainSchematics = new Queue<string>();
        gainCartridges = new Queue<string>();
    }

	public void Init() {
        SoundManager.Instance.Init();

        // The icon pool is reset before SetAndSaveData fills it with this run's item icons.
        itemIconPool.Init();
        m_CanButton = false;

        // This must run before the intro coroutine starts. It sets m_NewClearCount, which
        // DisplayStartGameResult uses for its second wait, and it starts the medal coroutines on
        // the same clock.
        SetAndSaveData();
        SceneSingleton<GameResultPopupManager>.Instance.Init();

        m_Player.Init();
        m_Player.transform.position = m_Player.transform.parent.transform.position;
        m_Player.LookDown();
        SoundManager.Instance.PlaySteadyEffect(elevatorDownClip);
        StartCoroutine(DisplayStartGameResult());
	}

    void SetAndSaveData() {
        StageScoreManager stageScoreManager = StageScoreManager.Instance;

        string stageId = Global.Instance.stageId;
        StageInfo stageInfo = GameData.Instance.stages[stageId];

        // Both calls record this run before the clear count is read below. A total clear count of
        // 1 is then taken as this stage's first clear.
        bool isNewClearTime = Global.Instance.SetStageNewClearTime(stageId, stageScoreManager.GetPlayTimeToFloor());
        Global.Instance.AddStageClearScore(stageId, stageScoreManager.GetMoveDistance(), stageScoreManager.GetPrimaryWeaponUseCount());

        gainSachikaCoupon = Global.Instance.SetSachikaCouponCount(stageInfo.sachikaCoupon);

        if (isNewClearTime) {
            NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.ClearTime, stageId, true);
        }

        // First kill gold is paid only when the total clear count is exactly 1. Otherwise 0 goes
        // through the helmet multiplier and stays 0.
        int firstkillReward = Global.Instance.GetStageTotalClearCount(stageId) == 1 ? stageInfo.firstKillReward : 0;
        int killReward = stageInfo.killReward;

        // Each reward is scaled and rounded on its own. Mission gold is summed first and scaled
        // once, further down.
        firstkillReward = HelmetEffectManager.Instance.GetIncreasedGold(firstkillReward);
        killReward = HelmetEffectManager.Instance.GetIncreasedGold(killReward);

        textStageLevel.text = Utils.GetFloorString(stageInfo.floorNumber);
        clearTimeText.text = Utils.TimeToStringMMSS(stageScoreManager.GetPlayTimeToFloor());
        clearTimeNewMarObject.SetActive(isNewClearTime);
        moveDistanceText.text = Utils.GetDistanceString(stageScoreManager.GetMoveDistance());
        
        bool isFirstClear = false;
        // Stages listed in gameModes never count as a first clear, even on their first completion,
        // so they show no first kill row.
        if (Global.Instance.GetStageTotalClearCount(stageId) == 1 && !GameData.Instance.gameModes.ContainsKey(stageId)) {
            isFirstClear = true;
        }

        if (isFirstClear) {        
            firstKillText.text = firstkillReward.ToString("#,##0");

            firstKillObject.SetActive(true);
            // The left bar sits at y 276 when the first kill row is shown and at y 330 when it is
            // hidden.
            leftBarObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 276f, 0f);

            firstKillExpRewardObject.SetActive(true);
        }
        else {
            firstKillObject.SetActive(false);
            leftBarObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 330f, 0f);

            firstKillExpRewardObject.SetActive(false);
        }
        
        deadBodyText.text = killReward.ToString("#,##0");
        expText.text = stageScoreManager.Exp().ToString("#,##0");

        Dictionary<string, int> itemDictionary = StageScoreManager.Instance.GetItems();

        if (itemDictionary.Count > 0) {
            getItemBackImage.gameObject.SetActive(true);

            var enumerator = itemDictionary.GetEnumerator();

            int itemCount = 0;
            while (enumerator.MoveNext()) {
                var itemPair = enumerator.Current;

				string itemType = GameData.Instance.items[itemPair.Key].itemType;
				// Schematics are queued and skipped before itemCount++, so they get no icon and do
				// not count toward the grid check below.
				if (itemType == "Schematic") {
                    gainSchematics.Enqueue(itemPair.Key);
                    continue;
                }
				else if (itemType == "Cartridge") {
					// A cartridge is queued only when none is owned and NewMarkManager does not
					// mark it old. The owned count is read before SaveItemsAndExp runs further
					// down. The cartridge gets an icon either way.
					if (Global.Instance.GetItemCount(itemPair.Key) == 0 && !NewMarkManager.Instance.IsCartridgeOldState(itemPair.Key)) {
						gainCartridges.Enqueue(itemPair.Key);
					}
				}
                itemCount++;
                
                GameResultItemIcon itemIcon = itemIconPool.GetObjectForType(itemIconPrefab.name).GetComponent<GameResultItemIcon>();
                itemIcon.SetData(itemPair.Key, itemPair.Value);
            }

            // When more icons are shown than the grid's constraint count, the background's size
            // delta is set to (0, 94).
            if (itemCount > getItemBackImage.GetComponent<GridLayoutGroup>().constraintCount) {
                getItemBackImage.rectTransform.sizeDelta = new Vector2(0, 94f);
            }
        }
        else {
            getItemBackImage.gameObject.SetActive(false);
        }
        
        string[] missionIdArray = stageInfo.missionIdArray;

        gainHelmetId = stageInfo.missionRewardHelmetId;

        // Starts true only if the stage has missions and names a reward helmet; the mission loop
        // can then only turn it false.
        bool isNewHelmetGain = (missionIdArray.Length > 0) && !string.IsNullOrEmpty(gainHelmetId);

        if (isNewHelmetGain) {
            helmetImage.sprite = SceneSingleton<GameResultLoadManager>.Instance.GetSprite("Ui/HelmetIcons", stageInfo.missionRewardHelmetId);
        }
        else {
            helmetBox.SetActive(false);
        }

        int missionRewardGold = 0;
        GameObject medalObject;
        int alreadyGetMedalCount = 0;
        m_NewClearCount = 0;

        // Missions beyond the available boxes are ignored. Boxes beyond the mission count are
        // deactivated after the loop.
        int count = Mathf.Min(missionInfoBoxArray.Length, missionIdArray.Length);

        for (int i = 0; i < count; i++) {
            string missionId = missionIdArray[i];
            MissionInfo missionInfo = GameData.Instance.missions[missionId];

            MissionManager.MissionClearType missionClearType = MissionManager.Instance.IsCompleteMission(missionInfo, missionId, stageId);
            // Both NewClear and AlreadyClear show the box as cleared.
            if (missionClearType != MissionManager.MissionClearType.NoClear) {
                missionInfoBoxArray[i].SetInfo(true, Utils.GetMissionDescription(missionInfo, true));
            }
            else {
                missionInfoBoxArray[i].SetInfo(false, Utils.GetMissionDescription(missionInfo, false));
            }

            if (missionClearType == MissionManager.MissionClearType.NewClear) {
                missionRewardGold += GameData.Instance.etc.missionClearReward;
                // Only new clears pay the mission reward and are recorded. AlreadyClear only adds
                // an obtained medal.
                Global.Instance.AddStageMissionClear(stageId, missionId);

                m_NewClearCount++;
            }
            else if(missionClearType == MissionManager.MissionClearType.AlreadyClear) {
                alreadyGetMedalCount++;
            }
            
            // The helmet requires every shown mission to be cleared; a single NoClear cancels it.
            isNewHelmetGain = (missionClearType != MissionManager.MissionClearType.NoClear) && isNewHelmetGain;

            // One medal is added for each shown mission, cleared or not, as a child of
            // medalGroupTransform.
            medalObject = Instantiate(medalPrefab);
            medalObject.transform.SetParent(medalGroupTransform, false);
        }

        for (int i = count; i < missionInfoBoxArray.Length; i++) {
            missionInfoBoxArray[i].Deactive();

        }

        int medalAniCount = 0;

        // Medals are filled in child order, not mission order. Already-cleared missions take the
        // first children and get the obtained sprite, and newly cleared ones follow and animate
        // one by one. With 1 already cleared, 2 new and 1 uncleared, child 0 gets the sprite,
        // children 1 and 2 animate at 3.5 s and 3.9 s, and child 3 stays as instantiated.
        for (int i = 0; i < (alreadyGetMedalCount + m_NewClearCount); i++) {
            if (i < alreadyGetMedalCount) {
                medalGroupTransform.GetChild(i).GetComponent<Image>().sprite = medalObtainedSprite;
            }
            else {         
                StartCoroutine(DisplayMedalObtain(i, medalAniCount));
                medalAniCount++;
            }
        }

        // Mission gold is summed unscaled and then scaled once, so two new clears at 100 with a
        // 1.5 rate give 300.
        missionRewardGold = HelmetEffectManager.Instance.GetIncreasedGold(missionRewardGold);
        int totalGold = missionRewardGold + firstkillReward + killReward;

        totalGoldText.text = totalGold.ToString("#,##0");
        Global.Instance.IncreaseTotalGold(totalGold);

        missionBonusText.text = missionRewardGold.ToString("#,##0");

        // The helmet is granted when the mission loop left isNewHelmetGain true, or the stage has
        // no missions, and AddHelmet returns true. Otherwise gainHelmetId is cleared so later
        // readers see no gain.
        if ((isNewHelmetGain || (missionIdArray.Length == 0)) && Global.Instance.AddHelmet(gainHelmetId)) {
            Global.Instance.SaveHelmets();            
        }
        else {
            gainHelmetId = string.Empty;
        }

        // Checked after the grant attempt, so it also shows a helmet that was owned from an
        // earlier clear.
        helmetCheckImage.SetActive(Global.Instance.ContainsHelmet(stageInfo.missionRewardHelmetId));
        
        // Weapons are saved only when SaveItemsAndExp returns true. The other saves and the cloud
        // sync run in every case.
        if (StageScoreManager.Instance.SaveItemsAndExp()) {
            Global.Instance.SaveWeapons();
        }

        Global.Instance.SaveStages();
        Global.Instance.SaveItems();
        Global.Instance.SaveResources();
        Global.Instance.SaveDifficulties();
        Global.Instance.ResetAllWeaponUpgradeMarks();
        NativeManager.Instance.SaveDataToCloud_Auto();

        if (isFirstClear) {
            // The progression analytics event fires only on a first clear, with the updated clear
            // stage count; the two events below fire on every result.
            GlobalUi.Instance.spectrum.ProgressionEvent("campaign", 0, 0, 1, Global.Instance.GetClearStageCount());
        }

        GlobalUi.Instance.spectrum.ChallengeEvent("campaign", "nx_challenge_end", stageId, m_NewClearCount, 1);
        GlobalUi.Instance.spectrum.EconomySourceEvent("campaign", "complete_level", stageId, "gold", totalGold, Global.Instance.totalGold);

        // Seeds the fuel tracker so that Update does not refresh the label on its first frame.
        m_LastShowingFuel = Global.Instance.GetFuel();
        m_ReplayFuelCost = stageInfo.costFuel;
        // With unlimited fuel the cost label reads -0 whatever the stage's cost is.
        replayCostText.text = Global.Instance.IsUnlimitedFuel() ? "-0" : "-" + m_ReplayFuelCost.ToString();

        SetFuelText();
    }

    void Update() {
        // Update skips until Global reports it is initialized, because the fuel is read from it.
        if (!Global.Instance.isInitialized) {
            return;
        }

        if (m_LastShowingFuel != Global.Instance.GetFuel()) {
            m_LastShowingFuel = Global.Instance.GetFuel();
            SetFuelText();
        }
    }

    void SetFuelText() {
        fuelCostText.text = m_ReplayFuelCost.ToString();
    }

    IEnumerator DisplayMedalObtain(int childIndex, int medalAniCount) {
        // Medal n, counting from 0, starts 3.5 + 0.4·n seconds after SetAndSaveData launched it.
        yield return new WaitForSeconds(k_MedalObtainDelay + medalAniCount * k_MedalObtainInterval);
        
        Animator animator = medalGroupTransform.GetChild(childIndex).GetComponent<Animator>();
        animator.enabled = true;
        // The animator is switched on only now and is then triggered through the shared hash in
        // MetaData.
        animator.SetTrigger(MetaData.k_Hash_Animate);

        SoundManager.Instance.PlayEffect(medalClip);
    }

    const float k_MedalObtainDelay = 3.5f;
    const float k_MedalObtainInterval = 0.4f;

    IEnumerator DisplayStartGameResult() {
        SoundManager.Instance.PlayMusic(bgmClip, 0);
        elevatorController.Appear();
        float delay = 1.5f;
        yield return new WaitForSeconds(delay);

        gameResultPanel.SetActive(true);
        SoundManager.Instance.PlaySteadyEffect(stageSuccessClip);

        // The second wait makes the total from the intro's start 3.5 + 0.4·m_NewClearCount
        // seconds. With two new clears that is 1.5 + 2.8 = 4.3 s, just after the last medal starts
        // at 3.9 s, so popups and buttons come after every medal animation has begun.
        yield return new WaitForSeconds(k_MedalObtainDelay - delay + m_NewClearCount * k_MedalObtainInterval);

        SceneSingleton<GameResultPopupManager>.Instance.CheckPopups();
        
        m_CanButton = true;
    }

    private bool CanPopup() {
        // Buttons act only after the intro has finished and while no result popup is open.
        return m_CanButton && SceneSingleton<GameResultPopupManager>.Instance.GetPopupCount() == 0;
    }

    IEnumerator DisplayFinishGameResult(bool gotoMainMenu) {
        gameResultPanel.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        elevatorController.Disappear();

        // Before the scene changes, the stage id is reset to the first stage of its sequence as
        // found by GameData, so a retry starts from that stage.
        string startStageId = GameData.Instance.FindStartStageId(Global.Instance.stageId);
        Global.Instance.stageId = startStageId;

        if (gotoMainMenu) {
            GlobalUi.Instance.sceneLoader.GotoMainMenu(SceneLoader.TransitionType.Door);
        }
        else {
            GlobalUi.Instance.sceneLoader.GotoGamePlay(SceneLoader.TransitionType.Door, Global.Instance.stageId);
        }
    }

    public void OnFinishAndRetrySameLevel() {
        if (!CanPopup()) {
            return;
        }

        // Stages listed as game modes cannot be retried from here; a popup is shown instead.
        if (GameData.Instance.gameModes.ContainsKey(Global.Instance.stageId)) {
            SceneSingleton<GameResultPopupManager>.Instance.ShowNormalPopup(GameData.Instance.text["GameMode_AlreadyClear"], true);
            return;
        }

        int fuelCost = GameData.Instance.stages[Global.Instance.stageId].costFuel;
        if (fuelCost > Global.Instance.GetFuel()) {
            // Not enough fuel opens the charge popup. Its callbacks either charge with platinum
            // coins or re-enter this handler, which checks the fuel again.
            SceneSingleton<GameResultPopupManager>.Instance.ShowChargeFuelPopup(true, ChargeFuelByPlatinumCoin, null, OnFinishAndRetrySameLevel);
            return;
        }

        // The replay cost panel is shown before the exit coroutine hides the result panel and
        // loads the stage.
        replayCostPanel.SetActive(true);
        StartCoroutine(DisplayFinishGameResult(false));
    }

    public void ChargeFuelByPlatinumCoin() {
        // With too few platinum coins the cash shop opens and the fuel is left unchanged.
        if (Global.Instance.platinumCoin < GameData.Instance.etc.fuelChargePlatinumCoinCost) {
            GlobalUi.Instance.globalPopup.ShowCashShopPopupPanel();
            return;
        }

        Global.Instance.ChargeFuelByPlatinumCoin();
        Global.Instance.SaveResources();
        NativeManager.Instance.SaveDataToCloud_Auto();

        // Re-enters the retry handler, which runs all its checks again with the charged fuel.
        OnFinishAndRetrySameLevel();
    }

    public void OnFinishAndGotoMainMenu() {
        if (!CanPopup()) {
            return;
        }

        StartCoroutine(DisplayFinishGameResult(true));
    }   
}
