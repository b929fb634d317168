/*
 * Starts the Adjust SDK once on handheld devices and sends a bridging event and revenue events,
 * choosing the iOS token on iPhone players and the Android token on every other platform.
 */
using UnityEngine;
using com.adjust.sdk;

public class AdjustSDK : MonoBehaviour {
    const string k_AppToken_iOS = "YOUR_IOS_APP_TOKEN";
    const string k_CustomRevenueEventToken_iOS = "YOUR_IOS_REVENUE_EVENT_TOKEN";
    const string k_BridgingEventToken_iOS = "YOUR_IOS_BRIDGING_EVENT_TOKEN";

    const string k_AppToken_Android = "YOUR_ANDROID_APP_TOKEN";
    const string k_CustomRevenueEventToken_Android = "YOUR_ANDROID_REVENUE_EVENT_TOKEN";
    const string k_BridgingEventToken_Android = "YOUR_ANDROID_BRIDGING_EVENT_TOKEN";

    bool m_IsInitialized;

    /// <summary>
    /// Tracking is limited to handheld devices, so desktop and console builds send nothing.
    /// </summary>
    bool CanTracking() {
        if (SystemInfo.deviceType != DeviceType.Handheld)
            return false;
        return true;
    }

    public void Init() {
        if (m_IsInitialized)
            return;

        // m_IsInitialized stays false here, so each later call checks the device again.
        if (!CanTracking())
            return;

        // Set before the SDK starts, so a repeated call cannot start the SDK twice or send a
        // second bridging event.
        m_IsInitialized = true;

        string appToken;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            appToken = k_AppToken_iOS;
        else
            appToken = k_AppToken_Android;

        // Production environment, Info logging forwarded to the Unity console, no sending while in
        // background, and deferred deep links not opened automatically.
        AdjustConfig adjustConfig = new AdjustConfig(appToken, AdjustEnvironment.Production);
        adjustConfig.setLogLevel(AdjustLogLevel.Info);
        adjustConfig.setLogDelegate(msg => Debug.Log(msg));
        adjustConfig.setSendInBackground(false);
        adjustConfig.setLaunchDeferredDeeplink(false);
        Adjust.start(adjustConfig);

        TackBridgingEvent();
    }

    /// <summary>
    /// Uses the same platform rule as Init to pick the token; the amount and currency go straight
    /// to the event.
    /// </summary>
    public void TrackRevenueEvent(double amount, string currency) {
        string customRevenueEventToken;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            customRevenueEventToken = k_CustomRevenueEventToken_iOS;
        else
            customRevenueEventToken = k_CustomRevenueEventToken_Android;

        AdjustEvent adjustCustomRevenueEvent = new AdjustEvent(customRevenueEventToken);
        adjustCustomRevenueEvent.setRevenue(amount, currency);
        Adjust.trackEvent(adjustCustomRevenueEvent);
    }

    void TackBridgingEvent() {
        string bridgingEventToken;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            bridgingEventToken = k_BridgingEventToken_iOS;
        else
            bridgingEventToken = k_BridgingEventToken_Android;

        AdjustEvent adjustBridgingEvent = new AdjustEvent(bridgingEventToken);
        // Attaches the device's unique identifier as a callback parameter so the install can be
        // matched on the receiving side.
        adjustBridgingEvent.addCallbackParameter("cyletix_device_id", SystemInfo.deviceUniqueIdentifier);
        Adjust.trackEvent(adjustBridgingEvent);
    }
}
