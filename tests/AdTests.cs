// Revive, start bigger, interstitials, watch-ad skins and the trial wheel.
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from a known save with Scene.Fresh or Scene.Returning. It then drives the game
/// through Scene.Run commands (the ad network's answer, taps, waits) and asserts on the printed
/// text or the screen dump.
/// </summary>
public class AdTests
{
    static PlayerCharacter Player { get { return GameManager.Instance.PlayerCharacter; } }

    /// <summary>The player dies; returns what the game printed by the end of the death animation.</summary>
    static string Die()
    {
        Player.Finalize();
        return Scene.Run("wait 1.05");
    }

    /// <summary>Shorter AdManager times than the scene's keep the tests fast; the rules are the same.</summary>
    static void Ads(string field, object value)
    {
        // GetField finds only a private instance field of exactly this name, and SetValue needs a
        // value of that field's type (a float or a float array here). A wrong name gives null, and
        // the call then fails.
        typeof(AdManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AdManager.Instance, value);
    }

    /// <summary>
    /// Regex.Escape makes brackets and parentheses in part literal, so this counts non-overlapping
    /// exact occurrences.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    /// <summary>A fresh start, one game (its start ends the first rewarded gap) and the menu.</summary>
    static void FirstGame(bool fill)
    {
        Scene.Fresh();
        // fill decides whether the ad network answers this first game's requests with an ad.
        Scene.Run(fill ? "ad fill" : "ad nofill", "tap FirstScreen/PlayButton", "wait 1.1");
        Die();
        // Without fill no revive popup is expected, so the close tap finds nothing and its output
        // goes unchecked. Filling afterwards lets later requests load.
        Scene.Run("tap RevivePopup/CloseButton", "ad fill");
    }

    [Fact]
    public void AWatchedAdRevivesOnceAGameAtTheMaxMassAndCloseEndsTheGame()
    {
        Scene.Fresh();
        // A second AdManager destroys itself and leaves the ad network's answers to the first.
        UnityEngine.Object.Instantiate(AdManager.Instance.gameObject);
        Scene.Run("ad fill", "tap FirstScreen/PlayButton", "wait 1.1");
        // The player grew to 40, then lost some.
        Player.Mass = 40;
        Player.Mass = 25;
        Assert.Contains("Message: Continue with your max spin speed (40)", Die() + Scene.Run("screen"));
        Scene.Run("tap RevivePopup/WatchAdButton", "ad watch");
        Assert.Equal(1, ScoreManager.ReviveGame);
        Assert.True(Player.IsAlive);
        Assert.Equal(40, Player.Mass);
        Assert.Contains("[GameScreen]", Scene.Run("screen"));

        // Even with an ad loaded again, a second death in the same game ends it.
        AdManager.Instance.RequestRewardedAd();
        Die();
        string screen = Scene.Run("screen");
        Assert.DoesNotContain("[RevivePopup]", screen);
        Assert.Contains("[MenuScreen]", screen);

        // A new game offers the revive again, so the limit is per game. Closing the popup leaves
        // the revive count at 1.
        Scene.Run("tap MenuScreen/StartBiggerPanel/StartButton");
        Assert.Contains("[RevivePopup]", Die() + Scene.Run("screen"));
        Scene.Run("tap RevivePopup/CloseButton");
        Assert.Contains("[MenuScreen]", Scene.Run("screen"));
        Assert.DoesNotContain("[GameScreen]", Scene.Run("screen"));
        Assert.Equal(1, ScoreManager.ReviveGame);
    }

    [Fact]
    public void WithoutALoadedAdTheDeathEndsTheGame()
    {
        Scene.Fresh();
        Scene.Run("ad nofill", "tap FirstScreen/PlayButton", "wait 1.1");
        string died = Die() + Scene.Run("screen", "ad fill");
        Assert.DoesNotContain("[RevivePopup]", died);
        Assert.Contains("[MenuScreen]", died);
    }

    [Fact]
    public void StartBiggerFromTheMenuAndTheSkinsScreenAfterTheRewardedGaps()
    {
        FirstGame(true);
        // The skins screen, open under the menu since the load, is visited and left once.
        Scene.Run("tap SkinButtonContainer/SkinsButton", "tap SkinsScreen/CloseButton");
        string menu = Scene.Run("screen");
        Assert.Contains("StartBiggerButton", menu);
        // The search begins at the menu's part of the dump, so FirstScreen's PlayButton above it
        // does not count.
        Assert.DoesNotContain("  PlayButton", menu.Substring(menu.IndexOf("[MenuScreen]")));

        int plays = ScoreManager.PlayTimes;
        // A closed ad gives no reward: no game starts, the big button goes away and the play count
        // stays the same.
        Scene.Run("tap MenuScreen/StartBiggerPanel/StartBiggerButton", "ad close");
        menu = Scene.Run("screen");
        Assert.DoesNotContain("[GameScreen]", menu);
        Assert.DoesNotContain("StartBiggerButton", menu);
        Assert.Equal(plays, ScoreManager.PlayTimes);

        // The big button used up a gap: the next gap is 2 game starts, and only the second one requests an ad.
        string first = Scene.Run("tap MenuScreen/PlayButton", "wait 1.1") + Die();
        Assert.DoesNotContain("AD_REW_REQ", first);
        Assert.DoesNotContain("StartBiggerButton", Scene.Run("screen"));
        Assert.Contains("AD_REW_REQ_FILLED", Scene.Run("tap MenuScreen/PlayButton", "wait 1.1"));
        Die();
        Scene.Run("tap RevivePopup/CloseButton");

        plays = ScoreManager.PlayTimes;
        // A watched ad from the skins screen's own start-bigger button starts exactly one game,
        // counts it as a play and sets the mass to bigStartMass.
        string started = Scene.Run("tap SkinButtonContainer/SkinsButton", "tap SkinsScreen/StartBiggerPanel/StartBiggerButton", "ad watch");
        Assert.Equal(1, Count(started, "Game Started"));
        Assert.Equal(plays + 1, ScoreManager.PlayTimes);
        Assert.Equal(GameManager.Instance.bigStartMass, Player.Mass);
        Assert.Contains("[GameScreen]", Scene.Run("screen"));
    }

