/*
 * Loads and shows rewarded, interstitial and banner ads through the AMRSDK calls, and reports each
 * outcome through static events and analytics. The SDK callbacks registered in Awake store each
 * request result in a field. The retry coroutines wait on that field with WaitUntil and back off
 * through the serialized interval arrays until an ad fills. A filled ad starts a real-time timeout
 * that requests a new one unless the ad is shown first. GameManager start and end events gate
 * rewarded requests through a countdown drawn from rewardedAdShowGaps, and a session-count change
 * resets all state through Restart.
 */
using AMR;
using AMR.Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reached through Instance; Awake keeps the first copy. The static events below do not belong to
/// any instance, so subscribers must remove their own handlers.
/// </summary>
public class AdManager : MonoBehaviour
{
    public delegate void BannerAdAction();
    /// <summary>
    /// Raised by ShowBannerAd only when a loaded banner goes from hidden to shown, so repeated
    /// calls while it is showing raise it once.
    /// </summary>
    public static event BannerAdAction OnBannerShow;

    public delegate void InterstitialAdResultAction(AdStatus status);
    /// <summary>
    /// Raised from the SDK dismiss callback, which always passes AdStatus.OK.
    /// </summary>
    public static event InterstitialAdResultAction OnInterstitialAdResult;

    public delegate void RewardedAdResultAction(ShowRewardedFrom from,AdStatus status, RewardedVideoResult result);
    /// <summary>
    /// Carries the ShowRewardedFrom stored by the latest ShowRewardedAd call, so listeners can tell
    /// which caller asked for the ad.
    /// </summary>
    public static event RewardedAdResultAction OnRewardedAdResult;

    public delegate void RewardedAdRemoveAction();
    /// <summary>
    /// Raised when a rewarded retry loop starts, on Restart, and when a filled ad times out outside
    /// gameplay, so listeners stop treating the earlier ad as available.
    /// </summary>
    public static event RewardedAdRemoveAction OnRewardedAdRemoved;
    void RemoveRewardedAd()
    {
        if (OnRewardedAdRemoved != null)
            OnRewardedAdRemoved();
    }

    public enum AdStatus { OK, ERROR };
    public enum RewardedVideoResult { NONE, CLOSE_FINISHED, CLOSE_ABORTED, ERROR };
    public enum ShowRewardedFrom { None, BigButton, RewardedSkin, Try, Revive };

    public static AdManager Instance { get { return instance; } }
    static AdManager instance;

    /// <summary>
    /// Both timeouts are waited with WaitForSecondsRealtime, so a timeScale of zero does not
    /// stretch them.
    /// </summary>
    float INT_AD_TIMEOUT_SEC = 240;//4mins
    float REW_AD_TIMEOUT_SEC = 255;//4mins 15s

    /// <summary>
    /// Set by ShowRewardedAd and read back when the result is reported; it keeps the previous value
    /// until the next show overwrites it.
    /// </summary>
    ShowRewardedFrom showRewardedFrom = ShowRewardedFrom.None;

    readonly WaitForSeconds wfs1sec = new WaitForSeconds(1);

    bool isShowingBanner;

    /// <summary>
    /// Minimum unscaled seconds since interstitialCountDownStart before CanShowInterstitialAd
    /// allows another interstitial.
    /// </summary>
    [SerializeField] float interstitialWaitTime;
    [SerializeField] float interstitialMinPlayTime;
    /// <summary>
    /// Backoff schedules in seconds: each retry uses the next entry and the last entry repeats, so
    /// both arrays need at least one entry.
    /// </summary>
    [SerializeField] float[] interstitialAdWaitIntervals;
    [SerializeField] float[] rewardedAdWaitIntervals;
    /// <summary>
    /// Game starts to wait before rewarded ads count as available, indexed by watchAdClickCount and
    /// clamped to the last entry, so at least one entry is required.
    /// </summary>
    [SerializeField] int[] rewardedAdShowGaps;
    [SerializeField] float showBannerWaitInterval;

