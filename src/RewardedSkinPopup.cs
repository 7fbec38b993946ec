/*
 * A popup that unlocks watch-ad skins through finished rewarded videos, keeping per-skin progress
 * in PlayerPrefs. ShowScreen must run before the popup is enabled, because the PlayerPrefs keys
 * and labels depend on the skin index and limit it copies. OnEnable subscribes to ad results and
 * picks one of three states: a running countdown, a watch button, or a no-video message. Each
 * finished ad raises the counter, starts the countdown on the first one, and asks SkinCollection
 * to open skins whose limit is reached. While open, the popup hides its sibling objects and
 * restores them on close.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardedSkinPopup : MonoBehaviour
{
    public Image[] SkinContainer;
    public GameObject MessagesPanel, NoVideoMessage, CountdownMessage;
    public TextMeshProUGUI ConditionRemaining;
    public TextMeshProUGUI Countdown;
    bool isCountDownActive = false;
    public Button WatchAdButton, CloseButton;

    bool canShowRewardedAd;
    int skinIndex, skinLimit;
    private double timeLimit;


    public string RewardedSkinCountdown
    {
        // Holds the UTC time of the first counted ad for this skin, or "None" when no countdown
        // runs. The key is suffixed with skinIndex, so each skin keeps its own value.
        get { return PlayerPrefs.GetString("RewardedSkinCountdown" + skinIndex, "None"); }
        set { PlayerPrefs.SetString("RewardedSkinCountdown" + skinIndex, value); }
    }

    public int RewardedSkinCounter
    {
        // Number of finished rewarded videos for the current skin; defaults to 0.
        get { return PlayerPrefs.GetInt("RewardedSkinCounter" + skinIndex, 0); }
        set { PlayerPrefs.SetInt("RewardedSkinCounter" + skinIndex, value); }
    }

    private void Awake()
    {
        // Closing only deactivates the popup, so the unsubscribe and cleanup happen in OnDisable.
        CloseButton.onClick.AddListener(delegate { gameObject.SetActive(false); });

        WatchAdButton.onClick.AddListener(delegate
        {
            AdManager.Instance.ShowRewardedAd(AdManager.ShowRewardedFrom.RewardedSkin);
            // The reward is not granted here. It arrives through the OnRewardedAdResult handler
            // subscribed in OnEnable.
            AnalyticManager.SendEvent(AnalyticManager.WatchAdButton + skinLimit);
        });

        // Gathered once with inactive children included, so siblings hidden by PopupOpen can later
        // be found again and re-enabled.
        ParentsChild = transform.parent.GetComponentsInChildren<Transform>(true);
    }

    private void OnEnable()
    {
        AdManager.OnRewardedAdResult += AdManager_OnRewardedAdWatched;

        canShowRewardedAd = CanShowRewardedAd();

        // A stored start time takes priority over ad availability. During a countdown the watch
        // button stays hidden even if an ad is loaded.
        if (RewardedSkinCountdown != "None")
        {
            countdownStart = Convert.ToDateTime(RewardedSkinCountdown);
            MessagesPanel.SetActive(true);
            CountdownMessage.SetActive(true);
            NoVideoMessage.SetActive(false);
            WatchAdButton.gameObject.SetActive(false);
            isCountDownActive = true;
            AnalyticManager.SendEvent(AnalyticManager.WatchAdPopup + skinLimit + "_Counter");
        }
        else if (canShowRewardedAd)
        {
            MessagesPanel.SetActive(false);
            CountdownMessage.SetActive(false);
            NoVideoMessage.SetActive(false);
            WatchAdButton.gameObject.SetActive(true);
            isCountDownActive = false;
            AnalyticManager.SendEvent(AnalyticManager.WatchAdPopup + skinLimit + "_WatchNow");
        }
        else
        {
            MessagesPanel.SetActive(true);
            NoVideoMessage.SetActive(true);
            CountdownMessage.SetActive(false);
            WatchAdButton.gameObject.SetActive(false);
            isCountDownActive = false;
            AnalyticManager.SendEvent(AnalyticManager.WatchAdPopup + skinLimit + "_NoAds");
        }
        PopupOpen();
    }

    private void OnDisable()
    {
        AdManager.OnRewardedAdResult -= AdManager_OnRewardedAdWatched;
        MessagesPanel.SetActive(false);
        NoVideoMessage.SetActive(false);
        CountdownMessage.SetActive(false);
        WatchAdButton.gameObject.SetActive(false);
        isCountDownActive = false;

        // Requests a new rewarded ad on close when none is loaded, so a later opening can offer
        // one.
        if (!AdManager.Instance.IsRewardedAdLoaded())
            AdManager.Instance.RequestRewardedAd();

        PopupOpen(false);
    }

    public void ShowScreen(ref ConditionSkinItem Skin)
    {
        // Every preview image shows the chosen skin's sprite.
        foreach (var i in SkinContainer)
            i.sprite = Skin.itemImage.sprite;

        skinIndex = Skin.skinIndex;
        skinLimit = Skin.Limit;
        timeLimit = Skin.timeLimit;

        ConditionRemaining.text = string.Format("Watch Videos to get\nTHIS SKIN! ({0}/{1})",
            RewardedSkinCounter, skinLimit);
    }

    void Update()
    {
        if (isCountDownActive)
        {
            // The window lasts 24 × timeLimit hours from the stored start, so timeLimit 1 means 24
            // hours. The remaining span is printed as a time of day; for example, 5 h 3 min left
            // shows 05:03:00.
            if (DateTime.Compare(Convert.ToDateTime(RewardedSkinCountdown).AddHours(24 * timeLimit),
                        DateTime.UtcNow) > 0)
            {
                Countdown.text = new DateTime((countdownStart.AddDays(timeLimit) - DateTime.UtcNow).Ticks).ToString("HH:mm:ss");
            }
            else
            {
                // When the window has passed, the stored start is reset to "None" so the next
                // counted ad begins a new window. The popup then shows the no-video message rather
                // than the watch button.
                isCountDownActive = false;
                RewardedSkinCountdown = "None";
                MessagesPanel.SetActive(true);
                NoVideoMessage.SetActive(true);
                CountdownMessage.SetActive(false);
                WatchAdButton.gameObject.SetActive(false);
            }
        }
    }

    private void AdManager_OnRewardedAdWatched(AdManager.ShowRewardedFrom from, AdManager.AdStatus status, AdManager.RewardedVideoResult result)
    {
        // Only completed views started from this popup count; results with any other source or
        // outcome are ignored.
        if (from == AdManager.ShowRewardedFrom.RewardedSkin && result == AdManager.RewardedVideoResult.CLOSE_FINISHED)
        {
            AnalyticManager.SendEvent("AD_WatchAd" + skinLimit + "_" + RewardedSkinCounter);
            AdSucceed();
        }
    }

    bool CanShowRewardedAd()
    {
        if (AdManager.Instance.IsRewardedAdLoaded())
        {
            if (RewardedSkinCountdown.Equals("None"))
                return true;
            else
                return false;
        }
        else
        {
            return false;
        }
    }

    void AddCountdown4RewardedSkin()
    {
        if (RewardedSkinCountdown.Equals("None"))
        {
            // The window starts at the first counted ad; later ads inside the window keep the
            // original start time.
            RewardedSkinCountdown = DateTime.UtcNow.ToString();
        }
        RewardedSkinCounter++;
    }

    Transform[] ParentsChild;
    /// <summary>
    /// With _open true, every direct child of this popup's parent whose name lacks "Popup" is
    /// deactivated; false reactivates them. Deeper descendants in ParentsChild are skipped by the
    /// parent check.
    /// </summary>
    void PopupOpen(bool _open = true)
    {
        foreach (var i in ParentsChild)
        {
            if (!i.gameObject.name.Contains("Popup"))
            {
                if (i.gameObject.transform.parent == this.transform.parent)
                {
                    i.gameObject.SetActive(!_open);
                }
            }
        }
    }

    void AdSucceed()
    {
        AddCountdown4RewardedSkin();
        ConditionRemaining.text = String.Format("Watch Videos to get\nTHIS SKIN! ({0}/{1})",
            RewardedSkinCounter, skinLimit);

        // Passing the counter as the value opens every locked watch-ad skin whose limit is at most
        // that count; limit 3 opens on the third finished ad. Opened skins add their index to
        // IndexList, which triggers the congratulations screen.
        SkinCollection.Instance.Check4RewardedSkin(SkinCondition.WatchAd, RewardedSkinCounter);
        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            PopupOpen(false);
            gameObject.SetActive(false);
            UIScreenController.instance.OpenCongrats();
        }

        // After a counted ad the stored start is set, so the view switches to the countdown.
        if (!RewardedSkinCountdown.Equals("None"))
        {
            countdownStart = Convert.ToDateTime(RewardedSkinCountdown);
            MessagesPanel.SetActive(true);
            CountdownMessage.SetActive(true);
            NoVideoMessage.SetActive(false);
            WatchAdButton.gameObject.SetActive(false);
            isCountDownActive = true;
        }
    }

    DateTime countdownStart;
}
