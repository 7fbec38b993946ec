/*
 * Main menu that shows the player's best and last scores, the selected skin and the stored name,
 * and starts games. On each show a rating popup takes priority over an interstitial ad, and the
 * play button is swapped for the start-bigger panel whenever a rewarded ad can be shown. Pressing
 * start-bigger shows a rewarded ad; only a finished ad requested from that button starts the game,
 * with true passed to StartGame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuScreen : UIScreen {

    public InputField nameInput;
    public Button playButton;
    public Button leaderboardButton;

    public TextMeshProUGUI bestMass;
    public TextMeshProUGUI bestSurvival;
    public TextMeshProUGUI bestKill;

    public TextMeshProUGUI lastMass;
    public TextMeshProUGUI lastSurvival;
    public TextMeshProUGUI lastKill;

    public Image skinImage;
    public GameObject newSkinBanner;
    public GameObject skinButtonContainer;
    public CanvasGroup canvasGroup;
    public GameObject startBiggerPanel;
    public Button startButton;
    public Button startBiggerButton;
    public Button skinsButton;

    public RectTransform notSoDirty;
    public RectTransform notDirty;

    void Awake() {

    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps a hidden menu from reacting to ad
    /// results.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        AdManager.OnRewardedAdRemoved += AdManager_OnRewardedAdRemoved;
        AdManager.OnRewardedAdResult += AdManager_OnRewardedAdResult;
    }

    protected override void OnDisable() {
        base.OnDisable();

        AdManager.OnRewardedAdRemoved -= AdManager_OnRewardedAdRemoved;
        AdManager.OnRewardedAdResult -= AdManager_OnRewardedAdResult;
    }

    private void AdManager_OnRewardedAdRemoved() {
        startBiggerPanel.SetActive(false);
        playButton.gameObject.SetActive(true);
    }

    private void AdManager_OnRewardedAdResult(AdManager.ShowRewardedFrom from, AdManager.AdStatus status, AdManager.RewardedVideoResult result) {
        // Any result restores the plain play button, whichever screen requested the ad.
        startBiggerPanel.SetActive(false);
        playButton.gameObject.SetActive(true);

        if (from == AdManager.ShowRewardedFrom.BigButton) {
            // Any other result starts no game.
            if (result == AdManager.RewardedVideoResult.CLOSE_FINISHED) {
                Values.Instance.PlayerName = nameInput.text;
                GameManager.Instance.StartGame(true);
                ScoreManager.PlayTimes++;
            }
        }
    }

    void Start() {
        leaderboardButton.onClick.AddListener(() =>
        {
            AnalyticManager.SendEvent(AnalyticManager.ShowLeaderboard);
            SocialPlatformsManager.instance.ShowLeaderboard();
        });

        skinsButton.onClick.AddListener(() =>
        {
            AnalyticManager.SendEvent(AnalyticManager.SkinScreenButton);
            UIScreenController.instance.OpenSkins();
        });

        playButton.onClick.AddListener(Handle_PlayButtonClick);
        startButton.onClick.AddListener(Handle_PlayButtonClick);
        startBiggerButton.onClick.AddListener(Handle_StartBiggerButtonClick);

        // Saves the name as soon as editing ends, not only on play.
        nameInput.onEndEdit.AddListener((string name) => {
            Values.Instance.PlayerName = name;
        });

        // A stored value of 0 shows the new-skin banner; any other value leaves the banner alone
        // and moves the skin button container to x -25, keeping its y.
        if (Utils.SkinMenuCheck == 0)
        {
            newSkinBanner.SetActive(true);
        }
        else
        {
            skinButtonContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(-25, skinButtonContainer.GetComponent<RectTransform>().anchoredPosition.y);
        }
    }

    private void Handle_PlayButtonClick() {
        Values.Instance.PlayerName = nameInput.text;
        ScoreManager.PlayTimes++;
        GameManager.Instance.StartGame(false);
        AnalyticManager.SendEvent(AnalyticManager.PlayButtonClicked);
    }

    private void Handle_StartBiggerButtonClick() {
        AdManager.Instance.ShowRewardedAd (AdManager.ShowRewardedFrom.BigButton);
        AnalyticManager.SendEvent(AnalyticManager.StartBiggerButtonClicked);
    }

    public override void ShowScreen() {
        // Both checks read the length of the last game. The rating popup wins, so at most one of
        // the two is shown per visit.
        if (RatePopup.instance.CanShowRate(GameManager.Instance.LastGameLenght)) {
            RatePopup.instance.ShowPopup();
        } else if (AdManager.Instance.CanShowInterstitialAd(GameManager.Instance.LastGameLenght)) {
            // Blocks menu input for two real-time seconds, unaffected by time scale, as the
            // interstitial is requested.
            StartCoroutine(PreventTouches());
            AdManager.Instance.ShowInterstitialAd();
        }

        if (AdManager.Instance.CanShowRewardedAd()) {
            startBiggerPanel.SetActive(true);
            playButton.gameObject.SetActive(false);
        } else {
            startBiggerPanel.SetActive(false);
            playButton.gameObject.SetActive(true);
        }

        // Shows the first level sprite of the selected skin.
        skinImage.sprite = GameManager.Instance.FidgetStore.fidgetTypes[GameManager.Instance.SelectedSkinIndex].fidgetLevels[0];
        nameInput.text = Values.Instance.PlayerName;

        bestMass.text = ScoreManager.BestMass.ToString();
        bestKill.text = ScoreManager.BestKill.ToString();
        bestSurvival.text = ScoreManager.BestSurviveTime.ToString("0");

        lastMass.text = ScoreManager.LastMass.ToString();
        lastKill.text = ScoreManager.LastKill.ToString();
        lastSurvival.text = ScoreManager.LastSurviveTime.ToString("0");


        // Cleared after both checks above have read it, so a later show judges a fresh value
        // rather than this game's length.
        GameManager.Instance.LastGameLenght = 0;
    }

    IEnumerator PreventTouches() {
        canvasGroup.interactable = false;
        yield return new WaitForSecondsRealtime(2);
        canvasGroup.interactable = true;
    }
}