    float interstitialCountDownStart;

    /// <summary>
    /// NONE means a request is still pending; the retry loops wait until an SDK callback replaces
    /// it.
    /// </summary>
    enum AdRequestResult { NONE, NO_FILL, FILLED, ERROR };

    AdRequestResult interstitialAdRequestResult;

    Coroutine waitUntilInterstitialAdTimeOut;
    Coroutine requestInterstitialAdRoutine;
    bool interstitialRequesting;
    string interstitialNetwork = null;


    AdRequestResult rewardedAdRequestResult;

    Coroutine waitUntilRewardedAdTimeOut;
    Coroutine requestRewardedAdRoutine;
    bool rewardedAdRequesting;
    string rewardedNetwork = null;

    /// <summary>
    /// Zero means rewarded ads may be offered. With gaps {3,2}, Awake sets 3 and watchAdClickCount
    /// 1; three game starts bring it to 0; a BigButton show then sets gaps[1] = 2, and every later
    /// BigButton show uses 2 again.
    /// </summary>
    int countDownForIncentivizedAd;
    int watchAdClickCount;

    /// <summary>
    /// canShowBanner records that a show was asked for, so the ready callback can display a banner
    /// that finishes loading later.
    /// </summary>
    bool bannerLoaded, canShowBanner;
    public bool BannerLoaded { get { return bannerLoaded; } }

    Coroutine bannerRoutine;
    string bannerNetwork = null;
    /// <summary>
    /// Read by the rewarded timeout to choose between requesting again and withdrawing the ad.
    /// </summary>
    bool gamePlaying = false;

    /// <summary>
    /// Set by the completion callback and read by the dismiss callback to choose CLOSE_FINISHED
    /// over CLOSE_ABORTED.
    /// </summary>
    bool rewardedVideoCompleted = false;

