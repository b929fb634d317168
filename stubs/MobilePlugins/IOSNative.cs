// Stand-in for Stan's Assets iOS Native (ISN_Singleton, ISN_Result, iCloudManager, iCloudData): there is
// no iCloud on this device: init fails and a data request finds nothing, each on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ISN_Singleton<T> : SA_Singleton<T> where T : MonoBehaviour
{
}

public class ISN_Result
{
    public ISN_Result(bool isSucceeded)
    {
        IsSucceeded = isSucceeded;
    }

    public bool IsSucceeded { get; private set; }
}

public class iCloudData
{
    public iCloudData(string key, string value)
    {
        this.key = key;
        stringValue = value;
    }

    public string key { get; private set; }
    public string stringValue { get; private set; }

    public bool IsEmpty
    {
        get { return string.IsNullOrEmpty(stringValue); }
    }

    /// <summary>The value as bytes: it is kept as Base64 text. Malformed text gives no bytes.</summary>
    public byte[] bytesValue
    {
        get
        {
            if (IsEmpty)
            {
                return new byte[0];
            }
            try
            {
                return Convert.FromBase64String(stringValue);
            }
            catch (FormatException)
            {
                return new byte[0];
            }
        }
    }
}

public class iCloudManager : ISN_Singleton<iCloudManager>
{
    public static event Action<ISN_Result> OnCloudInitAction;
    public static event Action<iCloudData> OnCloudDataReceivedAction;
#pragma warning disable CS0067 // Raised when another device changes the cloud store: none here.
    public static event Action<List<iCloudData>> OnStoreDidChangeExternally;
#pragma warning restore CS0067

    public void init()
    {
        SA_LaterFrame.Run(() =>
        {
            if (OnCloudInitAction != null)
            {
                OnCloudInitAction(new ISN_Result(false));
            }
        });
    }

    public void requestDataForKey(string key)
    {
        SA_LaterFrame.Run(() =>
        {
            if (OnCloudDataReceivedAction != null)
            {
                OnCloudDataReceivedAction(new iCloudData(key, null));
            }
        });
    }

    public void setData(string key, byte[] data)
    {
        Debug.Log("iCloudManager: no iCloud, data not stored for key " + key);
    }
}
