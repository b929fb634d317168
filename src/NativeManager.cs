using UnityEngine;
#if !UNITY_WEBPLAYER
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;

public class NativeManager : MonoBehaviour
{
	private static NativeManager m_Instance = null;

	private const string k_SaveName = "SavedGame";
	private const string m_RewardedZoneId = "rewardedVideo";

	private AppLicenseFinishCallback m_AppLicenseFinishCallback;
	private ConnectedCallback m_ConnectedCallback;
	private DisconnectedCallback m_DisconnectedCallback;
	private DialogOkCallback m_DialogOkCallback;
	private DialogCancelCallback m_DialogCancelCallback;
	private MessageCallback m_MessageCallback;

	private LoadType m_LoadType;
	private SaveType m_SaveType;
	private bool m_NeedWaitLoaded;

	private State m_State;
	private GP_SnapshotMeta m_GoogleCloudMeta;

	private string m_AppleCloudData;
	private ResourceSaveData m_AppleCloudResourceData;

	private bool m_IsInitialized;
	private bool m_IsAppleCloudInitialized;

	private string m_SystemCountryCode = string.Empty;

	public static event Action ActionGameServiceConnected    = delegate {};
	public static event Action ActionGameServiceDisconnected = delegate {};
	public static event Action<RankingInfo> ActionRankingListLoaded = delegate {};

	public static bool hasIntance
	{
		get
		{
			return (m_Instance != null);
		}
	}

	public static NativeManager Instance
	{
		get
		{
			if (m_Instance != null) {
				return m_Instance;
			}

			GameObject prefab = Resources.Load<GameObject>("Singletons/NativeManager");
			m_Instance        = GameObject.Instantiate(prefab).GetComponent<NativeManager>();

			DontDestroyOnLoad(m_Instance.gameObject);
			m_Instance.gameObject.name = "(self singleton)" + m_Instance.gameObject.name;

			return m_Instance;
		}
	}

	public bool iCloudInitialized
	{
		get
		{
			return m_IsAppleCloudInitialized;
		}
	}

	public string systemCountryCode
	{
		get
		{
			return m_SystemCountryCode;
		}
	}