    void Awake()
    {
        // Keeps the first instance; a later copy destroys its own GameObject and skips the SDK
        // setup below, so the SDK's callbacks stay with the live instance.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        var config = new AMRSdkConfig
        {
            ApplicationIdAndroid = "YOUR_AMR_APPLICATION_ID_ANDROID",
            ApplicationIdIOS = "YOUR_AMR_APPLICATION_ID_IOS",
            BannerIdAndroid = string.Empty,
            BannerIdIOS = string.Empty,
            InterstitialIdAndroid = "YOUR_AMR_INTERSTITIAL_ID_ANDROID",
            InterstitialIdIOS = "YOUR_AMR_INTERSTITIAL_ID_IOS",
            RewardedVideoIdAndroid = "YOUR_AMR_REWARDED_VIDEO_ID_ANDROID",
            RewardedVideoIdIOS = "YOUR_AMR_REWARDED_VIDEO_ID_IOS"
        };

        // Each ready or fail callback below stores a result that releases the matching retry
        // loop's WaitUntil.
        AMRSDK.startWithConfig(config);

        AMRSDK.setOnRewardedVideoReady((network) =>
        {
            // The stored name appears later in the show and timeout analytics events.
            rewardedNetwork = GetNetworkName(network);

            AnalyticManager.SendEvent(string.Format("{0}_{1}_{2}", AdAnalyticEvents.AD_REW_REQ, AdRequestResult.FILLED, rewardedNetwork));
            HandleRewardedRequestResult(AdRequestResult.FILLED);
        });

        AMRSDK.setOnRewardedVideoFail((error) =>
        {
            rewardedNetwork = null;

            Debug.Log(String.Format("rew_req_fail : {0}", error));

            AnalyticManager.SendEvent(string.Format("{0}_{1}_{2}", AdAnalyticEvents.AD_REW_REQ, AdRequestResult.ERROR, GetError(error)));
            HandleRewardedRequestResult(AdRequestResult.ERROR);
        });

        AMRSDK.setOnRewardedVideoDismiss((message) =>
        {
            if (!rewardedVideoCompleted)
            {
                HandleRewardedAdResultCallback(AdStatus.OK, RewardedVideoResult.CLOSE_ABORTED);
            }
            else
            {
                //on finished event is being invoked at the same time when video is closed. so that invoke the complete callback here if success.
                HandleRewardedAdResultCallback(AdStatus.OK, RewardedVideoResult.CLOSE_FINISHED);
            }
            // Cleared here as well as in ShowRewardedAd, so each dismissal is judged only by the
            // completion of its own show.
            rewardedVideoCompleted = false;
        });

        AMRSDK.setOnRewardedVideoComplete((complete) =>
        {
            Debug.LogError(complete);
            rewardedVideoCompleted = true;
        });
        #region interstitial
        AMRSDK.setOnInterstitialReady((network) =>
        {
            interstitialNetwork = GetNetworkName(network);

            AnalyticManager.SendEvent(string.Format("{0}_{1}_{2}", AdAnalyticEvents.AD_INT_REQ, AdRequestResult.FILLED, interstitialNetwork));
            HandleInterstitialRequestResult(AdRequestResult.FILLED);
        });

        AMRSDK.setOnInterstitialFail((error) =>
        {
            // Clearing it makes later show or timeout events carry an empty network segment
            // instead of a stale name.
            interstitialNetwork = null;

            Debug.Log(String.Format("int_req_fail : {0}", error));

            AnalyticManager.SendEvent(string.Format("{0}_{1}_{2}", AdAnalyticEvents.AD_INT_REQ, AdRequestResult.ERROR, GetError(error)));
            HandleInterstitialRequestResult(AdRequestResult.ERROR);
        });

        AMRSDK.setOnInterstitialDismiss((message) =>
        {
            HandleInterstitialAdResultCallback(AdStatus.OK);
        });
        #endregion

        #region banner
        AMRSDK.setOnBannerReady((network) =>
        {
            bannerNetwork = GetNetworkName(network);

            AnalyticManager.SendEvent(string.Format("{0}_{1}_{2}", AdAnalyticEvents.AD_BANNER_REQ, AdRequestResult.FILLED, bannerNetwork));
            bannerLoaded = true;
            // Reset so ShowBannerAd treats the newly loaded banner as not yet displayed and shows
            // it.
            isShowingBanner = false;
            if (canShowBanner)
                ShowBannerAd();

        });
        #endregion

        // Awake starts the interstitial retry loop at once and starts the wait-time clock;
        // rewarded requests wait for game starts instead.
        interstitialRequesting = false;
        interstitialCountDownStart = Time.unscaledTime;

        requestInterstitialAdRoutine = StartCoroutine(RequestInterstitialAdRoutine());

        // Same gap step as in Restart and ShowRewardedAd: read the entry at watchAdClickCount,
        // clamped to the last entry, then advance the index.
        countDownForIncentivizedAd = watchAdClickCount < rewardedAdShowGaps.Length ? rewardedAdShowGaps[watchAdClickCount] : rewardedAdShowGaps[rewardedAdShowGaps.Length - 1];
        watchAdClickCount++;
    }

    private void OnEnable()
    {
        GameManager.OnGameStart += GameManager_OnGameStart;
        GameManager.OnGameEnd += GameManager_OnGameEnd;
        Utils.OnSessionCountChanged += Utils_OnSessionCountChanged;
    }

    private void Utils_OnSessionCountChanged()
    {
        // Any change in session count resets all ad state.
        Restart();
    }

    private void OnDisable()
    {
        GameManager.OnGameStart -= GameManager_OnGameStart;
        GameManager.OnGameEnd -= GameManager_OnGameEnd;
        Utils.OnSessionCountChanged -= Utils_OnSessionCountChanged;
    }

