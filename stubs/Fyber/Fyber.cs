// Stand-in for FyberPlugin (Fyber rewarded-video SDK): starts, and answers every ad request on a later frame with "not available" (no ad is ever available).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat
    {
        REWARDED_VIDEO,
    }

    public class Ad
    {
        private Ad()
        {
        }

        public AdFormat AdFormat { get; private set; }

        /// <summary>
        /// Empty here; in Fyber's SDK this plays the ad. This stub never creates an Ad, since
        /// AdAvailable is never raised.
        /// </summary>
        public void Start()
        {
        }
    }

    public class AdResult
    {
        private AdResult()
        {
        }

        public AdFormat AdFormat { get; private set; }
        public string Status { get; private set; }
        public string Message { get; private set; }
    }

    public class RequestError
    {
        private RequestError()
        {
        }

        public string Description { get; private set; }
    }

    public class VirtualCurrencyResponse
    {
        private VirtualCurrencyResponse()
        {
        }

        public double DeltaOfCoins { get; private set; }
        public string LatestTransactionId { get; private set; }
        public string CurrencyId { get; private set; }
        public string CurrencyName { get; private set; }
    }

    public class VirtualCurrencyErrorResponse
    {
        private VirtualCurrencyErrorResponse()
        {
        }

        public string Type { get; private set; }
        public string Code { get; private set; }
        public string Message { get; private set; }
    }

    /// <summary>The SDK's events. Only AdNotAvailable is ever raised here.</summary>
    public static class FyberCallback
    {
#pragma warning disable 0067
        public static event Action<string> NativeError;
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;
        public static event Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
        public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;
#pragma warning restore 0067

        internal static void RaiseAdNotAvailable(AdFormat adFormat)
        {
            Action<AdFormat> handler = AdNotAvailable;
            if (handler != null)
            {
                handler(adFormat);
            }
        }
    }

    public class Fyber
    {
        private readonly string m_AppId;
        private string m_SecurityToken;

        private Fyber(string appId)
        {
            m_AppId = appId;
        }

        public static Fyber With(string appId)
        {
            return new Fyber(appId);
        }

        public Fyber WithSecurityToken(string securityToken)
        {
            m_SecurityToken = securityToken;
            return this;
        }

        /// <summary>
        /// This only logs, where Fyber's SDK starts its session for the app; the token set by
        /// WithSecurityToken is stored but never sent anywhere.
        /// </summary>
        public void Start()
        {
            UnityEngine.Debug.Log("[Fyber] started for app " + m_AppId + " (no ads on this device)");
        }
    }

    public class VirtualCurrencyRequester
    {
        /// <summary>
        /// The currency id and the notify flag are only stored. No ad is ever shown, so no currency
        /// request follows and VirtualCurrencySuccess never fires.
        /// </summary>
        private string m_CurrencyId;
        private bool m_NotifyUserOnReward = true;

        private VirtualCurrencyRequester()
        {
        }

        public static VirtualCurrencyRequester Create()
        {
            return new VirtualCurrencyRequester();
        }

        public VirtualCurrencyRequester ForCurrencyId(string currencyId)
        {
            m_CurrencyId = currencyId;
            return this;
        }

        public VirtualCurrencyRequester NotifyUserOnReward(bool notifyUserOnReward)
        {
            m_NotifyUserOnReward = notifyUserOnReward;
            return this;
        }
    }

    public class RewardedVideoRequester
    {
        private bool m_NotifyUserOnCompletion = true;
        private VirtualCurrencyRequester m_VirtualCurrencyRequester;

        private RewardedVideoRequester()
        {
        }

        public static RewardedVideoRequester Create()
        {
            return new RewardedVideoRequester();
        }

        public RewardedVideoRequester NotifyUserOnCompletion(bool notifyUserOnCompletion)
        {
            m_NotifyUserOnCompletion = notifyUserOnCompletion;
            return this;
        }

        public RewardedVideoRequester WithVirtualCurrencyRequester(VirtualCurrencyRequester virtualCurrencyRequester)
        {
            m_VirtualCurrencyRequester = virtualCurrencyRequester;
            return this;
        }

        /// <summary>No fill: the answer, AdNotAvailable(REWARDED_VIDEO), comes on a later frame, as the SDK's answers do.</summary>
        public void Request()
        {
            FyberCallbackDispatcher.Post(AdFormat.REWARDED_VIDEO);
        }
    }

    /// <summary>Stand-in only: delivers the SDK's answers from a frame's Update, after the requesting code has returned.</summary>
    public sealed class FyberCallbackDispatcher : MonoBehaviour
    {
        private static FyberCallbackDispatcher s_Instance;
        private static readonly List<AdFormat> s_NotAvailable = new List<AdFormat>();

        internal static void Post(AdFormat adFormat)
        {
            s_NotAvailable.Add(adFormat);
            if (s_Instance == null)
            {
                var gameObject = new GameObject("FyberCallbacks");
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
                s_Instance = gameObject.AddComponent<FyberCallbackDispatcher>();
            }
        }

        private void Update()
        {
            if (s_NotAvailable.Count == 0)
            {
                return;
            }
            AdFormat[] answers = s_NotAvailable.ToArray();
            s_NotAvailable.Clear();
            foreach (AdFormat adFormat in answers)
            {
                UnityEngine.Debug.Log("[Fyber] no ad available: " + adFormat);
                FyberCallback.RaiseAdNotAvailable(adFormat);
            }
        }
    }
}