	void Awake()
	{
		m_State = State.Idle;

		UM_GameServiceManager.OnPlayerConnected    += OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
		UM_GameServiceManager.ActionScoreSubmitted += ActionScoreSubmitted;
		UM_GameServiceManager.ActionScoresListLoaded += ActionScoresListLoaded;

		UM_Location.OnLocaleLoaded += OnLocaleLoaded;

		// Google Game Manager
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

		// Google Cloud Manager
		GooglePlaySavedGamesManager.ActionNewGameSaveRequest += ActionNewGameSaveRequest;
		GooglePlaySavedGamesManager.ActionGameSaveResult     += ActionGameSaveResult;
		GooglePlaySavedGamesManager.ActionGameSaveLoaded     += ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.ActionConflict           += ActionConflict;
		GooglePlaySavedGamesManager.ActionGameSaveRemoved    += ActionGameSaveRemoved;

		// Apple Cloud Manager
		ISN_Singleton<iCloudManager>.Instance.init();
		iCloudManager.OnCloudInitAction                 += OnCloundInitAction;
		iCloudManager.OnCloudDataReceivedAction         += OnCloudDataReceivedAction;
		iCloudManager.OnStoreDidChangeExternally        += HandleOnStoreDidChangeExternally;

		if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
			m_IsAppleCloudInitialized = true;
		}
	}

	void OnDestory()
	{
		if (!UM_GameServiceManager.IsDestroyed) {
			UM_GameServiceManager.OnPlayerConnected    -= OnPlayerConnected;
			UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
			UM_GameServiceManager.ActionScoreSubmitted -= ActionScoreSubmitted;
			UM_GameServiceManager.ActionScoresListLoaded -= ActionScoresListLoaded;
		}

		if (!UM_Location.IsDestroyed) {
			UM_Location.OnLocaleLoaded -= OnLocaleLoaded;
		}

		if (!GooglePlayConnection.IsDestroyed) {
			GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		}

		if (!GooglePlaySavedGamesManager.IsDestroyed) {
			GooglePlaySavedGamesManager.ActionNewGameSaveRequest -= ActionNewGameSaveRequest;
			GooglePlaySavedGamesManager.ActionGameSaveResult     -= ActionGameSaveResult;
			GooglePlaySavedGamesManager.ActionGameSaveLoaded     -= ActionGameSaveLoaded;
			GooglePlaySavedGamesManager.ActionConflict           -= ActionConflict;
			GooglePlaySavedGamesManager.ActionGameSaveRemoved    -= ActionGameSaveRemoved;
		}

		if (!iCloudManager.IsDestroyed) {
			iCloudManager.OnCloudInitAction                 -= OnCloundInitAction;
			iCloudManager.OnCloudDataReceivedAction         -= OnCloudDataReceivedAction;
			iCloudManager.OnStoreDidChangeExternally        -= HandleOnStoreDidChangeExternally;
		}
	}

	public void Init()
	{
		m_NeedWaitLoaded = false;

		if (m_IsInitialized == true) {
			return;
		}

		m_IsInitialized = true;

		m_GoogleCloudMeta = new GP_SnapshotMeta();

		UM_Location.Instance.GetLocale();
	}

	public void CheckAppLicense(AppLicenseFinishCallback appLicenseFinishCallback = null)
	{
		if (!Global.HasInstance) {
			Debug.LogWarning("Global is not initialized yet.");
		}

		m_AppLicenseFinishCallback = appLicenseFinishCallback;

		if (Global.Instance.appLicensingState > 0) {
			FinishAppLicense();
			return;
		} else {
			if (Global.Instance.appLicensingState < 0) {
				GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_AppLicensingError"], true, null, FailedAppLicensing);
				return;
			}

			AN_LicenseManager.OnLicenseRequestResult += LicenseRequestResult;

			string googlePlayPublicKey = Convert.ToBase64String(UnityEngine.Purchasing.Security.GooglePlayTangle.Data());
			AN_LicenseManager.Instance.StartLicenseRequest(googlePlayPublicKey);
			GlobalUi.Instance.globalPopup.ShowBackgroundLoading(0f);
		}
	}

	private void LicenseRequestResult(AN_LicenseRequestResult result)
	{
		AN_LicenseManager.OnLicenseRequestResult -= LicenseRequestResult;
		GlobalUi.Instance.globalPopup.CloseBackgroundLoading();

		switch (result.Status) {
		case AN_LicenseStatusCode.RESULT_ALLOW:
			Global.Instance.appLicensingState = 1;
			break;
		case AN_LicenseStatusCode.RESULT_DONTALLOW:
			if (result.Error == 0) {
				Global.Instance.appLicensingState = -1;
				GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_AppLicensingError"], true, null, FailedAppLicensing);
			} else {
				Global.Instance.appLicensingState = 0;
			}
			break;
		default:
			if (result.Error == AN_LicenseErrorCode.ERROR_NOT_MARKET_MANAGED) {
				Global.Instance.appLicensingState = -1;
				GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_AppLicensingError"], true, null, FailedAppLicensing);
			} else {
				Global.Instance.appLicensingState = 0;
			}
			break;
		}
		Global.Instance.SaveResources();

		if (Global.Instance.appLicensingState >= 0) {
			FinishAppLicense();
		} else {
			m_AppLicenseFinishCallback = null;
		}
	}

	private void FinishAppLicense()
	{
		if (m_AppLicenseFinishCallback != null) {
			m_AppLicenseFinishCallback();
			m_AppLicenseFinishCallback = null;
		}
	}

	private void FailedAppLicensing()
	{
		OpenRatingPage();
		Utils.ForceQuit();
	}

	//--------------------------------------
	//  Location
	//--------------------------------------

	private void OnLocaleLoaded(UM_LocaleInfo locale)
	{
		string simCountryCode = GetSimCountryIso();
		if (string.IsNullOrEmpty(simCountryCode)) {
			m_SystemCountryCode = locale.CountryCode;
		} else {
			m_SystemCountryCode = simCountryCode;
		}
	}

	private string GetSimCountryIso()
	{
		return GetAndroidSimCountryIso();
	}

	private string GetAndroidSimCountryIso()
	{
		if (Application.platform != RuntimePlatform.Android) {
			return string.Empty;
		}

		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			AndroidJavaObject curActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			if (curActivity != null) {
				string countryIso = curActivity.Call<string>("GetSimCountryIso");
				return countryIso.ToUpper();
			}
		}

		return string.Empty;
	}

	//--------------------------------------
	//  Dialogs
	//--------------------------------------

	public void OpenRatingPage()
	{
		MNAndroidNative.RedirectStoreRatingPage(GameData.Instance.etc.androidAppUrl);
	}

	public void ShowDialogPopup(string title, string message, DialogOkCallback dialogOkCallback = null, DialogCancelCallback dialogCancelCallback = null)
	{
		m_DialogOkCallback = dialogOkCallback;
		m_DialogCancelCallback = dialogCancelCallback;

		MobileNativeDialog dialog = new MobileNativeDialog(title, message, GameData.Instance.text["Popup_Ok"], GameData.Instance.text["Popup_Cancel"]);
		dialog.OnComplete += OnDialogClose;
	}

	private void OnDialogClose(MNDialogResult result)
	{
		//parsing result
		switch (result) {
		case MNDialogResult.YES:
			if (m_DialogOkCallback != null) {
				m_DialogOkCallback();
			}
			break;
		case MNDialogResult.NO:
			if (m_DialogCancelCallback != null) {
				m_DialogCancelCallback();
			}
			break;
		}
	}

	public void ShowMessagePopup(string title, string message, MessageCallback messageCallback = null)
	{
		m_MessageCallback = messageCallback;

		MobileNativeMessage dialog = new MobileNativeMessage(title, message, GameData.Instance.text["Popup_Ok"]);
		dialog.OnComplete += OnMessageClose;
	}

	private void OnMessageClose()
	{
		if (m_MessageCallback != null) {
			m_MessageCallback();
			m_MessageCallback = null;
		}
	}

	public void ShowToastNotification(string message)
	{
		AndroidNotificationManager.Instance.ShowToastNotification(message, 5);
	}



	//--------------------------------------
	//  GameService
	//--------------------------------------

	public void StartLoginGameService()
	{
		if (Application.platform == RuntimePlatform.Android && Global.Instance.isDeclinedLogin) {
			return;
		}

		CallAfterGameServiceConnected(LoadDataFromCloud_FirstLoad);
	}

	public void ConnectGameService(ConnectedCallback connectedCallback = null)
	{
		m_ConnectedCallback = connectedCallback;
		UM_GameServiceManager.Instance.Connect();

		if (Application.platform == RuntimePlatform.Android) {
			GlobalUi.Instance.globalPopup.ShowBackgroundLoading(0f);
		}
	}

	public void DisconnectGameService(DisconnectedCallback disconnectedCallback = null)
	{
		m_DisconnectedCallback = disconnectedCallback;

		if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
			if (Application.platform == RuntimePlatform.Android) {
				GooglePlusAPI.Instance.ClearDefaultAccount();
			}

			UM_GameServiceManager.Instance.Disconnect();

			if (Global.Instance.isDeclinedLogin == false) {
				Global.Instance.isDeclinedLogin = true;
				Global.Instance.SaveOptions();
			}
		}
	}

	public bool IsGameServiceConnected()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			return UM_GameServiceManager.Instance.IsConnected;
		} else {
			return true;
		}
	}

	public bool IsUserIdSameDeviceId()
	{
		if (Global.Instance.userId.Equals(SystemInfo.deviceUniqueIdentifier)) {
			return true;
		} else {
			return false;
		}
	}

	public bool IsUserIdSameGameServiceId()
	{
		if (string.IsNullOrEmpty(Instance.GetPlayerId())) {
			return false;
		}

		if (Global.Instance.userId.Equals(Instance.GetPlayerId())) {
			return true;
		} else {
			return false;
		}
	}

	// Handler
	private void OnPlayerConnected()
	{
		ActionGameServiceConnected();
		m_NeedWaitLoaded = false;

		if (IsUserIdSameDeviceId()) {
			if (!string.IsNullOrEmpty(Instance.GetPlayerId())) {
				Global.Instance.userId = Instance.GetPlayerId();
				Global.Instance.SaveResources();
			}
		} else if (!IsUserIdSameGameServiceId()) {
			GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_OtherLogin"], true, ResetGameAndGotoLogo, null);

			SetLastAccessCloudTimestamp(0);
			m_ConnectedCallback = null;
			return;
		}

		UM_GameServiceManager.Instance.LoadAchievementsInfo();
		SubmitHighScores();

		if (m_ConnectedCallback != null) {
			m_ConnectedCallback();
			m_ConnectedCallback = null;
		}
	}

	private void ResetGameAndGotoLogo()
	{
		Global.Instance.ResetGame();
		GlobalUi.Instance.sceneLoader.GotoLogo();
		Global.Instance.userId = Instance.GetPlayerId();
	}

	private void OnPlayerDisconnected()
	{
		ActionGameServiceDisconnected();

		m_ConnectedCallback = null;

		if (m_DisconnectedCallback != null) {
			m_DisconnectedCallback();
			m_DisconnectedCallback = null;
		}
	}


	private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		GlobalUi.Instance.globalPopup.CloseBackgroundLoading();

		if (result.IsSuccess) {
			if (Global.Instance.isDeclinedLogin == true) {
				Global.Instance.isDeclinedLogin = false;
				Global.Instance.SaveOptions();
			}
		} else {
			if (result.code != GP_ConnectionResultCode.CANCELED) {
				Debug.Log("connection fail result code : " + result.code.ToString());
				if (Application.platform == RuntimePlatform.Android) {
					ShowToastNotification(GameData.Instance.text["Popup_LoginFail"]);
				}
			}
			if (Global.Instance.isDeclinedLogin == false) {
				Global.Instance.isDeclinedLogin = true;
				Global.Instance.SaveOptions();
			}
		}
	}

	public void CallAfterGameServiceConnected(ConnectedCallback connectedCallback)
	{
		if (IsGameServiceConnected()) {
			connectedCallback();
		} else {
			ConnectGameService(connectedCallback);
		}
	}

	public string GetPlayerId()
	{
		if (UM_GameServiceManager.Instance.Player != null) {
			return UM_GameServiceManager.Instance.Player.PlayerId;
		} else {
			return string.Empty;
		}
	}

	public string GetPlayerName()
	{
		if (UM_GameServiceManager.Instance.Player != null) {
			return UM_GameServiceManager.Instance.Player.Name;
		} else {
			return string.Empty;
		}		
	}

	//--------------------------------------
	//  Leaderboard
	//--------------------------------------

	private void SubmitHighScores()
	{
		Dictionary<string, BonusStageSaveData>.Enumerator e = Global.Instance.GetBonusStages().GetEnumerator();
		while (e.MoveNext()) {
			string key = e.Current.Key;
			int highScore = Global.Instance.GetBonusStageHighScore(key);

			if (highScore > 0 && GetCurrentPlayerScore(key) < highScore) {
				SubmitScore(key, highScore);
			}
		}
	}

	public void ShowLeaderboardsUI()
	{
		if (Application.platform == RuntimePlatform.Android) {
			CallAfterGameServiceConnected(UM_GameServiceManager.Instance.ShowLeaderBoardsUI);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
		}
	}

	public void ShowLeaderboardUI(string leaderboardId)
	{
		UM_GameServiceManager.Instance.ShowLeaderBoardUI(leaderboardId);
	}

	/// <summary>
	/// Submit a score to the specified leaderboard.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard id.</param>
	/// <param name="hiScore">Hi score.</param>
	public void SubmitScore(string leaderboardId, long hiScore)
	{
		UM_GameServiceManager.Instance.SubmitScore(leaderboardId, hiScore);
	}

	private void ActionScoreSubmitted(UM_LeaderboardResult result)
	{
		if (result.IsSucceeded) {
		} else {
			print("Score submission failed: " + result.Error.Code + " / " + result.Error.Description);
		}
	}

	/// <summary>
	/// Gets the current player score.
	/// </summary>
	/// <returns>The current player score.</returns>
	/// <param name="leaderboardId">Leaderboard id.</param>
	public long GetCurrentPlayerScore(string leaderboardId)
	{
		UM_Score score = UM_GameServiceManager.Instance.GetCurrentPlayerScore(leaderboardId);
		if (score == null) {
			return 0;
		} else {
			return score.LongScore;
		}
	}

	/// <summary>
	/// Loads the player centered scores.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard id.</param>
	/// <param name="maxResults">Max results.</param>
	public void LoadPlayerCenteredScores(string leaderboardId, int maxResults = 5)
	{
		UM_GameServiceManager.Instance.LoadPlayerCenteredScores(leaderboardId, maxResults);
	}

	/// <summary>
	/// Loads the top scores.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard id.</param>
	/// <param name="maxResult">Max result.</param>
	public void LoadTopScores(string leaderboardId, int maxResult = 5)
	{
		UM_GameServiceManager.Instance.LoadTopScores(leaderboardId, maxResult);
	}

	public void ActionScoresListLoaded(UM_LeaderboardResult result)
	{
		RankingInfo rankingInfo = new RankingInfo();

		if (result.IsSucceeded) {
			UM_Leaderboard leaderBoard = result.Leaderboard;
			UM_Score myScore = leaderBoard.GetCurrentPlayerScore();
			List<UM_Score> scoresList = leaderBoard.GetScoresList();

			rankingInfo.loadResult = true;
			// A player with no score on the board gets an empty entry, shown as no score of theirs.
			if (myScore != null) {
				rankingInfo.playerScoreInfo = new ScoreInfo(myScore.Rank, myScore.Player.Name, myScore.LongScore);
			} else {
				rankingInfo.playerScoreInfo = new ScoreInfo(0, string.Empty, 0);
			}
			rankingInfo.otherScoreInfoList = new List<ScoreInfo>();

			for (int i = 0; i < scoresList.Count; i++)
			{
				ScoreInfo scoreInfo = new ScoreInfo(scoresList[i].Rank, scoresList[i].Player.Name, scoresList[i].LongScore);
				rankingInfo.otherScoreInfoList.Add(scoreInfo);
			}
			rankingInfo.otherScoreInfoList.Sort(delegate(ScoreInfo user1, ScoreInfo user2) 
			{
				return user1.rank.CompareTo(user2.rank); 
			});
		} else {
			print("Load score List failed: " + result.Error.Code + " / " + result.Error.Description);
			rankingInfo.loadResult = false;
		}

		ActionRankingListLoaded(rankingInfo);
	}

	//--------------------------------------
	//  Achievements
	//--------------------------------------
	private void ActionAchievementsInfoLoaded(UM_Result result)
	{
		if (result.IsSucceeded) {
			UnlockAchievements();
		} else {
			print("AchievementsInfoLoaded failed: " + result.Error.Code);
		}
	}

	private void UnlockAchievements()
	{
		Dictionary<string, AchievementSaveData> achievements = Global.Instance.GetAchievements();

		foreach (KeyValuePair<string, AchievementSaveData> pair in achievements) {
			string achievementId = pair.Key;
			AchievementInfo infoData = GameData.Instance.achievements[achievementId];
			if (!string.IsNullOrEmpty(infoData.androidId) || !string.IsNullOrEmpty(infoData.iOSId)) {
				if (UM_GameServiceManager.Instance.GetAchievementProgress(achievementId) < 100) {
					UM_GameServiceManager.Instance.UnlockAchievement(achievementId);
				}
			}
		}
	}

	public void ShowAchievementsUI()
	{
		if (Application.platform == RuntimePlatform.Android) {
			CallAfterGameServiceConnected(UM_GameServiceManager.Instance.ShowAchievementsUI);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			UM_GameServiceManager.Instance.ShowAchievementsUI();
		}
	}

	public void ResetAchievements()
	{
		UM_GameServiceManager.Instance.ResetAchievements();
	}

	public void UnlockAchievement(string achievementId)
	{
		UM_Achievement achievement = UltimateMobileSettings.Instance.GetAchievementById(achievementId);
		if (achievement != null) {
			UM_GameServiceManager.Instance.UnlockAchievement(achievementId);
		}
	}
	//--------------------------------------
	//  Notification
	//--------------------------------------

	public void ScheduleLocalNotification(string title, string message, int seconds)
	{
		if (!Global.Instance.isLocalNotification) {
			return;
		}
		UM_NotificationController.Instance.ScheduleLocalNotification(title, message, seconds);
	}

	public void CancelAllLocalNotifications()
	{
		AndroidNotificationManager.Instance.HideAllNotifications();
		UM_NotificationController.Instance.CancelAllLocalNotifications();
	}

	//--------------------------------------
	//  Cloud
	//--------------------------------------
	private void SetLastAccessCloudTimestamp(long lastSavedTimestamp)
	{
		PlayerPrefs.SetString("LastSavedTimestamp", lastSavedTimestamp.ToString());
	}

	private long GetLastAccessCloudTimestamp()
	{
		long retLong = 0;
		bool isLong = Int64.TryParse(PlayerPrefs.GetString("LastSavedTimestamp"), out retLong);

		if (isLong == false) {
			return 0;
		}

		return retLong;
	}

	public void SaveDataToCloud_Manual()
	{
		SaveDataToCloud (SaveType.Manual);
	}

	public void SaveDataToCloud_Auto()
	{
		if (Global.Instance.isAutoCloudSave == false)
			return;
		
		SaveDataToCloud (SaveType.Auto);
	}

	private void SaveDataToCloud(SaveType saveType)
	{
		// An automatic save is skipped while a cloud load is pending, so the loaded snapshot is still applied.
		if (saveType == SaveType.Auto && (m_State == State.Loading || m_State == State.LoadingConflict)) {
			return;
		}

		m_State    = State.Saving;
		m_SaveType = saveType;

		if (Application.platform == RuntimePlatform.Android) {
			if (IsGameServiceConnected() == false) {
				m_State = State.Idle;
				if (m_SaveType == SaveType.Manual) {
					CallAfterGameServiceConnected(SaveDataToCloud_Manual);
				}
				return;
			}

			if (m_SaveType == SaveType.Manual) {
				GlobalUi.Instance.globalPopup.ShowLoadingPopup(GameData.Instance.text["Popup_Saving"]);

				GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded_ForSave;

				// Only purpose is checking saved data.
				GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();
			} else {
				ActionNewGameSaveRequest();
			}
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if (m_IsAppleCloudInitialized == false) {
				m_State = State.Idle;

				if (m_SaveType == SaveType.Manual) {
					GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_InitFailiCloud"], true, null, null);
				}
				return;
			}

			if (m_SaveType == SaveType.Manual) {
				StartCoroutine(
					Utils.CheckInternetConnection((isConnected) =>{
						if(isConnected) {
							if (IsUserIdSameDeviceId()) {
								m_State = State.Idle;
								GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_LoginNotice_GameCenter"], true, null, null);
							} else {
								GlobalUi.Instance.globalPopup.ShowLoadingPopup(GameData.Instance.text["Popup_Saving"]);
								ActionNewGameSaveRequest ();
							}
						} else {
							m_State = State.Idle;
							GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_NetworkError"], true, null, null);
							Debug.Log(GameData.Instance.text["Popup_NetworkError"]);
						}
					})
				);
			} else {
				if (IsUserIdSameDeviceId()) {
					m_State = State.Idle;
					return;
				}

				ActionNewGameSaveRequest ();
			}
		} else {
			if (m_SaveType == SaveType.Manual) {
				GlobalUi.Instance.globalPopup.ShowLoadingPopup(GameData.Instance.text["Popup_Saving"]);
			}
			ActionNewGameSaveRequest ();
		}
	}

	private void LoadDataFromCloud_FirstLoad()
	{
		LoadDataFromCloud(LoadType.FirstLoad);
	}

	public void LoadDataFromCloud_InMenu()
	{
		LoadDataFromCloud(LoadType.InMenu);
	}

	private void LoadDataFromCloud(LoadType loadType)
	{
		if (m_NeedWaitLoaded) {
			return;
		}

		if (m_State != State.Idle && loadType == LoadType.InMenu) {
			ShowToastNotification(GameData.Instance.text["Popup_WaitingForSync"]);
			return;
		}

		m_State          = State.Loading;
		m_NeedWaitLoaded = true;
		m_LoadType       = loadType;

		if (Application.platform == RuntimePlatform.Android) {
			if (IsGameServiceConnected() == false) {
				m_NeedWaitLoaded = false;
				m_State = State.Idle;
				if (m_LoadType == LoadType.InMenu) {
					CallAfterGameServiceConnected(LoadDataFromCloud_InMenu);
				}
				return;
			}

			GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;

			if (m_LoadType == LoadType.InMenu) {
				GlobalUi.Instance.globalPopup.ShowLoadingPopup(GameData.Instance.text["Popup_Loading"]);
			}

			GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if (m_IsAppleCloudInitialized == false) {
				m_NeedWaitLoaded = false;
				m_State = State.Idle;

				if (m_LoadType == LoadType.InMenu) {
					GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_InitFailiCloud"], true, null, null);
				}
				return;
			}

			if (m_LoadType == LoadType.InMenu) {
				StartCoroutine(
					Utils.CheckInternetConnection((isConnected) =>{
						if(isConnected) {
							if (IsUserIdSameDeviceId()) {
								m_NeedWaitLoaded = false;
								m_State = State.Idle;
								GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_LoginNotice_GameCenter"], true, null, null);
							} else {
								GlobalUi.Instance.globalPopup.ShowLoadingPopup(GameData.Instance.text["Popup_Loading"]);
								LoadAppleCloud(Global.Instance.userId);
							}
						} else {
							m_NeedWaitLoaded = false;
							m_State = State.Idle;
							GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_NetworkError"], true, null, null);
							Debug.Log(GameData.Instance.text["Popup_NetworkError"]);
						}
					})
				);
			} else {
				if (IsUserIdSameDeviceId()) {
					m_NeedWaitLoaded = false;
					m_State = State.Idle;
					return;
				}

				LoadAppleCloud(Global.Instance.userId);
			}
		} else {
			if (m_LoadType == LoadType.InMenu) {
				GlobalUi.Instance.globalPopup.ShowLoadingPopup(GameData.Instance.text["Popup_Loading"]);
			}
			LoadAppleCloud(Global.Instance.userId);
		}
	}

	private void ActionAvailableGameSavesLoaded_ForSave(GooglePlayResult result)
	{
		GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded_ForSave;

		if (result.IsSucceeded) {
			ActionNewGameSaveRequest();
		} else {
			m_State = State.Idle;
			GlobalUi.Instance.globalPopup.CloseLoadingPopup();
			GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_NetworkError"], true, null, null);
			Debug.Log (GameData.Instance.text["Popup_NetworkError"]);
		}
	}

	private void ActionAvailableGameSavesLoaded(GooglePlayResult result)
	{
		m_NeedWaitLoaded = false;

		if (m_LoadType == LoadType.InMenu) {
			GlobalUi.Instance.globalPopup.CloseLoadingPopup();
		}

		GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;

		if (result.IsSucceeded) {
			if (GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count > 0) {
				m_GoogleCloudMeta.LastModifiedTimestamp = 0;
				for (int i=0; i < GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count; i++)
				{
					if (m_GoogleCloudMeta.LastModifiedTimestamp < GooglePlaySavedGamesManager.Instance.AvailableGameSaves[i].LastModifiedTimestamp) {
						m_GoogleCloudMeta = GooglePlaySavedGamesManager.Instance.AvailableGameSaves[i];
					}
				}

				if (m_LoadType == LoadType.FirstLoad) {
					if (m_GoogleCloudMeta.LastModifiedTimestamp > GetLastAccessCloudTimestamp()) {
						OnLoadPopup(m_LoadType);
					} else {
						m_State = State.Idle;
					}
				} else {
					OnLoadPopup(m_LoadType);
				}
			} else {
				m_State = State.Idle;

				if (m_LoadType == LoadType.InMenu) {
					GlobalUi.Instance.globalPopup.CloseLoadingPopup();
					GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_NoSavedData"], true, null, null);
				}
				Debug.Log(GameData.Instance.text["Popup_NoSavedData"]);
			}
		} else {
			m_State = State.Idle;

			if (m_LoadType == LoadType.InMenu) {
				GlobalUi.Instance.globalPopup.CloseLoadingPopup();
				GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_NetworkError"], true, null, null);
			}
			Debug.Log(GameData.Instance.text["Popup_NetworkError"]);
		}
	}

	private void OnLoginCloudLoadPopup()
	{
		OnLoadPopup(LoadType.FirstLoad);
	}

	private void OnLoadPopup(LoadType loadType)
	{
		string playTimeString = string.Empty;
		string snapshotDescription = string.Empty;
		string message = string.Empty;

		if (Application.platform == RuntimePlatform.Android) {
			playTimeString      = Utils.TimeToString(TimeSpan.FromMilliseconds(m_GoogleCloudMeta.TotalPlayedTime));
			snapshotDescription = m_GoogleCloudMeta.Description;

			message = MakeLoadMessage(loadType, playTimeString, snapshotDescription);
		} else {
			playTimeString      = Utils.TimeToString(TimeSpan.FromMilliseconds(m_AppleCloudResourceData.totalPlayTime));
			snapshotDescription = m_AppleCloudResourceData.cloudSaveDescription;

			message = MakeLoadMessage(loadType, playTimeString, snapshotDescription);
		}

		if (loadType == LoadType.InMenu) {
			GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(message, false, StartLoadData, OnDataLoadCancel);
		} else {
			GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(message, false, StartLoadData, OnDataLoadCancelWarning);
		}
	}

	private string MakeLoadMessage(LoadType loadType, string playTime, string description)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(loadType == LoadType.InMenu ? GameData.Instance.text["Popup_LoadData"] : GameData.Instance.text["Popup_LoadLastData"]);
		sb.Append("\n\n");
		sb.Append(description);
		sb.Append("\n");
		sb.Append(GameData.Instance.text["Popup_LoadData_PlayTime"]);
		sb.Append(" ");
		sb.Append(playTime);
		sb.Append("\n\n");
		sb.Append(GameData.Instance.text["Popup_LoadData_Warning"]);

		return sb.ToString();
	}

	private void OnDataLoadCancelWarning()
	{
		GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_CancelLoad_Warning"], false, OnDataLoadCancel, OnLoginCloudLoadPopup);
	}

	private void OnDataLoadCancel()
	{
		m_State = State.Idle;
	}

	private void StartLoadData()
	{
		if (Application.platform == RuntimePlatform.Android) {
			GooglePlaySavedGamesManager.Instance.LoadSpanshotByName (m_GoogleCloudMeta.Title);

			GlobalUi.Instance.globalPopup.ShowLoadingPopup(GameData.Instance.text["Popup_Loading"], 30.0f);
		} else {
			m_State = State.Idle;
			ApplyLoadedCloudData(m_AppleCloudData);
			SetLastAccessCloudTimestamp (Utils.ConvertToUnixTimestamp (UnbiasedTime.Instance.Now ()));
		}
	}

	private void ActionGameSaveLoaded(GP_SpanshotLoadResult result)
	{
		if (result.IsSucceeded) {
			switch (m_State) {
			case State.Loading:
			case State.LoadingConflict:
				m_State = State.Idle;
				GlobalUi.Instance.globalPopup.CloseLoadingPopup();
				ApplyLoadedCloudData(result.Snapshot.stringData);
				break;
			case State.SavingConflict:
				ActionNewGameSaveRequest();
				break;
			default:
				m_State = State.Idle;
				GlobalUi.Instance.globalPopup.CloseLoadingPopup();
				break;
			}

			SetLastAccessCloudTimestamp (result.Snapshot.meta.LastModifiedTimestamp);
		} else {
			m_State = State.Idle;
			GlobalUi.Instance.globalPopup.CloseLoadingPopup();
			GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_NetworkError"], true, null, null);
			Debug.Log (GameData.Instance.text["Popup_NetworkError"]);
		}
	}

	private void ApplyLoadedCloudData(string data)
	{
		Global.Instance.LoadCloudData (data, Global.Instance.userId);
	}

	//------------------------
	// Android
	//------------------------
	public void ShowSavedGamesUI()
	{
		GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("See My Saves", 1, true, true);
	}

	private void ActionNewGameSaveRequest()
	{
		if (Application.platform == RuntimePlatform.Android) {
			StartCoroutine(SaveDataToGoogleCloud());
		} else {
			StartCoroutine(SaveDataToAppleCloud());
		}
	}

	private IEnumerator SaveDataToGoogleCloud()
	{
		yield return new WaitForEndOfFrame();

		int width  = Screen.width;
		int height = Screen.width / 2;
		Texture2D screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
		screenshot.ReadPixels(new Rect(0, Screen.height / 4, width, height), 0, 0);
		screenshot.Apply();

		string currentSaveName = k_SaveName;
		string description    = MakeSaveDescription();

		Global.Instance.cloudSaveDescription = description;
		Global.Instance.cloudSaveTimestamp   = Utils.ConvertToUnixTimestamp(UnbiasedTime.Instance.Now());
		Global.Instance.SaveResources();

		long totalPlayedTime  = Global.Instance.totalPlayTime;
		string snapshotData   = Global.Instance.SaveCloudData(Global.Instance.userId);

		GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(currentSaveName, description, screenshot, snapshotData, totalPlayedTime);
		GameObject.Destroy(screenshot);
	}

	private void ActionGameSaveResult(GP_SpanshotLoadResult result)
	{
		m_State = State.Idle;
		GlobalUi.Instance.globalPopup.CloseLoadingPopup();

		if (result.IsSucceeded) {
			SetLastAccessCloudTimestamp(result.Snapshot.meta.LastModifiedTimestamp);

			if (m_SaveType == SaveType.Auto) {
			} else {
				GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_SaveSuccess"], true, null, null);
			}
		} else {
			Debug.Log("Save data failed with code: " + result.Message);
		}
	}

	//------------------------
	// iOS
	//------------------------
	private IEnumerator SaveDataToAppleCloud()
	{
		yield return new WaitForEndOfFrame();

		Global.Instance.cloudSaveDescription = MakeSaveDescription();
		Global.Instance.cloudSaveTimestamp   = Utils.ConvertToUnixTimestamp(UnbiasedTime.Instance.Now());
		Global.Instance.SaveResources();

		string snapshotData = Global.Instance.SaveCloudData(Global.Instance.userId);
		SaveAppleCloud(Global.Instance.userId, snapshotData);

		SetLastAccessCloudTimestamp(Global.Instance.cloudSaveTimestamp);

		m_State = State.Idle;
		GlobalUi.Instance.globalPopup.CloseLoadingPopup();
		if (m_SaveType == SaveType.Manual) {
			GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_SaveSuccess"], true, null, null);
		}
	}

	private string MakeSaveDescription()
	{
		string stageName      = GameData.Instance.text[GameData.Instance.stages[Global.Instance.stageId].subtitleNameTextId];
		StringBuilder sb      = new StringBuilder();

		sb.Append(GameData.Instance.text["ServicesSaveDate"]);
		sb.Append(UnbiasedTime.Instance.Now().ToString(" MM/dd/yyyy h:mm:ss tt"));
		sb.Append("\n");

		sb.Append(GameData.Instance.text["ServicesSaveStage"]);
		sb.Append(" ");
		sb.Append(stageName);
		sb.Append("\n");

		sb.Append(GameData.Instance.text["Gold"]);
		sb.Append(": ");
		sb.Append((int)Global.Instance.totalGold);
		sb.Append(", ");
		sb.Append(GameData.Instance.text["Coin"]);
		sb.Append(": ");
		sb.Append((int)Global.Instance.platinumCoin);

		return sb.ToString();
	}

	private void ActionConflict(GP_SnapshotConflict result)
	{
		if (m_State == State.Loading) {
			m_State = State.LoadingConflict;
		} else if (m_State == State.Saving) {
			m_State = State.SavingConflict;
		}

		ShowToastNotification(GameData.Instance.text["Popup_SaveDataConflict"]);

		GP_Snapshot localData  = result.Snapshot;
		GP_Snapshot remoteData = result.ConflictingSnapshot;

		GP_Snapshot dataForResolve = localData;
		if (localData.meta.LastModifiedTimestamp < remoteData.meta.LastModifiedTimestamp) {
			//local data is older it should be replaced with the remote
			dataForResolve = remoteData;
		}

		result.Resolve(dataForResolve);
	}


	// Manual Operation

	/// <summary>
	/// Removes the "SavedGame" data.
	/// </summary>
	public void RemoveGoogleCloud()
	{
		RemoveGoogleCloud(k_SaveName);
	}

	/// <summary>
	/// Removes the specified snapshotName.
	/// </summary>
	/// <param name="snapshotName">Snapshot name.</param>
	public void RemoveGoogleCloud(string snapshotName)
	{
		GooglePlaySavedGamesManager.Instance.DeleteSpanshotByName (snapshotName);
	}

	private void ActionGameSaveRemoved(GP_DeleteSnapshotResult result)
	{
		if (result.IsSucceeded) {
			ShowToastNotification("Snapshot removed Successfully.");
		} else {
			ShowToastNotification("Snapshot remove failed with code: " + result.Response);
		}
	}

	// Apple Cloud Manager
	private void OnCloundInitAction(ISN_Result result)
	{
		if (result.IsSucceeded) {
			Debug.Log("Initialization Success!");
			m_IsAppleCloudInitialized = true;
		} else {
			Debug.Log("Initialization Failed!");
			m_IsAppleCloudInitialized = false;
		}
	}

	private void HandleOnStoreDidChangeExternally(List<iCloudData> changedData) {
	}
		
	private void LoadAppleCloud(string key)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			ISN_Singleton<iCloudManager>.Instance.requestDataForKey(key);
		} else {
			m_NeedWaitLoaded = false;
			m_State = State.Idle;

			if (FileIO.Exists (key)) {
				object data = FileIO.Load (key);

				if (data != null) {
					OnCloudDataReceivedAction(new iCloudData(key, (string)data));
				}
			} else {
				if (m_LoadType == LoadType.InMenu) {
					GlobalUi.Instance.globalPopup.CloseLoadingPopup();

					GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_NoSavedData"], true, null, null);
				}
				Debug.Log(GameData.Instance.text["Popup_NoSavedData"]);
			}
		}
	}

	private void OnCloudDataReceivedAction(iCloudData data)
	{
		m_NeedWaitLoaded = false;
		m_State          = State.Idle;

		if (m_LoadType == LoadType.InMenu) {
			GlobalUi.Instance.globalPopup.CloseLoadingPopup();
		}

		bool isLoaded = false;

		if (data != null && !data.IsEmpty && data.key == Global.Instance.userId && data.stringValue.Length * 6 % 8 == 0) {
			m_AppleCloudData = Utils.Utf8ToString (data.bytesValue);
			if (!string.IsNullOrEmpty (m_AppleCloudData)) {
				m_AppleCloudResourceData = Global.Instance.ExtractResourceFromCloudData (m_AppleCloudData, Global.Instance.userId);
				if (m_AppleCloudResourceData != null) {
					isLoaded = true;

					if (m_LoadType == LoadType.FirstLoad) {
						if (m_AppleCloudResourceData.cloudSaveTimestamp > GetLastAccessCloudTimestamp()) {
							OnLoadPopup (m_LoadType);
						}
					} else {
						OnLoadPopup (m_LoadType);
					}
				}
			}
		}

		if (isLoaded == false) {
			m_AppleCloudData = null;
			if (m_LoadType == LoadType.InMenu) {
				GlobalUi.Instance.globalPopup.ShowSystemPopupPanel(GameData.Instance.text["Popup_NoSavedData"], true, null, null);
			}
			Debug.Log(GameData.Instance.text["Popup_NoSavedData"]);
		}
	}

	private void SaveAppleCloud(string key, string stringData)
	{
		byte[] data = Utils.StringToUtf8 (stringData);

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			ISN_Singleton<iCloudManager>.Instance.setData(key, data);
		} else {
			string saveText = Convert.ToBase64String (data);
			FileIO.Save (saveText, key);
		}
	}

	public delegate void AppLicenseFinishCallback();
	public delegate void ConnectedCallback();
	public delegate void DialogCancelCallback();
	public delegate void DialogOkCallback();
	public delegate void DisconnectedCallback();
	public delegate void MessageCallback();

	public enum LoadType
	{
		FirstLoad = 0,
		InMenu = 1,
	}

	public enum SaveType
	{
		Manual = 0,
		Auto = 1,
	}

	public enum State
	{
		Idle = 0,
		Saving = 1,
		SavingConflict = 2,
		Loading = 3,
		LoadingConflict = 4,
	}
}
#endif