    /// <summary>
    /// StopAllCoroutines ends every loop and timer on this object, so the handles are nulled and
    /// the requesting flags are cleared here. The stopped loops never reach their own reset lines,
    /// and a flag left true would make every new loop exit at its guard. Banner state and
    /// gamePlaying are left unchanged.
    /// </summary>
    void Restart()
    {
        StopAllCoroutines();

        countDownForIncentivizedAd = 0;
        watchAdClickCount = 0;

        waitUntilRewardedAdTimeOut = null;
        requestRewardedAdRoutine = null;
        rewardedAdRequesting = false;
        rewardedAdRequestResult = AdRequestResult.NONE;
        RemoveRewardedAd();

        waitUntilInterstitialAdTimeOut = null;
        requestInterstitialAdRoutine = null;
        interstitialRequesting = false;
        interstitialAdRequestResult = AdRequestResult.NONE;
        interstitialCountDownStart = Time.unscaledTime;

        requestInterstitialAdRoutine = StartCoroutine(RequestInterstitialAdRoutine());

        // Restarts the gap schedule from its first entry; with gaps {3,2} this leaves the
        // countdown at 3 and watchAdClickCount at 1.
        countDownForIncentivizedAd = watchAdClickCount < rewardedAdShowGaps.Length ? rewardedAdShowGaps[watchAdClickCount] : rewardedAdShowGaps[rewardedAdShowGaps.Length - 1];
        watchAdClickCount++;
    }

    void GameManager_OnGameStart()
    {
        Debug.Log("Game Started");

        // The countdown stops at zero, so after that every game start requests again while no ad
        // is loaded and no loop is running.
        if (countDownForIncentivizedAd > 0)
        {
            countDownForIncentivizedAd--;
        }
        if (countDownForIncentivizedAd == 0)
        {
            if ((!rewardedAdRequesting) && !IsRewardedAdLoaded())
            {
                requestRewardedAdRoutine = StartCoroutine(RequestRewardedAdRoutine());
            }
        }

        gamePlaying = true;
    }

    void GameManager_OnGameEnd()
    {
        // Only the retry loop stops; a pending timeout keeps running and will later see
        // gamePlaying as false.
        if (requestRewardedAdRoutine != null)
        {
            StopCoroutine(requestRewardedAdRoutine);
            requestRewardedAdRoutine = null;
        }
        // Cleared here because the stopped loop never reaches its own reset.
        rewardedAdRequesting = false;

        gamePlaying = false;
    }

    void OnApplicationPause(bool paused)
    {
        // Lifecycle calls go to the SDK only once it reports initialized: pausing sends onPause
        // then onStop, and resuming sends onStart then onResume.
        if (!AMRSDK.initialized())
            return;

        if (paused)
        {
            AMRSDK.onPause();
            AMRSDK.onStop();
        }
        else
        {
            AMRSDK.onStart();
            AMRSDK.onResume();
        }
    }

    void OnApplicationQuit()
    {
        AMRSDK.onDestroy();
    }

    #region handle events

    void HandleInterstitialRequestResult(AdRequestResult result)
    {
        // Storing the result is enough: RequestInterstitialAdRoutine polls this field and starts
        // the timeout itself when the ad fills.
        interstitialAdRequestResult = result;
    }

    void HandleInterstitialAdResultCallback(AdStatus status)
    {
        // interstitialNetwork still holds the filled network here and is cleared only after
        // listeners run.
        AnalyticManager.SendEvent(string.Format("{0}_{1}_{2}", AdAnalyticEvents.AD_INT_SHOW, interstitialNetwork, status));
        if (OnInterstitialAdResult != null)
            OnInterstitialAdResult(status);

        interstitialNetwork = null;
    }

    void HandleRewardedRequestResult(AdRequestResult result)
    {
        // Any value other than NONE releases the WaitUntil in RequestRewardedAdRoutine. Only a
        // fill starts the expiry timer, and RequestRewardedAd stops any earlier timer before each
        // request.
        rewardedAdRequestResult = result;

        if (result == AdRequestResult.FILLED)
        {
            waitUntilRewardedAdTimeOut = StartCoroutine(WaitUntilRewardedAdTimeOut());
        }
    }

