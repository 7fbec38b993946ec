/*
 * Popup offering a rewarded ad in exchange for a revive. Enabling it fills the message with the
 * last mass, marks IsReviveShowed, subscribes to ad results and requests a rewarded ad if none is
 * loaded. The watch button shows the ad with the Revive source, and only a finished ad from that
 * source raises the static OnRevive. The close button hides the popup and raises OnReviveClose.
 * Results are ignored while the popup is disabled, because the handler is detached in OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class RevivePopup : MonoBehaviour {
    private static RevivePopup _instance;
    public Button WatchAdButton;
    public Button CloseButton;
    public TextMeshProUGUI MessageText;
    private bool isReviveShowed;

    private int reviveSkinIndex;

    public static Action OnReviveClose = null;
    public static Action OnRevive = null;

    public static RevivePopup Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool IsReviveShowed
    {
        get
        {
            return isReviveShowed;
        }

        set
        {
            isReviveShowed = value;
        }
    }

    public int ReviveSkinIndex
    {
        get
        {
            return reviveSkinIndex;
        }

        set
        {
            reviveSkinIndex = value;
        }
    }

    void FireOnReviveClose()
    {
        // Both static actions start null, so raising them is skipped when no one listens.
        if (OnReviveClose != null)
        {
            OnReviveClose();
        }
    }

    void FireOnRevive()
    {
        if (OnRevive != null)
        {
            OnRevive();
        }
    }

    void Awake() {
        // The instance is the most recently awakened popup.
        _instance = this;
        CloseButton.onClick.AddListener(() => {
            AnalyticManager.SendEvent(AnalyticManager.ReviveCloseButton);
            gameObject.SetActive(false);
            FireOnReviveClose();
        });

        WatchAdButton.onClick.AddListener(() => {
            AnalyticManager.SendEvent(AnalyticManager.ReviveWatchAdButton);
            // The popup stays open while the ad plays; nothing here hides it after a revive.
            AdManager.Instance.ShowRewardedAd(AdManager.ShowRewardedFrom.Revive);
        });
    }

    void OnEnable() {
        ShowRevivePopup();
        AdManager.OnRewardedAdResult += AdManager_OnReviveAdWatched;
        IsReviveShowed = true;
        if (!AdManager.Instance.IsRewardedAdLoaded()) {
            AdManager.Instance.RequestRewardedAd(); 
        }
    }

    void OnDisable() {
        AdManager.OnRewardedAdResult -= AdManager_OnReviveAdWatched;
    }

    private void AdManager_OnReviveAdWatched(AdManager.ShowRewardedFrom from, AdManager.AdStatus status, AdManager.RewardedVideoResult result) {
        if (from == AdManager.ShowRewardedFrom.Revive) {
            if (result == AdManager.RewardedVideoResult.CLOSE_FINISHED) {
                AnalyticManager.SendEvent(AnalyticManager.AdRevive);
                FireOnRevive();
            }
        }
    }

    public void ShowRevivePopup() {
        MessageText.text = string.Format("Continue with your max spin speed\n({0})", ScoreManager.LastMass);
        AnalyticManager.SendEvent(AnalyticManager.RevivePopup);
    }

    public void CloseRevivePopup() {
        gameObject.SetActive(false);
    }
}
