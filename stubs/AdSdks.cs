// Stand-ins for the ad, push and analytics SDKs (not their makers' code): Heyzap ads, Fyber, OneSignal push and
// the Google Analytics plug-in. An ad is available once the SDK is started and the ad fetched; showing one prints
// a line, and a rewarded ad tells its listener that it was watched to the end.
using System;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        internal static bool started;

        public static void Start(string publisherId, int options) => started = true;
    }

    public static class HZInterstitialAd
    {
        static bool fetched;

        public static void Fetch() => fetched = HeyzapAds.started;
        public static bool IsAvailable() => fetched;
        public static void Show() => Debug.Log("Interstitial ad shown");
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static bool fetched;
        static AdDisplayListener listener;

        public static void Fetch() => fetched = HeyzapAds.started;
        public static bool IsAvailable() => fetched;
        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;

        public static void Show()
        {
            Debug.Log("Rewarded video ad shown");
            listener?.Invoke("incentivized_result_complete", null);
        }
    }
}

namespace Fyber { }

namespace SA.Analytics.Google
{
    public static class Manager
    {
        public static void StartTracking() { }
    }
}

public class OSNotificationOpenedResult { }

public class OneSignal
{
    public static OneSignal StartInit(string appId, string googleProjectNumber) => new OneSignal();
    public OneSignal HandleNotificationOpened(Action<OSNotificationOpenedResult> handler) => this;
    public void EndInit() { }
}
