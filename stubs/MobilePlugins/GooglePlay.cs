// Stand-in for Stan's Assets Android Native's Google Play services (GooglePlayConnection,
// GooglePlaySavedGamesManager, GooglePlusAPI, GP_* results): Google Play services are missing on this
// device, so sign-in fails and every saved-games call answers with a failed result on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GP_ConnectionResultCode
{
    SUCCESS = 0,
    SERVICE_MISSING = 1,
    CANCELED = 13,
}

public enum GP_GamesStatusCodes
{
    STATUS_OK = 0,
    SIGN_IN_REQUIRED = 4,
}

public class GooglePlayConnectionResult
{
    public GooglePlayConnectionResult(GP_ConnectionResultCode code)
    {
        this.code = code;
    }

    public GP_ConnectionResultCode code { get; private set; }

    public bool IsSuccess
    {
        get { return code == GP_ConnectionResultCode.SUCCESS; }
    }
}

public class GooglePlayResult
{
    public GooglePlayResult(GP_GamesStatusCodes response, string message)
    {
        Response = response;
        Message = message;
    }

    public GP_GamesStatusCodes Response { get; private set; }
    public string Message { get; private set; }

    public bool IsSucceeded
    {
        get { return Response == GP_GamesStatusCodes.STATUS_OK; }
    }

    internal static GooglePlayResult NotSignedIn()
    {
        return new GooglePlayResult(GP_GamesStatusCodes.SIGN_IN_REQUIRED, "Player is not signed in");
    }
}

public class GP_SnapshotMeta
{
    public string Title { get; private set; }
    public string Description { get; private set; }
    public long LastModifiedTimestamp { get; set; }
    public long TotalPlayedTime { get; private set; }
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta { get; private set; }
    public string stringData { get; private set; }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_SpanshotLoadResult(GooglePlayResult result, GP_Snapshot snapshot) : base(result.Response, result.Message)
    {
        Snapshot = snapshot;
    }

    public GP_Snapshot Snapshot { get; private set; }
}

public class GP_DeleteSnapshotResult : GooglePlayResult
{
    public GP_DeleteSnapshotResult(GooglePlayResult result) : base(result.Response, result.Message)
    {
    }
}

/// <summary>Two versions of one saved game; with no cloud here, none ever arises.</summary>
public class GP_SnapshotConflict
{
    private GP_SnapshotConflict()
    {
    }

    public GP_Snapshot Snapshot { get; private set; }
    public GP_Snapshot ConflictingSnapshot { get; private set; }

    public void Resolve(GP_Snapshot snapshot)
    {
        // No cloud copy to replace.
    }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    /// <summary>Answers on a later frame: Google Play services are missing, so the connection fails.</summary>
    internal void Connect(Action<GooglePlayConnectionResult> onResult)
    {
        SA_LaterFrame.Run(() =>
        {
            GooglePlayConnectionResult result = new GooglePlayConnectionResult(GP_ConnectionResultCode.SERVICE_MISSING);
            onResult(result);
            if (ActionConnectionResultReceived != null)
            {
                ActionConnectionResultReceived(result);
            }
        });
    }
}

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager>
{
#pragma warning disable CS0067 // Raised only by a cloud that asks for a save or reports a conflict: none here.
    public static event Action ActionNewGameSaveRequest;
    public static event Action<GP_SnapshotConflict> ActionConflict;
#pragma warning restore CS0067
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GP_DeleteSnapshotResult> ActionGameSaveRemoved;
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;

    /// <summary>
    /// Never filled in this stub, so it stays empty; the plug-in fills it when
    /// LoadAvailableSavedGames succeeds.
    /// </summary>
    private readonly List<GP_SnapshotMeta> m_AvailableGameSaves = new List<GP_SnapshotMeta>();

    public List<GP_SnapshotMeta> AvailableGameSaves
    {
        get { return m_AvailableGameSaves; }
    }

    public void LoadAvailableSavedGames()
    {
        SA_LaterFrame.Run(() =>
        {
            if (ActionAvailableGameSavesLoaded != null)
            {
                ActionAvailableGameSavesLoaded(GooglePlayResult.NotSignedIn());
            }
        });
    }

    public void LoadSpanshotByName(string name)
    {
        SA_LaterFrame.Run(() =>
        {
            if (ActionGameSaveLoaded != null)
            {
                ActionGameSaveLoaded(new GP_SpanshotLoadResult(GooglePlayResult.NotSignedIn(), null));
            }
        });
    }

    /// <summary>
    /// The arguments are ignored and nothing is saved, where the plug-in writes a snapshot to
    /// Google Play; the answer is always SIGN_IN_REQUIRED with a null snapshot.
    /// </summary>
    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string snapshotData, long playedTime)
    {
        SA_LaterFrame.Run(() =>
        {
            if (ActionGameSaveResult != null)
            {
                ActionGameSaveResult(new GP_SpanshotLoadResult(GooglePlayResult.NotSignedIn(), null));
            }
        });
    }

    public void DeleteSpanshotByName(string name)
    {
        SA_LaterFrame.Run(() =>
        {
            if (ActionGameSaveRemoved != null)
            {
                ActionGameSaveRemoved(new GP_DeleteSnapshotResult(GooglePlayResult.NotSignedIn()));
            }
        });
    }

    /// <summary>
    /// This only logs; the plug-in would open Google Play's saved games screen.
    /// </summary>
    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
    {
        Debug.Log("GooglePlaySavedGamesManager: not signed in, no saved games UI.");
    }
}

public class GooglePlusAPI : SA_Singleton<GooglePlusAPI>
{
    public void ClearDefaultAccount()
    {
        // No account was ever chosen on this device.
    }
}