    [Fact]
    public void AfterALongGameTheMenuShowsAnInterstitialAndBlocksTouchesForTwoSeconds()
    {
        Scene.Fresh();
        // With these shortened times, the short game below is enough for the interstitial to show
        // when the menu returns.
        Ads("interstitialMinPlayTime", 1.5f);
        Ads("interstitialWaitTime", 1.9f);
        Scene.Run("ad fill", "tap FirstScreen/PlayButton", "wait 0.9");
        Die();
        Assert.Contains("[Ads] Interstitial shown", Scene.Run("tap RevivePopup/CloseButton"));
        Assert.Contains("nothing to tap", Scene.Run("wait 1.5", "tap MenuScreen/StartBiggerPanel/StartButton"));
        // Closing the ad and waiting 0.5 s more passes the two seconds, and the start tap then
        // reaches a game.
        Assert.Contains("AD_INT_SHOW_TestNetwork_OK", Scene.Run("ad close", "wait 0.5"));
        Assert.Contains("[GameScreen]", Scene.Run("tap MenuScreen/StartBiggerPanel/StartButton", "screen"));
    }

    [Fact]
    public void FailedRequestsRetryAtTheWaitIntervalsALoadedAdExpiresAndANewSessionRestartsTheAdState()
    {
        Scene.Fresh();
        Ads("interstitialWaitTime", 2f);
        Scene.Run("ad fill", "wait 2");
        // After the 2 s wait the check passes at 31 and fails at 30, so the boundary for its
        // argument lies between them.
        Assert.True(AdManager.Instance.CanShowInterstitialAd(31));
        Assert.False(AdManager.Instance.CanShowInterstitialAd(30));
        Ads("interstitialAdWaitIntervals", new[] { 0.2f, 0.5f, 1f });
        Ads("rewardedAdWaitIntervals", new[] { 0.2f, 0.5f, 1f });
        Ads("INT_AD_TIMEOUT_SEC", 1f);
        Scene.NewSession();
        // The interstitial wait starts again.
        Assert.False(AdManager.Instance.CanShowInterstitialAd(31));

        // Tries at 0.2, 0.7, 1.7 and 2.7 s: the last interval repeats. Rewarded requests run during play only.
        string play = Scene.Run("ad nofill", "tap FirstScreen/PlayButton", "wait 2.8");
        // Worked: tries fall at 0.2, then 0.2+0.5=0.7, then 0.7+1=1.7, then the repeated 1 gives
        // 2.7. The next try, at 3.7, comes after the 2.8 s run, so there are four errors of each
        // kind.
        Assert.Equal(4, Count(play, "AD_INT_REQ_ERROR"));
        Assert.Equal(4, Count(play, "AD_REW_REQ_ERROR"));
        Die();
        Assert.DoesNotContain("AD_REW_REQ", Scene.Run("wait 0.5"));
        // Interstitial retries go on outside play; with fill on, the next try within 0.4 s loads
        // an ad.
        Assert.Contains("AD_INT_REQ_FILLED", Scene.Run("ad fill", "wait 0.4"));
        // A loaded ad expires after its time and is requested again after the third interval.
        string expired = Scene.Run("wait 1", "wait 0.5");
        Assert.Contains("AD_INT_TIMEOUT", expired);
        Assert.DoesNotContain("AD_INT_REQ", expired);
        Assert.Contains("AD_INT_REQ_FILLED", Scene.Run("wait 0.6"));
    }

