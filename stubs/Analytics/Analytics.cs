// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics) and the Umeng analytics SDK
// (Umeng.Analytics, Umeng.GA): each call is logged and kept in Sent, nothing is sent anywhere.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static List<string> Sent = new List<string>();

        public static void Initialize() { Record("Initialize"); }
        public static void SetCustomDimension01(string customDimension) { Record("SetCustomDimension01 " + customDimension); }
        public static void NewDesignEvent(string eventName) { Record("NewDesignEvent " + eventName); }
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Record("NewDesignEvent " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        internal static void HostReset() { Sent.Clear(); }

        private static void Record(string entry)
        {
            Sent.Add(entry);
            UnityHost.Log("[GameAnalytics] " + entry);
        }
    }
}

namespace Umeng
{
    public static class Analytics
    {
        public static List<string> Sent = new List<string>();

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Record("StartWithAppKeyAndChannelId " + appKey + " " + channelId);
        }

        internal static void HostReset() { Sent.Clear(); }

        internal static void Record(string entry)
        {
            Sent.Add(entry);
            UnityHost.Log("[Umeng] " + entry);
        }
    }

    public static class GA
    {
        public enum PaySource
        {
            Source1 = 1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10,
            Source11, Source12, Source13, Source14, Source15, Source16, Source17, Source18, Source19, Source20
        }

        /// <summary>Kept as "Pay &lt;price&gt; &lt;source&gt; &lt;coin&gt;", e.g. "Pay 0.99 Source10 1".</summary>
        public static void Pay(float price, PaySource source, int coin)
        {
            // The record goes into Analytics.Sent under the [Umeng] prefix. The Umeng SDK would
            // report the payment instead of keeping it.
            Analytics.Record("Pay " + price.ToString(CultureInfo.InvariantCulture) + " " + source + " " + coin.ToString(CultureInfo.InvariantCulture));
        }
    }
}
