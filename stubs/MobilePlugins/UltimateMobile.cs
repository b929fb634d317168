// Stand-in for Stan's Assets Ultimate Mobile (UM_* game services, location, notifications, settings):
// never signed in, locale from the machine's culture, local notifications kept in a list (no device).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public enum UM_ConnectionState
{
    DISCONNECTED,
    CONNECTING,
    CONNECTED,
}

public class UM_Error
{
    public UM_Error(int code, string description)
    {
        Code = code;
        Description = description;
    }

    public int Code { get; private set; }
    public string Description { get; private set; }
}

public class UM_Result
{
    public UM_Result(UM_Error error)
    {
        Error = error;
    }

    public bool IsSucceeded
    {
        get { return Error == null; }
    }

    public UM_Error Error { get; private set; }
}

public class UM_PlayerTemplate
{
    public string PlayerId { get; private set; }
    public string Name { get; private set; }
}

public class UM_Score
{
    public int Rank { get; private set; }
    public long LongScore { get; private set; }
    public UM_PlayerTemplate Player { get; private set; }
}

/// <summary>A loaded leaderboard; none is ever loaded here, as no one signs in.</summary>
public class UM_Leaderboard
{
    private UM_Score PlayerScore { get; set; }
    private List<UM_Score> Scores { get; set; } = new List<UM_Score>();

    public UM_Score GetCurrentPlayerScore()
    {
        return PlayerScore;
    }

    public List<UM_Score> GetScoresList()
    {
        return Scores;
    }
}

public class UM_LeaderboardResult : UM_Result
{
    public UM_LeaderboardResult(UM_Leaderboard leaderboard, UM_Error error) : base(error)
    {
        Leaderboard = leaderboard;
    }

    public UM_Leaderboard Leaderboard { get; private set; }
}

public class UM_Achievement
{
    public string Id { get; private set; }
}

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
    private const int k_NotSignedIn = 4;

    public static event Action OnPlayerConnected;
    public static event Action OnPlayerDisconnected;
    public static event Action<UM_LeaderboardResult> ActionScoreSubmitted;
    public static event Action<UM_LeaderboardResult> ActionScoresListLoaded;

    private UM_ConnectionState m_State = UM_ConnectionState.DISCONNECTED;

    public UM_ConnectionState ConnectionSate
    {
        get { return m_State; }
    }

    public bool IsConnected
    {
        get { return m_State == UM_ConnectionState.CONNECTED; }
    }

    /// <summary>The signed-in player: none, as no one ever signs in here.</summary>
    public UM_PlayerTemplate Player
    {
        get { return null; }
    }

    /// <summary>Sign-in goes through Google Play, which is missing on this device: it fails on a later frame.</summary>
    public void Connect()
    {
        if (m_State != UM_ConnectionState.DISCONNECTED)
        {
            return;
        }
        m_State = UM_ConnectionState.CONNECTING;
        GooglePlayConnection.Instance.Connect(OnConnectionResult);
    }

    private void OnConnectionResult(GooglePlayConnectionResult result)
    {
        m_State = result.IsSuccess ? UM_ConnectionState.CONNECTED : UM_ConnectionState.DISCONNECTED;
        if (result.IsSuccess && OnPlayerConnected != null)
        {
            OnPlayerConnected();
        }
    }

    public void Disconnect()
    {
        if (m_State != UM_ConnectionState.CONNECTED)
        {
            return;
        }
        m_State = UM_ConnectionState.DISCONNECTED;
        if (OnPlayerDisconnected != null)
        {
            OnPlayerDisconnected();
        }
    }

    public void LoadAchievementsInfo()
    {
        // Not signed in: there is no achievement state to load.
    }

    /// <summary>
    /// Fixed at 0 for every id, where the plug-in reports the loaded progress of a signed-in
    /// player.
    /// </summary>
    public float GetAchievementProgress(string achievementId)
    {
        return 0f;
    }

    public void UnlockAchievement(string achievementId)
    {
        Debug.Log("UM_GameServiceManager: not signed in, achievement not unlocked: " + achievementId);
    }

    public void ResetAchievements()
    {
        // Not signed in: nothing to reset.
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("UM_GameServiceManager: not signed in, no achievements UI.");
    }

    public void ShowLeaderBoardsUI()
    {
        Debug.Log("UM_GameServiceManager: not signed in, no leaderboards UI.");
    }

    public void ShowLeaderBoardUI(string leaderboardId)
    {
        Debug.Log("UM_GameServiceManager: not signed in, no leaderboard UI: " + leaderboardId);
    }

    /// <summary>
    /// Always null here, since no leaderboard is ever loaded.
    /// </summary>
    public UM_Score GetCurrentPlayerScore(string leaderboardId)
    {
        return null;
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        SA_LaterFrame.Run(() => Answer(ActionScoreSubmitted));
    }

    public void LoadPlayerCenteredScores(string leaderboardId, int maxResults)
    {
        SA_LaterFrame.Run(() => Answer(ActionScoresListLoaded));
    }

    public void LoadTopScores(string leaderboardId, int maxResults)
    {
        SA_LaterFrame.Run(() => Answer(ActionScoresListLoaded));
    }

    private static void Answer(Action<UM_LeaderboardResult> handler)
    {
        if (handler != null)
        {
            handler(new UM_LeaderboardResult(null, new UM_Error(k_NotSignedIn, "Player is not signed in")));
        }
    }
}