    void HandleRewardedAdResultCallback(AdStatus status, RewardedVideoResult result)
    {
        AnalyticManager.SendEvent(string.Format("{0}_{1}_{2}", AdAnalyticEvents.AD_REW_SHOW, rewardedNetwork, result));
        if (OnRewardedAdResult != null)
            OnRewardedAdResult(showRewardedFrom, status, result);

        rewardedNetwork = null;
    }

    #endregion

    #region revarded ad

    /// <summary>
    /// Needs both an expired gap countdown and a ready SDK ad; a ready ad alone is not enough.
    /// </summary>
    public bool CanShowRewardedAd()
    {
        if (countDownForIncentivizedAd == 0 && IsRewardedAdLoaded())
            return true;

        return false;
    }

    public bool IsRewardedAdLoaded()
    {
        return AMRSDK.isRewardedVideoReady();
    }

    public void RequestRewardedAd()
    {
        // Reset first so the retry loop waits for this request's callback, not an earlier one.
        rewardedAdRequestResult = AdRequestResult.NONE;

        if (waitUntilRewardedAdTimeOut != null)
        {
            StopCoroutine(waitUntilRewardedAdTimeOut);
            waitUntilRewardedAdTimeOut = null;
        }

        // A ready ad is refreshed rather than loaded again.
        if (IsRewardedAdLoaded())
        {
            AMRSDK.refreshRewardedVideo();
        }
        else
        {
            AMRSDK.loadRewardedVideo();
        }
    }
    public void ShowRewardedAd(ShowRewardedFrom from)
    {
        rewardedVideoCompleted = false;
        showRewardedFrom = from;
        if (AMRSDK.isRewardedVideoReady())
        {
            // Only BigButton shows advance the gap schedule; Revive, Try and RewardedSkin shows
            // leave the countdown unchanged.
            if (showRewardedFrom == ShowRewardedFrom.BigButton)
            {
                countDownForIncentivizedAd = watchAdClickCount < rewardedAdShowGaps.Length ? rewardedAdShowGaps[watchAdClickCount] : rewardedAdShowGaps[rewardedAdShowGaps.Length - 1];
                watchAdClickCount++;
            }

            AMRSDK.showRewardedVideo();

            // Stopped after showing so the timeout cannot replace the ad that is now on screen.
            if (waitUntilRewardedAdTimeOut != null)
            {
                StopCoroutine(waitUntilRewardedAdTimeOut);
                waitUntilRewardedAdTimeOut = null;
            }
        }
        else
        {
            // No result event is raised on this path, so listeners hear nothing from this call.
            Debug.Log("rewarded ad not loaded");
        }
    }
    /// <summary>
    /// The guard flag prevents overlapping loops; a second start only logs and ends.
    /// </summary>
    IEnumerator RequestRewardedAdRoutine(int intervalIndex = 0)
    {
        if (!rewardedAdRequesting)
        {
            rewardedAdRequesting = true;

            int requestCount = 1;

            if (intervalIndex >= rewardedAdWaitIntervals.Length)
                intervalIndex = rewardedAdWaitIntervals.Length - 1;

            // Listeners drop the old ad before the new request cycle begins.
            RemoveRewardedAd();

            rewardedAdRequestResult = AdRequestResult.NONE;

            while (true)
            {
                // While offline the loop checks once per second, and these checks do not advance
                // the backoff.
                while (Application.internetReachability == NetworkReachability.NotReachable)
                    yield return wfs1sec;

                // These are scaled waits, so a timeScale of zero pauses the retries.
                yield return new WaitForSeconds(rewardedAdWaitIntervals[intervalIndex]);

                RequestRewardedAd();

                requestCount++;
                // With intervals {5,10,30} the waits are 5, 10, 30, and then 30 for every later
                // retry.
                intervalIndex++;
                if (intervalIndex >= rewardedAdWaitIntervals.Length)
                    intervalIndex = rewardedAdWaitIntervals.Length - 1;

                yield return new WaitUntil(() => rewardedAdRequestResult != AdRequestResult.NONE);

                // An error goes round the loop again; only a fill ends it and clears the flag.
                if (rewardedAdRequestResult == AdRequestResult.FILLED)
                {
                    break;
                }
            }

            rewardedAdRequesting = false;
        }
        else
        {
            Debug.Log("Rewarded already requesting");
        }
    }

