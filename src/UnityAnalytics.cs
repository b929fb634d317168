/*
 * Forwards user info, custom events and purchases to Unity Analytics through one lazily created
 * shared instance. User info and custom events are sent only when the device is handheld, while
 * purchases are sent on any device. The overload that takes a parameter reuses one shared
 * dictionary, so Init must run before it.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class UnityAnalytics
{
    /// <summary>
    /// Created on first read and then reused, so every caller shares the same event dictionary.
    /// </summary>
    public static UnityAnalytics Instance {
        get {
            if (m_Instance != null) {
                return m_Instance;
            }

            m_Instance = new UnityAnalytics ();
            return m_Instance;
        }
    }

    public bool isInitialized {
        get {
            return m_IsInitialized;
        }
    }

    /// <summary>
    /// Each member holds the value of the matching Unity gender, so a cast between the two enums
    /// keeps its meaning.
    /// </summary>
    public enum Gender
    {
        Male = global::UnityEngine.Analytics.Gender.Male,
        Female = global::UnityEngine.Analytics.Gender.Female,
        Unknown = global::UnityEngine.Analytics.Gender.Unknown,
    }

    public void Init ()
    {
        if (m_IsInitialized) {
            return;
        }

        // Creates the dictionary that the two-argument CustomEvent reuses, which is why Init has
        // to come first.
        m_EventData = new Dictionary<string, object> ();
    }

    public void SetUserInfo (int birthYear, Gender gender = Gender.Unknown)
    {
        if (!CanTracking ()) {
            return;
        }

        UnityEngine.Analytics.Gender genderObject;
        switch (gender) {
            case Gender.Male:
                genderObject = (global::UnityEngine.Analytics.Gender)Gender.Male;
                break;
            case Gender.Female:
                genderObject = (global::UnityEngine.Analytics.Gender)Gender.Female;
                break;
            default:
                genderObject = (global::UnityEngine.Analytics.Gender)Gender.Unknown;
                break;
        }

        global::UnityEngine.Analytics.Analytics.SetUserGender (genderObject);
        global::UnityEngine.Analytics.Analytics.SetUserBirthYear (birthYear);
    }

    public void CustomEvent (string eventName)
    {
        if (!CanTracking ()) {
            return;
        }

        global::UnityEngine.Analytics.Analytics.CustomEvent (eventName);
    }

    public void CustomEvent (string eventName, string param)
    {
        if (!CanTracking ()) {
            return;
        }

        // Clearing first means each event carries just this one entry, with param as the key and 0
        // as the value.
        m_EventData.Clear ();
        m_EventData.Add(param, 0);
        global::UnityEngine.Analytics.Analytics.CustomEvent (eventName, m_EventData);
    }

    public void Transaction (string productId, decimal price, string currency, string receipt, string signature)
    {
        // Not checked by CanTracking, so this runs on every device type.
        Analytics.Transaction (productId, price, currency, receipt, signature);
    }

    private bool CanTracking ()
    {
        // Any other device type, such as Desktop or Console, turns tracking off.
        if (SystemInfo.deviceType != DeviceType.Handheld) {
            return false;
        }

        return true;
    }

    private bool m_IsInitialized = false;
    private static UnityAnalytics m_Instance = null;
    private Dictionary <string, object> m_EventData;
}
