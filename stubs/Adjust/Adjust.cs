// Stand-in for com.adjust.sdk (Adjust attribution SDK): accepts the config and events and prints them, sends nothing.
using System;
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Production,
    }

    public enum AdjustLogLevel
    {
        Info,
    }

    public class AdjustConfig
    {
        internal readonly string m_AppToken;
        internal readonly AdjustEnvironment m_Environment;
        internal AdjustLogLevel m_LogLevel = AdjustLogLevel.Info;
        internal Action<string> m_LogDelegate;
        internal bool m_SendInBackground;
        internal bool m_LaunchDeferredDeeplink = true;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            m_AppToken = appToken;
            m_Environment = environment;
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            m_LogLevel = logLevel;
        }

        public void setLogDelegate(Action<string> logDelegate)
        {
            m_LogDelegate = logDelegate;
        }

        public void setSendInBackground(bool sendInBackground)
        {
            m_SendInBackground = sendInBackground;
        }

        public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink)
        {
            m_LaunchDeferredDeeplink = launchDeferredDeeplink;
        }
    }

    public class AdjustEvent
    {
        internal readonly string m_EventToken;
        internal double? m_Revenue;
        internal string m_Currency;
        internal readonly List<KeyValuePair<string, string>> m_CallbackParameters = new List<KeyValuePair<string, string>>();

        public AdjustEvent(string eventToken)
        {
            m_EventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            m_Revenue = amount;
            m_Currency = currency;
        }

        public void addCallbackParameter(string key, string value)
        {
            m_CallbackParameters.Add(new KeyValuePair<string, string>(key, value));
        }
    }

    public class Adjust
    {
        private static AdjustConfig s_Config;

        public static void start(AdjustConfig adjustConfig)
        {
            s_Config = adjustConfig;
            Log("[Adjust] start: app token " + adjustConfig.m_AppToken + ", environment " + adjustConfig.m_Environment
                + ", log level " + adjustConfig.m_LogLevel + ", send in background " + adjustConfig.m_SendInBackground
                + ", launch deferred deeplink " + adjustConfig.m_LaunchDeferredDeeplink);
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            string text = "[Adjust] event " + adjustEvent.m_EventToken;
            if (adjustEvent.m_Revenue.HasValue)
            {
                text += ", revenue " + adjustEvent.m_Revenue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + adjustEvent.m_Currency;
            }
            foreach (KeyValuePair<string, string> parameter in adjustEvent.m_CallbackParameters)
            {
                text += ", " + parameter.Key + "=" + parameter.Value;
            }
            Log(text);
        }

        private static void Log(string text)
        {
            // Goes through the game's log delegate once started, as the SDK's own log lines do.
            if (s_Config != null && s_Config.m_LogDelegate != null)
            {
                s_Config.m_LogDelegate(text);
            }
            else
            {
                UnityEngine.Debug.Log(text);
            }
        }
    }
}
