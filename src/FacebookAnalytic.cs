/*
 * Makes sure the Facebook SDK is initialized, and then reports an app activation each time it
 * initializes or the app returns to the foreground. Each activation also requests the app link and
 * any deferred deep link. A result that carries a URL is recorded as a GameAnalytics design event.
 * The initCalled flag stops a second FB.Init from starting while one is still pending.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using GameAnalyticsSDK;

public class FacebookAnalytic : MonoBehaviour {

    /// <summary>
    /// True while an FB.Init call is pending; its completion callback clears it.
    /// </summary>
    bool initCalled = false;

    void Awake () {
        if (FB.IsInitialized) {
            // Signal an app activation App Event
            ActivateFacebook();
        }
        else {
            // Initialize the Facebook SDK
            initCalled = true;
            // Activation waits for this callback, because app events need an initialized SDK.
            FB.Init(delegate () { ActivateFacebook(); initCalled = false; }, null, null);
        }
    }

    void OnApplicationPause(bool pauseStatus) {
        // A false pauseStatus means the app is resuming.
        if (!pauseStatus) {
            // Check the pauseStatus to see if we are in the foreground
            // or background
            if (FB.IsInitialized) {
                //Signal an app activation App Event
                ActivateFacebook();
            }
            else {
                //Handle FB.Init 
                if (!initCalled) {
                    initCalled = true;
                    FB.Init(delegate () { ActivateFacebook(); initCalled = false; }, null, null);
                }
            }
        }
    }

    void ActivateFacebook()
    {
        FB.ActivateApp();
        FB.GetAppLink(GetAppLinkCallback);
        FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);
    }

    /// <summary>
    /// Forwards to the SDK; valToSum and parameters may be left null.
    /// </summary>
    public void LogEvent(string eventName, float? valToSum = null, Dictionary<string, object> parameters = null)
    {
        FB.LogAppEvent(eventName, valToSum, parameters);
    }

    private void DeepLinkCallback(IAppLinkResult result) 
    { 
        // Records the event only when a link URL was actually returned.
        if (!string.IsNullOrEmpty(result.Url))
            GameAnalytics.NewDesignEvent("FromDeepLink");
    }

    private void GetAppLinkCallback(IAppLinkResult result) 
    { 
        if (!string.IsNullOrEmpty(result.Url))
            GameAnalytics.NewDesignEvent("GetLinkCallback");
    }
}