    IEnumerator WaitUntilRewardedAdTimeOut()
    {
        yield return new WaitForSecondsRealtime(REW_AD_TIMEOUT_SEC);

        // If the timeout expires during play, a new loop requests a fresh ad; otherwise listeners
        // are only told to drop the ad.
        if (gamePlaying)
        {
            requestRewardedAdRoutine = StartCoroutine(RequestRewardedAdRoutine());
        }
        else
        {
            RemoveRewardedAd();
        }

        // Sent after the new loop starts; rewardedNetwork still holds the filled name because the
        // loop begins with waits.
        AnalyticManager.SendEvent(String.Format("{0}_{1}", AdAnalyticEvents.AD_REW_TIMEOUT, rewardedNetwork));
    }

    #endregion

    #region interstitialAd
    public float InterstitialWaitTime { get { return interstitialWaitTime; } }
    public float InterstitialMinPlayTime { get { return interstitialMinPlayTime; } }

    public bool CanShowInterstitialAd(float playLength)
    {
        // Example: wait time 60, clock started at 100, now 170: 70 ≥ 60 passes. playLength must
        // also be strictly greater than the minimum play time, and the SDK must report an ad
        // ready.
        return (((Time.unscaledTime - interstitialCountDownStart) >= interstitialWaitTime) && playLength > interstitialMinPlayTime && IsInterstitialAdLoaded());
    }

    public bool IsInterstitialAdLoaded()
    {
        return AMRSDK.isInterstitialReady();
    }

    public void RequestInterstitialAd()
    {
        interstitialAdRequestResult = AdRequestResult.NONE;

        // A ready ad is refreshed rather than loaded again.
        if (IsInterstitialAdLoaded())
        {
            AMRSDK.refreshInterstitial();
        }
        else
        {
            AMRSDK.loadInterstitial();
        }
    }
    public void ShowInterstitialAd()
    {
        if (IsInterstitialAdLoaded())
        {
            AMRSDK.showInterstitial();

            // Stopped so the timeout cannot start a second loop after the ad is shown.
            if (waitUntilInterstitialAdTimeOut != null)
            {
                StopCoroutine(waitUntilInterstitialAdTimeOut);
                waitUntilInterstitialAdTimeOut = null;
            }

            StartCoroutine(WaitForInterstitialRequest());
        }
        else
        {
            Debug.Log("interstitialAd null");
        }
    }
    /// <summary>
    /// Clears the flag and stops any running loop so the new loop passes its guard. After 30 scaled
    /// seconds the wait-time clock restarts, so the next interstitial is due at least 30 plus
    /// interstitialWaitTime seconds after the show.
    /// </summary>
    IEnumerator WaitForInterstitialRequest()
    {
        interstitialRequesting = false;
        if (requestInterstitialAdRoutine != null)
        {
            StopCoroutine(requestInterstitialAdRoutine);
            requestInterstitialAdRoutine = null;
        }

        yield return new WaitForSeconds(30);

        interstitialCountDownStart = Time.unscaledTime;
        requestInterstitialAdRoutine = StartCoroutine(RequestInterstitialAdRoutine());
    }
    /// <summary>
    /// Works like the rewarded loop, except that on a fill it starts the timeout itself.
    /// </summary>
    IEnumerator RequestInterstitialAdRoutine(int intervalIndex = 0)
    {
        if (!interstitialRequesting)
        {
            interstitialRequesting = true;

            int requestCount = 1;

            if (intervalIndex >= interstitialAdWaitIntervals.Length)
                intervalIndex = interstitialAdWaitIntervals.Length - 1;

            interstitialAdRequestResult = AdRequestResult.NONE;

            while (true)
            {
                while (Application.internetReachability == NetworkReachability.NotReachable)
                    yield return wfs1sec;

                yield return new WaitForSeconds(interstitialAdWaitIntervals[intervalIndex]);

                RequestInterstitialAd();

                requestCount++;
                intervalIndex++;
                if (intervalIndex >= interstitialAdWaitIntervals.Length)
                    intervalIndex = interstitialAdWaitIntervals.Length - 1;

                yield return new WaitUntil(() => interstitialAdRequestResult != AdRequestResult.NONE);

                if (interstitialAdRequestResult == AdRequestResult.FILLED)
                {
                    waitUntilInterstitialAdTimeOut = StartCoroutine(WaitUntilInterstitialAdTimeOut());
                    break;
                }
            }

            interstitialRequesting = false;
        }
        else
        {
            Debug.Log("Interstitial already requesting");
        }
    }

