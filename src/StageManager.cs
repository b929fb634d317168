/*
 * Runs one stage of the game from setup to result. Init resets the player, the enemy and the
 * scene's manager singletons from the current stage's data, then DisplayPlayerEnterance or
 * SkipPlayerEnterance places the player, and DisplayStartPlay ends in StartGame, which sets
 * gameState to Playing and charges fuel. Play ends through LoseGame or WinGame, both of which call
 * FinishGamePlay to set Finish, and StartGameResult proceeds only from Finish. The dialogue,
 * event-scene and stage-clear entry points are public; each stores a callback and fires it from
 * its matching Finish method. The gameState setter links the pause button and back key to Playing,
 * and pauseGame freezes time through TimeScaleManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class StageManager : SceneSingleton<StageManager> {
	public delegate void OnCallbackEvent();
	
	/// <summary>
	/// Offset from the enemy used as the player's play position when none was set: an enemy at (0,
	/// 3, 0) puts the player at (0, -1.5, 0).
	/// </summary>
	private static readonly Vector3 enemyPlayerDistance = new Vector3(0f, -4.5f, 0f);
	/// <summary>
	/// Only the y value is read: the shooting-map finish move keeps the player's current x and
	/// targets y 7.6.
	/// </summary>
	private static readonly Vector3 shootingMapPlayerFinish = new Vector3(0f, 7.6f, 0f);

	/// <summary>
	/// These callbacks are stored by the Start* entry points and fired by the matching Finish*
	/// methods; WinGame clears all three before any new one is stored.
	/// </summary>
	private event OnCallbackEvent m_OnEnemDieDialogueComplete = null;
	private event OnCallbackEvent m_OnEnemDieEventSceneComplete = null;
	private event OnCallbackEvent m_OnEnemyStageClearDialogueComplete = null;
	
	public enum GameState {
		Loading,
		Playing,
		Finish,
		GameResult,
	}
	
	public enum StageType {
		Normal,
		Intermediate
	}
	
	public enum StageTheme {
		Normal,
		Elevator,
		Shooting
	}
	
	/// <summary>
	/// SetShootingMapSpeed maps each state to one of the three speed properties, or to 0 for
	/// PlayerDie.
	/// </summary>
	public enum ShootingMapSpeedState { Dialogue, GamePlay, EnemyDamaged, PlayerDie }
	
	public FloatingJoystick floatingJoystick = null;
	public GameFailPopup gameFailPopup = null;
	public TutorialFailPopup tutorialFailPopup = null;
	public GameObject tutorialGradation = null;
	public NoticePanel noticePanel = null;
	public GameObject gameStartNoticeGroupObject = null;
	public GameObject finishTimerPanel = null;
	public Text gameStartTitleText = null;
	public Text gameStartSubtitleText = null;
	public GameObject enemyDieFadeInOutImage = null;
	public GameObject playerDieFadeInImage = null;
	public GameObject tutorialFinishFadeOutImage = null;
	public GameObject whiteScreenBlink = null;
	public DialogueController dialogueController = null;
	public HpBar hpBar = null;
	public Bounds mapBounds;
	public Bounds playerAttackBounds;
	public AudioClip stageTitleClip = null;
	public AudioClip subStageTitleClip = null;
	public AudioClip stageEndClip = null;
	public AudioClip stageAmbienceClip = null;
	public AudioClip snowAmbienceClip = null;
	public AudioClip indicatorClip = null;
	public GameObject schematicIconObject = null;
	public Text schematicCountText = null;
	public GameObject retryCostPanelObject = null;
	public GameObject reviveCostPanelObject = null;
	public Text retryCostPanelText = null;
	public Text reviveCostPanelText = null;
	public GameObject weaponChangeButtonObject = null;
	public GameObject pausePopupPanelObject = null;
	public Button pauseButton = null;
	public WeaponChangePanel weaponChangePanel = null;
	public ScreenTouchPanel screenTouchPanel = null;
	public EventSceneControlPanel eventScenePanel = null;
	public PoisonTimerManager poisonTimerManager = null;
	public TimeLimitViewer timeLimitViewer = null;
	
	private Player m_Player = null;
	private EnemyObject m_Enemy = null;
	/// <summary>
	/// Write through the gameState property rather than this field, so the pause button and
	/// back-key binding follow the state.
	/// </summary>
	private GameState m_GameState = GameState.Loading;
	private StageType m_StageType = StageType.Normal;
	/// <summary>
	/// True when the stage has a prevConnectedStageId. It switches the entrance from door to
	/// fade-in, skips the fuel charge on the first attempt, and is passed to ItemManager and
	/// StageScoreManager.
	/// </summary>
	private bool m_IsExistPrevIntermediateStage = false;
	private bool m_IsPlaying = false;
	/// <summary>
	/// Set by OnRetry when the helmet effect makes a retry free; StartGame consumes it, charges
	/// nothing and shows a notice.
	/// </summary>
	private bool m_IsRetryFuelFree = false;

	/// <summary>
	/// Holds the negated target speed, so it is zero or negative while the map moves;
	/// ChangeShootingMapSpeed eases it toward the target.
	/// </summary>
	private float m_ShootingMapSpeed = 0f;
	private Coroutine m_ShootingMapSetSpeedCoroutine = null;

	private string[] m_StageSuccessDialogueArray = null;
	/// <summary>
	/// Recorded by DisplayStartPlay only while retryCount is 0, so every retry skips the enemy
	/// intro the same way the first start did.
	/// </summary>
	private bool m_SkipEnemyAppear = false;
	/// <summary>
	/// Set by a free first-death revive and cleared in Init; while set it lowers the revive cost by
	/// 1.
	/// </summary>
	private bool m_IsFreeRevived = false;
	/// <summary>
	/// Both flags make each start dialogue run at most once per Init.
	/// </summary>
	private bool m_DidStageStartDialogue = false;
	private bool m_DidStageStart2Dialogue = false;
	private bool m_PauseGame = false;
	
	public GameObject mapObject { get; set; }
	/// <summary>
	/// Vector3.zero means unset here; Init fills it from the elevator's entry transform, so an
	/// entry point placed exactly at the origin would be replaced.
	/// </summary>
	public Vector3 playerEntryPosition { get; set; }
	public Vector3 playerPlayPosition { get; set; }
	public ElevatorController elevatorController { get; set; }
	public GameObject playerObject { get; set; }
	public GameObject enemyObject { get; set; }
	public EnemyObject enemy {
		get {
			return m_Enemy;
		}
	}
	
	public AudioClip stageBgmClip { get; set; }
	
	public StageType stageType {
		get {
			return m_StageType;
		}
	}
	
	public StageTheme stageTheme { get; set; }

	/// <summary>
	/// For the shooting theme Init sets these to 2, 5 and 10, overwriting any earlier values.
	/// </summary>
	public float shootingMapDialogueSpeed { get; set; }
	public float shootingMapPlaySpeed { get; set; }
	public float shootingMapDamagedSpeed { get; set; }
	public float shootingMapSpeed
	{
		get {
			return m_ShootingMapSpeed;
		}
	}

	public bool weaponChanged { get; set; }
	public bool hasGameStartNotice { get; set; }

	/// <summary>
	/// Recomputed by CalRevivePlatinumCoinCost in Init and after each revive.
	/// </summary>
	public int revivePlatinumCoinCost { get; private set; }

	public GameState gameState
	{
		get { 
			return m_GameState;
		}
		// Entering Playing shows the pause button and binds the back key to pause. Any other state
		// hides the button and unbinds the key.
		set {
			m_GameState = value;
			if (m_GameState == GameState.Playing) {
				pauseButton.gameObject.SetActive(true);
				ApplicationManager.Instance.SetBackKeyEvent(OnPauseButtonClick);
			} else {
				pauseButton.gameObject.SetActive(false);
				ApplicationManager.Instance.CancelBackKeyEvent(OnPauseButtonClick);
			}
		}
	}

	public bool pauseGame
	{
		get {
			return m_PauseGame;
		}
		set {
			// Pausing is refused outside Playing unless the tutorial is running; unpausing is
			// accepted in any state.
			if (value && (gameState != GameState.Playing && !Global.Instance.isTutorial)) {
				return;
			}
			m_PauseGame = value;
			pausePopupPanelObject.SetActive(m_PauseGame);
			// Multi-touch is off while the pause popup is open and comes back on when the game
			// resumes.
			Input.multiTouchEnabled = !value;
			if (value) {
				TimeScaleManager.Instance.StartNormalTime();
				TimeScaleManager.Instance.StopTime();
			} else {
				TimeScaleManager.Instance.PlayTime();
			}
		}
	}
	
	public int retryCount { get; private set; }
	
	public bool isPlaying
	{
		get { 
			return m_IsPlaying;
		}
		// Mirrors the flag into StageScoreManager so both hold the same value.
		private set {
			StageScoreManager.Instance.isPlaying = value;
			m_IsPlaying = value;
		}
	}
	
	private void Awake() {
		// Runs the gameState setter, so pauseButton must already be assigned when Awake runs.
		gameState = GameState.Loading;
		retryCount = 0;
	}
	
	/// <summary>
	/// Full stage reset shared by Restart, OnRetry and OnRetryTutorial. It first stops every
	/// coroutine and Invoke, which ends any running entrance, dialogue delay or map-speed change,
	/// and the StayLongTime and tutorial-item polling, before state is rebuilt.
	/// </summary>
	public void Init() {
		StopAllCoroutines();
		CancelInvoke();
		isPlaying = false;
		
		// Weapons are reloaded only after a change was flagged, and the flag is cleared.
		if (weaponChanged) {
			weaponChanged = false;
			StageLoadManager.Instance.LoadWeapons();
		}

		if (stageTheme == StageTheme.Shooting) {
			shootingMapDialogueSpeed = 2f;
			shootingMapPlaySpeed = 5f;
			shootingMapDamagedSpeed = 10f;
		}

		// Components are looked up once and then reused by later Init calls.
		if (m_Player == null) {
			m_Player = playerObject.transform.GetComponent<Player>();
		}
		
		if (m_Enemy == null) {
			m_Enemy = enemyObject.transform.GetComponent<EnemyObject>();
		}
		
		// A stage with a connectedStageId is Intermediate: a win loads the connected stage instead
		// of the result scene, and the HP bar gets an empty enemy name.
		m_StageType = string.IsNullOrEmpty(GameData.Instance.stages[Global.Instance.stageId].connectedStageId) ? StageType.Normal : StageType.Intermediate;
		m_IsExistPrevIntermediateStage = string.IsNullOrEmpty(GameData.Instance.stages[Global.Instance.stageId].prevConnectedStageId) ? false : true;
		
		hpBar.SetEnemyName(m_StageType == StageType.Normal ? GameData.Instance.text[GameData.Instance.stages[Global.Instance.stageId].titleNameTextId] : string.Empty);

		m_DidStageStartDialogue = false;
		m_DidStageStart2Dialogue = false;
		// Player and enemy are reset before the managers. ItemManager receives the enemy, and
		// StageScoreManager receives retryCount, which OnRetry has already incremented.
		m_Player.Init();
		m_Enemy.Init();
		CameraManager.Instance.Init();
		CameraManager.Instance.SetCameraActive(false);
		TimeScaleManager.Instance.Init();
		SoundManager.Instance.Init();
		ExplosionManager.Instance.Init();
		WeaponManager.Instance.Init();
		ItemManager.Instance.Init(m_IsExistPrevIntermediateStage, m_Enemy);
		ComboTextPanel.Instance.Init();
		CriticalTextPanel.Instance.Init();
		StagePopupManager.Instance.Init();
		StageScoreManager.Instance.Init(m_IsExistPrevIntermediateStage, retryCount);
		// Cleared before CalRevivePlatinumCoinCost so the fresh cost carries no free-revive
		// discount.
		m_IsFreeRevived = false;
		CalRevivePlatinumCoinCost();
		noticePanel.Init();
		dialogueController.Init();

		if (eventScenePanel.eventScene != null) {
			eventScenePanel.Init();
		}
		
		playerDieFadeInImage.SetActive(false);
		finishTimerPanel.SetActive(false);
		CameraManager.Instance.SetDieEffectDeactive();
		
		StageInfo stageInfo = GameData.Instance.stages[Global.Instance.stageId];
		timeLimitViewer.Init(stageInfo);
		elevatorController.gameObject.SetActive(!stageInfo.invisibleElevator);
		
		if (playerEntryPosition.Equals(Vector3.zero)) {
			playerEntryPosition = elevatorController.elevatorInTransform.position;
		}
		
		if (playerPlayPosition.Equals(Vector3.zero)) {
			// Example: an enemy at (2, 6, 0) gives a play position of (2, 1.5, 0).
			playerPlayPosition = enemyObject.transform.position + enemyPlayerDistance;
		}
		
		// The weapon change button appears only when the stage sets neither a special primary nor
		// a special secondary weapon.
		if (string.IsNullOrEmpty(stageInfo.specialPrimaryWeaponId) &&
		    string.IsNullOrEmpty(stageInfo.specialSecondaryWeaponId)) {
			weaponChangeButtonObject.SetActive(true);
		} else {
			weaponChangeButtonObject.SetActive(false);
		}
		
		gameFailPopup.Init();
		if (Global.Instance.isTutorial) {
			tutorialFailPopup.OnDeactive();
		}

		floatingJoystick.Init();
		// Joystick input stays off and the player stays invincible until DisplayStartPlay or
		// OnRevive turns them back on.
		floatingJoystick.interactable = false;

		m_Player.invincible = true;
		m_Player.SetUserControllerInteractable(true);

		SetClearDialogue();
		
		if (Global.Instance.isTutorial) {
			TutorialManager.Instance.Init();
		}
	}

	/// <summary>
	/// Chooses the victory dialogue. Before the first clear, a non-empty first-clear array is used,
	/// otherwise the regular one; after any clear the regular array is always used.
	/// </summary>
	private void SetClearDialogue() {
		StageInfo stageInfo = GameData.Instance.stages[Global.Instance.stageId];
		
		if (Global.Instance.GetStageTotalClearCount(Global.Instance.stageId) > 0) {
			m_StageSuccessDialogueArray = stageInfo.stageSuccessDialogueIdArray;
		} else if (stageInfo.stageSuccessFirstDialogueIdArray.Length > 0) {
			m_StageSuccessDialogueArray = stageInfo.stageSuccessFirstDialogueIdArray;
		} else {
			m_StageSuccessDialogueArray = stageInfo.stageSuccessDialogueIdArray;
		}
	}
	
	public void Restart() {
		// Restart plays the full entrance, while OnRetry skips it.
		Init();
		StartCoroutine(DisplayPlayerEnterance());
	}
	
	/// <summary>
	/// Retry flow. If fuel is below the helmet-reduced cost, the charge popup is shown and nothing
	/// resets. ChargeFuelByPlatinumCoin calls OnRetry again after a successful charge. Otherwise
	/// the stage is reinitialised and started without the entrance.
	/// </summary>
	public void OnRetry() {
		SceneSingleton<SocialManager>.Instance.ReleaseHasRecording();

		SoundManager.Instance.StopAllEffectLoop();
		SoundManager.Instance.StopAllEffect();
		
		dialogueController.CloseAll();
			
		int costFuel = GameData.Instance.stages[Global.Instance.stageId].costFuel;
		// Here the cost is only for the checks and the cost panel; StartGame makes the actual
		// deduction.
		costFuel = HelmetEffectManager.Instance.GetDecreasedRetryFuelCost(costFuel);
		if (Global.Instance.GetFuel() < costFuel) {
			StagePopupManager.Instance.ShowChargeFuelPopup(
				!GameData.Instance.gameModes.ContainsKey(Global.Instance.stageId),
				ChargeFuelByPlatinumCoin,
				null,
				OnRetry);
			return;
		} else {
			isPlaying = false;
			// Clears any pause popup and restores the time scale before the stage is reset.
			OnResumeButtonClick();
			gameState = GameState.Loading;
			if (HelmetEffectManager.Instance.IsRetryFuelFree()) {
				costFuel = 0;
				m_IsRetryFuelFree = true;
			}
			// Example: a cost of 5 shows "-5"; unlimited fuel or a free retry shows "-0".
			retryCostPanelText.text = Global.Instance.IsUnlimitedFuel() ? "-0" : "-" + costFuel.ToString();
			retryCostPanelObject.SetActive(true);
			// Incremented before Init so StageScoreManager receives the new count and StartGame
			// charges the retry cost, not the first-attempt cost.
			retryCount++;
			Global.Instance.IncreaseLog("Retry", 1);
			Global.Instance.IncreaseLog("RetryReviveInStage", 1);
			Init();
			SkipPlayerEnterance();
			hpBar.ResetDisplayHp();
		}
	}
	
	public void OnRetryTutorial() {
		// A tutorial retry charges no fuel and does not change retryCount.
		Init();
		TutorialManager.Instance.SkipPlayerEnterance();
	}
	
	private void ChargeFuelByPlatinumCoin() {
		// With too few coins the cash shop opens and no retry happens. Otherwise fuel is charged
		// and saved, and OnRetry runs its fuel check again.
		if (Global.Instance.platinumCoin < GameData.Instance.etc.fuelChargePlatinumCoinCost) {
			OpenCashShop();
			return;
		}
		Global.Instance.ChargeFuelByPlatinumCoin();
		Global.Instance.SaveResources();
		NativeManager.Instance.SaveDataToCloud_Auto();
		OnRetry();
	}
	
	private void OpenCashShop() {
		GlobalUi.Instance.globalPopup.ShowCashShopPopupPanel(
			OnClosedCashShop,
			null);
	}
	
	private void OnClosedCashShop() {
		gameFailPopup.RefreshPlatinumCoin();
	}

	public bool IsFirstDie() {
		// LoseGame raises the Die log before the fail popup appears, so this is true on the first
		// death recorded in the log.
		return Global.Instance.GetLogCount("Die") == 1;
	}
	
	/// <summary>
	/// The first death revives for free and marks m_IsFreeRevived. Later revives need
	/// revivePlatinumCoinCost coins, or the cash shop opens and the player stays dead.
	/// </summary>
	public void OnRevive() {
		bool isFirstDie = IsFirstDie();
		
		if (isFirstDie) {
			reviveCostPanelText.text = "0";
			reviveCostPanelObject.SetActive(true);
			m_IsFreeRevived = true;
		} else {
			if (Global.Instance.platinumCoin < revivePlatinumCoinCost) {
				OpenCashShop();
				return;
			}
			
			reviveCostPanelText.text = "-" + revivePlatinumCoinCost.ToString();
			reviveCostPanelObject.SetActive(true);
			
			// The value DecreasePlatinumCoin returns goes to the economy analytics event together
			// with the full cost.
			int servedPlatinumCoin = Global.Instance.DecreasePlatinumCoin(revivePlatinumCoinCost);
			Global.Instance.SaveResources();
			GlobalUi.Instance.spectrum.EconomySinkEvent_FreeAndPaidCoin("campaign", "revive", Global.Instance.stageId, revivePlatinumCoinCost, servedPlatinumCoin);
		}
		
		Global.Instance.IncreaseLog("Revive", 1);
		Global.Instance.IncreaseLog("RetryReviveInStage", 1);

		NativeManager.Instance.SaveDataToCloud_Auto();

		playerDieFadeInImage.SetActive(false);
		CameraManager.Instance.SetDieEffectDeactive();
		gameFailPopup.Init();
		SoundManager.Instance.Init();
		
		// Puts back the same playing state as StartGame: music, joystick, Playing and the
		// StayLongTime timer, but no fuel is charged.
		if (m_Enemy.canPlayMusic) {
			PlayStageMusic();
		}
		PlayJoystick();
		
		gameState = GameState.Playing;
		isPlaying = true;
		RepeatCheckStayLongTime();
		if (stageTheme == StageTheme.Shooting) {
			playerObject.GetComponent<ShootingPlayer>().StartGunFire();
			// The shooting map resumes at the damaged speed if the enemy is still in its Damaged
			// state.
			if (m_Enemy.damagedState == EnemyObject.DamageState.Damaged) {
				SetShootingMapSpeed(ShootingMapSpeedState.EnemyDamaged);
			} else {
				SetShootingMapSpeed(ShootingMapSpeedState.GamePlay);
			}
		}
		
		m_Player.Revive();
		m_Enemy.invincible = false;
		
		// The revive count rises before the cost is recalculated, so the next revive costs more.
		StageScoreManager.Instance.AddReviveCount();
		CalRevivePlatinumCoinCost();
	}
	
	/// <summary>
	/// cost = start + min(reviveCount, maxIncrease) × increase, minus 1 after a free revive.
	/// Example with start 10, increase 5 and max 3: one paid revive gives 15; after a free first
	/// revive the count is 1, giving 10 + 5 − 1 = 14; at count 5 the cap gives 25.
	/// </summary>
	private void CalRevivePlatinumCoinCost() {
		int costIncreaseCount = Mathf.Min(StageScoreManager.Instance.GetReviveCount(), GameData.Instance.etc.revivePlatinumCoinMaxIncrease);
		revivePlatinumCoinCost = GameData.Instance.etc.revivePlatinumCoinStartCost
			+ costIncreaseCount * GameData.Instance.etc.revivePlatinumCoinIncreaseCost
				+ (m_IsFreeRevived ? -1 : 0);
	}
	
	public void OnGotoMainMenu() {
		SceneSingleton<SocialManager>.Instance.ReleaseHasRecording();
		GlobalUi.Instance.sceneLoader.GotoMainMenu(SceneLoader.TransitionType.Door);
	}
	
	public void ShowGameStartNotice() {
		// Does nothing unless hasGameStartNotice is set.
		if (!hasGameStartNotice) {
			return;
		}
		gameStartTitleText.text = GameData.Instance.text[GameData.Instance.stages[Global.Instance.stageId].inGameTitleTextId];
		gameStartSubtitleText.text = GameData.Instance.text[GameData.Instance.stages[Global.Instance.stageId].subtitleNameTextId];
		gameStartNoticeGroupObject.SetActive(true);
	}
	
	/// <summary>
	/// Switches to Playing and charges fuel. The first attempt charges the stage's full cost, or 0
	/// when arriving from an intermediate stage. Retries charge the helmet-reduced cost, or 0 once
	/// when OnRetry flagged a free retry.
	/// </summary>
	private void StartGame() {
		gameState = GameState.Playing;
		isPlaying = true;
		RepeatCheckStayLongTime();
		if (stageTheme == StageTheme.Shooting) {
			playerObject.GetComponent<ShootingPlayer>().StartGunFire();
			SetShootingMapSpeed(ShootingMapSpeedState.GamePlay);
		}
		
		int costFuel = GameData.Instance.stages[Global.Instance.stageId].costFuel;
		
		if (retryCount == 0) {
			if (m_IsExistPrevIntermediateStage) {
				costFuel = 0;
			}
		} else {
			if (m_IsRetryFuelFree) {
				m_IsRetryFuelFree = false;
				costFuel = 0;
				AddNotice(GameData.Instance.text["HelmetEffRun_RetryFuelFree"]);
			} else {
				costFuel = HelmetEffectManager.Instance.GetDecreasedRetryFuelCost(costFuel);
			}
		}
		Global.Instance.DecreaseFuel(costFuel);
		Global.Instance.SaveResources();

		NativeManager.Instance.SaveDataToCloud_Auto();
	}
	
	/// <summary>
	/// Only a call made in the Finish state proceeds. Moving to GameResult makes any later call
	/// return at once.
	/// </summary>
	public void StartGameResult(bool isSuccess) {
		if (m_GameState != GameState.Finish) {
			return;
		}
		
		gameState = GameState.GameResult;
		StopJoystick();
		dialogueController.CloseAll();
		
		if (isSuccess) {
			if (m_StageType == StageType.Normal) {
				// First clear is decided from the clear count before the result scene loads, and
				// adds firstKillExpReward to the exp.
				bool isFirstClear = Global.Instance.GetStageTotalClearCount(Global.Instance.stageId) == 0 ? true : false;
				StageInfo stageInfo = GameData.Instance.stages[Global.Instance.stageId];
				
				int firstExpReward = isFirstClear ? stageInfo.firstKillExpReward : 0;
				StageScoreManager.Instance.AddExp(stageInfo.expReward + firstExpReward);
				
				Global.Instance.IncreaseLog("IgnoreItem", 1);
				Global.Instance.IncreaseLog("IgnoreRare", 1);

				GlobalUi.Instance.sceneLoader.GotoGameResult();
				
				if (isFirstClear) {
					GlobalUi.Instance.googleSheetConnector.Log(GoogleSheetConnector.LogType.StageFirstClear);
				}

				UnityAnalytics.Instance.CustomEvent(Utils.GetChapterAndFloorName(Global.Instance.stageId));
			} else {
				// An intermediate win saves the secondary-weapon count and score, then loads the
				// connected stage with a fade instead of the result scene.
				StageScoreManager.Instance.SetSecondaryWeaponRemainCount(WeaponManager.Instance.secondaryWeaponRemainedCount);
				StageScoreManager.Instance.SaveIntermediateStageScore();
			
				string nextStageId = GameData.Instance.stages[Global.Instance.stageId].connectedStageId;

				UnityAnalytics.Instance.CustomEvent(Utils.GetChapterAndFloorName(Global.Instance.stageId));

				GlobalUi.Instance.sceneLoader.GotoGamePlay(SceneLoader.TransitionType.FadeInOut, nextStageId);
			}
		} else {
			if (Global.Instance.isTutorial) {
				TutorialManager.Instance.StopTutorial();
				tutorialFailPopup.StartPopup();
			} else {
				gameFailPopup.StartPopup();
			}

			GlobalUi.Instance.spectrum.ChallengeEvent("campaign", "nx_challenge_end", GameData.Instance.FindEndStageId(Global.Instance.stageId));
		}
	}
	
	public void SetHpBar(GameObject targetObject, int maxHp, bool hideEnemyName = true) {
		// Ignores any target other than this stage's enemy object.
		if (enemyObject != targetObject) {
			return;
		}
		hpBar.Init(maxHp, hideEnemyName);
	}
	
	public void HideHpBar() {
		hpBar.gameObject.SetActive(false);
	}
	
	public void DecreaseHp(int amount) {
		hpBar.DecreaseHp(amount);
	}

	/// <summary>
	/// Restores every player input that StopJoystick turns off, and also re-enables the weapon
	/// buttons.
	/// </summary>
	public void PlayJoystick() {
		floatingJoystick.interactable = true;
		floatingJoystick.Show(true);
		WeaponManager.Instance.bombCounterPanel.Show(true);
		m_Player.SetUserControllerInteractable(true);
		m_Player.canUseWeaponButtons = true;
		Input.multiTouchEnabled = true;
	}
	
	public void StopJoystick() {
		floatingJoystick.interactable = false;
		floatingJoystick.Show(false);
		WeaponManager.Instance.bombCounterPanel.Show(false);
		WeaponManager.Instance.StopSecondaryWeapon();
		m_Player.SetUserControllerInteractable(false);
		Input.multiTouchEnabled = false;
	}
	
	/// <summary>
	/// Entrance sequence. Arrivals from an intermediate stage start with a closed elevator and a
	/// fade-in; other stages open a door transition and then the elevator. The camera then moves to
	/// the enemy and the player is force-moved to playPosition.
	/// </summary>
	public IEnumerator DisplayPlayerEnterance() {
		if (m_IsExistPrevIntermediateStage) {
			elevatorController.Closed();
			GlobalUi.Instance.sceneLoader.PrepareFadeIn();
		} else {
			elevatorController.BeforeOpen();
			GlobalUi.Instance.sceneLoader.PrepareOpenDoor();
		}

		SetStartMusicAndCameraAndPlayer(false);
		// Waits one frame after placing the player and camera before the scene transition starts.
		yield return new WaitForEndOfFrame();

		if (m_IsExistPrevIntermediateStage) {
			GlobalUi.Instance.sceneLoader.FadeIn();
			yield return new WaitForSeconds(1f);
		} else {
			GlobalUi.Instance.sceneLoader.OpenDoor();
			yield return new WaitForSeconds(0.2f);
			elevatorController.Open();
			yield return new WaitForSeconds(0.8f);
		}

		// Player physics stays off during the forced move; FinishPlayerForceMove turns it back on
		// and notifies the enemy.
		m_Player.SetSimulated(false);
		CameraManager.Instance.ChangeTarget(m_Enemy.transform, 1f, -2f);
		yield return new WaitForSeconds(0.2f);
		m_Player.StartForceMove(playerPlayPosition, FinishPlayerForceMove);
	}

	private void FinishPlayerForceMove() {
		m_Player.SetSimulated(true);
		m_Enemy.OnArrivedPlayerStartPosition();
	}

	public void StartStageStartDialogue(bool finishWithActiveSkipButton = true) {
		if (m_DidStageStartDialogue) {
			return;
		}
		m_DidStageStartDialogue = true;
		
		// With no start dialogue, the enemy is told at once that the dialogue has finished.
		if (GameData.Instance.stages[Global.Instance.stageId].gameStartDialogueIdArray.Length > 0) {
			StartCoroutine(DisplayStageStartDialogue(finishWithActiveSkipButton));
		} else {
			m_Enemy.OnFinishStageStartDialogue();
		}
	}

	private IEnumerator DisplayStageStartDialogue(bool finishWithActiveSkipButton) {
		yield return new WaitForSeconds(0.5f);
		
		string[] dialogueIdArray = GameData.Instance.stages[Global.Instance.stageId].gameStartDialogueIdArray;
		dialogueController.StartDialogue(dialogueIdArray, m_Enemy.OnFinishStageStartDialogue, finishWithActiveSkipButton);
	}

	/// <summary>
	/// With no finishCallback, the end of this dialogue starts DisplayStartPlay. The joystick is
	/// stopped even when there is no dialogue.
	/// </summary>
	public void StartStageStart2Dialogue(DialogueController.OnCallbackEvent finishCallback = null) {
		if (m_DidStageStart2Dialogue) {
			return;
		}
		m_DidStageStart2Dialogue = true;

		StopJoystick();

		if (GameData.Instance.stages[Global.Instance.stageId].gameStart2DialogueIdArray.Length > 0) {
			StartCoroutine(DisplayStageStart2Dialogue(finishCallback));
		} else if (finishCallback == null) {
			FinishStageStart2Dialogue();
		} else {
			finishCallback();
		}
	}

	private IEnumerator DisplayStageStart2Dialogue(DialogueController.OnCallbackEvent finishCallback) {
		yield return new WaitForSeconds(0.5f);
		
		string[] dialogueIdArray = GameData.Instance.stages[Global.Instance.stageId].gameStart2DialogueIdArray;
		if (finishCallback == null) {
			dialogueController.StartDialogue(dialogueIdArray, FinishStageStart2Dialogue, false);
		} else {
			dialogueController.StartDialogue(dialogueIdArray, finishCallback, false);
		}
	}

	public void FinishStageStart2Dialogue() {
		StartCoroutine(DisplayStartPlay());
	}

	private void SkipPlayerEnterance() {
		// Places the player directly at playPosition and starts play with the skip flag remembered
		// from the first attempt.
		SetStartMusicAndCameraAndPlayer(true);
		
		StartCoroutine(DisplayStartPlay(m_SkipEnemyAppear));
	}

	/// <summary>
	/// Starts the ambience, positions the player, sets the theme's camera animation and map speed,
	/// and points the camera at the player with zoom 1.
	/// </summary>
	private void SetStartMusicAndCameraAndPlayer(bool isSkipPlay) {
		SoundManager.Instance.PlayMusic(stageAmbienceClip, 0f);

		playerObject.transform.position = isSkipPlay ? playerPlayPosition : playerEntryPosition;
		if (stageTheme == StageTheme.Elevator) {
			m_Player.LookDown();
			SetElevatorBgPattern(false);
			if (isSkipPlay) {
				CameraManager.Instance.Animation_ElevatorMapStay();
			} else {
				CameraManager.Instance.Animation_ElevatorMapUp();
			}
		} else if (stageTheme == StageTheme.Shooting) {
			SetShootingMapSpeed(ShootingMapSpeedState.Dialogue);
			CameraManager.Instance.Animation_ShootingMapIdle();
		}
		CameraManager.Instance.ChangeTarget(m_Player.transform, 0f, 0f);
		CameraManager.Instance.Zoom(1f, 0f);

		CameraManager.Instance.SetCameraActive(true);
	}

	/// <summary>
	/// Final step before play. After one frame it starts recording on Normal stages. Then it either
	/// waits 0.7 s when skipping, or runs the enemy intro: title sound, camera on the enemy,
	/// wake-up, notice, HP bar and the enemy's provoke time. It ends by enabling controls and
	/// calling StartGame.
	/// </summary>
	public IEnumerator DisplayStartPlay(bool skipEnemyAppear = false) {
		yield return null;
		if (m_StageType == StageType.Normal) {
			StartCoroutine(SceneSingleton<SocialManager>.Instance.StartRecordingWithDelay());
		} else {
			SceneSingleton<SocialManager>.Instance.ReleaseHasRecording();
		}

		if (retryCount == 0) {
			m_SkipEnemyAppear = skipEnemyAppear;
		}

		dialogueController.OffSkipFunction();
		
		if (skipEnemyAppear) {
			yield return new WaitForSeconds(0.7f);
			TimeScaleManager.Instance.SetTimeBarAlpha(1f);
		} else {
			if (m_Enemy.autoShowStartNotice) {
				PlayTitleSound();
			}
			CameraManager.Instance.ChangeTarget(m_Enemy.transform, 0.3f, 0f);
			CameraManager.Instance.Zoom(1.2f, 0.4f);
			
			m_Enemy.BeforeWakeUp();
			
			yield return new WaitForSeconds(0.7f);
			if (m_Enemy.autoShowStartNotice) {
				ShowGameStartNotice();
			}
			yield return new WaitForSeconds(0.1f);
			
			// The elevator is closed only if the door entrance was used and the elevator is still
			// open.
			if (!m_IsExistPrevIntermediateStage && elevatorController.state == BaseDoorController.State.Opened) {
				elevatorController.Close();
			}

			ShowHBarAndBulletTimeBar();
			hpBar.SetFillMax();
			hpBar.VisibleEnemyName(true);
			
			m_Enemy.WakeUp();
			
			yield return new WaitForSeconds(m_Enemy.provokeDurationTime);

			CameraManager.Instance.Zoom(1f, 0.3f);
			CameraManager.Instance.ChangeTarget(m_Player.transform, 0.25f);

			yield return new WaitForSeconds(0.5f);
		}

		if (m_Enemy.canPlayMusic) {
			PlayStageMusic();
		}
		
		PlayJoystick();
		timeLimitViewer.Show(true);
		
		// The player becomes vulnerable only here, just before the enemy and the game start.
		m_Player.invincible = false;
		m_Enemy.StartPlay();
		StartGame();
	}
	
	private void PlayTitleSound() {
		if (m_StageType == StageType.Intermediate) {
			SoundManager.Instance.PlaySteadyEffect(subStageTitleClip);
		} else {
			SoundManager.Instance.PlaySteadyEffect(stageTitleClip);
		}
	}
	
	public void PlayStageMusic() {
		if (stageBgmClip) {
			SoundManager.Instance.PlayMusic(stageBgmClip, 0f);
		}
	}

	/// <summary>
	/// Enemy appearance for the elevator theme. It wakes the enemy and restores controls but does
	/// not call StartGame. The boss background pattern is shown and then reset 2.5 s after control
	/// returns.
	/// </summary>
	public IEnumerator DisplayElevatorMapEnemyAppearance() {
		SetElevatorBgPattern(true);
		
		ShowHBarAndBulletTimeBar();
		hpBar.SetFillMax();
		hpBar.VisibleEnemyName(true);
		timeLimitViewer.Show(true);
		
		m_Enemy.WakeUp();
		
		yield return new WaitForSeconds(0.9f);
		PlayTitleSound();
		
		yield return new WaitForSeconds(0.7f);
		ShowGameStartNotice();
		
		yield return new WaitForSeconds(m_Enemy.provokeDurationTime);

		CameraManager.Instance.Zoom(1f, 0.3f);
		CameraManager.Instance.ChangeTarget(m_Player.transform, 0.25f);

		PlayJoystick();

		yield return new WaitForSeconds(2.5f);
		SetElevatorBgPattern(false);
	}
	
	private void SetElevatorBgPattern(bool isBossAppear) {
		// Does nothing when the map has no ElevatorBgManager.
		ElevatorBgManager elevatorBgManager = mapObject.GetComponent<ElevatorBgManager>();
		if (elevatorBgManager != null) {
			elevatorBgManager.SetPattern(isBossAppear);
		}
	}
	
	/// <summary>
	/// Shared end of play for wins and losses. It sets Finish, makes both sides invincible, stops
	/// the secondary weapon, blocks time-scale control, fades the music out and stops the
	/// StayLongTime count.
	/// </summary>
	private void FinishGamePlay() {
		gameState = GameState.Finish;
		
		if (stageTheme == StageTheme.Shooting) {
			playerObject.GetComponent<ShootingPlayer>().StopGunFire();
			SetShootingMapSpeed(ShootingMapSpeedState.Dialogue);
		}
		
		m_Player.invincible = true;
		WeaponManager.Instance.StopSecondaryWeapon();
		m_Enemy.invincible = true;
		TimeScaleManager.Instance.interactable = false;

		SoundManager.Instance.StopMusic(1f);

		CancelInvoke("CheckStayLongTime");
	}
	
	/// <summary>
	/// Loss path: the camera returns to the player, and StartGameResult(false) runs at once, which
	/// is allowed because FinishGamePlay has just set Finish.
	/// </summary>
	public void LoseGame() {
		CameraManager.Instance.ChangeTarget(m_Player.transform, 0.5f, 0f);
		isPlaying = false;
		FinishGamePlay();
		playerDieFadeInImage.SetActive(true);

		Global.Instance.IncreaseLog("Die", 1);
		Global.Instance.IncreaseLog("DieQuickly", 1);
		
		if (m_Player.IsSuicide()) {
			Global.Instance.IncreaseLog("Suicide", 1);
		}
		
		DisplayLoseResult();
	}
	
	private void DisplayLoseResult() {
		StartGameResult(false);
	}
	
	/// <summary>
	/// Win path. The callbacks are cleared first. With the fade flag, DisplayEnemyDie runs and the
	/// death dialogue is finished after 8 s if the stage has none. Without the fade and with no
	/// dialogue, it is finished at once. Otherwise StartEnemyDieDialogue must be called.
	/// </summary>
	public void WinGame(bool isEnemyDieFadeInOut, HitInfo lastHitInfo, Transform lastHitTarget) {
		SceneSingleton<SocialManager>.Instance.SaveScreenShot(lastHitTarget);
		isPlaying = false;
		FinishGamePlay();
		m_OnEnemDieDialogueComplete = null;
		m_OnEnemDieEventSceneComplete = null;
		m_OnEnemyStageClearDialogueComplete = null;
		// Invoke finds the method by name, so renaming HideHpBarAndBulletTimeBar would break this
		// delayed hide.
		Invoke("HideHpBarAndBulletTimeBar", 1.5f);
		
		if (isEnemyDieFadeInOut) {
			StartCoroutine(DisplayEnemyDie());
		} else if(GameData.Instance.stages[Global.Instance.stageId].enemyDieDialogueIdArray.Length == 0) {
			FinishEnemyDieDialogue();
		}
		
		MissionManager.Instance.EndStage(lastHitInfo);
		timeLimitViewer.EndStage();

		Global.Instance.IncreaseLog("KillBoss", 1);
	}

	public void HideHpBarAndBulletTimeBar()
	{
		hpBar.SetAlpha(0f);
		TimeScaleManager.Instance.SetTimeBarAlpha(0f);
	}
	
	public void ShowHBarAndBulletTimeBar() {
		hpBar.SetAlpha(1f);
		TimeScaleManager.Instance.SetTimeBarAlpha(1f);
	}
	
	private IEnumerator DisplayEnemyDie() {
		enemyDieFadeInOutImage.SetActive(true);
		CameraManager.Instance.ChangeTarget(enemyObject.transform, 0.5f, 1f);
		CameraManager.Instance.Zoom(1.2f, 3f);
		yield return new WaitForSeconds(8f);
		CameraManager.Instance.ChangeTarget(m_Player.transform, 0.5f);
		CameraManager.Instance.Zoom(1f, 0.1f);
		
		if (GameData.Instance.stages[Global.Instance.stageId].enemyDieDialogueIdArray.Length == 0) {
			FinishEnemyDieDialogue();
		}
	}
	
	/// <summary>
	/// Stores the callback; if the stage has no death dialogue, the callback runs at once.
	/// </summary>
	public void StartEnemyDieDialogue(OnCallbackEvent callbackFunciton, bool finishWithActiveSkipButton = true)
	{
		m_OnEnemDieDialogueComplete = callbackFunciton;
		
		if(GameData.Instance.stages[Global.Instance.stageId].enemyDieDialogueIdArray.Length > 0) {
			StopJoystick();
			string[] dialogueIdArray = GameData.Instance.stages[Global.Instance.stageId].enemyDieDialogueIdArray;
			dialogueController.StartDialogue(dialogueIdArray, FinishEnemyDieDialogue, finishWithActiveSkipButton);
		} else {
			FinishEnemyDieDialogue();
		}
	}
	
	private void FinishEnemyDieDialogue() {
		CameraManager.Instance.ChangeTarget(m_Player.transform, 0.3f);
		
		if (m_OnEnemDieDialogueComplete != null) {
			m_OnEnemDieDialogueComplete();
		}		
	}
	
	public void StartEnemyDieEventScene(OnCallbackEvent callbackFunciton) {
		m_OnEnemDieEventSceneComplete = callbackFunciton;
		
		// Without an event scene, the callback runs at once.
		if (eventScenePanel.eventScene != null) {
			StopJoystick();
			eventScenePanel.gameObject.SetActive(true);
			eventScenePanel.SetValues(FinishEnemyDieEventScene);
		} else {
			FinishEnemyDieEventScene();
		}
	}
	
	private void FinishEnemyDieEventScene() {
		CameraManager.Instance.ChangeTarget(m_Player.transform, 0.3f);
		if (m_OnEnemDieEventSceneComplete != null) {
			m_OnEnemDieEventSceneComplete();
		}
	}
	
	public void StartStageClearDialogue(OnCallbackEvent callbackFunction = null) {
		m_OnEnemyStageClearDialogueComplete = callbackFunction;
		
		// Uses the array SetClearDialogue chose during Init.
		if (m_StageSuccessDialogueArray.Length > 0) {
			StopJoystick();
			dialogueController.StartDialogue(m_StageSuccessDialogueArray, FinishStageClearDialogue, false);
		} else {
			FinishStageClearDialogue();
		}
	}
	
	/// <summary>
	/// Runs the stored callback and returns control to the player. A stage cleared before goes
	/// straight to the elevator; a first clear first passes CheckObtainTutorialItem.
	/// </summary>
	private void FinishStageClearDialogue() {
		if (m_OnEnemyStageClearDialogueComplete != null) {
			m_OnEnemyStageClearDialogueComplete();
		}
		
		CameraManager.Instance.ChangeTarget(m_Player.transform, 0.3f);
		PlayJoystick();
		
		dialogueController.OffSkipFunction();
		if (Global.Instance.GetStageTotalClearCount(Global.Instance.stageId) > 0) {
			StartCoroutine(DisplayElevatorOpen());
		} else {
			CheckObtainTutorialItem();
		}
	}
	
	/// <summary>
	/// Polls once a second via Invoke until the stage's item condition holds. "Otto" needs any
	/// collected item, "Buffy" needs a schematic, and any other stage passes at once.
	/// </summary>
	private void CheckObtainTutorialItem() {
		bool hasItem = false;
		
		if (Global.Instance.stageId == "Otto") { // 탈것 획득
			if (StageScoreManager.Instance.GetItems().Count > 0) {
				hasItem = true;
			}
		} else if (Global.Instance.stageId == "Buffy") { // 설계도 획득
			if (StageScoreManager.Instance.HasSchematic()) {
				hasItem = true;
			}
		} else {
			hasItem = true;
		}

		if (hasItem) {
			StartCoroutine(DisplayElevatorOpen());
		} else {
			Invoke("CheckObtainTutorialItem", 1f);
		}
	}
	
	/// <summary>
	/// After 2 s: a Normal stage stops recording, waits a frame, opens the elevator the enemy
	/// provides and shows the finish timer. An intermediate shooting stage force-moves the player
	/// up to y 7.6 and then calls StartWinResult. Any other intermediate stage only opens the
	/// elevator.
	/// </summary>
	private IEnumerator DisplayElevatorOpen() {
		SoundManager.Instance.PlayEffect(stageEndClip);
		
		yield return new WaitForSeconds(2f);
		
		if (m_StageType == StageType.Normal) {
			SceneSingleton<SocialManager>.Instance.StopRecording();
			yield return new WaitForEndOfFrame();
			m_Enemy.GetElevatorController(elevatorController).Open();
			finishTimerPanel.SetActive(true);
		} else if (stageTheme == StageTheme.Shooting) {
			StopJoystick();
			m_Player.SetUserControllerInteractable(true);
			m_Player.StartForceMove(new Vector3(m_Player.transform.position.x, shootingMapPlayerFinish.y, 0f), StartWinResult);
			m_Player.SetSimulated(false);
		} else {
			m_Enemy.GetElevatorController(elevatorController).Open();
		}
	}
	
	/// <summary>
	/// Proceeds only in Finish and only if the enemy allows it. The elevator theme plays its close
	/// animation and waits 0.5 s before the result.
	/// </summary>
	public void StartWinResult() {
		if (m_GameState != GameState.Finish) {
			return;
		}

		finishTimerPanel.SetActive(false);

		if (!enemy.CanStartWinResult()) {
			return;
		}
		
		if (stageTheme == StageTheme.Elevator) {
			StartCoroutine(FinishElevatorMap());
		} else {
			StartGameResult(true);
		}
	}
	
	private IEnumerator FinishElevatorMap() {
		CameraManager.Instance.Animation_ElevatorMapClose();
		yield return new WaitForSeconds(0.5f);
		StartGameResult(true);
	}
	
	public void SetGainSchematicCount(int count) {
		// A count of 0 hides the icon; 3 shows "X 3".
		if (count == 0) {
			OffGainSchematicCount();
		} else {
			schematicIconObject.SetActive(true);
			schematicCountText.text = "X " + count;
		}
	}
	
	public void OffGainSchematicCount() {
		schematicIconObject.SetActive(false);
	}
	
	public void AddItemNotice(string itemName) {
		ItemInfo itemInfo = GameData.Instance.items[itemName];
		
		// Schematics are checked first, so their grade is never read; grade 1 or higher uses the
		// rare-item text.
		if (itemInfo.itemType == "Schematic") {
			noticePanel.AddNotice(GameData.Instance.text["GamePlay_GainSchematic"]);
		} else if (itemInfo.grade >= 1) {
			noticePanel.AddNotice(string.Format(GameData.Instance.text["GamePlay_GainRareItem"], GameData.Instance.text[itemInfo.displayNameTextId]));
		} else {
			noticePanel.AddNotice(string.Format(GameData.Instance.text["GamePlay_GainItem"], GameData.Instance.text[itemInfo.displayNameTextId]));
		}
	}
	
	public void OnWeaponChangeButtonClick() {
		weaponChangePanel.Init();
	}
	
	public void StartScreenTouch(System.Action touchEvent, bool showFocusLine)
	{
		screenTouchPanel.StartScreenTouch(touchEvent, showFocusLine);
	}
	
	public void EndScreenTouch() {
		screenTouchPanel.EndScreenTouch();
	}
	
	public void AddNotice(string str) {
		noticePanel.AddNotice(str);
	}
	
	public void OnPauseButtonClick() {
		pauseGame = true;
	}
	
	public void OnResumeButtonClick() {
		pauseGame = false;
	}

	/// <summary>
	/// Stops any speed change in progress and eases toward the state's speed. Example: from
	/// Dialogue (-2) to GamePlay (-5) at 0.02 per frame takes about 150 frames.
	/// </summary>
	public void SetShootingMapSpeed(ShootingMapSpeedState shootingMapSpeedState) {
		if (m_ShootingMapSetSpeedCoroutine != null) {
			StopCoroutine(m_ShootingMapSetSpeedCoroutine);
		}
		float speed = 0f;
		switch (shootingMapSpeedState) {
			case ShootingMapSpeedState.Dialogue: speed = shootingMapDialogueSpeed; break;
			case ShootingMapSpeedState.GamePlay: speed = shootingMapPlaySpeed; break;
			case ShootingMapSpeedState.EnemyDamaged: speed = shootingMapDamagedSpeed; break;
			case ShootingMapSpeedState.PlayerDie: speed = 0f; break;
		}
		m_ShootingMapSetSpeedCoroutine = StartCoroutine(ChangeShootingMapSpeed(speed));
	}

	private IEnumerator ChangeShootingMapSpeed(float speed) {
		// The step is per frame, not per second, so the change takes longer at lower frame rates.
		// After arriving, it waits one more frame and snaps to the exact value.
		while (!Utils.IsArrived(m_ShootingMapSpeed, -speed, 0.02f)) {
			m_ShootingMapSpeed = Mathf.MoveTowards(m_ShootingMapSpeed, -speed, 0.02f);
			yield return null;
		}
		yield return null;
		m_ShootingMapSpeed = -speed;
	}

	private void RepeatCheckStayLongTime() {
		// Cancelling first keeps StartGame and OnRevive from stacking repeats; the first count
		// comes 60 s after the call.
		CancelInvoke("CheckStayLongTime");
		InvokeRepeating("CheckStayLongTime", 60f, 60f);
	}

	private void CheckStayLongTime() {
		Global.Instance.IncreaseLog("StayLongTime", 1);
	}

	public void ShareButtonClick() {
		SocialManager.Instance.ShareScreenShot();
	}
	
	public void OnCheatKeyClick() {
	}
	
	/// <summary>
	/// Editor only: draws playerAttackBounds as a yellow wire box while the object is selected.
	/// </summary>
	public void OnDrawGizmosSelected()
    {
   		Gizmos.color = Color.yellow;
    	Gizmos.DrawWireCube(playerAttackBounds.center, playerAttackBounds.size);
    }
}