public class UM_LocaleInfo
{
    public UM_LocaleInfo(CultureInfo culture)
    {
        CountryCode = string.Empty;
        if (!string.IsNullOrEmpty(culture.Name))
        {
            try
            {
                CountryCode = new RegionInfo(culture.Name).TwoLetterISORegionName;
            }
            catch (ArgumentException)
            {
                // A neutral culture (a language alone) names no country.
            }
        }
    }

    /// <summary>Two-letter country code of the machine's culture; empty when it names none.</summary>
    public string CountryCode { get; private set; }
}

public class UM_Location : SA_Singleton<UM_Location>
{
    public static event Action<UM_LocaleInfo> OnLocaleLoaded;

    /// <summary>
    /// Reads the machine's current culture, and the event fires during this call, before GetLocale
    /// returns.
    /// </summary>
    public void GetLocale()
    {
        UM_LocaleInfo locale = new UM_LocaleInfo(CultureInfo.CurrentCulture);
        if (OnLocaleLoaded != null)
        {
            OnLocaleLoaded(locale);
        }
    }
}

public class UM_NotificationController : SA_Singleton<UM_NotificationController>
{
    private struct Scheduled
    {
        public int Id;
        public string Title;
        public string Message;
        public DateTime FireTime;
    }

    // Notifications waiting to fire; this device never shows them.
    private readonly List<Scheduled> m_Scheduled = new List<Scheduled>();
    private int m_LastId;

    /// <summary>
    /// The notification is only recorded and logged and never fires. The returned id counts up from
    /// 1 with each call, so the first two calls give 1 and then 2.
    /// </summary>
    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        Scheduled notification = new Scheduled();
        notification.Id = ++m_LastId;
        notification.Title = title;
        notification.Message = message;
        notification.FireTime = DateTime.Now.AddSeconds(seconds);
        m_Scheduled.Add(notification);
        Debug.Log("Local notification #" + notification.Id + " scheduled for " + notification.FireTime.ToString("yyyy-MM-dd HH:mm:ss") + ": " + title + " / " + message);
        return notification.Id;
    }

    public void CancelAllLocalNotifications()
    {
        m_Scheduled.Clear();
    }
}

public class UltimateMobileSettings
{
    private static UltimateMobileSettings s_Instance;

    private readonly List<UM_Achievement> m_Achievements = new List<UM_Achievement>();

    public static UltimateMobileSettings Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new UltimateMobileSettings();
            }
            return s_Instance;
        }
    }

    /// <summary>The achievements set up in the plug-in's settings asset (not present here: none).</summary>
    public UM_Achievement GetAchievementById(string id)
    {
        // The list is never filled here, so every id gives null, whether or not the plug-in's
        // settings would know it.
        return m_Achievements.Find(a => a.Id == id);
    }
}
