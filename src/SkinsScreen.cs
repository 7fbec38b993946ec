/*
 * Runs the skins menu's start controls as a screen driven by its GameObject's enabled state.
 * Enabling it runs ShowScreen through the base class, which shows a rewarded "start bigger" panel
 * when an ad can be shown and the plain play button otherwise. Any rewarded-ad result or ad
 * removal switches back to the plain button. Only a finished ad that was opened from the big
 * button starts the game with true. The play and start buttons start the game with false at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinsScreen : UIScreen
{
    public Button playButton;

    public GameObject startBiggerPanel;
    public Button startButton;
    public Button startBiggerButton;

    public Button closeButton;

    protected override void OnEnable()
    {
        base.OnEnable();

        AdManager.OnRewardedAdRemoved   += AdManager_OnRewardedAdRemoved;
        AdManager.OnRewardedAdResult    += AdManager_OnRewardedAdResult;

        // The screen is marked as enabled only while SkinMenuCheck is still 0 and the flag is not
        // yet set, so it is set once.
        if (Utils.SkinMenuCheck == 0 && !Utils.instance.UIScreensEnableCheck[Utils.UIScreens.SkinScreen])
        {
            Utils.instance.UIScreensEnableCheck[Utils.UIScreens.SkinScreen] = true;
            Debug.Log("tıklandı" + Utils.instance.UIScreensEnableCheck[Utils.UIScreens.SkinScreen]);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // The screen, active from the scene's load, is hidden only when the player leaves it: the skins were seen.
        if (UIScreenController.instance.PreviousScreenType == UIScreenType.Skins) Utils.SkinMenuCheck = 1;

        // The ad events are static, so these removals pair with the additions in OnEnable; without
        // them a hidden screen would still react and each re-enable would add another handler.
        AdManager.OnRewardedAdRemoved   -= AdManager_OnRewardedAdRemoved;
        AdManager.OnRewardedAdResult    -= AdManager_OnRewardedAdResult;
    }

    private void AdManager_OnRewardedAdRemoved()
    {
        startBiggerPanel.SetActive(false);
        playButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Every result resets the layout, but only a finished BigButton ad starts the game; results
    /// from other sources, such as the wheel's Try ad, change only the buttons here.
    /// </summary>
    private void AdManager_OnRewardedAdResult(AdManager.ShowRewardedFrom from, AdManager.AdStatus status, AdManager.RewardedVideoResult result)
    {
        startBiggerPanel.SetActive(false);
        playButton.gameObject.SetActive(true);

        if (from == AdManager.ShowRewardedFrom.BigButton && result == AdManager.RewardedVideoResult.CLOSE_FINISHED)
        {
            GameManager.Instance.StartGame(true);
            ScoreManager.PlayTimes++;
        }
    }

    /// <summary>
    /// Called from the base OnEnable, so the ad check is redone each time the screen becomes
    /// active.
    /// </summary>
    public override void ShowScreen()
    {
        base.ShowScreen();

        if (AdManager.Instance.CanShowRewardedAd())
        {
            startBiggerPanel.SetActive(true);
            playButton.gameObject.SetActive(false);
        }
        else
        {
            startBiggerPanel.SetActive(false);
            playButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Start runs once per object, so the listeners are never added twice; it needs the controller
    /// singleton to exist already.
    /// </summary>
    private void Start()
    {
        closeButton.onClick.AddListener(UIScreenController.instance.OpenMenu);

        playButton.onClick.AddListener(Handle_PlayButtonClick);
        // Both buttons share one handler, so both start a normal game and count a play.
        startButton.onClick.AddListener(Handle_PlayButtonClick);
        startBiggerButton.onClick.AddListener(Handle_StartBiggerButtonClick);
    }

    private void Handle_PlayButtonClick()
    {
        GameManager.Instance.StartGame(false);
        ScoreManager.PlayTimes++;

        AnalyticManager.SendEvent(AnalyticManager.PlayButtonClickedFromSkins);
    }

    private void Handle_StartBiggerButtonClick()
    {
        // The game is not started here; it waits for the ad result handled in
        // AdManager_OnRewardedAdResult.
        AdManager.Instance.ShowRewardedAd(AdManager.ShowRewardedFrom.BigButton);

        AnalyticManager.SendEvent(AnalyticManager.StartBiggerButtonClickedFromSkins);
    }
}
