// Stand-in for UnityEngine.Analytics (Unity Analytics): accepts events and prints them, sends nothing.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
    public enum Gender
    {
        Male,
        Female,
        Unknown,
    }

    public enum AnalyticsResult
    {
        Ok,
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            UnityEngine.Debug.Log("[Analytics] custom event " + customEventName);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parts = new List<string>();
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> pair in eventData)
                {
                    parts.Add(pair.Key + "=" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                }
            }
            UnityEngine.Debug.Log("[Analytics] custom event " + customEventName + " {" + string.Join(", ", parts) + "}");
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            UnityEngine.Debug.Log("[Analytics] transaction " + productId + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency
                + (receiptPurchaseData != null ? " (with receipt)" : string.Empty));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserGender(Gender gender)
        {
            UnityEngine.Debug.Log("[Analytics] user gender " + gender);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserBirthYear(int birthYear)
        {
            UnityEngine.Debug.Log("[Analytics] user birth year " + birthYear);
            return AnalyticsResult.Ok;
        }
    }
}
