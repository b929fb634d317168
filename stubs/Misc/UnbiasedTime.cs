// Stand-in for UnbiasedTime (cheat-proof clock plug-in): the machine's clock; no time server here, so no server offset is ever known.
using System;

public class UnbiasedTime
{
    private static UnbiasedTime s_Instance;

    public static UnbiasedTime Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new UnbiasedTime();
            }
            return s_Instance;
        }
    }

    /// <summary>Offset of the server's time from the machine's clock; null while no server has answered.</summary>
    public TimeSpan? ntpTimeOffset { get; private set; }

    public DateTime Now()
    {
        return DateTime.Now;
    }

    public DateTime UtcNow()
    {
        return DateTime.UtcNow;
    }

    /// <summary>Asks the time server; there is none here, so the offset stays unknown.</summary>
    public void TryGetServerTimeAndForceVersion()
    {
        UnityEngine.Debug.Log("[UnbiasedTime] no time server reachable; server time unknown");
    }
}