    [Fact]
    public void AWatchAdSkinCountsWatchedAdsStartsTheCooldownAndUnlocksAtTheLimit()
    {
        // With no fill, the first watch-ad popup can only report that no video is there, and the
        // count stays at 0 of 3.
        FirstGame(false);
        string popup = Scene.Run("tap SkinsButton", "tap Card_Watcher/WatchAdButton", "screen");
        Assert.Contains("NoVideo: No video available", popup);
        Assert.Contains("THIS SKIN! (0/3)", popup);
        // Closing the popup requests the next ad.
        string watched = Scene.Run("tap RewardedSkinPopup/CloseButton", "tap Card_Watcher/WatchAdButton",
            "tap RewardedSkinPopup/WatchAdButton", "ad watch", "screen");
        Assert.Contains("THIS SKIN! (1/3)", watched);
        // Watching starts the cooldown, shown as a countdown from 23:59, and hides the popup's
        // watch button below ConditionRemaining.
        Assert.Matches(@"Countdown: 23:59:\d\d", watched);
        Assert.DoesNotContain("WatchAdButton", watched.Substring(watched.IndexOf("ConditionRemaining")));

        // Two counted watches and a countdown of None let one more watch reach the limit of 3, so
        // after the restart the skin unlocks.
        PlayerPrefs.SetInt("RewardedSkinCounter10", 2);
        PlayerPrefs.SetString("RewardedSkinCountdown10", "None");
        Scene.Restart();
        string unlocked = Scene.Run("tap SkinsButton", "tap Card_Watcher/WatchAdButton", "tap RewardedSkinPopup/CloseButton",
            "tap Card_Watcher/WatchAdButton", "tap RewardedSkinPopup/WatchAdButton", "ad watch", "screen");
        Assert.Contains("[CongratsScreen]", unlocked);
        Assert.Equal(1, PlayerPrefs.GetInt("Skin_Watcher"));
    }

    [Fact]
    public void TheCooldownHidesTheWatchButtonForWatchAgainTimeLimitDays()
    {
        FirstGame(true);
        // One counted watch and a cooldown begun 23 hours ago leave 24 - 23 = 1 hour, shown as
        // 00:59 and seconds.
        PlayerPrefs.SetInt("RewardedSkinCounter10", 1);
        PlayerPrefs.SetString("RewardedSkinCountdown10", DateTime.UtcNow.AddHours(-23).ToString());
        string open = Scene.Run("tap SkinsButton", "tap Card_Watcher/WatchAdButton", "screen");
        Assert.Matches(@"Countdown: 00:59:\d\d", open);
        Assert.DoesNotContain("WatchAdButton", open.Substring(open.IndexOf("ConditionRemaining")));
        Assert.Contains("nothing to tap", Scene.Run("tap RewardedSkinPopup/WatchAdButton"));

        // Moving the start to 25 hours ago ends the cooldown, and within 0.1 s the open popup
        // switches to the no-video state.
        PlayerPrefs.SetString("RewardedSkinCountdown10", DateTime.UtcNow.AddHours(-25).ToString());
        Assert.Contains("NoVideo: No video available", Scene.Run("wait 0.1", "screen"));
        // Closing the popup requests an ad, and the next watch raises the count from 1 to 2.
        string again = Scene.Run("tap RewardedSkinPopup/CloseButton", "tap Card_Watcher/WatchAdButton",
            "tap RewardedSkinPopup/WatchAdButton", "ad watch", "screen");
        Assert.Contains("THIS SKIN! (2/3)", again);
    }

    [Fact]
    public void TheFirstWheelSpinIsFreeALaterOneStartsTheTrialAfterAWatchedAdAndTheSelectedSkinComesBack()
    {
        Scene.Returning();
        // Closing the watch-ad popup loads a rewarded ad.
        Scene.Run("ad fill", "tap SkinsButton", "tap Card_Watcher/WatchAdButton", "tap RewardedSkinPopup/CloseButton");
        Assert.True(AdManager.Instance.IsRewardedAdLoaded());
        // The wheel takes about 5 s. The first spin shows no ad and starts a game with the tried
        // skin, type 4.
        string free = Scene.Run("tap Card_Killer/TryButton", "wait 5.1", "screen");
        Assert.DoesNotContain("[Ads]", free);
        Assert.Contains("[GameScreen]", free);
        Assert.Equal(4, Player.Type);
        Die();
        Scene.Run("tap RevivePopup/CloseButton");
        // Once the trial game ends, the selected skin, index 0, is back.
        Assert.Equal(0, GameManager.Instance.PlayerSkinIndex);

        // A later spin shows a rewarded video first, and only the watched ad starts the trial.
        Assert.Contains("[Ads] RewardedVideo shown", Scene.Run("tap SkinsButton", "tap Card_Killer/TryButton", "wait 5.1"));
        Assert.Contains("[GameScreen]", Scene.Run("ad watch", "screen"));
        Assert.Equal(4, Player.Type);
    }

    [Fact]
    public void AClosedWheelAdGivesNothing()
    {
        Scene.Returning();
        // Marks the free spin as used, so the first spin here already needs an ad.
        PlayerPrefs.SetInt("TryButtonClicked", 1);
        Scene.Run("ad fill", "tap SkinsButton", "tap Card_Watcher/WatchAdButton", "tap RewardedSkinPopup/CloseButton");
        Assert.Contains("[Ads] RewardedVideo shown", Scene.Run("tap Card_Killer/TryButton", "wait 5.1"));
        // Closing the video without watching starts no game and leaves the player dead.
        Assert.DoesNotContain("[GameScreen]", Scene.Run("ad close", "wait 0.5", "screen"));
        Assert.False(Player.IsAlive);
    }
}
