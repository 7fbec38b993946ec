// Stand-in for the Facebook SDK (Facebook.Unity): Init calls back; app links carry the address the host launched the game with.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);

    public interface IAppLinkResult { string Url { get; } }

    public static class FB
    {
        // Host: the address the game was launched with, or null.
        public static string LaunchUrl;
        public static int ActivateCount { get; private set; }
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
            ActivateCount++;
            Debug.Log("[Facebook] app activated (" + ActivateCount + ")");
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) { callback(new AppLinkResult { Url = LaunchUrl }); }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[Facebook] event " + logEvent + (valueToSum.HasValue ? " = " + valueToSum.Value : "")
                + (parameters != null ? " " + OneSignalPush.MiniJSON.Json.Serialize(parameters) : ""));
        }

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                if (callback != null) callback(new AppLinkResult { Url = LaunchUrl });
            }
        }

        class AppLinkResult : IAppLinkResult { public string Url { get; set; } }
    }
}
