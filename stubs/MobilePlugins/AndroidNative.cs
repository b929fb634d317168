// Stand-in for Stan's Assets Android Native / Mobile Native Popups (AN_LicenseManager,
// AndroidNotificationManager, MNAndroidNative, MobileNativeDialog, MobileNativeMessage): the licence
// check always refuses; toasts and popups are written to the log, and popups answer "no" / closed on a
// later frame; no store page is ever opened.
using System;
using UnityEngine;

public enum AN_LicenseStatusCode
{
    RESULT_ALLOW = 0x0100,
    RESULT_DONTALLOW = 0x0231,
}

public enum AN_LicenseErrorCode
{
    ERROR_NOT_MARKET_MANAGED = 3,
}

public class AN_LicenseRequestResult
{
    public AN_LicenseRequestResult(AN_LicenseStatusCode status, AN_LicenseErrorCode error)
    {
        Status = status;
        Error = error;
    }

    public AN_LicenseStatusCode Status { get; private set; }
    public AN_LicenseErrorCode Error { get; private set; }
}

public class AN_LicenseManager : SA_Singleton<AN_LicenseManager>
{
    public static event Action<AN_LicenseRequestResult> OnLicenseRequestResult;

    /// <summary>No store can vouch for this copy: the answer, on a later frame, is always "don't allow" with no error.</summary>
    public void StartLicenseRequest(string base64PublicKey)
    {
        SA_LaterFrame.Run(() =>
        {
            if (OnLicenseRequestResult != null)
            {
                OnLicenseRequestResult(new AN_LicenseRequestResult(AN_LicenseStatusCode.RESULT_DONTALLOW, 0));
            }
        });
    }
}

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
    public void ShowToastNotification(string text, int duration)
    {
        Debug.Log("[Toast] " + text);
    }

    public void HideAllNotifications()
    {
        // Nothing is shown on this device.
    }
}

public static class MNAndroidNative
{
    public static void RedirectStoreRatingPage(string url)
    {
        Debug.Log("MNAndroidNative: the store rating page is not opened here: " + url);
    }
}

public enum MNDialogResult
{
    YES,
    NO,
}

/// <summary>A yes/no popup: its text goes to the log and it answers NO on a later frame.</summary>
public class MobileNativeDialog
{
    public event Action<MNDialogResult> OnComplete;

    public MobileNativeDialog(string title, string message, string yes, string no)
    {
        Debug.Log("[Dialog] " + title + ": " + message + " [" + yes + "/" + no + "]");
        SA_LaterFrame.Run(() =>
        {
            if (OnComplete != null)
            {
                OnComplete(MNDialogResult.NO);
            }
        });
    }
}

/// <summary>A message popup: its text goes to the log and it is closed on a later frame.</summary>
public class MobileNativeMessage
{
    public event Action OnComplete;

    public MobileNativeMessage(string title, string message, string ok)
    {
        Debug.Log("[Message] " + title + ": " + message + " [" + ok + "]");
        SA_LaterFrame.Run(() =>
        {
            if (OnComplete != null)
            {
                OnComplete();
            }
        });
    }
}
