/*
 * Holds the player's whole save state in one lazily created singleton: resources and options,
 * per-difficulty loadout and progress, and keyed collections of helmets, items, weapons, stages,
 * chapters, achievements, menu dialogues, shop offers and receipt ids. Init must run first: it
 * registers the anti-cheat callbacks, sets the crypto keys and allocates empty containers, and
 * LoadOrSaveFirst then either loads every section from ObscuredPrefs or builds and writes a fresh
 * save. Each section is serialized to JSON under a fixed key, written to ObscuredPrefs and
 * mirrored into m_CloudData, so SaveCloudData can emit an encrypted snapshot and LoadCloudData can
 * replace everything from one. Most mutators change memory only and need the matching Save* call
 * to persist. Many accessors index m_Difficulties by the current difficultyId, so an entry for
 * that id must exist before they are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A plain class rather than a MonoBehaviour. The public constructor lets other instances exist,
/// but several methods below go through Instance explicitly (SetFunnelStep, the pack checks,
/// ReceiveSpecialPackHelmet), so only the Instance copy is fully consistent.
/// </summary>
public class Global {
    #region inner class
    /// <summary>
    /// Difficulty everywhere else in this class is handled as a string id such as "Normal" (see
    /// IsNormalDifficulty and m_Difficulties), not through this enum.
    /// </summary>
    public enum Difficulty
    {
        Normal,
        Hard
    }

    /// <summary>
    /// Persisted in m_Options.rateUs; a fresh save starts at None.
    /// </summary>
    public enum RateUs
    {
        None,
        Rated,
        Remind,
        Declined
    }

    /// <summary>
    /// Menu dialogues are created as New by AddNewMenuDialogue and switched to Old by
    /// SetOldMenuDialogue; nothing here turns an Old entry back to New.
    /// </summary>
    public enum NewState
    {
        New,
        Old
    }

    /// <summary>
    /// AddWeapon creates entries as Open, DevelopingWeapon switches them to Developing, and
    /// OpenWeapon only accepts Developing entries and returns them to Open with the upgrade count
    /// raised.
    /// </summary>
    public enum WeaponState
    {
        Closed,
        Developing,
        Open
    }

    /// <summary>
    /// Chapter state; AddChapter picks Open or Closed from its flag, OpenChapter sets Open, and
    /// GetChapterState reports Closed for a chapter that has no entry.
    /// </summary>
    public enum OpenState
    {
        Closed,
        Open
    }

    /// <summary>
    /// The integer values are stored in funnelStep and SetFunnelStep only advances from value n-1
    /// to n, so the member order (None 0 through FtueEnd 6) is part of the saved format; inserting
    /// or reordering members would shift what old saves mean.
    /// </summary>
    public enum FunnelStep
    {
        None,
        FtueStart,
        CutScene,
        TutorialStart,
        TutorialEnd,
        MainMenu,
        FtueEnd
    }
    #endregion

    //Singleton
    private static Global m_Instance = null;
    /// <summary>
    /// Created on first access without locking; HasInstance lets callers check for it without
    /// triggering creation.
    /// </summary>
    public static Global Instance {
        get {
            if (m_Instance == null) {
                m_Instance = new Global();
            }
            return m_Instance;
        }
    }
    public static bool HasInstance {
        get { return m_Instance != null; }
    }

    /// <summary>
    /// Set at the start of Init so later Init calls return immediately and cannot wipe the
    /// containers.
    /// </summary>
    private bool m_IsInitialized;
    public bool isInitialized {
        get {
            return m_IsInitialized;
        }
    }

    /// <summary>
    /// Set before anything is loaded, so a second LoadOrSaveFirst call does nothing even if the
    /// first load left sections at defaults.
    /// </summary>
    private bool m_IsLoaded;

    /// <summary>
    /// UTC moment the play timer last restarted; IncreaseTotalPlayTime adds the time since then to
    /// totalPlayTime.
    /// </summary>
    private DateTime m_StartTime;

    /// <summary>
    /// Section key to raw JSON, updated by every section load and save; SaveCloudData serializes
    /// this whole dictionary, so it only contains sections touched since Init or taken over by
    /// LoadCloudData.
    /// </summary>
    private Dictionary<string, string> m_CloudData;

    // Save on save slot
    private ResourceSaveData m_Resources;
    /// <summary>
    /// Settings section; the properties below change it in memory only, and SaveOptions writes it.
    /// </summary>
    private OptionSaveData m_Options;
    /// <summary>
    /// Counters keyed by log id plus optional suffix; IncreaseLog feeds each change into the
    /// achievement check.
    /// </summary>
    private Dictionary<string, int> m_Logs;
    /// <summary>
    /// One entry per difficulty the player has started, keyed by difficulty id; the entry selected
    /// by m_Options.difficultyId supplies stage, chapter, helmet, weapons and coupon count.
    /// </summary>
    private Dictionary<string, DifficultySaveData> m_Difficulties;
    private Dictionary<string, HelmetSaveData> m_Helmets;
    private Dictionary<string, ItemSaveData> m_Items;
    private Dictionary<string, WeaponSaveData> m_Weapons;
    private Dictionary<string, StageSaveData> m_Stages;
    private Dictionary<string, BonusStageSaveData> m_BonusStages;
    private Dictionary<string, ChapterSaveData> m_Chapters;
    private Dictionary<string, AchievementSaveData> m_Achievements;
    private Dictionary<string, MenuDialogueSaveData> m_MenuDialogues;
    private Dictionary<string, ShopSchematicSaveData> m_ShopSchematics;
    /// <summary>
    /// Start points of radio dialogues already shown; a list, so lookups are linear.
    /// </summary>
    private List<string> m_MandatoryRadioDialogueList;    
    /// <summary>
    /// Purchase transaction ids already recorded; a list, so Contains scans every entry.
    /// </summary>
    private List<string> m_ReceiptTransactionList;

    /// <summary>
    /// These flags, like buyerAge and the birth fields below, are not written by any Save method
    /// here and live only in memory.
    /// </summary>
    public bool isChapterOpenPopup;
    public bool isNewShopWeaponPopup;
    public bool isCheatAllClear;
    public bool isBackWhenCutSceneByMainMenu;
    public bool isBackGameMode;

    /// <summary>
    /// Leaves every container null; Init must run before any save accessor is used or they throw
    /// NullReferenceException.
    /// </summary>
    public Global() {}

    public int buyerAge;
    public int buyerBirthYear;
    public int buyerBirthMonth;

    #region Resources
    // Common Save on save slot
    public ObscuredInt totalGold {
        // Read-only here; gold changes go through IncreaseTotalGold and DecreaseTotalGold, which
        // clamp the result.
        get { return m_Resources.totalGold; }
    }

    public ObscuredInt platinumCoin {
        get { return m_Resources.platinumCoin; }
    }

    public ObscuredInt cashCoin {
        get { return m_Resources.cashCoin; }
    }

    public string userId {
        // InitSave fills this with SystemInfo.deviceUniqueIdentifier for a new save; a cloud load
        // can replace it.
        get { return m_Resources.userId; }
        set { m_Resources.userId = value; }
    }

    public long totalPlayTime {
        // Milliseconds, accumulated by IncreaseTotalPlayTime, which SaveResources calls before
        // each write.
        get { return m_Resources.totalPlayTime; }
        set { m_Resources.totalPlayTime = value; }
    }

    public string cloudSaveDescription {
        get { return m_Resources.cloudSaveDescription; }
        set { m_Resources.cloudSaveDescription = value; }
    }

    public long cloudSaveTimestamp {
        get { return m_Resources.cloudSaveTimestamp; }
        set { m_Resources.cloudSaveTimestamp = value; }
    }

    public ObscuredInt exp {
        get { return m_Resources.exp; }
    }

    /// <summary>
    /// When non-empty, this game-mode stage overrides the current difficulty's stage in stageId.
    /// </summary>
    private string m_StageIdForGameMode = string.Empty;

    public string stageId {
        get {
            // The override wins whenever set, so a game-mode stage hides the campaign stage until
            // a non-game-mode id is assigned.
            if (!string.IsNullOrEmpty(m_StageIdForGameMode)) return m_StageIdForGameMode;
            return m_Difficulties[difficultyId].stageId;
        }
        set {
            // A game-mode id only sets the override and leaves the difficulty's saved stage as it
            // was; any other id is stored in the difficulty and clears the override. Example:
            // assigning a game-mode id makes stageId return it, and assigning "Waltz" afterwards
            // stores "Waltz" in the difficulty and stageId returns "Waltz".
            if (GameData.Instance.gameModes.ContainsKey(value)) {
                m_StageIdForGameMode = value;
                return;
            }
            
            m_Difficulties[difficultyId].stageId = value;
            m_StageIdForGameMode = string.Empty;
        }
    }

    public string afterBonusStagePopupString = string.Empty;

    /// <summary>
    /// Reads the difficulty's saved stage directly, ignoring any game-mode override.
    /// </summary>
    public string GetStageIdExcloudeGameMode() {
        return m_Difficulties[difficultyId].stageId;
    }

    public bool isTutorial {
        get {
            // Compares the effective stageId, override included, so an active game-mode stage
            // never counts as the tutorial; IncreaseLog uses this to skip logging.
            return stageId == "Waltz";
        }
    }

    public string chapterId {
        get { return m_Difficulties[difficultyId].chapterId; }
        set { m_Difficulties[difficultyId].chapterId = value; }
    }

    public ObscuredInt level {
        get { return m_Resources.level; }
    }

    public string helmetId {
        get { return m_Difficulties[difficultyId].helmetId; }
        // Re-initializes HelmetEffectManager right after the change so the effects follow the new
        // helmet; the change is not saved until SaveDifficulties.
        set {
            m_Difficulties[difficultyId].helmetId = value;
            HelmetEffectManager.Instance.Init();
        }
    }

    public string helmetIdForResourceLoad {
        get {
            return ConverthelmetIdForResourceLoad(helmetId);
        }
    }

    /// <summary>
    /// Only "Basic" is made player-specific by appending playerId, which itself comes from the
    /// current difficulty's GameData entry; every other id is returned unchanged. Example: with
    /// playerId "B2", "Basic" becomes "BasicB2".
    /// </summary>
    public string ConverthelmetIdForResourceLoad(string helmetId) {
        if (helmetId == "Basic") {
            helmetId += playerId;
        }

        return helmetId;
    }

    public string primaryWeaponId {
        get { return m_Difficulties[difficultyId].primaryWeaponId; }
        set { m_Difficulties[difficultyId].primaryWeaponId = value; }
    }

    public string secondaryWeaponId {
        get { return m_Difficulties[difficultyId].secondaryWeaponId; }
        set { m_Difficulties[difficultyId].secondaryWeaponId = value; }
    }

    public DateTime fuelChargeTime {
        // Not the moment fuel becomes full but a reference time: GetFuel divides the seconds
        // elapsed since it by the charge interval to get the current fuel count.
        get { return m_Resources.fuelChargeTime; }
    }

    public ObscuredInt dailyBoxCount {
        get { return m_Resources.dailyBoxCount; }
    }

    public ObscuredInt totalDailyBoxCount {
        get { return m_Resources.totalDailyBoxCount; }
    }

    public DateTime dailyBoxChargeTime {
        get { return m_Resources.dailyBoxChargeTime; }
    }

    public ObscuredBool isOpenDailyBoxMenu {
        // Setter changes memory only; SaveResources persists it.
        get { return m_Resources.isOpenDailyBoxMenu; }
        set { m_Resources.isOpenDailyBoxMenu = value; }
    }

    public DateTime shopSchematicStartTime {
        // Start of the current shop offer window; IsAboveTimeShopSchematic measures elapsed
        // seconds from here.
        get { return m_Resources.shopSchematicStartTime; }
    }

    public DateTime rookiePackStartTime {
        // Start of the rookie pack sale window; CanShowRookiePackTime accepts only the first
        // rookiePackTime seconds after it.
        get { return m_Resources.rookiePackStartTime; }
    }

    public bool isUltimatePackStarted {
        get { return m_Resources.isUltimatePackStarted; }
        set { m_Resources.isUltimatePackStarted = value; }
    }

    public bool isRookiePackStarted {
        get { return m_Resources.isRookiePackStarted; }
        set { m_Resources.isRookiePackStarted = value; }
    }

    public DateTime cobraPackStartTime {
        get { return m_Resources.cobraPackStartTime; }
    }

    public bool isCobraPackStarted {
        get { return m_Resources.isCobraPackStarted; }
        set { m_Resources.isCobraPackStarted = value; }
    }
    #endregion

    #region Save on player prefs
    // Save on player prefs
    #region Player Prefs
    public bool isLeftControl {
        // Kept in plain PlayerPrefs rather than ObscuredPrefs, defaulting to true when the key is
        // absent; DeleteAllPrefs carries it across a wipe.
        get {
            if (PlayerPrefs.HasKey("IsLeftControl")) {
                return PlayerPrefs.GetInt("IsLeftControl") == 1;
            }
            return true;
        }
        set {
            PlayerPrefs.SetInt("IsLeftControl", value ? 1 : 0);
        }
    }
    #endregion

    /// <summary>
    /// These option setters only change m_Options in memory; SaveOptions writes them.
    /// </summary>
    public bool isOneHand {
        get { return m_Options.isOneHand; }
        set { m_Options.isOneHand = value; }
    }

    public bool useRecording {
        get { return m_Options.useRecording; }
        set {
            m_Options.useRecording = value;
        }
    }

    public bool useRecordingFaceCam {
        get { return m_Options.useRecordingFaceCam; }
        set { m_Options.useRecordingFaceCam = value; }
    }

    public RateUs rateUs {
        get { return m_Options.rateUs; }
        set { m_Options.rateUs = value; }
    }

    public bool isDeclinedLogin {
        get { return m_Options.isDeclinedLogin; }
        set { m_Options.isDeclinedLogin = value; }
    }

    public bool isAutoCloudSave {
        get { return m_Options.isAutoCloudSave; }
        set { m_Options.isAutoCloudSave = value; }
    }

    public bool isLocalNotification {
        get { return m_Options.isLocalNotification; }
        set { m_Options.isLocalNotification = value; }
    }

    public bool forceTouchOn
    {
        get { return m_Options.forceTouchOn; }
        set { m_Options.forceTouchOn = value; }
    }

    public bool joystickFixedPosition {
        get { return m_Options.joystickFixedPosition; }
        set { m_Options.joystickFixedPosition = value; }
    }

    public bool joystickHideDPad {
        get { return m_Options.joystickHideDPad; }
        set { m_Options.joystickHideDPad = value; }
    }

    public SystemLanguage language {
        get { return m_Options.language; }
        set { m_Options.language = value; }
    }

    public bool soundOn {
        // Read-only so that changes go through PlaySound, which also updates the mixer.
        get { return m_Options.soundOn; }
    }

    /// <summary>
    /// Stores the flag and mutes effects when it is false; ApplyData calls this after a load so
    /// SoundManager matches the loaded option.
    /// </summary>
    public void PlaySound(bool value) {
        m_Options.soundOn = value;
        SoundManager.Instance.MuteAllEffect(value ? false : true);
    }

    public bool musicOn {
        get { return m_Options.musicOn; }
    }

    /// <summary>
    /// Same pattern as PlaySound, applied to music.
    /// </summary>
    public void PlayMusic(bool value) {
        m_Options.musicOn = value;
        SoundManager.Instance.MuteMusic(value ? false : true);
    }

    public string difficultyId {
        // Changed only through SetDifficulty or by loading Options; most per-difficulty accessors
        // index by this id.
        get { return m_Options.difficultyId; }
    }

    public bool IsNormalDifficulty() {
        return difficultyId == "Normal";
    }

    /// <summary>
    /// Only switches the id; it does not create an m_Difficulties entry, so accessors that index by
    /// difficultyId throw KeyNotFoundException until StartNewDifficulty or a load provides one.
    /// </summary>
    public void SetDifficulty(string difficultyId) {
        m_Options.difficultyId = difficultyId;
    }

    public string playerId {
        // Comes from the static GameData table for the current difficulty, not from the save.
        get { return GameData.Instance.difficulties[difficultyId].playerId; }
    }

    public ObscuredInt funnelStep {
        // Integer form of FunnelStep; SetFunnelStep advances it one step at a time.
        get { return m_Resources.funnelStep; }
        set { m_Resources.funnelStep = value; }
    }

    public ObscuredInt appLicensingState {
        get { return m_Resources.appLicensingState; }
        set { m_Resources.appLicensingState = value; }
    }
    #endregion

    #region Init, Reset, Load
    /// <summary>
    /// Runs once: anti-cheat setup comes first, then every container is replaced with an empty one
    /// and the play timer starts. It loads nothing; LoadOrSaveFirst does that afterwards.
    /// InitObscured reads GameData.Instance.etc, so GameData must be usable by then.
    /// </summary>
    public void Init() {
        if (m_IsInitialized) {
            return;
        }
        m_IsInitialized = true;

        InitObscured();

        m_CloudData = new Dictionary<string, string>();

        m_Resources = new ResourceSaveData();
        m_Options = new OptionSaveData();
        m_Logs = new Dictionary<string, int>();
        m_Difficulties = new Dictionary<string, DifficultySaveData>();
        m_Helmets = new Dictionary<string, HelmetSaveData>();
        m_Items = new Dictionary<string, ItemSaveData>();
        m_Weapons = new Dictionary<string, WeaponSaveData>();
        m_Stages = new Dictionary<string, StageSaveData>();
        m_BonusStages = new Dictionary<string, BonusStageSaveData>();
        m_Chapters = new Dictionary<string, ChapterSaveData>();
        m_Achievements = new Dictionary<string, AchievementSaveData>();
        m_MenuDialogues = new Dictionary<string, MenuDialogueSaveData>();
        m_ShopSchematics = new Dictionary<string, ShopSchematicSaveData>();
        m_MandatoryRadioDialogueList = new List<string>();
        m_ReceiptTransactionList = new List<string>();

        ResetPlayTimer();
    }

    /// <summary>
    /// Registers the detection callbacks, then sets the crypto keys for obscured strings, ints,
    /// floats and the prefs store. Changing the prefs key would leave values written under the old
    /// key undecryptable.
    /// </summary>
    private void InitObscured() {

        ObscuredCheatingDetector.StartDetection(MemoryHackDetected);
        ObscuredPrefs.onAlterationDetected = PlayerPrefsHackDetected;
        ObscuredPrefs.onPossibleForeignSavesDetected = PlayerPrefsForeignSavesDetected;

        ObscuredString.SetNewCryptoKey("OBSCURED_STRING_KEY_PLACEHOLDER");
        ObscuredInt.SetNewCryptoKey(8053);
        ObscuredFloat.SetNewCryptoKey(3435);

        // When the GameData flag allows any device id, saves from other devices are read and
        // PlayerPrefsForeignSavesDetected returns without reacting.
        ObscuredPrefs.readForeignSaves = GameData.Instance.etc.allowAnyDeviceId;
        ObscuredPrefs.ForceLockToDeviceInit();
        ObscuredPrefs.lockToDevice = ObscuredPrefs.DeviceLockLevel.Soft;
        ObscuredPrefs.CryptoKey = "OBSCURED_PREFS_KEY_PLACEHOLDER";        
    }

    /// <summary>
    /// Builds a brand-new save in memory without writing it; ResetSave adds the write. The
    /// m_Resources and m_Options objects are reused, so their fields not assigned here (funnel
    /// step, licensing state, cloud save description and timestamp, cobra pack fields) keep their
    /// previous values. The trailing IncreaseLog counts the starting level, so with IncreaseLevel
    /// adding one per level gained the "Level" log tracks the current level.
    /// </summary>
    private void InitSave() {
        // Clear all
        m_Difficulties.Clear();
        m_Logs.Clear();        
        m_Helmets.Clear();
        m_Items.Clear();
        m_Weapons.Clear();
        m_Stages.Clear();
        m_BonusStages.Clear();
        m_Chapters.Clear();
        m_Achievements.Clear();
        m_MenuDialogues.Clear();
        m_ShopSchematics.Clear();
        m_MandatoryRadioDialogueList.Clear();
        m_ReceiptTransactionList.Clear();

        // Resource
        m_Resources.userId = SystemInfo.deviceUniqueIdentifier;
        // levels is indexed by level, and entry 0's nextLevelExp is where level 1 begins according
        // to GetLevelFromExp, so a fresh save starts exactly at that threshold and passes
        // ValidateData.
        m_Resources.level = 1;
        m_Resources.exp = GameData.Instance.levels[(int)m_Resources.level - 1].nextLevelExp;

        m_Resources.totalGold = GameData.Instance.etc.initGold;
        m_Resources.platinumCoin = GameData.Instance.etc.initPlatinumCoin;
        m_Resources.cashCoin = 0;
        // Fuel limits use levels[level], so level 1 reads entry 1, the same index GetFuel uses.
        m_Resources.fuel = GameData.Instance.levels[(int)m_Resources.level].maxFuel;
        // Must follow the fuel assignment, because the reference time is derived from the current
        // fuel count.
        m_Resources.fuelChargeTime = CalculateFuelChargeTime();
        m_Resources.totalPlayTime = 0;

        m_Resources.dailyBoxCount = 0;
        m_Resources.totalDailyBoxCount = 0;
        // Puts the reference one charge interval in the past, so SetAndGetDailyBoxCount reports
        // one box immediately on a new save.
        ResetDailyBoxChargeTime(1);
        m_Resources.isOpenDailyBoxMenu = false;

        // The shop window starts now, and the rookie window starts rookiePackTime seconds in the
        // future, so CanShowRookiePackTime sees negative elapsed time and stays false until
        // StartRookiePack resets it to now.
        ResetShopSchematicStartTime();
        ResetRookiePackStartTime(GameData.Instance.etc.rookiePackTime);
        m_Resources.isRookiePackStarted = false;
        m_Resources.isUltimatePackStarted = false;
        m_Resources.isUnlimitedFuel = false;
        m_Resources.userAgreements = false;
        m_Resources.checkUnderAge = false;

        // Options
        m_Options.isLeftControl = true;
        m_Options.isOneHand = false;        
        // SystemInfo.systemMemorySize is in megabytes, so recording defaults on only for devices
        // reporting more than 2200 MB.
        m_Options.useRecording = SystemInfo.systemMemorySize > 2200;
        m_Options.soundOn = true;
        m_Options.musicOn = true;
        m_Options.rateUs = RateUs.None;
        m_Options.isDeclinedLogin = false;
        m_Options.isAutoCloudSave = true;
        m_Options.isLocalNotification = true;
        m_Options.language = Utils.GetLanguage();
        m_Options.forceTouchOn = true;
        m_Options.joystickFixedPosition = false;
        m_Options.joystickHideDPad = false;
        // Sets the difficulty id and creates its entry, first chapters and base weapons and
        // helmet; it must come before the stageId assignment below, which writes into that entry.
        StartNewDifficulty(GameData.Instance.GetFirstDifficulty());

        // If initStageId is a game-mode id, only the override is set and the difficulty keeps the
        // first stage from AddDifficulty.
        stageId = GameData.Instance.etc.initStageId;

        // Log
        IncreaseLog("Level");
    }

    /// <summary>
    /// Rebuilds the save and writes every section, which also refreshes m_CloudData.
    /// </summary>
    private void ResetSave() {
        InitSave();
        SaveAll();
    }

    /// <summary>
    /// Requires Init. The presence of the "Difficulties" key is taken as proof that a save exists;
    /// otherwise ObscuredPrefs is wiped (keeping the control layout) and a fresh save and fresh
    /// new-mark data are written.
    /// </summary>
    public void LoadOrSaveFirst() {
        if (m_IsLoaded) {
            return;
        }
        m_IsLoaded = true;
        if (ObscuredPrefs.HasKey("Difficulties")) {
            LoadAll();
            NewMarkManager.Instance.LoadAll();
        }
        else {
            DeleteAllPrefs();
            ResetSave();
            NewMarkManager.Instance.ResetSave();
        }
    }

    /// <summary>
    /// The control side and both joystick button positions are read before the wipe and written
    /// back after it, so a reset keeps the player's control layout while every other stored key is
    /// removed.
    /// </summary>
    public void DeleteAllPrefs() {
        // Touch control
        bool cacheIsLeftControl = isLeftControl;
        bool cacheHasJoystick1 = PlayerPrefs.HasKey("JoystickWeaponButtonX");
        float cacheJoystick1X = 0, cacheJoystick1Y = 0;
        if (cacheHasJoystick1) {
            cacheJoystick1X = PlayerPrefs.GetFloat("JoystickWeaponButtonX");
            cacheJoystick1Y = PlayerPrefs.GetFloat("JoystickWeaponButtonY");
        }
        bool cacheHasJoystick2 = PlayerPrefs.HasKey("JoystickButtonX");
        float cacheJoystick2X = 0, cacheJoystick2Y = 0;
        if (cacheHasJoystick2) {
            cacheJoystick2X = PlayerPrefs.GetFloat("JoystickButtonX");
            cacheJoystick2Y = PlayerPrefs.GetFloat("JoystickButtonY");
        }

        // other data
        ObscuredPrefs.DeleteAll();
        // Flushes the wipe; the restored control keys below are set afterwards through PlayerPrefs
        // and are not flushed here.
        ObscuredPrefs.Save();

        //Touch control
        isLeftControl = cacheIsLeftControl;
        // isLeftControl was already written back just above, so its key exists after a wipe even
        // if it was absent before, holding the default true.
        if (cacheHasJoystick1) {
            PlayerPrefs.SetFloat("JoystickWeaponButtonX", cacheJoystick1X);
            PlayerPrefs.SetFloat("JoystickWeaponButtonY", cacheJoystick1Y);
        }
        if (cacheHasJoystick2) {
            PlayerPrefs.SetFloat("JoystickButtonX", cacheJoystick2X);
            PlayerPrefs.SetFloat("JoystickButtonY", cacheJoystick2Y);
        }
    }

    /// <summary>
    /// Stops audio, restarts the play timer and rebuilds the save. Restarting the timer before
    /// ResetSave means the SaveResources inside it adds almost no play time to the new save's zero
    /// total.
    /// </summary>
    public void ResetGame() {
        SoundManager.Instance.StopAllEffect();
        SoundManager.Instance.StopMusic();
        ResetPlayTimer();
        DeleteAllPrefs();
        ResetSave();
        NewMarkManager.Instance.ResetSave();
        AchievementManager.Instance.ResetList();
        GlobalUi.Instance.achievementAlarmPanel.Reset();
        // Keeps the static level shown by ExpViewer in step with the fresh save's level 1.
        ExpViewer.level = 1;
    }

    /// <summary>
    /// Decrypts with the same key SaveCloudData used, then fully replaces local progress: reset,
    /// take over the cloud dictionary, load the sections it contains, write everything back and
    /// return to the logo scene. Sections missing from the cloud data keep the fresh defaults from
    /// ResetGame.
    /// </summary>
    public void LoadCloudData(string encryptedData, string key) {
        string json = ObscuredString.EncryptDecrypt(encryptedData, key);
        // If the JSON cannot be read, the load stops before ResetGame and local progress is kept.
        Dictionary<string, string> cloudData = null;
        // Starts from null so that both unreadable JSON and a JSON null leave cloudData null and
        // trigger the early return.
        DeserializeObject(ref cloudData, json);
        if (cloudData == null) {
            Debug.LogError("Failed to read cloud data. Local save is kept.");
            return;
        }
        ResetGame();
        // Replacing the dictionary keeps any keys in the cloud data that no section uses; they are
        // serialized again by the next SaveCloudData.
        m_CloudData = cloudData;
        LoadAllFromCloudData(m_CloudData);
        NewMarkManager.Instance.LoadAllFromCloudData(m_CloudData);
        SaveAll();
        NewMarkManager.Instance.SaveAll();
        AchievementManager.Instance.ResetList();
        GlobalUi.Instance.LanguageChanged();
        GlobalUi.Instance.sceneLoader.GotoLogo();
    }

    /// <summary>
    /// Peeks at the resources section of encrypted cloud data without changing any state. Returns
    /// null when the data cannot be read or lacks a Resources key; if that key holds unreadable
    /// JSON, a default ResourceSaveData is returned instead of null.
    /// </summary>
    public ResourceSaveData ExtractResourceFromCloudData(string encryptedData, string key) {
        Dictionary<string, string> cloudData = new Dictionary<string, string>();
        string json = ObscuredString.EncryptDecrypt(encryptedData, key);
        DeserializeObject(ref cloudData, json);
        if (!cloudData.ContainsKey("Resources")) return null;
        ResourceSaveData resourceSaveData = new ResourceSaveData();
        DeserializeObject(ref resourceSaveData, cloudData["Resources"]);
        return resourceSaveData;
    }

    /// <summary>
    /// Mirrors whatever ObscuredPrefs returns into m_CloudData even when the section is absent;
    /// DeserializeObject then ignores null or empty text, leaving the target field as it was.
    /// </summary>
    public string LoadPrefsAndSetCloudData(string key) {
        string json = ObscuredPrefs.GetString(key);
        SetCloudData(key, json);
        return json;
    }

    /// <summary>
    /// Leaves saveData unchanged on null or empty input, when the JSON decodes to null, or on a
    /// JsonReaderException, so callers keep their current value on bad data. Only
    /// JsonReaderException is caught; other Json.NET exceptions reach the caller.
    /// </summary>
    public void DeserializeObject<T>(ref T saveData, string jsonEncoded) {
        if (string.IsNullOrEmpty(jsonEncoded)) {
            return;
        }

        try {
            var decodedSaveData = JsonConvert.DeserializeObject<T>(jsonEncoded);
            if (decodedSaveData != null) {
                saveData = decodedSaveData;
            }
        }
        catch (JsonReaderException ex) {
            Debug.Log("Failed to deserialize. Reason: " + ex.Message);
        }
    }

    /// <summary>
    /// Each section is read, mirrored into m_CloudData and decoded; a missing section keeps the
    /// empty container or default object Init created. Level is then checked against exp and the
    /// sound options applied.
    /// </summary>
    private void LoadAll() {
        DeserializeObject(ref m_Resources, LoadPrefsAndSetCloudData("Resources"));
        DeserializeObject(ref m_Difficulties, LoadPrefsAndSetCloudData("Difficulties"));
        DeserializeObject(ref m_Options, LoadPrefsAndSetCloudData("Options"));
        DeserializeObject(ref m_Logs, LoadPrefsAndSetCloudData("Logs"));
        DeserializeObject(ref m_Helmets, LoadPrefsAndSetCloudData("Helmets"));
        DeserializeObject(ref m_Items, LoadPrefsAndSetCloudData("Items"));
        DeserializeObject(ref m_Weapons, LoadPrefsAndSetCloudData("Weapons"));
        DeserializeObject(ref m_Stages, LoadPrefsAndSetCloudData("Stages"));
        DeserializeObject(ref m_BonusStages, LoadPrefsAndSetCloudData("BonusStages"));
        DeserializeObject(ref m_Chapters, LoadPrefsAndSetCloudData("Chapters"));
        DeserializeObject(ref m_Achievements, LoadPrefsAndSetCloudData("Achievements"));
        DeserializeObject(ref m_MenuDialogues, LoadPrefsAndSetCloudData("MenuDialogues"));
        DeserializeObject(ref m_ShopSchematics, LoadPrefsAndSetCloudData("ShopSchematics"));
        DeserializeObject(ref m_MandatoryRadioDialogueList, LoadPrefsAndSetCloudData("MandatoryRadioDialogues"));
        DeserializeObject(ref m_ReceiptTransactionList, LoadPrefsAndSetCloudData("ReceiptTransactionList"));

        ValidateData();
        ApplyData();
    }
    
    /// <summary>
    /// Only sections present in the dictionary are decoded; m_CloudData is not touched here because
    /// LoadCloudData already assigned it.
    /// </summary>
    private void LoadAllFromCloudData(Dictionary<string, string> cloudData) {
        if (cloudData.ContainsKey("Resources")) {
            DeserializeObject(ref m_Resources, cloudData["Resources"]);
        }
        if (cloudData.ContainsKey("Difficulties")) {
            DeserializeObject(ref m_Difficulties, cloudData["Difficulties"]);
        }        
        if (cloudData.ContainsKey("Options")) {
            DeserializeObject(ref m_Options, cloudData["Options"]);
        }
        if (cloudData.ContainsKey("Logs")) {
            DeserializeObject(ref m_Logs, cloudData["Logs"]);
        }
        if (cloudData.ContainsKey("Helmets")) {
            DeserializeObject(ref m_Helmets, cloudData["Helmets"]);
        }
        if (cloudData.ContainsKey("Items")) {
            DeserializeObject(ref m_Items, cloudData["Items"]);
        }
        if (cloudData.ContainsKey("Weapons")) {
            DeserializeObject(ref m_Weapons, cloudData["Weapons"]);
        }
        if (cloudData.ContainsKey("Stages")) {
            DeserializeObject(ref m_Stages, cloudData["Stages"]);
        }
        if (cloudData.ContainsKey("BonusStages")) {
            DeserializeObject(ref m_BonusStages, cloudData["BonusStages"]);
        }
        if (cloudData.ContainsKey("Chapters")) {
            DeserializeObject(ref m_Chapters, cloudData["Chapters"]);
        }
        if (cloudData.ContainsKey("Achievements")) {
            DeserializeObject(ref m_Achievements, cloudData["Achievements"]);
        }
        if (cloudData.ContainsKey("MenuDialogues")) {
            DeserializeObject(ref m_MenuDialogues, cloudData["MenuDialogues"]);
        }
        if (cloudData.ContainsKey("ShopSchematics")) {
            DeserializeObject(ref m_ShopSchematics, cloudData["ShopSchematics"]);
        }
        if (cloudData.ContainsKey("MandatoryRadioDialogues")) {
            DeserializeObject(ref m_MandatoryRadioDialogueList, cloudData["MandatoryRadioDialogues"]);
        }
        if (cloudData.ContainsKey("ReceiptTransactionList")) {
            DeserializeObject(ref m_ReceiptTransactionList, cloudData["ReceiptTransactionList"]);
        }
        
        ValidateData();
        ApplyData();
    }

    /// <summary>
    /// Exp is treated as the source of truth: when the stored level disagrees with the level exp
    /// implies, an analytics event is sent and level is overwritten. Example: exp inside level 5's
    /// range with level 7 stored becomes level 5.
    /// </summary>
    private void ValidateData() {        
        int levelFromExp = GetLevelFromExp(m_Resources.exp);
        if (levelFromExp != level) {
            UnityAnalytics.Instance.CustomEvent("Hacker_LevelExp");
            Debug.LogWarning("Player level(" + level + ") and exp(" + m_Resources.exp + ") are not mached.");
            m_Resources.level = levelFromExp;
        }
    }

    /// <summary>
    /// Pushes the loaded sound and music flags to SoundManager.
    /// </summary>
    private void ApplyData() {
        PlaySound(soundOn);
        PlayMusic(musicOn);        
    }

    /// <summary>
    /// Skips entry 0 and returns the first level whose nextLevelExp exceeds exp, counting up one
    /// per passed entry, so the result matches keys only when levels enumerates contiguous keys in
    /// ascending order. Example: thresholds 100, 250 and 500 for levels 1 to 3 give level 1 for exp
    /// 50, level 2 for exp 120, and level 3 when exp is beyond every threshold.
    /// </summary>
    private int GetLevelFromExp(int exp) {
        int level = 0;
        foreach (var pair in GameData.Instance.levels) {
            if (pair.Key == 0) {
                continue;
            }
            if (pair.Value.nextLevelExp > exp) {
                level = pair.Key;
                break;
            }
            level++;
        }
        return level;
    }
    #endregion

    #region Save
    /// <summary>
    /// Writes every section; SaveResources and SaveDifficulties also write the logs, so logs are
    /// written three times here.
    /// </summary>
    public void SaveAll() {
        SaveResources();
        SaveDifficulties();
        SaveOptions();
        SaveHelmets();
        SaveItems();
        SaveWeapons();
        SaveStages();
        SaveChapters();
        SaveLogs();
        SaveAchievements();
        SaveMenuDialogues();
        SaveShopSchematics();
        SaveBonusStages();
        SaveMandatoryRadioDialogueList();
        SaveReceiptTransactionList();
    }
    
    /// <summary>
    /// Stores the section in ObscuredPrefs and mirrors the same JSON for cloud saves; this method
    /// never calls ObscuredPrefs.Save.
    /// </summary>
    private void SavePrefsAndSetCloudData(string key, string data) {
        ObscuredPrefs.SetString(key, data);
        SetCloudData(key, data);
    }

    /// <summary>
    /// Inserts or overwrites; m_CloudData exists only after Init.
    /// </summary>
    public void SetCloudData(string key, string data) {
        if (m_CloudData.ContainsKey(key)) {
            m_CloudData[key] = data;
        }
        else {
            m_CloudData.Add(key, data);
        }
    }

    /// <summary>
    /// Folds the play time since the last save or timer reset into totalPlayTime before
    /// serializing, and restarts the timer so no interval is counted twice; logs are written as
    /// well.
    /// </summary>
    public void SaveResources() {
        IncreaseTotalPlayTime();
        string m_SaveData = JsonConvert.SerializeObject(m_Resources);
        SavePrefsAndSetCloudData("Resources", m_SaveData);
        SaveLogs();
    }

    /// <summary>
    /// Also writes the logs.
    /// </summary>
    public void SaveDifficulties() {
        string m_SaveData = JsonConvert.SerializeObject(m_Difficulties);
        SavePrefsAndSetCloudData("Difficulties", m_SaveData);
        SaveLogs();
    }

    public void SaveOptions() {
        string m_SaveData = JsonConvert.SerializeObject(m_Options);
        SavePrefsAndSetCloudData("Options", m_SaveData);
    }

    public void SaveLogs() {
        string m_SaveData = JsonConvert.SerializeObject(m_Logs);
        SavePrefsAndSetCloudData("Logs", m_SaveData);
    }

    public void SaveHelmets() {
        string m_SaveData = JsonConvert.SerializeObject(m_Helmets);
        SavePrefsAndSetCloudData("Helmets", m_SaveData);
    }

    public void SaveItems() {
        string m_SaveData = JsonConvert.SerializeObject(m_Items);
        SavePrefsAndSetCloudData("Items", m_SaveData);
    }

    public void SaveWeapons() {
        string m_SaveData = JsonConvert.SerializeObject(m_Weapons);
        SavePrefsAndSetCloudData("Weapons", m_SaveData);
    }

    public void SaveStages() {
        string m_SaveData = JsonConvert.SerializeObject(m_Stages);
        SavePrefsAndSetCloudData("Stages", m_SaveData);
    }

    public void SaveBonusStages() {
        string m_SaveData = JsonConvert.SerializeObject(m_BonusStages);
        SavePrefsAndSetCloudData("BonusStages", m_SaveData);
    }

    public void SaveChapters() {
        string m_SaveData = JsonConvert.SerializeObject(m_Chapters);
        SavePrefsAndSetCloudData("Chapters", m_SaveData);
    }

    public void SaveAchievements() {
        string m_SaveData = JsonConvert.SerializeObject(m_Achievements);
        SavePrefsAndSetCloudData("Achievements", m_SaveData);
    }

    /// <summary>
    /// Private because AddNewMenuDialogue and SetOldMenuDialogue already call it whenever they
    /// change the dictionary.
    /// </summary>
    private void SaveMenuDialogues() {
        string m_SaveData = JsonConvert.SerializeObject(m_MenuDialogues);
        SavePrefsAndSetCloudData("MenuDialogues", m_SaveData);
    }

    public void SaveShopSchematics() {
        string m_SaveData = JsonConvert.SerializeObject(m_ShopSchematics);
        SavePrefsAndSetCloudData("ShopSchematics", m_SaveData);
    }

    public void SaveReceiptTransactionList() {
        string m_SaveData = JsonConvert.SerializeObject(m_ReceiptTransactionList);
        SavePrefsAndSetCloudData("ReceiptTransactionList", m_SaveData);
    }

    public void SaveMandatoryRadioDialogueList() {
        string m_SaveData = JsonConvert.SerializeObject(m_MandatoryRadioDialogueList);
        SavePrefsAndSetCloudData("MandatoryRadioDialogues", m_SaveData);
    }

    /// <summary>
    /// Serializes the mirrored dictionary as it stands, so it reflects the last load or save of
    /// each section rather than unsaved in-memory changes; LoadCloudData reverses it with the same
    /// key.
    /// </summary>
    public string SaveCloudData(string key) {
        string json = JsonConvert.SerializeObject(m_CloudData);
        return ObscuredString.EncryptDecrypt(json, key);
    }
    #endregion

    #region Resources funtions
    /// <summary>
    /// The sum is widened to long to detect overflow and clamped at int.MaxValue. Example:
    /// 2,147,483,000 plus 1,000 becomes 2,147,483,647. The GainGold log counts the full amount even
    /// when clamped.
    /// </summary>
    public void IncreaseTotalGold(ObscuredInt amount) {
        if (((long)m_Resources.totalGold + (int)amount) > int.MaxValue)
        {
            m_Resources.totalGold = int.MaxValue;
        }
        else
        {
            m_Resources.totalGold += amount;
        }
        IncreaseLog("GainGold", amount);
    }

    /// <summary>
    /// Floors the balance at 0 rather than rejecting the spend, and logs the full requested amount.
    /// Example: 30 gold minus 50 leaves 0 and adds 50 to UseGold.
    /// </summary>
    public void DecreaseTotalGold(ObscuredInt amount) {
        if ((m_Resources.totalGold - amount) >= 0) {
            m_Resources.totalGold -= amount;
        }
        else {
            m_Resources.totalGold = 0;
        }
        IncreaseLog("UseGold", amount);
    }

    /// <summary>
    /// Same long-widened clamp as gold; no log is kept for platinum coins.
    /// </summary>
    public void IncreasePlatinumCoin(ObscuredInt amount) {
        if (((long)m_Resources.platinumCoin + (int)amount) > int.MaxValue) {
            m_Resources.platinumCoin = int.MaxValue;
        }
        else {
            m_Resources.platinumCoin += amount;
        }
    }

    /// <summary>
    /// platinumCoin holds every coin and cashCoin counts the paid coins inside it (free coins being
    /// platinumCoin minus cashCoin, as RewardLevelUp reports). Paid coins are spent first, and the
    /// return value is how much of amount came from them. Example: platinum 10 with 4 paid,
    /// spending 6, leaves paid 0 and platinum 4 and returns 4.
    /// </summary>
    public ObscuredInt DecreasePlatinumCoin(ObscuredInt amount) {
        int addedCashCoin = DecreaseCashCoin(amount);
        
        if ((m_Resources.platinumCoin - amount) >= 0) {
            m_Resources.platinumCoin -= amount;
        }
        else {
            m_Resources.platinumCoin = 0;
        }

        return addedCashCoin;        
    }

    /// <summary>
    /// Adds to the paid counter without a clamp and to the total through the clamped path, keeping
    /// paid coins counted inside platinumCoin.
    /// </summary>
    public void IncreaseCashCoin(ObscuredInt amount) {
        m_Resources.cashCoin += amount;

        IncreasePlatinumCoin(amount);        
    }

    /// <summary>
    /// Returns min(amount, cashCoin) and lowers cashCoin by that much. Example: cashCoin 4 and
    /// amount 6 return 4 and leave 0.
    /// </summary>
    private int DecreaseCashCoin(int amount) {
        int addedCashCoin = 0;

        if ((m_Resources.cashCoin - amount) >= 0) {
            addedCashCoin = amount;
            m_Resources.cashCoin -= amount;

        }
        else {
            addedCashCoin = m_Resources.cashCoin;
            m_Resources.cashCoin = 0;
        }

        return addedCashCoin;
    }

    /// <summary>
    /// The top level is levels.Count - 1 because entry 0 sits below level 1. At or above it, level
    /// is clamped and false returned with no reward; otherwise level rises by one, the new level's
    /// rewards are granted and the "Level" log counted.
    /// </summary>
    private bool IncreaseLevel() {
        int maxLevel = GameData.Instance.levels.Count - 1;
        if (m_Resources.level >= maxLevel) {
            m_Resources.level = maxLevel;
            return false;
        }

        ++m_Resources.level;
        RewardLevelUp();

        // Count log System.Type level
        IncreaseLog("Level");
        return true;
    }

    /// <summary>
    /// Runs after level has been raised, so fuel refill and rewards come from the new level's table
    /// entry. Gold passes through IncreaseTotalGold and so is also logged as GainGold; analytics
    /// receive the balance after the grant, with free coins as platinumCoin minus cashCoin.
    /// </summary>
    private void RewardLevelUp() {
        m_Resources.fuel = GameData.Instance.levels[level].maxFuel;
        if (GameData.Instance.levels[level].rewardGold > 0) {
            IncreaseTotalGold(GameData.Instance.levels[level].rewardGold);
            GlobalUi.Instance.spectrum.EconomySourceEvent("hub", "account_level_up", string.Empty, "gold", GameData.Instance.levels[level].rewardGold, totalGold);
        }
        if (GameData.Instance.levels[level].rewardPlatinumCoin > 0) {
            IncreasePlatinumCoin(GameData.Instance.levels[level].rewardPlatinumCoin);
            GlobalUi.Instance.spectrum.EconomySourceEvent("hub", "account_level_up", string.Empty, 
                "blue_coin_free", GameData.Instance.levels[level].rewardPlatinumCoin, platinumCoin-cashCoin);
        }
    }

    public ObscuredBool userAgreements
    {
        get { return m_Resources.userAgreements; }
        set { m_Resources.userAgreements = value; }
    }

    public ObscuredBool checkUnderAge
    {
        get { return m_Resources.checkUnderAge; }
        set { m_Resources.checkUnderAge = value; }
    }

    public ObscuredBool IsUnlimitedFuel() {
        return m_Resources.isUnlimitedFuel;
    }

    public void SetUnlimitedFuel() {
        m_Resources.isUnlimitedFuel = true;
    }

    /// <summary>
    /// Fuel is recomputed from elapsed time rather than kept as a running count. Unlimited fuel
    /// reports the maximum without touching state. A stored count already at or above max is
    /// clamped and saved. Otherwise fuel becomes elapsed seconds divided by the charge interval,
    /// truncated; reaching max, or a negative result after the clock moved back, clamps, moves the
    /// reference to now and saves. Example: 300-second interval and reference 1000 seconds ago give
    /// 3.
    /// </summary>
    public ObscuredInt GetFuel() {
        int maxFuel = GameData.Instance.levels[level].maxFuel;
        if (IsUnlimitedFuel()) {
            return maxFuel;
        }

        if (m_Resources.fuel >= maxFuel) {
            m_Resources.fuel = maxFuel;
            SaveResources();
            return m_Resources.fuel;
        }

        TimeSpan interval = Utils.GetElapsedTime(m_Resources.fuelChargeTime);
        // This middle result is kept in memory only unless one of the clamping branches below
        // saves it.
        m_Resources.fuel = (int)(interval.TotalSeconds / GameData.Instance.etc.fuelChargeTime);
        if (m_Resources.fuel >= maxFuel) {
            m_Resources.fuel = maxFuel;
            m_Resources.fuelChargeTime = UnbiasedTime.Instance.UtcNow();
            SaveResources();
        }
        else if (m_Resources.fuel < 0) { // hack type system datatime
            m_Resources.fuel = 0;
            m_Resources.fuelChargeTime = UnbiasedTime.Instance.UtcNow();
            SaveResources();
        }

        return m_Resources.fuel;
    }

    /// <summary>
    /// Adds and caps at the level's max, then rebuilds the reference time from the new count so
    /// GetFuel's division returns it. Example: fuel 2 plus 3 with a 300-second interval puts the
    /// reference 1500 seconds ago. Progress toward the next unit is dropped because the reference
    /// comes from the whole count.
    /// </summary>
    public void IncreaseFuel(ObscuredInt amount) {
        if (IsUnlimitedFuel()) {
            return;
        }

        int maxFuel = GameData.Instance.levels[level].maxFuel;
        m_Resources.fuel += amount;
        if (m_Resources.fuel >= maxFuel) {
            m_Resources.fuel = maxFuel;
        }
        m_Resources.fuelChargeTime = CalculateFuelChargeTime();        
    }

    /// <summary>
    /// With unlimited fuel only the log changes. Otherwise fuel floors at 0, and a positive amount
    /// rebuilds the reference and is logged; an amount of 0 changes nothing.
    /// </summary>
    public void DecreaseFuel(ObscuredInt amount) {
        if (IsUnlimitedFuel()) {
            if (amount > 0) {
                IncreaseLog("UseFuel", amount); // Only Log
            }
            return;
        }

        if ((m_Resources.fuel - amount) >= 0) {
            m_Resources.fuel -= amount;
        }
        else {
            m_Resources.fuel = 0;
        }

        if (amount > 0) {
            m_Resources.fuelChargeTime = CalculateFuelChargeTime();
            IncreaseLog("UseFuel", amount);
        }
    }

    /// <summary>
    /// Reference time = now minus fuel × charge interval, so GetFuel immediately returns the
    /// current count and gains one unit per elapsed interval.
    /// </summary>
    private DateTime CalculateFuelChargeTime() {
        return UnbiasedTime.Instance.UtcNow().AddSeconds((double)(-m_Resources.fuel * GameData.Instance.etc.fuelChargeTime));
    }

    /// <summary>
    /// No balance check happens here: DecreasePlatinumCoin floors the balance at 0. Fuel is set
    /// straight to max without moving the reference, since GetFuel's clamp branch handles a full
    /// tank; nothing is saved.
    /// </summary>
    public void ChargeFuelByPlatinumCoin() {
        int cashCoin = DecreasePlatinumCoin(GameData.Instance.etc.fuelChargePlatinumCoinCost);
        m_Resources.fuel = GameData.Instance.levels[level].maxFuel;
        GlobalUi.Instance.spectrum.EconomySinkEvent_FreeAndPaidCoin("hub", "refuel", string.Empty, GameData.Instance.etc.fuelChargePlatinumCoinCost, cashCoin);
    }

    /// <summary>
    /// The count comes from elapsed time since dailyBoxChargeTime divided by the box interval,
    /// truncated and capped at one box. Example: with a 86,400-second interval, 90,000 seconds
    /// elapsed gives 1 and 40,000 gives 0. The result is not saved.
    /// </summary>
    public ObscuredInt SetAndGetDailyBoxCount() {
        ObscuredInt maxDailyBoxCount = 1;

        TimeSpan interval = Utils.GetElapsedTime(m_Resources.dailyBoxChargeTime);
        m_Resources.dailyBoxCount = (int)(interval.TotalSeconds / GameData.Instance.etc.dailyBoxChargeTime);
        if (m_Resources.dailyBoxCount >= maxDailyBoxCount) {
            m_Resources.dailyBoxCount = maxDailyBoxCount;
        }
        
        return m_Resources.dailyBoxCount;
    }

    /// <summary>
    /// Sets the reference amount intervals in the past, so the next count reads amount (capped at
    /// 1); the default 0 means the next box is a full interval away.
    /// </summary>
    public void ResetDailyBoxChargeTime(int amount = 0) {
        m_Resources.dailyBoxChargeTime = CalculateDailyBoxChargeTime(amount);
    }

    /// <summary>
    /// When a box is available, opening it restarts the wait from now. When none is available, the
    /// reference moves forward amount intervals, pushing the next box further out. The lifetime
    /// total rises only when enough boxes were held. Example: one box held and one opened gives
    /// count 0, total + 1, and the next box one interval from now.
    /// </summary>
    public void DecreaseDailyBox(ObscuredInt amount) {
        if (amount > 0) { // Reservation Stuff
            if (m_Resources.dailyBoxCount >= 1) {
                m_Resources.dailyBoxChargeTime = CalculateDailyBoxChargeTime();
            }
            else {
                m_Resources.dailyBoxChargeTime = m_Resources.dailyBoxChargeTime.AddSeconds(amount * GameData.Instance.etc.dailyBoxChargeTime);
            }
        }// End of R.S

        if ((m_Resources.dailyBoxCount - amount) >= 0) {
            m_Resources.dailyBoxCount -= amount;
            m_Resources.totalDailyBoxCount += amount;
        }
        else {
            m_Resources.dailyBoxCount = 0;
        }
    }

    /// <summary>
    /// Same reference-time scheme as fuel: now minus amount box intervals.
    /// </summary>
    private DateTime CalculateDailyBoxChargeTime(int amount = 0) {
        return UnbiasedTime.Instance.UtcNow().AddSeconds(-amount * GameData.Instance.etc.dailyBoxChargeTime);
    }
    #endregion

    #region Exp Function
    // return level-up count
    public ObscuredInt IncreaseExp(ObscuredInt amount) {
        // Caps the gain so exp stays one below the top level's threshold, then climbs levels while
        // the current threshold is reached, returning how many levels were gained. The cap keeps
        // the loop from repeating forever at max level, where IncreaseLevel no longer raises
        // level. Example: level 1 with exp 90, thresholds 100, 250 and 500, adding 200 reaches
        // level 3 with exp 290 and returns 2.
        int resultLevel = 0;
        int maxLevelIndex = GameData.Instance.levels.Count - 1;
        ObscuredInt maxLevelExp = GameData.Instance.levels[maxLevelIndex].nextLevelExp;
        if (maxLevelExp <= (m_Resources.exp + amount)) {
            amount = maxLevelExp - m_Resources.exp - 1;
        }

        // Holds the gain after the cap, which is what the progression event reports.
        int cachedAmount = amount; // Reservation Stuff
        while (GameData.Instance.levels[level].nextLevelExp <= (m_Resources.exp + amount)) {
            amount -= (GameData.Instance.levels[level].nextLevelExp - m_Resources.exp);
            m_Resources.exp = GameData.Instance.levels[level].nextLevelExp;
            if (IncreaseLevel()) {
                ++resultLevel;
            }
        }
        m_Resources.exp += amount;

        // Reservation Stuff
        if (cachedAmount > 0 || resultLevel > 0) {
            // The event is sent only when exp was gained or a level was reached.
            GlobalUi.Instance.spectrum.ProgressionEvent("nx_core", cachedAmount, m_Resources.exp, resultLevel, m_Resources.level);
        }
        // End of R.S
        return resultLevel;
    }
    #endregion

    #region Play Time
    /// <summary>
    /// Also called by Init and by ResetGame.
    /// </summary>
    public void ResetPlayTimer() {
        m_StartTime = UnbiasedTime.Instance.UtcNow();
    }

    /// <summary>
    /// Milliseconds since the last reset, with a negative span from a clock moving back treated as
    /// 0.
    /// </summary>
    private double GetElapsedPlayTime() {
        var interval = UnbiasedTime.Instance.UtcNow().Subtract(m_StartTime);
        if (interval.TotalMilliseconds < 0) {
            return 0;
        }
        return interval.TotalMilliseconds;
    }

    /// <summary>
    /// Truncates to whole milliseconds and restarts the timer so the same interval is never added
    /// twice.
    /// </summary>
    public void IncreaseTotalPlayTime() {
        m_Resources.totalPlayTime += (long)GetElapsedPlayTime();
        ResetPlayTimer();
    }
    #endregion
    
    /// <summary>
    /// Does nothing once the "EnterChapter" dialogue for the first Normal chapter has been marked
    /// Old. Otherwise advances only when the stored step is exactly one below the target, then
    /// sends the matching funnel event and saves resources. Example: stored 2 (CutScene) accepts
    /// TutorialStart (3) but ignores TutorialEnd (4), so steps cannot be skipped or repeated.
    /// </summary>
    public void SetFunnelStep(FunnelStep targetFunnel) {
        if (ContainOldMenuDialogue("EnterChapter" + GameData.Instance.GetFirstChapterId("Normal"))) {
            return;
        }

        int targetFunnelInt = (int)targetFunnel;
        if (funnelStep == (targetFunnelInt - 1)) {
            Instance.funnelStep = targetFunnelInt;
            switch (targetFunnel) {
                case FunnelStep.FtueStart:
                    GlobalUi.Instance.spectrum.FunnelEvent("nx_ftue_start");
                    break;
                case FunnelStep.CutScene:
                    GlobalUi.Instance.spectrum.FunnelEvent("cutscene");
                    break;
                case FunnelStep.TutorialStart:
                    GlobalUi.Instance.spectrum.FunnelEvent("tutorial_start");
                    break;
                case FunnelStep.TutorialEnd:
                    GlobalUi.Instance.spectrum.FunnelEvent("tutorial_end");
                    break;
                case FunnelStep.MainMenu:
                    GlobalUi.Instance.spectrum.FunnelEvent("reach_main_menu");
                    break;
                case FunnelStep.FtueEnd:
                    GlobalUi.Instance.spectrum.FunnelEvent("nx_ftue_end");
                    break;
                default:
                    break;
            }
            Instance.SaveResources();
        }
    }

    public bool ContainDifficulty(string difficultyId) {
        return m_Difficulties.ContainsKey(difficultyId);
    }

    public int GetDifficultyCount() {
        return m_Difficulties.Count;
    }

    /// <summary>
    /// Returns the live dictionary, so changes made through it go into the save.
    /// </summary>
    public Dictionary<string, DifficultySaveData> GetDifficulties() {
        return m_Difficulties;
    }

    /// <summary>
    /// Returns false when GameData has no first chapter for the difficulty. Otherwise opens the
    /// first chapter, adds its next chapter as closed, queues the chapter-entry dialogue and fills
    /// the loadout from GameData. The difficulty must not be present yet: Dictionary.Add throws on
    /// a duplicate key.
    /// </summary>
    private bool AddDifficulty(string difficultyId) {
        string chapterId = GameData.Instance.GetFirstChapterId(difficultyId);
        if (string.IsNullOrEmpty(chapterId)) {
            return false;
        }

        DifficultySaveData difficultySaveData = new DifficultySaveData();
        AddChapter(chapterId, true);
        AddChapter(GameData.Instance.chapters[chapterId].nextChapterId);
        AddNewMenuDialogue("EnterChapter" + chapterId);

        difficultySaveData.helmetId = "Basic";
        difficultySaveData.primaryWeaponId = GameData.Instance.difficulties[difficultyId].initPrimaryWeaponId;
        difficultySaveData.secondaryWeaponId = GameData.Instance.difficulties[difficultyId].initSecondaryWeaponId;
        difficultySaveData.chapterId = chapterId;
        difficultySaveData.stageId = GameData.Instance.GetFirstStageId(chapterId);

        m_Difficulties.Add(difficultyId, difficultySaveData);
        return true;
    }

    /// <summary>
    /// SetDifficulty must come first, because AddDifficulty's entry is what the primaryWeaponId,
    /// secondaryWeaponId and helmetId getters read. The starting items are added as basic so they
    /// get no new marks, and nothing is saved here.
    /// </summary>
    public void StartNewDifficulty(string difficultyId) {
        SetDifficulty(difficultyId);
        AddDifficulty(difficultyId);
        AddWeapon(primaryWeaponId, true);
        AddWeapon(secondaryWeaponId, true);
        AddHelmet(helmetId, true);
        HelmetEffectManager.Instance.Init();
    }

    #region Log
    /// <summary>
    /// Unknown ids count as 0.
    /// </summary>
    public int GetLogCount(string logId) {
        if (!m_Logs.ContainsKey(logId)) {
            return 0;
        }

        return m_Logs[logId];
    }

    /// <summary>
    /// Counters are keyed by logId with the suffix appended, e.g. "Clear" with suffix "Stage1"
    /// updates "ClearStage1". The achievement check receives the combined id and the suffix.
    /// Changes stay in memory until SaveLogs.
    /// </summary>
    public void IncreaseLog(string logId, int increaseCount = 1, string logIdSuffix = "") {
        if (SceneSingleton<TutorialManager>.hasInstance && isTutorial) {// 튜토리얼에서는 로그 안남기기
            return;
        }
        logId = logId + logIdSuffix;

        if (!m_Logs.ContainsKey(logId)) {
            m_Logs.Add(logId, increaseCount);
        }
        else {
            m_Logs[logId] += increaseCount;
        }

        AchievementManager.Instance.CheckComplete(logId, logIdSuffix);
    }
    #endregion

    #region Helmet
    public bool ContainsHelmet(string helmetId) {
        return m_Helmets.ContainsKey(helmetId);
    }
    
    /// <summary>
    /// Returns null, with a warning, for a helmet not owned.
    /// </summary>
    public HelmetSaveData GetHelmet(string helmetId) {
        if (!m_Helmets.ContainsKey(helmetId)) {
            Debug.LogWarning(helmetId + " is not exist.");
            return null;
        }
        return m_Helmets[helmetId];
    }    

    public Dictionary<string, HelmetSaveData> GetHelmets() {
        return m_Helmets;
    }   

    /// <summary>
    /// Rejects null or empty ids, stamps the acquisition time, and returns false when the helmet is
    /// already owned.
    /// </summary>
    public bool AddHelmet(string helmetId, bool IsBasicHelmet = false) {
        if (string.IsNullOrEmpty(helmetId)) {
            return false;
        }

        HelmetSaveData helmetSaveData = new HelmetSaveData();
        helmetSaveData.dateTime = UnbiasedTime.Instance.UtcNow();
        return AddHelmet(helmetId, helmetSaveData, IsBasicHelmet);
    }
    
    /// <summary>
    /// Basic helmets skip the new mark and the first-helmet dialogue, but every added helmet, basic
    /// or not, counts toward the HaveHelmet log.
    /// </summary>
    private bool AddHelmet(string helmetId, HelmetSaveData helmetSaveData, bool IsBasicHelmet = false) {        
        if (m_Helmets.ContainsKey(helmetId)) { return false; }

        m_Helmets.Add(helmetId, helmetSaveData);
        if (!IsBasicHelmet) {
            NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.Helmet, helmetId);
            AddNewMenuDialogue("FirstGetHelmet");
        }
        IncreaseLog("HaveHelmet");
        return true;
    }

    /// <summary>
    /// Only raises the per-difficulty count and returns false for an equal or lower value. Counts
    /// of 7 or more are stored as 7 and also open the stage dialogue and log. Example: current 5
    /// and new 9 store 7 and return true; current 7 and new 7 return false.
    /// </summary>
    public bool SetSachikaCouponCount(int newCount) {
        if (GetSachikaCouponCount() >= newCount) {
            return false;
        }

        NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.SachikaCoupon, string.Empty);
        if (newCount >= 7) {
            m_Difficulties[difficultyId].sachikaCoupon = 7;
            AddNewMenuDialogue("SachikaStageOpen");
            IncreaseLog("LastSachikaCoupon");
        }
        else {
            m_Difficulties[difficultyId].sachikaCoupon = newCount;
        }

        return true;
    }

    public int GetSachikaCouponCount() {
        return m_Difficulties[difficultyId].sachikaCoupon;
    }
    #endregion

    #region Item
    public bool ContainsItem(string itemId) {
        return m_Items.ContainsKey(itemId);
    }

    /// <summary>
    /// Missing items count as 0.
    /// </summary>
    public ObscuredInt GetItemCount(string itemId) {
        if (!m_Items.ContainsKey(itemId)) {
            return 0;
        }
        return m_Items[itemId].itemCount;
    }

    /// <summary>
    /// Schematic items share ids with their weapons. upgradeCount indexes upgradeInfoArray, so it
    /// must be below its length; CanDevelopWeapon checks that before calling.
    /// </summary>
    private bool IsCollectCompleteSchematic(string weaponId, int upgradeCount) {
        WeaponInfo weaponInfo = GameData.Instance.weapons[weaponId];
        return weaponInfo.upgradeInfoArray[upgradeCount].schematicCount <= GetItemCount(weaponId);
    }

    /// <summary>
    /// True when any held schematic belongs to a weapon of the given type that the player does not
    /// own yet. Every item id must exist in GameData.items, and every schematic id in
    /// GameData.weapons.
    /// </summary>
    public bool HasSchematic(string weaponType) {        
        foreach (KeyValuePair<string, ItemSaveData> itemKvp in m_Items) {
            string itemId = itemKvp.Key;
            ItemInfo itemInfo = GameData.Instance.items[itemId];
            if (itemInfo.itemType != "Schematic") { continue; }

            WeaponInfo weaponInfo = GameData.Instance.weapons[itemId];
            if (weaponInfo.weaponType == weaponType && !ContainsWeapon(itemId)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Schematics for weapons not owned, in m_Items enumeration order.
    /// </summary>
    public List<string> GetSchematicItems() {
        List<string> schematics = new List<string>();
        foreach (KeyValuePair<string, ItemSaveData> itemKvp in m_Items) {
            string itemId = itemKvp.Key;
            ItemInfo itemInfo = GameData.Instance.items[itemId];
            if(itemInfo.itemType != "Schematic") {
                continue;
            }         

            if (!ContainsWeapon(itemId)) { 
                schematics.Add(itemId);
            }            
        }

        return schematics;
    }

    public List<string> GetSchematicItems(string weaponType) {
        List<string> schematics = new List<string>();
        foreach (KeyValuePair<string, ItemSaveData> itemKvp in m_Items) {
            string itemId = itemKvp.Key;
            ItemInfo itemInfo = GameData.Instance.items[itemId];
            if (itemInfo.itemType != "Schematic") {
                continue;
            }

            WeaponInfo weaponInfo = GameData.Instance.weapons[itemId];
            if (weaponInfo.weaponType == weaponType && !ContainsWeapon(itemId)) {
                schematics.Add(itemId);
            }            
        }

        return schematics;
    }

    public Dictionary<string, ItemSaveData> GetItems() {
        return m_Items;
    }

    /// <summary>
    /// Builds a new dictionary of counts for one item type, so editing it does not change the save.
    /// </summary>
    public Dictionary<string, ObscuredInt> GetItems(string itemType) {
        Dictionary<string, ObscuredInt> items = new Dictionary<string, ObscuredInt>();
        foreach (KeyValuePair<string, ItemSaveData> itemKvp in m_Items) {
            if (GameData.Instance.items[itemKvp.Key].itemType == itemType) { 
                items.Add(itemKvp.Key, itemKvp.Value.itemCount);
            }
        }

        return items;
    }

    /// <summary>
    /// An existing item only gains count. A first-time item adds a new mark and menu dialogue by
    /// type, and a cartridge also unlocks its bonus stage. Cartridges are logged and schematics
    /// trigger achievement checks on every call. Only the bonus stage list is saved here.
    /// </summary>
    public void AddItem(ItemInfo itemInfo, string itemId, ObscuredInt count) {
        if (m_Items.ContainsKey(itemId)) {
            m_Items[itemId].itemCount += count;
        }
        else {
            ItemSaveData itemSaveData = new ItemSaveData(count);
            m_Items.Add(itemId, itemSaveData);

            // New Mark & Menu Dialogue & 보너스 스테이지
            if (itemInfo.itemType == "Cartridge") {
                // The bonus stage id is the second underscore-separated part of the cartridge id,
                // e.g. "Cart_Snow" gives "Snow"; an id without an underscore throws
                // IndexOutOfRangeException.
                NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.Catridge, itemId);
                AddNewMenuDialogue("FirstGetCatridge");

                string bonusStageId = itemId.Split('_')[1];
                if (!ContainBonusStage(bonusStageId)) {
                    AddBonusStage(bonusStageId);
                    SaveBonusStages();
                }
            }
            else if (itemInfo.itemType == "Material") {
                AddNewMenuDialogue("FirstGetMaterial");
            }
            else if (itemInfo.itemType == "Schematic") {
                AddNewMenuDialogue("FirstGetSchematic");

                if (GameData.Instance.weapons[itemId].weaponType == "Primary") {
                    NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.PrimaryWeapon, itemId);
                }
                else {
                    NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.SecondaryWeapon, itemId);
                }
            }
        }

        // Count log System.Type cartridge
        if (itemInfo.itemType == "Cartridge") {
            IncreaseLog("Cartridge", count);
        }
        else if (itemInfo.itemType == "Schematic") {
            AchievementManager.Instance.LateCheckAndAddOpenedList();
            AchievementManager.Instance.CheckComplete("UseWeapon" + itemId, itemId);
        }
    }

    /// <summary>
    /// Looks up the ItemInfo from GameData; the id must exist there.
    /// </summary>
    public void AddItem(string itemId, ObscuredInt count) {
        AddItem(GameData.Instance.items[itemId], itemId, count);
    }

    /// <summary>
    /// Returns false and changes nothing when the item is missing or too few are held. An entry
    /// reaching 0 is deleted, so ContainsItem turns false. Every successful removal is logged as
    /// SellItem, including schematics spent by DevelopingWeapon. Example: holding 3 and removing 3
    /// deletes the entry.
    /// </summary>
    public bool RemoveItem(string itemId, ObscuredInt count) {
        if (m_Items.ContainsKey(itemId)) {
            if (m_Items[itemId].itemCount < count) {
                Debug.LogError(itemId + " current: " + m_Items[itemId] + ", remove: " + count);
                return false;
            }

            m_Items[itemId].itemCount -= count;
            if (m_Items[itemId].itemCount <= 0) { m_Items.Remove(itemId); }
            IncreaseLog("SellItem", count);
            return true;
        }

        Debug.LogWarning(itemId + " is not exist in Materials");
        return false;
    }
    #endregion

    #region Weapon
    public bool ContainsWeapon(string weaponId) {
        return m_Weapons.ContainsKey(weaponId);
    }

    /// <summary>
    /// Returns null when the weapon is not owned.
    /// </summary>
    public WeaponSaveData GetWeapon(string weaponId) {
        if (!m_Weapons.ContainsKey(weaponId)) {
            return null;
        }

        return m_Weapons[weaponId];
    }

    public Dictionary<string, WeaponSaveData> GetWeapons() {
        return m_Weapons;
    }

    /// <summary>
    /// A new dictionary, but its values are the same WeaponSaveData objects as in the save, so
    /// editing them changes the save.
    /// </summary>
    public Dictionary<string, WeaponSaveData> GetWeapons(string weaponType) {        
        Dictionary<string, WeaponSaveData> weapons = new Dictionary<string, WeaponSaveData>();

        foreach (KeyValuePair<string, WeaponSaveData> weaponKvp in m_Weapons) {
            if (GameData.Instance.weapons[weaponKvp.Key].weaponType == weaponType) { 
                weapons.Add(weaponKvp.Key, weaponKvp.Value);
            }
        }

        return weapons;
    }

    /// <summary>
    /// Ignores weapons already owned. A new weapon starts Open with nextUpgradeCount 1, non-basic
    /// weapons get a new mark, and the upgrade mark is refreshed after the entry exists because
    /// UpdateWeaponUpgradeMark reads it through GetWeapon.
    /// </summary>
    public void AddWeapon(string weaponId, bool isBasicItem = false) {
        if (m_Weapons.ContainsKey(weaponId)) { return; }

        WeaponSaveData weaponSaveData = new WeaponSaveData();
        weaponSaveData.state = WeaponState.Open;
        weaponSaveData.nextUpgradeCount = 1;

        if (!isBasicItem) {
            // New Mark
            if (GameData.Instance.weapons[weaponId].weaponType == "Primary") {
                NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.PrimaryWeapon, weaponId);
            }
            else {
                NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.SecondaryWeapon, weaponId);
            }
        }
        m_Weapons.Add(weaponId, weaponSaveData);

        UpdateWeaponUpgradeMark(weaponId);

        // Count log System. have weapon
        IncreaseLog("HaveWeapon");
    }

    /// <summary>
    /// Inserts the caller's save data unchanged, only when the weapon is absent, with no mark or
    /// log.
    /// </summary>
    private void AddDevelopingWeapon(string weaponId, WeaponSaveData weaponSaveData) {
        if (m_Weapons.ContainsKey(weaponId)) { return; }
        m_Weapons.Add(weaponId, weaponSaveData);
    }

    /// <summary>
    /// Spends pieceCount schematics; when that succeeds and the weapon is not owned, the caller's
    /// data becomes its entry. An owned weapon that was Open counts as an upgrade for the dialogue
    /// and log. Development then starts whenever the weapon is in m_Weapons, whether or not the
    /// schematics were removed; if it is absent the indexer throws KeyNotFoundException.
    /// </summary>
    public void DevelopingWeapon(string weaponId, int pieceCount, WeaponSaveData weaponSaveData) {
        if (RemoveItem(weaponId, pieceCount)) {
            AddDevelopingWeapon(weaponId, weaponSaveData);
        }

        if (m_Weapons[weaponId].state == WeaponState.Open) {
            SetOldMenuDialogue("FirstUpgradeWeapon");
            IncreaseLog("UpgradeWeapon");
        }

        m_Weapons[weaponId].state = WeaponState.Developing;
        m_Weapons[weaponId].developStartTime = UnbiasedTime.Instance.UtcNow();
    }

    /// <summary>
    /// Moving the start time back by timeSeconds makes the development look that much further
    /// along; only Developing weapons are accepted.
    /// </summary>
    public bool SkipDevelopingWeapon(string weaponId, ObscuredInt timeSeconds) {
        if (!m_Weapons.ContainsKey(weaponId) || m_Weapons[weaponId].state
             != WeaponState.Developing) {
            Debug.LogWarning(weaponId + " is not exist or state is wrong.");
            return false;
        }

        m_Weapons[weaponId].developStartTime = m_Weapons[weaponId].developStartTime.AddSeconds(-timeSeconds);
        return true;
    }

    /// <summary>
    /// Completes a development: the next-upgrade index rises and the weapon becomes Open.
    /// HaveWeapon is logged when the count reaches 1 (an entry that started at 0), MaxUpgradeWeapon
    /// when it reaches the upgrade array length. Example: length 4, count 3 becomes 4 and logs
    /// MaxUpgradeWeapon.
    /// </summary>
    public void OpenWeapon(string weaponId) {
        if (!m_Weapons.ContainsKey(weaponId) || m_Weapons[weaponId].state 
            != WeaponState.Developing) {
            Debug.LogWarning(weaponId + " is not exist or state is wrong.");
            return;
        }

        m_Weapons[weaponId].nextUpgradeCount++;
        m_Weapons[weaponId].state = WeaponState.Open;

        UpdateWeaponUpgradeMark(weaponId);        

        if (m_Weapons[weaponId].nextUpgradeCount == 1) {
            IncreaseLog("HaveWeapon");
        }
        else if (m_Weapons[weaponId].nextUpgradeCount == GameData.Instance.weapons[weaponId].upgradeInfoArray.Length) {
            IncreaseLog("MaxUpgradeWeapon");
        }
    }

    /// <summary>
    /// -1 signals a weapon not owned.
    /// </summary>
    public ObscuredInt GetWeaponNextUpgradeCount(string weaponId) {
        if (!m_Weapons.ContainsKey(weaponId)) {
            Debug.LogWarning(weaponId + " is not exist.");
            return -1;
        }

        return m_Weapons[weaponId].nextUpgradeCount;
    }

    public void RemoveWeapon(string weaponId) {
        if (m_Weapons.ContainsKey(weaponId)) {
            m_Weapons.Remove(weaponId);
        }
        else {
            Debug.LogWarning(weaponId + " is not exist in Weapons");
        }
    }
    
    #region Weapon - Mark
    /// <summary>
    /// upgradeCount is the index of the next upgrade. False when every upgrade is done, when the
    /// first development (index 0) needs a higher player level, when gold is short, or when too few
    /// schematics are held. Example: with 3 upgrades, index 3 returns false. Nothing is spent.
    /// </summary>
    public bool CanDevelopWeapon(WeaponInfo weaponInfo, string weaponId, int upgradeCount) {
        if (upgradeCount >= weaponInfo.upgradeInfoArray.Length) {
            return false;
        }
        if (upgradeCount == 0 && weaponInfo.developLevel > level) {
            return false;
        }
        if (weaponInfo.upgradeInfoArray[upgradeCount].cost > totalGold) {
            return false;
        }
        if (!IsCollectCompleteSchematic(weaponId, upgradeCount)) {
            return false;
        }

        return true;
    }    

    /// <summary>
    /// Owned shop weapons that still have an upgrade left and lack the schematics for it. GetWeapon
    /// cannot return null here because ownership is checked first.
    /// </summary>
    public List<string> GetAvailableShopSchematicList() {
        List<string> schematicNames = new List<string>();        
        foreach (KeyValuePair<string, ShopWeaponInfo> shopWeaponInfoKvp in GameData.Instance.shopWeapons) {
            string weaponId = shopWeaponInfoKvp.Value.weaponId;            
            if (!ContainsWeapon(weaponId)) { continue; }

            ObscuredInt nextUpgradeCount = GetWeapon(weaponId).nextUpgradeCount;
            int maxUpgradeCount = GameData.Instance.weapons[weaponId].upgradeInfoArray.Length;
            if (nextUpgradeCount < maxUpgradeCount && !IsCollectCompleteSchematic(weaponId, nextUpgradeCount)) {               
                schematicNames.Add(weaponId);
            }
        }
        return schematicNames;
    }

    /// <summary>
    /// Same rule for owned, non-shop weapons in the Open state; developing weapons are skipped.
    /// </summary>
    public List<string> GetAvailableNormalSchematicList() {
        List<string> schematicNames = new List<string>();
        foreach (KeyValuePair<string, WeaponSaveData> weaponKvp in m_Weapons) {
            string weaponId = weaponKvp.Key;
            WeaponSaveData weaponSaveData = weaponKvp.Value;
            if (weaponSaveData.state != WeaponState.Open
                || GameData.Instance.weapons[weaponId].isShopWeapon) { continue; }
            
            ObscuredInt nextUpgradeCount = GetWeapon(weaponId).nextUpgradeCount;
            int maxUpgradeCount = GameData.Instance.weapons[weaponId].upgradeInfoArray.Length;
            if (nextUpgradeCount < maxUpgradeCount && !IsCollectCompleteSchematic(weaponId, nextUpgradeCount)) {
                schematicNames.Add(weaponId);
            }
        }

        return schematicNames;
    }

    /// <summary>
    /// Only removes a mark, and only when development is no longer possible; it never adds one. The
    /// weapon must be owned, since GetWeapon's null result is used directly. Returns whether
    /// NewMarkManager removed something.
    /// </summary>
    public bool RemoveWeaponUpgradeMark(string weaponId, bool isSave = true) {
        bool isRemoved = false;
        WeaponInfo weaponInfo = GameData.Instance.weapons[weaponId];
        WeaponSaveData weaponSaveData = GetWeapon(weaponId);
        if (!CanDevelopWeapon(weaponInfo, weaponId, weaponSaveData.nextUpgradeCount)) {
            if (weaponInfo.weaponType == "Primary") {
                isRemoved = NewMarkManager.Instance.RemovePrimaryWeaponUpgrade(weaponId, isSave);
            }
            else {
                isRemoved = NewMarkManager.Instance.RemoveSecondaryWeaponUpgrade(weaponId, isSave);
            }
        }
        return isRemoved;
    }

    /// <summary>
    /// Removes marks without saving each one, then saves both upgrade-mark lists once if anything
    /// was removed; developing weapons are skipped.
    /// </summary>
    public void RemoveWeaponUpgradeMarks() {
        int removeCount = 0;
        foreach (KeyValuePair<string, WeaponSaveData> weaponKvp in m_Weapons) {
            if(weaponKvp.Value.state == WeaponState.Developing) { continue; }

            if (RemoveWeaponUpgradeMark(weaponKvp.Key, false)) {
                removeCount++;
            }                
        }
        if (removeCount > 0) {
            NewMarkManager.Instance.SaveNewPrimaryWeaponUpgrades();
            NewMarkManager.Instance.SaveNewSecondaryWeaponUpgrades();
        }
    }

    /// <summary>
    /// Adds the upgrade mark when development is possible and removes it otherwise, so calling it
    /// after any change to gold, schematics, level or upgrade count keeps the mark current. Adding
    /// also queues the first-upgrade dialogue, which AddNewMenuDialogue ignores after the first
    /// time.
    /// </summary>
    public void UpdateWeaponUpgradeMark(string weaponId, bool isSave = true) {
        WeaponInfo weaponInfo = GameData.Instance.weapons[weaponId];
        WeaponSaveData weaponSaveData = GetWeapon(weaponId);
        if (CanDevelopWeapon(weaponInfo, weaponId, weaponSaveData.nextUpgradeCount)) {
            AddNewMenuDialogue("FirstUpgradeWeapon");
            if (weaponInfo.weaponType == "Primary") {
                NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.PrimaryWeaponUpgrade, weaponId, isSave);
            }
            else {
                NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.SecondaryWeaponUpgrade, weaponId, isSave);
            }
        }
        else {
            if (weaponInfo.weaponType == "Primary") {
                NewMarkManager.Instance.RemovePrimaryWeaponUpgrade(weaponId, isSave);
            }
            else {
                NewMarkManager.Instance.RemoveSecondaryWeaponUpgrade(weaponId, isSave);
            }
        }
    }

    /// <summary>
    /// Refreshes every non-developing weapon's mark without per-weapon saves, then always saves
    /// both mark lists.
    /// </summary>
    public void ResetAllWeaponUpgradeMarks() {
        foreach (KeyValuePair<string, WeaponSaveData> weaponKvp in m_Weapons) {
            if (weaponKvp.Value.state == WeaponState.Developing) { continue; }

            UpdateWeaponUpgradeMark(weaponKvp.Key, false);
        }
        NewMarkManager.Instance.SaveNewPrimaryWeaponUpgrades();
        NewMarkManager.Instance.SaveNewSecondaryWeaponUpgrades();
    }
    #endregion
    #endregion

    #region Achievement
    public bool ContainsAchievement(string achievementId) {
        return m_Achievements.ContainsKey(achievementId);
    }

    /// <summary>
    /// Only a first completion creates an entry, so a Confirmed achievement is never set back to
    /// Completed.
    /// </summary>
    public void CompleteAchievement(string achievementId) {
        if (m_Achievements.ContainsKey(achievementId)) { return; }

        m_Achievements.Add(achievementId, new AchievementSaveData(AchievementManager.State.Completed));
    }

    /// <summary>
    /// An achievement must be completed before it can be confirmed; unknown ids are ignored.
    /// </summary>
    public void ConfirmAchievement(string achievementId) {
        if (!m_Achievements.ContainsKey(achievementId)) { return; }

        m_Achievements[achievementId].achievementState = AchievementManager.State.Confirmed;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an achievement without an entry; ContainsAchievement checks
    /// first.
    /// </summary>
    public AchievementManager.State GetAchievementState(string achievementId) {
        return m_Achievements[achievementId].achievementState;
    }

    public Dictionary<string, AchievementSaveData> GetAchievements() {
        return m_Achievements;
    }

    /// <summary>
    /// Entries are created only as Completed and then moved to Confirmed here, so the entry count
    /// covers both states.
    /// </summary>
    public int GetCompletedAndConfirmedAchievementCount() {
        return m_Achievements.Count;
    }

    public int GetConfirmedAchievementCount() {
        int confirmedAchievementCount = 0;
        foreach (var kvp in m_Achievements) {
            if (kvp.Value.achievementState == AchievementManager.State.Confirmed) {
                confirmedAchievementCount++;
            }
        }

        return confirmedAchievementCount;
    }
    #endregion

    #region MenuDialogue
    /// <summary>
    /// Returns false when the dialogue already exists or GameData defines no such start point;
    /// otherwise adds it as New and saves the dialogue section immediately.
    /// </summary>
    public bool AddNewMenuDialogue(string startPoint) {
        if (ContainMenuDialogue(startPoint)) { return false; }
        
        if (!GameData.Instance.menuDialogues.ContainsKey(startPoint)) { return false; }                
        
        m_MenuDialogues.Add(startPoint, new MenuDialogueSaveData(NewState.New));

        SaveMenuDialogues();

        // 메뉴 대사는 업적체크 하지 않는다기획.     

        return true;
    }

    public int GetNewMenuDialogueCount() {        
        var menuDialogue = m_MenuDialogues.GetEnumerator();
        int count = 0;
        while (menuDialogue.MoveNext()) {
            if (menuDialogue.Current.Value.newState == NewState.New) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the index-th New entry in dictionary enumeration order, 0 being the first, or an
    /// empty string when there are fewer. Example: New entries A, B and C with index 1 return B.
    /// </summary>
    public string GetNewFirstStartPointMenuDialogue(int index) {
        var menuDialogue = m_MenuDialogues.GetEnumerator();
        while (menuDialogue.MoveNext()) {
            if (menuDialogue.Current.Value.newState == NewState.New) {
                // Post-decrement compares the current value before counting it down, so index 0
                // matches the first New entry.
                if (index-- == 0) {
                    return menuDialogue.Current.Key;
                }                
            }
        }
        
        return string.Empty;
    }

    public bool ContainMenuDialogue(string startPoint) {
        return m_MenuDialogues.ContainsKey(startPoint);
    }

    public bool ContainOldMenuDialogue(string startPoint) {
        if (!ContainMenuDialogue(startPoint)) {
            return false;
        }

        if (m_MenuDialogues[startPoint].newState == NewState.Old) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing for a missing or already Old dialogue and saves only when the state changes.
    /// </summary>
    public void SetOldMenuDialogue(string startPoint) {
        if (!ContainMenuDialogue(startPoint)) {
            return;
        }

        if (m_MenuDialogues[startPoint].newState == NewState.Old) {
            return;
        }

        m_MenuDialogues[startPoint].newState = NewState.Old;
        SaveMenuDialogues();
    }

    /// <summary>
    /// Adds the dialogue first if needed so it ends up Old; a start point not defined in GameData
    /// is refused by AddNewMenuDialogue, and SetOldMenuDialogue then does nothing.
    /// </summary>
    public void SetOldMenuDialogueForce(string startPoint) {
        if (!ContainMenuDialogue(startPoint)) {
            AddNewMenuDialogue(startPoint);
        }

        SetOldMenuDialogue(startPoint);
    }
    #endregion

    #region Stage
    public bool ContainStage(string stageId) {
        return m_Stages.ContainsKey(stageId);
    }

    public bool IsPlayedPrologue() {
        // True once any entry exists for "Waltz"; GetStageOrNew creates entries even for the
        // read-only getters below, so this does not require a clear.
        return ContainStage("Waltz");
    }

    /// <summary>
    /// Creates an empty entry on first access, including from read-only getters; new entries stay
    /// in memory until SaveStages.
    /// </summary>
    public StageSaveData GetStageOrNew(string stageId) {
        if (!m_Stages.ContainsKey(stageId)) {
            m_Stages[stageId] = new StageSaveData();
        }

        return m_Stages[stageId];
    }

    // true : 이전 맵이 없거나, 이전 맵을 클리어 했다. 
    public bool CanEnterStage(string prevStageId) {
        // No have to check
        if (string.IsNullOrEmpty(prevStageId)) {
            // A missing previous stage blocks entry without creating an entry for it; otherwise at
            // least one clear is required.
            return true;
        }

        if (!ContainStage(prevStageId)) {
            return false;
        }

        return m_Stages[prevStageId].totalClear > 0;
    }

    /// <summary>
    /// The first clear queues the stage's clear dialogue, if GameData defines one.
    /// </summary>
    public void AddStageClearScore(string stageId, float totalRun, int totalBomb) {
        StageSaveData stageSaveData = GetStageOrNew(stageId);
        stageSaveData.totalClear++;
        stageSaveData.totalRun += totalRun;
        stageSaveData.totalBombs += totalBomb;

        if (stageSaveData.totalClear == 1) {
            AddNewMenuDialogue("ClearStage" + stageId);
        }
    }

    public void AddStageFailScore(string stageId, float totalRun, int totalBomb) {
        StageSaveData stageSaveData = GetStageOrNew(stageId);
        stageSaveData.totalDeath++;
        stageSaveData.totalRun += totalRun;
        stageSaveData.totalBombs += totalBomb;
    }

    /// <summary>
    /// Lower times are better: the record is replaced only by a strictly smaller time, so an equal
    /// time returns false.
    /// </summary>
    public bool SetStageNewClearTime(string stageId, int clearTime) {
        StageSaveData stageSaveData = GetStageOrNew(stageId);
        if (stageSaveData.clearTime > clearTime) {
            stageSaveData.clearTime = clearTime;
            return true;
        }

        return false;
    }

    public string GetStageTotalBombString(string stageId) {
        // Grouped whole number, e.g. 12345 gives "12,345" under a culture that groups with commas.
        return GetStageOrNew(stageId).totalBombs.ToString("#,##0");
    }

    public int GetStageClearTime(string stageId) {
        return GetStageOrNew(stageId).clearTime;
    }

    public string GetStageTotalRunString(string stageId) {
        // The float is rounded to a whole number with a trailing "m", e.g. 1234.6 gives "1,235m"
        // under comma grouping.
        return GetStageOrNew(stageId).totalRun.ToString("#,##0m");
    }

    public int GetStageTotalClearCount(string stageId) {
        return GetStageOrNew(stageId).totalClear;
    }

    public bool ContainStageClearMissionList(string stageId, string missionId) {
        StageSaveData stageSaveData = GetStageOrNew(stageId);
        return (stageSaveData.clearMissionIdList.Contains(missionId));
    }

    /// <summary>
    /// Appends without checking for duplicates; ContainStageClearMissionList is the check, and
    /// GetStageMissionClearCount counts every appended entry.
    /// </summary>
    public void AddStageMissionClear(string stageId, string missionId) {
        StageSaveData stageSaveData = GetStageOrNew(stageId);
        stageSaveData.clearMissionIdList.Add(missionId);
    }
    
    public int GetStageMissionClearCount(string stageId) {
        StageSaveData stageSaveData = GetStageOrNew(stageId);
        return stageSaveData.clearMissionIdList.Count;
    }

    public int GetStageTotalDeath(string stageId) {
        return GetStageOrNew(stageId).totalDeath;
    }    

    /// <summary>
    /// Walks the saved stage keys from last to first in enumeration order and returns the first
    /// cleared stage whose GameData drop table yields the item, or an empty string. Every saved
    /// stage id must exist in GameData.stages.
    /// </summary>
    public string FindStageIdLastItemDrop(string itemId) {
        string[] stageIds = new string[m_Stages.Keys.Count];
        m_Stages.Keys.CopyTo(stageIds, 0);
        for (int stageIndex = (stageIds.Length - 1); stageIndex >= 0; stageIndex--) {
            string stageId = stageIds[stageIndex];
            if (GetStageTotalClearCount(stageId) > 0) {
                foreach (string itemDropId in GameData.Instance.stages[stageId].itemDropIdArray) {
                    if (itemId == GameData.Instance.itemDrops[itemDropId].itemId) {
                        return stageId;
                    }
                }
            }
        }

        return string.Empty;
    }

    public int GetClearStageCount() {
        int clearCount = 0;
        foreach (var stageSaveData in m_Stages) {
            if (GetStageTotalClearCount(stageSaveData.Key) > 0) {
                clearCount++;
            }
        }

        return clearCount;
    }
    #endregion

    #region BonusStage
    /// <summary>
    /// true : already have
    /// </summary>
    public bool ContainBonusStage(string bonusStageId) {
        // Only checks the key; it does not create an entry, unlike GetBonusStageOrNew.
        if (m_BonusStages.ContainsKey(bonusStageId)) {
            return true;
        }
        return false;
    }

    public void AddBonusStage(string bonusStageId) {
        if (!m_BonusStages.ContainsKey(bonusStageId)) {
            m_BonusStages[bonusStageId] = new BonusStageSaveData();
        }
    }

    /// <summary>
    /// Creates the entry if needed and keeps only strictly higher scores, returning true when a new
    /// high score was stored.
    /// </summary>
    public bool AddBonusStageHighScore(string bonusStageId, int newScore) {
        var bonusStageSaveData = GetBonusStageOrNew(bonusStageId);
        if (bonusStageSaveData.highScore < newScore) {
            bonusStageSaveData.highScore = newScore;
            return true;
        }

        return false;
    }
    
    public int GetBonusStageHighScore(string bonusStageId) {
        return GetBonusStageOrNew(bonusStageId).highScore;;
    }
    
    private BonusStageSaveData GetBonusStageOrNew(string bonusStageId) {
        if (!m_BonusStages.ContainsKey(bonusStageId)) {
            m_BonusStages[bonusStageId] = new BonusStageSaveData();
        }

        return m_BonusStages[bonusStageId];
    }    

    public Dictionary<string, BonusStageSaveData> GetBonusStages() {
        return m_BonusStages;
    }

    /// <summary>
    /// Not part of any saved section.
    /// </summary>
    public string selectedBonusStageId {
        get;
        set;
    }
    #endregion

    #region Chapter
    public bool ContainChapter(string chapterId) {
        return m_Chapters.ContainsKey(chapterId);
    }

    public Dictionary<string, ChapterSaveData> GetChapters() {
        return m_Chapters;
    }

    /// <summary>
    /// An existing chapter is left untouched, so adding it again never closes an open chapter or
    /// clears its flags.
    /// </summary>
    public void AddChapter(string chapterId, bool isDirectOpen = false) {
        if (m_Chapters.ContainsKey(chapterId)) {
            return;
        }

        ChapterSaveData chapterSaveData = new ChapterSaveData();
        if (isDirectOpen) {
            chapterSaveData.state = OpenState.Open;
        }
        else {
            chapterSaveData.state = OpenState.Closed;
        }
        chapterSaveData.isCutScenePlayed = false;
        chapterSaveData.isDisplayedChapterBlockPopup = false;
        m_Chapters.Add(chapterId, chapterSaveData);        
    }

    public void OpenChapter(string chapterId) {
        if (!m_Chapters.ContainsKey(chapterId)) {
            Debug.LogWarning(chapterId + " is not exist.");
            return;
        }

        m_Chapters[chapterId].state = OpenState.Open;
    }

    /// <summary>
    /// Marks the cutscene played and adds a cutscene new mark for the chapter; a chapter without an
    /// entry is only warned about.
    /// </summary>
    public void SetPlayedCutScene(string chapterId) {
        if (!m_Chapters.ContainsKey(chapterId)) {
            Debug.LogWarning(chapterId + " is not exist.");
            return;
        }

        NewMarkManager.Instance.AddNew(NewMarkManager.NewIconMarkType.CutScene, chapterId);

        m_Chapters[chapterId].isCutScenePlayed = true;
    }

    public bool IsPlayedCutScene(string chapterId) {
        if (!m_Chapters.ContainsKey(chapterId)) {
            return false;
        }

        return m_Chapters[chapterId].isCutScenePlayed;
    }

    /// <summary>
    /// Chapters without an entry count as Closed.
    /// </summary>
    public OpenState GetChapterState(string chapterId) {
        if (!m_Chapters.ContainsKey(chapterId)) {
            return OpenState.Closed;
        }

        return m_Chapters[chapterId].state;
    }

    public void SetDisplayedChapterBlockedPopup(string chapterId) {
        if (!m_Chapters.ContainsKey(chapterId)) {
            Debug.LogWarning(chapterId + " is not exist.");
            return;
        }

        m_Chapters[chapterId].isDisplayedChapterBlockPopup = true;
    }

    public bool IsDisplayedChapterBlockedPopup(string chapterId) {
        if (!m_Chapters.ContainsKey(chapterId)) {
            return false;
        }

        return m_Chapters[chapterId].isDisplayedChapterBlockPopup;
    }
    #endregion

    #region Shop schematic
    public bool ContainShopSchematic(string weaponId) {
        return m_ShopSchematics.ContainsKey(weaponId);
    }

    public Dictionary<string, ShopSchematicSaveData> GetShopSchematics() {
        return m_ShopSchematics;
    }

    /// <summary>
    /// Cost rises by one coin for each coinCostIncreaseIntervalBuySchematic purchases:
    /// ceil((buyCount + 2) / interval). Example with interval 3: buy counts 0 and 1 cost 1, counts
    /// 2 to 4 cost 2, counts 5 to 7 cost 3. A weapon not on offer returns 1 with a warning.
    /// </summary>
    public ObscuredInt GetCoinCostBuySchematic(string weaponId) {
        if (!m_ShopSchematics.ContainsKey(weaponId)) {
            Debug.LogWarning(weaponId + " is not exist in ShopSchematics.");
            return 1;
        }

        return (int)(Mathf.CeilToInt((m_ShopSchematics[weaponId].buyCount + 2)
                     / (float)GameData.Instance.etc.coinCostIncreaseIntervalBuySchematic));
    }

    public void IncreaseBuySchematic(string weaponId) {
        if (!m_ShopSchematics.ContainsKey(weaponId)) {
            return;
        }
        m_ShopSchematics[weaponId].buyCount++;
    }

    /// <summary>
    /// Candidates are owned weapons not fully upgraded plus schematics for weapons not owned; the
    /// two groups cannot overlap, so the Add calls below see unique keys. After shuffling, 1 to 3
    /// candidates give one offer, 4 or 5 give two, more give three. Example: 5 candidates give 2
    /// offers. All previous offers and buy counts are replaced, but neither the section nor the
    /// window start is saved or reset here.
    /// </summary>
    public void RefreshShopSchematics() {
        List<string> items = new List<string>();

        #region Make item list
        foreach (KeyValuePair<string, WeaponSaveData> weaponKvp in m_Weapons) {
            string weaponId = weaponKvp.Key;
            if (weaponKvp.Value.nextUpgradeCount >= GameData.Instance.weapons[weaponId].upgradeInfoArray.Length) { continue; }

            items.Add(weaponId);
        }

        foreach (string itemId in GetSchematicItems()) {
            items.Add(itemId);
        }
        #endregion

        Utils.Shuffle(items);

        int itemCount;
        if (items.Count == 0) {
            itemCount = 0;
        }
        else if (items.Count <= 3) {
            itemCount = 1;
        }
        else if (items.Count <= 5) {
            itemCount = 2;
        }
        else {
            itemCount = 3;
        }

        m_ShopSchematics.Clear();
        for (int itemIndex = 0; itemIndex < itemCount; itemIndex++) {
            m_ShopSchematics.Add(items[itemIndex], new ShopSchematicSaveData(0));
        }
    }

    /// <summary>
    /// Sets the window start, optionally offset by addSeconds.
    /// </summary>
    public void ResetShopSchematicStartTime(int addSeconds = 0) {
        m_Resources.shopSchematicStartTime = UnbiasedTime.Instance.UtcNow().AddSeconds(addSeconds);
    }    

    /// <summary>
    /// Compares whole elapsed seconds since the window start with the configured refresh time.
    /// </summary>
    public bool IsAboveTimeShopSchematic() {
        int shopSchematicRefreshTime = GameData.Instance.etc.shopSchematicRefreshTime;
        int currentTime = (int)Utils.GetElapsedTime(shopSchematicStartTime).TotalSeconds;
        if (currentTime >= shopSchematicRefreshTime) {
            return true;
        }

        return false;
    }
    #endregion

    #region Ultralimate Pack
    /// <summary>
    /// Saves right away so the started flag persists.
    /// </summary>
    public void StartUltimatePack() {
        m_Resources.isUltimatePackStarted = true;
        SaveResources();
    }
    
    /// <summary>
    /// Unlike the rookie and cobra packs, there is no time window: it shows from start until the
    /// "PaperBag" helmet is owned.
    /// </summary>
    public bool CanShowUltimatePack() {
        if (!m_Resources.isUltimatePackStarted) {
            return false;
        }

        if (Instance.ContainsHelmet("PaperBag")) {
            return false;
        }

        return true;
    }
    #endregion

    #region Rookie Pack
    private void ResetRookiePackStartTime(int addSeconds = 0) {
        m_Resources.rookiePackStartTime = UnbiasedTime.Instance.UtcNow().AddSeconds(addSeconds);
    }

    public void StartRookiePack() {
        m_Resources.isRookiePackStarted = true;
        ResetRookiePackStartTime();
        SaveResources();
    }

    /// <summary>
    /// Valid only within [0, rookiePackTime) seconds after the start; a start in the future, as
    /// InitSave sets it, or a clock moved back, gives negative elapsed time and returns false.
    /// </summary>
    private bool CanShowRookiePackTime() {
        double maxTime = GameData.Instance.etc.rookiePackTime;
        double currentTime = Utils.GetElapsedTime(rookiePackStartTime).TotalSeconds;
        if ((currentTime >= maxTime) || (currentTime < 0)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Requires the pack started, the "Rookie" helmet not owned yet, and the time window still
    /// open.
    /// </summary>
    public bool CanShowRookiePack() {
        if (!m_Resources.isRookiePackStarted) {
            return false;
        }

        if (Instance.ContainsHelmet("Rookie")) {
            return false;
        }

        if (!CanShowRookiePackTime()) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The helmet is added as non-basic, so it gets a new mark and the first-helmet dialogue; only
    /// the helmet section is saved here. The main menu's marks, sale event and helmet list are
    /// refreshed when that scene is loaded.
    /// </summary>
    public void ReceiveSpecialPackHelmet(string helmetId) {
        Instance.AddHelmet(helmetId);
        
        Instance.SaveHelmets();
        if (SceneSingleton<MainMenuManager>.hasInstance) {
            SceneSingleton<MainMenuManager>.Instance.RefreshInventoryTabMark();
            SceneSingleton<MainMenuManager>.Instance.RefreshSpecialPackSaleEvent();
            SceneSingleton<MainMenuManager>.Instance.RefreshHelmets();
        }
    }
    #endregion

    #region Cobra Pack
    private void ResetCobraPackStartTime(int addSeconds = 0) {
        m_Resources.cobraPackStartTime = UnbiasedTime.Instance.UtcNow().AddSeconds(addSeconds);
    }

    /// <summary>
    /// Resets the window to start now and saves immediately. InitSave does not reset the cobra
    /// fields.
    /// </summary>
    public void StartCobraPack() {
        m_Resources.isCobraPackStarted = true;
        ResetCobraPackStartTime();
        SaveResources();
    }

    private bool CanShowCobraPackTime() {
        double maxTime = GameData.Instance.etc.cobraPackTime;
        double currentTime = Utils.GetElapsedTime(cobraPackStartTime).TotalSeconds;
        if ((currentTime >= maxTime) ||(currentTime < 0)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same rules as the rookie pack, with the "WhiteTiger" helmet and cobraPackTime.
    /// </summary>
    public bool CanShowCobraPack() {
        if (!m_Resources.isCobraPackStarted) {
            return false;
        }

        if (Instance.ContainsHelmet("WhiteTiger")) {
            return false;
        }

        if (!CanShowCobraPackTime()) {
            return false;
        }

        return true;
    }
    #endregion

    public bool IsShowedMandatoryRadioDialogue(string startPoint) {
        return m_MandatoryRadioDialogueList.Contains(startPoint);
    }

    /// <summary>
    /// A duplicate is reported but still appended, and the list is saved immediately.
    /// </summary>
    public void AddShowedMandatoryRadioDialogue(string startPoint) {
        if (m_MandatoryRadioDialogueList.Contains(startPoint)) {
            Debug.LogError("already exist MandatoryRadioDialogue : " + startPoint);
        }

        m_MandatoryRadioDialogueList.Add(startPoint);
        SaveMandatoryRadioDialogueList();
    }

    public bool ContainReceiptTransaction(string transactionId) {
        return m_ReceiptTransactionList.Contains(transactionId);
    }

    /// <summary>
    /// Null or empty ids are ignored; a duplicate is warned about but still appended. The list is
    /// not saved here; SaveReceiptTransactionList does that.
    /// </summary>
    public void AddReceiptTransaction(string transactionId) {
        if (string.IsNullOrEmpty(transactionId)) {
            return;
        }

        if (m_ReceiptTransactionList.Contains(transactionId)) {
            Debug.LogWarning("[IAP] transactionId already exist. transactionId :" + transactionId);
        }

        m_ReceiptTransactionList.Add(transactionId);
    }

    #region Hack
    /// <summary>
    /// Registered with ObscuredCheatingDetector in InitObscured; sends an analytics event and shows
    /// a data-error popup whose confirmation quits the game.
    /// </summary>
    private void MemoryHackDetected() {
        UnityAnalytics.Instance.CustomEvent("Hacker_Memory");

        GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_DataError"], true, 
            GotoTitleByHackDetector);
    }

    /// <summary>
    /// Registered in InitObscured as the ObscuredPrefs alteration callback; same popup and quit
    /// path.
    /// </summary>
    private void PlayerPrefsHackDetected() {
        UnityAnalytics.Instance.CustomEvent("Hacker_LocalSave");

        GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_DataError"], true, 
            GotoTitleByHackDetector);
    }

    /// <summary>
    /// Returns without reacting when foreign saves are allowed, a flag set from GameData in
    /// InitObscured.
    /// </summary>
    private void PlayerPrefsForeignSavesDetected() {
        if (ObscuredPrefs.readForeignSaves == true)
            return;

        UnityAnalytics.Instance.CustomEvent("Hacker_CopySave");

        GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_DataError"], true, 
            ForeignSavesDetectedPopupLoop);
    }

    /// <summary>
    /// Public and not registered in InitObscured, unlike the callbacks above.
    /// </summary>
    public void SpeedHackDetected() {
        UnityAnalytics.Instance.CustomEvent("Hacker_Speed");

        GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_DataError"], true, 
            GotoTitleByHackDetector);
    }

    /// <summary>
    /// Same quit path as the others, but with the purchasing-failure text.
    /// </summary>
    public void BillingHackDetected() {
        UnityAnalytics.Instance.CustomEvent("Hacker_Billing");
        GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_PurchasingFail"], true, GotoTitleByHackDetector);            
    } 

    private void GotoTitleByHackDetector() {
        ApplicationManager.Instance.QuitGame();
    }

    private void ForeignSavesDetectedPopupLoop() {
        ApplicationManager.Instance.QuitGame();
    }
    #endregion

    #region Deserializer Error Check

    /// <summary>
    /// value type일 경우 예외처리. 잘못된 데이터로 치환 후, 정상 타입 리턴
    /// </summary>
    public static T TryGetValue_Struct<T>(System.Runtime.Serialization.SerializationInfo info, string name) where T : struct {
        // For ISerializable constructors: GetValue throws SerializationException for a missing or
        // mismatched entry. In that case DateTime falls back to the current local time and any
        // other T to 0 converted by Convert.ChangeType, e.g. 0 for int and false for bool. A
        // struct that is not IConvertible makes that conversion throw InvalidCastException.
        try {
            return (T)info.GetValue(name, typeof(T));
        }
        catch (System.Runtime.Serialization.SerializationException e) {
            Debug.Log("Catched Exception: " + e.ToString());
            // DateTime type only
            if (typeof(T) == typeof(System.DateTime)) {
                // DateTime.Now is local time, while the rest of this class stamps times with
                // UnbiasedTime's UtcNow.
                return (T)System.Convert.ChangeType(System.DateTime.Now, typeof(T));
            }
            // int type         
            return (T)System.Convert.ChangeType(0, typeof(T));
        }
    }

    /// <summary>
    /// The fallback converts an empty string to T, which works for string fields; for other class
    /// types Convert.ChangeType throws InvalidCastException.
    /// </summary>
    public static T TryGetValue_Class<T>(System.Runtime.Serialization.SerializationInfo info, string name) where T : class {
        try {
            return (T)info.GetValue(name, typeof(T));
        }
        catch (System.Runtime.Serialization.SerializationException e) {
            Debug.Log("Catched Exception: " + e.ToString());
            // string type         
            return (T)System.Convert.ChangeType(string.Empty, typeof(T));
        }
    }
    #endregion
}
