// Stand-in for the ad network SDK (AMR): a load answers at once; a shown ad stays open until the host closes it.
using System;
using UnityEngine;

namespace AMR.Enums
{
    public enum AMRSDKBannerPosition { BannerPositionTop, BannerPositionBottom }
}

namespace AMR
{
    public class AMRSdkConfig
    {
        public string ApplicationIdAndroid, ApplicationIdIOS, BannerIdAndroid, BannerIdIOS;
        public string InterstitialIdAndroid, InterstitialIdIOS, RewardedVideoIdAndroid, RewardedVideoIdIOS;
    }

    public static class AMRSDK
    {
        public const string Rewarded = "RewardedVideo", Interstitial = "Interstitial";
        const string Network = "TestNetwork";

        // Host: while true every load fails with "No fill" (host lines `ad nofill` / `ad fill`).
        public static bool NoFill;
        // The ad open now: Rewarded, Interstitial or null.
        public static string IsShowing { get; private set; }
        public static bool BannerVisible { get; private set; }

        static AMRSdkConfig config;
        static bool rewardedReady, interstitialReady, bannerReady;
        static Action<string> rewReady, rewFail, rewDismiss, rewComplete, intReady, intFail, intDismiss, banReady;

        // A start is a fresh launch: nothing loaded, nothing open.
        public static void startWithConfig(AMRSdkConfig c) { config = c; rewardedReady = interstitialReady = bannerReady = BannerVisible = false; IsShowing = null; }
        public static bool initialized() { return config != null; }

        public static void setOnRewardedVideoReady(Action<string> a) { rewReady = a; }
        public static void setOnRewardedVideoFail(Action<string> a) { rewFail = a; }
        public static void setOnRewardedVideoDismiss(Action<string> a) { rewDismiss = a; }
        public static void setOnRewardedVideoComplete(Action<string> a) { rewComplete = a; }
        public static void setOnInterstitialReady(Action<string> a) { intReady = a; }
        public static void setOnInterstitialFail(Action<string> a) { intFail = a; }
        public static void setOnInterstitialDismiss(Action<string> a) { intDismiss = a; }
        public static void setOnBannerReady(Action<string> a) { banReady = a; }

        public static void loadRewardedVideo() { rewardedReady = !NoFill; Answer(rewardedReady, rewReady, rewFail); }
        public static void refreshRewardedVideo() { loadRewardedVideo(); }
        public static bool isRewardedVideoReady() { return rewardedReady; }
        public static void showRewardedVideo() { if (Show(Rewarded, rewardedReady)) rewardedReady = false; }

        public static void loadInterstitial() { interstitialReady = !NoFill; Answer(interstitialReady, intReady, intFail); }
        public static void refreshInterstitial() { loadInterstitial(); }
        public static bool isInterstitialReady() { return interstitialReady; }
        public static void showInterstitial() { if (Show(Interstitial, interstitialReady)) interstitialReady = false; }

        // A banner with no fill simply never answers (the scripts set no banner fail callback).
        public static void loadBanner(AMR.Enums.AMRSDKBannerPosition position, bool offset) { if (!NoFill) { bannerReady = true; Call(banReady, Network); } }
        public static void showBanner() { if (bannerReady && !BannerVisible) { BannerVisible = true; Debug.Log("[Ads] banner shown"); } }
        public static void hideBanner() { if (BannerVisible) Debug.Log("[Ads] banner hidden"); BannerVisible = false; }

        public static void onPause() { }
        public static void onStop() { }
        public static void onStart() { }
        public static void onResume() { }
        public static void onDestroy() { config = null; rewardedReady = interstitialReady = bannerReady = BannerVisible = false; IsShowing = null; }

        // Host: closes the open ad. Rewarded and watched to the end: complete, then dismiss; otherwise dismiss only.
        public static void HostCloseAd(bool watchedToEnd)
        {
            string ad = IsShowing;
            if (ad == null) { Debug.Log("[Ads] no ad is open"); return; }
            IsShowing = null;
            Debug.Log("[Ads] " + ad + " closed " + (watchedToEnd ? "after watching to the end" : "early"));
            if (ad == Rewarded)
            {
                if (watchedToEnd) Call(rewComplete, "completed");
                Call(rewDismiss, "dismissed");
            }
            else Call(intDismiss, "dismissed");
        }

        static void Answer(bool filled, Action<string> ready, Action<string> fail)
        {
            if (filled) Call(ready, Network); else Call(fail, "No fill");
        }

        static bool Show(string ad, bool ready)
        {
            if (!ready || IsShowing != null) { Debug.Log("[Ads] " + ad + " not shown: " + (ready ? "another ad is open" : "not loaded")); return false; }
            IsShowing = ad;
            Debug.Log("[Ads] " + ad + " shown (" + Network + ")");
            return true;
        }

        static void Call(Action<string> a, string s) { if (a != null) a(s); }
    }
}