    IEnumerator WaitUntilInterstitialAdTimeOut()
    {
        yield return new WaitForSecondsRealtime(INT_AD_TIMEOUT_SEC);

        AnalyticManager.SendEvent(String.Format("{0}_{1}", AdAnalyticEvents.AD_INT_TIMEOUT, interstitialNetwork));
        // Restarts the loop from interval index 2, or from the last entry if there are fewer than
        // three. The old ad may still be ready, in which case RequestInterstitialAd refreshes it.
        requestInterstitialAdRoutine = StartCoroutine(RequestInterstitialAdRoutine(2));
    }
    #endregion

    #region banner
    void RequestBannerAd()
    {
        // Hidden before loading so the old banner does not stay visible while the next one loads.
        AMRSDK.hideBanner();
        AMRSDK.loadBanner(default(AMRSDKBannerPosition), false);
    }

    void ShowBannerAd()
    {
        // Set even when nothing is loaded, so the ready callback shows the banner once it arrives.
        canShowBanner = true;
        if (BannerLoaded)
        {
            if (!isShowingBanner)
            {
                AnalyticManager.SendEvent(String.Format("{0}_{1}_{2}", AdAnalyticEvents.AD_BANNER_SHOW, bannerNetwork, AdStatus.OK));
                AMRSDK.showBanner();
                isShowingBanner = true;

                if (OnBannerShow != null)
                    OnBannerShow();
            }
        }
        else
        {
            RequestBannerAd();
        }
    }

    void HideBannerAd()
    {
        // Both flags are cleared so a later ready callback does not show the banner again.
        canShowBanner = false;
        isShowingBanner = false;
        AMRSDK.hideBanner();
    }

    IEnumerator WaitForShowingBanner()
    {
        // Delays the show by showBannerWaitInterval scaled seconds.
        yield return new WaitForSeconds(showBannerWaitInterval);

        ShowBannerAd();
    }
    #endregion
    string GetNetworkName(string network)
    {
        // Returns "EMPTY" for a missing value so analytics names never get a blank segment.
        if (string.IsNullOrEmpty(network))
            return EMPTY;

        return network;
    }

    string GetError(string error)
    {
        if (string.IsNullOrEmpty(error))
            return EMPTY;

        // Keeps the first six characters: "network error" becomes "networ", and a shorter string
        // passes through whole.
        return error.Length > 6 ? error.Substring(0, 6) : error;
    }

    const string EMPTY = "EMPTY";

    /// <summary>
    /// Member names are formatted into event strings; AD_REW_REQ with FILLED and a network name
    /// becomes "AD_REW_REQ_FILLED_&lt;network&gt;". Renaming a member changes the event name that
    /// is sent.
    /// </summary>
    enum AdAnalyticEvents
    {
        AD_INT_REQ,
        AD_INT_SHOW,
        AD_INT_TIMEOUT,
        AD_REW_REQ,
        AD_REW_SHOW,
        AD_REW_TIMEOUT,
        AD_BANNER_REQ,
        AD_BANNER_SHOW
    }
}
