using System.Text;
using UnityEngine;

/// <summary>
/// The game's analytics events (activity, economy sources and sinks, progression, challenges,
/// funnel steps and purchases). Each event is written to the log as one plain record; nothing is
/// sent anywhere.
/// </summary>
public class Spectrum : MonoBehaviour
{
    private const string k_LogPrefix = "[Spectrum] ";
    private const string k_PaidCoin = "blue_coin_paid";
    private const string k_FreeCoin = "blue_coin_free";

    private bool m_IsInitialized;

    /// <summary>
    /// Called by the loading sequence on every scene load; only the first call starts the session.
    /// </summary>
    public void Init()
    {
        if (m_IsInitialized)
        {
            return;
        }

        m_IsInitialized = true;
        LogEvent("Init");
    }

    public void ActivityEvent(string category, string action, string label)
    {
        LogEvent("Activity", "category", category, "action", action, "label", label);
    }

    /// <summary>
    /// Currency gained: amount of currency, and the balance after it.
    /// </summary>
    public void EconomySourceEvent(string category, string action, string itemId, string currency, int amount, int balance)
    {
        LogEvent("EconomySource", "category", category, "action", action, "item", itemId, "currency", currency,
            "amount", amount.ToString(), "balance", balance.ToString());
    }

    /// <summary>
    /// Currency spent.
    /// </summary>
    public void EconomySinkEvent(string category, string action, string itemId, string currency, int amount)
    {
        LogEvent("EconomySink", "category", category, "action", action, "item", itemId, "currency", currency,
            "amount", amount.ToString());
    }

    /// <summary>
    /// Blue coins spent, of which paidAmount came from paid coins (Global.DecreasePlatinumCoin's
    /// result): recorded as one sink of paid coins and one of free coins, leaving out a zero part.
    /// </summary>
    public void EconomySinkEvent_FreeAndPaidCoin(string category, string action, string itemId, int amount, int paidAmount)
    {
        int freeAmount = amount - paidAmount;

        if (paidAmount > 0)
        {
            EconomySinkEvent(category, action, itemId, k_PaidCoin, paidAmount);
        }

        if (freeAmount > 0)
        {
            EconomySinkEvent(category, action, itemId, k_FreeCoin, freeAmount);
        }
    }

    /// <summary>
    /// Progress on a track: points gained now and the points held after, levels gained now and the
    /// level reached.
    /// </summary>
    public void ProgressionEvent(string track, int gainedPoint, int point, int gainedLevel, int level)
    {
        LogEvent("Progression", "track", track, "gainedPoint", gainedPoint.ToString(), "point", point.ToString(),
            "gainedLevel", gainedLevel.ToString(), "level", level.ToString());
    }

    /// <summary>
    /// The end of a challenge (a stage): missions newly cleared and whether it was won (1) or lost
    /// (0).
    /// </summary>
    public void ChallengeEvent(string category, string action, string challengeId, int clearedMissionCount = 0, int success = 0)
    {
        LogEvent("Challenge", "category", category, "action", action, "challenge", challengeId,
            "clearedMissions", clearedMissionCount.ToString(), "success", success.ToString());
    }

    public void FunnelEvent(string step)
    {
        LogEvent("Funnel", "step", step);
    }

    public void PurchaseEvent(string transactionId, string productId)
    {
        LogEvent("Purchase", "transaction", transactionId, "product", productId);
    }

    /// <summary>
    /// Writes "[Spectrum] Name key=value key=value ..." from the name/value pairs.
    /// </summary>
    private void LogEvent(string eventName, params string[] keyValues)
    {
        StringBuilder builder = new StringBuilder(k_LogPrefix);
        builder.Append(eventName);

        for (int i = 0; i + 1 < keyValues.Length; i += 2)
        {
            builder.Append(' ');
            builder.Append(keyValues[i]);
            builder.Append('=');
            builder.Append(keyValues[i + 1]);
        }

        Debug.Log(builder.ToString());
    }
}
