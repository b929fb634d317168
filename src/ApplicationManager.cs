/*
 * Keeps one persistent manager for app-wide lifecycle work: back-key handling, local notification
 * scheduling and a device storage check. Instance creates it lazily from a Resources prefab and
 * keeps it alive across scene loads. When the app pauses or quits, the SetLocalNotification_
 * helpers each work out delays in seconds from saved game state and hand them to NativeManager; on
 * resume all pending notifications are cancelled. Popups push callbacks onto a back-event list,
 * and once Init has run, Update calls the newest one on Escape or shows an exit-game dialog when
 * none applies.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ApplicationManager : MonoBehaviour
{
	private static ApplicationManager m_Instance = null;
	public static ApplicationManager Instance 
    {
		get 
        {
			if(m_Instance != null)
            {
                return m_Instance;
            }

			// First access loads the prefab and instantiates it; Awake runs during Instantiate, so
			// the back-event list already exists when the getter returns.
			GameObject singletonObject = Resources.Load<GameObject>( "Singletons/ApplicationManager" ); 
			m_Instance = Instantiate( singletonObject ).GetComponent( typeof( ApplicationManager ) ) as ApplicationManager;
			DontDestroyOnLoad( m_Instance.gameObject );
			m_Instance.gameObject.name = "(self singleton)" + m_Instance.gameObject.name;

			return m_Instance;
		}
	}

    public bool isInitialized
    {
        get
        {
            return m_IsInitialized;
        }
    }

    public delegate void OnBackEvent();
    /// <summary>
    /// Used as a stack: Escape invokes the entry added last. Entries stay until CancelBackKeyEvent
    /// or ClearBackKeyEvent removes them.
    /// </summary>
    private List<OnBackEvent> m_BackEventList;
    
	private bool m_IsInitialized = false;
    private bool m_InitHaveEnoughDeviceSpace = false;

	void Awake()
    {
        m_BackEventList = new List<OnBackEvent>();
	}

    /// <summary>
    /// Repeated calls return at once, so notifications are cancelled here only on the first call.
    /// Update ignores Escape until this has run.
    /// </summary>
    public void Init()
    {
        if(m_IsInitialized)
        {
            return;
        }

        m_IsInitialized = true;


        NativeManager.Instance.CancelAllLocalNotifications();
    }

    /// <summary>
    /// Only a true result is cached; after a false result every call runs the check with argument 4
    /// again.
    /// </summary>
    public bool CheckRemainDeviceSpace()
    {
        if(m_InitHaveEnoughDeviceSpace)
        {
            return true;
        }
            
        m_InitHaveEnoughDeviceSpace = Utils.CheckEnoughSaveSpace( 4 );

        return m_InitHaveEnoughDeviceSpace;
    }


	/// <summary>
	/// Pausing resets the joystick if a stage is loaded, adds to total play time and schedules
	/// notifications. Resuming restarts the play timer and cancels every notification, so the
	/// scheduled ones can fire only between a pause and the next resume. On iPhone, iCloud setup
	/// runs again on resume if NativeManager reports it has not finished.
	/// </summary>
	void OnApplicationPause( bool pause )
	{
		if(pause)
		{
            if(SceneSingleton<StageManager>.hasInstance)
			    SceneSingleton<StageManager>.Instance.floatingJoystick.Reset();

			Global.Instance.IncreaseTotalPlayTime();

            ScheduleLocalNotifications();
        }
		else
		{
			Global.Instance.ResetPlayTimer();

            NativeManager.Instance.CancelAllLocalNotifications();

            Utils.CheckEnoughSaveSpace( 4 );

            if(Application.platform == RuntimePlatform.IPhonePlayer && !NativeManager.Instance.iCloudInitialized)
                iCloudManager.Instance.init();
        }
	}

    /// <summary>
    /// Each helper decides on its own whether to schedule anything, and every delay it passes
    /// counts from now.
    /// </summary>
    private void ScheduleLocalNotifications()
    {
        SetLocalNotification_Weapon();
        SetLocalNotification_DailyBox();
        SetLocalNotification_Fuel();
        SetLocalNotification_RookiePack();
        SetLocalNotification_CobraPack();
        SetLocalNotification_GameMode();
    }

    private void SetLocalNotification_Weapon()
    {
        List<int> notificationTimes = new List<int>();
        Dictionary<int, bool> isDevelopDictionary = new Dictionary<int, bool>();

        foreach(KeyValuePair<string,WeaponSaveData> item in Global.Instance.GetWeapons())
        {
            string name = item.Key;
            WeaponSaveData saveData = item.Value;
            // Only weapons in the Developing state produce a notification; the delay is the time
            // left on the upgrade step at index nextUpgradeCount.
            if (saveData.state != Global.WeaponState.Developing)
                continue;

            // The remaining time is in whole seconds and is used as the dictionary key, so two
            // weapons finishing in the same second share one entry.
            int remainTime = (int)Utils.GetRemainTime(saveData.developStartTime, GameData.Instance.weapons[name].upgradeInfoArray[(int)saveData.nextUpgradeCount].time).TotalSeconds;
            if(remainTime > 0)
            {
                notificationTimes.Add(remainTime);

                // A nextUpgradeCount of 0 picks the develop message below, any other value the
                // upgrade message.
                isDevelopDictionary[remainTime] = saveData.nextUpgradeCount == 0 ? true : false;
            }
        }

        if (notificationTimes.Count == 0)
            return;

        // 발송 시각 차이가 1분 미만이면 최초를 제외하고 나머지 제거.
        if (notificationTimes.Count > 1)
        {
            notificationTimes.Sort();

            List<int> removeTimes = new List<int>();
            // Every later time within 60 seconds of any earlier one is marked, even if that
            // earlier one is itself marked: sorted 100, 130, 170 marks 130 (30 after 100) and 170
            // (40 after 130), leaving only 100.
            for (int i = 0; i < notificationTimes.Count - 1; ++i)
            {
                for (int j = i + 1; j < notificationTimes.Count; ++j)
                {
                    if(notificationTimes[j] - notificationTimes[i] < 60)
                    {
                        removeTimes.Add( notificationTimes[j] );
                    }
                }
            }

            for (int i = 0; i < removeTimes.Count; ++i)
            {
                notificationTimes.Remove( removeTimes[i] );
            }
        }

        string text = string.Empty;
        for (int i = 0; i < notificationTimes.Count; ++i)
        {
            // Each remaining time is still a key in isDevelopDictionary, because every time added
            // to the list was also stored there.
            if(isDevelopDictionary[notificationTimes[i]])
            {
                text = GameData.Instance.text["LocalNotification_Weapon_Develop"];
            }
            else
            {
                text = GameData.Instance.text["LocalNotification_Weapon_Upgrade"];
            }

            NativeManager.Instance.ScheduleLocalNotification( GameData.Instance.text["GameTitle"], text, notificationTimes[i] );
        }
    }

    private void SetLocalNotification_DailyBox()
    {
        // Nothing is scheduled until the "ClearStageRifleSoldiers" menu dialogue has been
        // recorded.
        if(!Global.Instance.ContainMenuDialogue( "ClearStageRifleSoldiers" ))
        {
            return;
        }

        // Values are hours, multiplied by 3600 below; each one pairs by index with
        // localNotificationArray, so both arrays must keep the same length.
        int[] dayArray = { 12, 24, 48, 96, 144, 360, 720 };
        string[] localNotificationArray = { "LocalNotification_DailyBox_FullAfter12", "LocalNotification_DailyBox_FullAfter24", "LocalNotification_DailyBox_FullAfter48", "LocalNotification_DailyBox_FullAfter96", "LocalNotification_DailyBox_FullAfter144", "LocalNotification_DailyBox_FullAfter360", "LocalNotification_DailyBox_FullAfter360" };

        int charge = (int)Global.Instance.dailyBoxCount;
        TimeSpan chargeElapseTime = Utils.GetElapsedTime( Global.Instance.dailyBoxChargeTime );

        // Seconds until the current charge cycle completes: with a charge time of 3600 and 4000
        // seconds elapsed, 4000 % 3600 = 400, giving 3600 - 400 = 3200.
        int chargeRemainTime = GameData.Instance.etc.dailyBoxChargeTime - (int)(chargeElapseTime.TotalSeconds % GameData.Instance.etc.dailyBoxChargeTime);

        if (charge < 1)
        {
            // 보상 시각에 대한 통지
            int n = 1 - charge;
            // One completion notice per missing charge, spaced one charge time apart: a charge of
            // -1 gives n = 2, with notices at 3200 and 6800 seconds in the example above.
            for (int j = 0; j < n; ++j )
            {
                NativeManager.Instance.ScheduleLocalNotification( GameData.Instance.text["GameTitle"], GameData.Instance.text["LocalNotification_DailyBox_Complete"],
                                                                  chargeRemainTime + GameData.Instance.etc.dailyBoxChargeTime * j );
            }

            // N시간 동안 보상을 받지 않았을 경우에 대한 통지
            for (int i = 0; i < dayArray.Length; ++i)
            {
                // Reminders count from the last completion notice, so with n = 2 the 12-hour
                // reminder lands at 3200 + 3600 + 43200 seconds.
                int time = chargeRemainTime + (n - 1) * GameData.Instance.etc.dailyBoxChargeTime + dayArray[i] * 3600;
                NativeManager.Instance.ScheduleLocalNotification( GameData.Instance.text["GameTitle"], 
                                                                  GameData.Instance.text[localNotificationArray[i]],
                                                                  time );
            }
        }
        else
        {
            for (int i = 0; i < dayArray.Length; ++i)
            {
                // With a charge already available, reminders count straight from now.
                int time = dayArray[i] * 3600;
                NativeManager.Instance.ScheduleLocalNotification( GameData.Instance.text["GameTitle"], GameData.Instance.text[localNotificationArray[i]], time );
            }
        }
    }

    private void SetLocalNotification_Fuel()
    {
        // Fuel is considered only when it is at or below the configured minimum.
        if((int)Global.Instance.GetFuel() <= GameData.Instance.etc.fuelLocalNotificationMin)
        {
            int remainChargeCount = (int)GameData.Instance.levels[(int)Global.Instance.level].maxFuel - (int)Global.Instance.GetFuel();

            if (remainChargeCount <= 0)
                return;


            TimeSpan chargeElapseTime = Utils.GetElapsedTime( Global.Instance.fuelChargeTime );

            int chargeRemainTime = GameData.Instance.etc.fuelChargeTime - (int)(chargeElapseTime.TotalSeconds % GameData.Instance.etc.fuelChargeTime);
            // Time until the tank is full: the current cycle's remainder plus one charge time per
            // further unit. A charge time of 300, 1000 seconds elapsed and 3 units missing gives
            // 300 - 100 = 200, then 200 + 300 * 2 = 800.
            int fullChargeTime = chargeRemainTime + GameData.Instance.etc.fuelChargeTime * (remainChargeCount - 1);

            NativeManager.Instance.ScheduleLocalNotification(GameData.Instance.text["GameTitle"], GameData.Instance.text["LocalNotification_Fuel"], fullChargeTime );
        }
    }

    private void SetLocalNotification_RookiePack()
    {
        if(!Global.Instance.CanShowRookiePack())
        {
            return;
        }

        int[] localNotificationTimeArray = { 3, 24 };
        string[] localNotificationLangCodeArray = { "LocalNotification_RookiePack_Left3", "LocalNotification_RookiePack_Left24" };

        // Seconds left in the offer; notices go out 3 and 24 hours before its end, and any that
        // would already be past are skipped. With 36000 seconds left, only the 3-hour notice is
        // set, at 25200.
        int startTime = (int)Utils.GetRemainTime( Global.Instance.rookiePackStartTime, GameData.Instance.etc.rookiePackTime ).TotalSeconds;
        for(int i = 0; i < localNotificationTimeArray.Length; ++i)
        {
            int time = startTime - localNotificationTimeArray[i] * 3600;
            if(time > 0)
            {
                NativeManager.Instance.ScheduleLocalNotification( GameData.Instance.text["GameTitle"],
                                                                  GameData.Instance.text[localNotificationLangCodeArray[i]],
                                                                  time );
            }
        }
    }

    private void SetLocalNotification_CobraPack()
    {
        if (!Global.Instance.CanShowRookiePack())
        {
            return;
        }

        int[] localNotificationTimeArray = { 3, 24 };
        string[] localNotificationLangCodeArray = { "LocalNotification_RookiePack_Left3", "LocalNotification_RookiePack_Left24" };

        // Same scheme as the rookie pack, measured from the cobra pack start time and duration.
        int startTime = (int)Utils.GetRemainTime( Global.Instance.cobraPackStartTime, GameData.Instance.etc.cobraPackTime ).TotalSeconds;
        for (int i = 0; i < localNotificationTimeArray.Length; ++i)
        {
            int time = startTime - localNotificationTimeArray[i] * 3600;
            if (time > 0)
            {
                NativeManager.Instance.ScheduleLocalNotification( GameData.Instance.text["GameTitle"],
                                                                  GameData.Instance.text[localNotificationLangCodeArray[i]],
                                                                  time );
            }
        }
    }

    private void SetLocalNotification_GameMode()
    {
        // Once "FirstEnterGameMode" is among the old menu dialogues, one notice is set at the
        // delay Utils.RemainTimeNext gives for Saturday and 11.
        if(Global.Instance.ContainOldMenuDialogue("FirstEnterGameMode"))
        {
            NativeManager.Instance.ScheduleLocalNotification(
                    GameData.Instance.text["GameTitle"],
                    GameData.Instance.text["LocalNotification_SpecialEvent"],
                    Utils.RemainTimeNext( DayOfWeek.Saturday, 11 ));
        }
    }

	public void SetBackKeyEvent( OnBackEvent backEvent )
    {
        // Delegate equality compares target and method, so registering the same method of the same
        // object again is ignored even when it arrives as a new delegate instance.
        if (m_BackEventList.Contains( backEvent ))
        {
            return;
        }

        m_BackEventList.Add( backEvent );
    }

    /// <summary>
    /// Removing a delegate that was never added does nothing.
    /// </summary>
    public void CancelBackKeyEvent( OnBackEvent backEvent )
    {
        if(m_BackEventList.Contains(backEvent))
        {
            m_BackEventList.Remove( backEvent );
        }
    }

    public void ClearBackKeyEvent()
    {
        m_BackEventList.Clear();
    }

	public void QuitGame()
	{
        // Notifications are scheduled here as well, since Application.Quit follows directly.
        ScheduleLocalNotifications();

		Application.Quit();
	}

	void Update()
	{
		if(!m_IsInitialized)
        {
            return;
        }

		if(Input.GetKeyUp(KeyCode.Escape))
		{
            if(ExistBackState())
            {
                // The callback stays in the list; a handler such as BasePopup.OnCancelEvent
                // removes its own entry.
                OnBackEvent backEvent = m_BackEventList[m_BackEventList.Count - 1];
                backEvent();
            }
            else
            {
                // QuitGame is the confirm action, so confirming schedules notifications and then
                // quits.
                NativeManager.Instance.ShowDialogPopup( GameData.Instance.text["Popup_Title_ExitGame"],
                                                        GameData.Instance.text["Popup_ExitGameMessage"],
                                                        this.QuitGame, null );
            }
		}
	}

	/// <summary>
	/// Returns false when no callback is registered or when the communication panel, the menu
	/// animation, the buy-weapon popup or the loading popup is showing; Update then opens the exit
	/// dialog instead of calling a callback.
	/// </summary>
	private bool ExistBackState()
	{
		if(m_BackEventList.Count <= 0)
		{
			return false;
		}

		if(SceneSingleton<MainMenuManager>.hasInstance && SceneSingleton<MainMenuManager>.Instance.communicationPanel.gameObject.activeSelf)
		{
			return false;
		}

		// 메뉴의 상하 Animation 체크
		if(SceneSingleton<MainMenuManager>.hasInstance && SceneSingleton<MainMenuManager>.Instance.isUpperLowerMenuAnimation)
		{
			return false;
		}

		// BuyWeaponPopupPanel 체크
		if(SceneSingleton<MainMenuPopupManager>.hasInstance && SceneSingleton<MainMenuPopupManager>.Instance.buyWeaponPopupPanel.isActiveAndEnabled)
		{
			return false;
		}

        // 로딩 팝업 체크
        if(GlobalUi.Instance.globalPopup.loadingPopup.gameObject.activeSelf)
        {
            return false;
        }

        return true;
	}
}
