// The rate prompt, the leaderboard service, push notifications, Facebook and analytics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameAnalyticsSDK;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    /// <summary>
    /// These are the leaderboard ids exactly as the game prints them in its [Leaderboards] line.
    /// </summary>
    const string Mass = "YOUR_SCORE_LEADERBOARD_ID", Survive = "YOUR_SURVIVE_TIME_LEADERBOARD_ID", Kills = "YOUR_KILL_COUNT_LEADERBOARD_ID";

    /// <summary>
    /// The before lines are run first, then Finalize ends the run, and the 1.5 s wait lets the end
    /// flow happen. The returned string is both outputs joined.
    /// </summary>
    static string EndGame(params string[] before)
    {
        string output = Scene.Run(before);
        GameManager.Instance.PlayerCharacter.Finalize();
        return output + Scene.Run("wait 1.5");
    }

    [Fact]
    public void LeaderboardButtonSignsInSendsTheBestsAndShowsThemAndTheSignInIsRemembered()
    {
        Scene.Fresh();
        PlayerPrefs.SetInt("BestMass", 50);
        PlayerPrefs.SetFloat("BestSurviveTime", 30.7f);
        // The restart loads the saved bests. BestKill is set afterwards, and nothing is sent
        // before sign-in.
        Scene.Restart();
        ScoreManager.BestKill = 2;
        Assert.Empty(PlayGamesPlatform.Instance.BestScores);

        string shown = Scene.Run("tap MenuScreen/LeaderboardButton");
        Assert.Contains("[Analytics] UI_Button_ShowLeaderboard", shown);
        // The saved 30.7 s survive time is reported as 30.
        Assert.Contains($"[Leaderboards] {Mass}: 50, {Survive}: 30, {Kills}: 2", shown);
        ScoreManager.BestKill = 4;
        // Once signed in, a new best reaches the service at the moment it is set.
        Assert.Equal(4, PlayGamesPlatform.Instance.BestScores[Kills]);

        Scene.Run("pause", "resume");
        // After a pause, a resume and a restart the user is still authenticated, and new bests are
        // still sent.
        Scene.Restart();
        Assert.True(Social.localUser.authenticated);
        ScoreManager.BestMass = 70;
        Assert.Equal(70, PlayGamesPlatform.Instance.BestScores[Mass]);
    }

    [Fact]
    public void PushNotificationsAreLoggedWithTheirDataAndAnOpenedOneIsCounted()
    {
        Scene.Fresh();
        string received = Scene.Run("notify Hello");
        Assert.Contains("HandleNotificationReceived: Hello", received);
        Assert.Contains("Additional Data == null", received);
        // OneSignal.HostDeliver is called directly rather than through Scene, so the console is
        // captured by hand and restored in finally.
        var (console, output) = (Console.Out, new System.IO.StringWriter());
        Console.SetOut(output); // the host line carries no data: the push service delivers it
        try { OneSignal.HostDeliver("Sale", false, new Dictionary<string, object> { ["skin"] = 3 }); }
        finally { Console.SetOut(console); }
        received = output.ToString();
        // The additional data is printed as JSON.
        Assert.Contains("[HandleNotificationReceived] message Sale, additionalData: {\"skin\":3}", received);
        // A notification delivered with false as its second argument is only received, so no open
        // is counted.
        Assert.DoesNotContain("ApplicationOpenedWithNotification", received);
        Assert.Contains("[Analytics] ApplicationOpenedWithNotification", Scene.Run("notify-open Come back"));
    }

    [Fact]
    public void FacebookActivatesAtStartAndOnReturnAndADeepLinkIsReported()
    {
        string start = Scene.Fresh();
        Assert.Contains("[Facebook] app activated", start);
        Assert.DoesNotContain("FromDeepLink", start);
        Assert.Contains("[Facebook] app activated", Scene.Run("pause", "resume"));

        // LAUNCH_URL supplies the deep link at start. It is cleared in finally so that later tests
        // start without one.
        Environment.SetEnvironmentVariable("LAUNCH_URL", "game://skin/3");
        try { start = Scene.Restart(); }
        finally { Environment.SetEnvironmentVariable("LAUNCH_URL", null); }
        Assert.Contains("[Analytics] GetLinkCallback", start);
        Assert.Contains("[Analytics] FromDeepLink", start);
    }

    [Fact]
    public void ButtonsAndAdsSendTheirIdsAndTheGameEndSendsItsValues()
    {
        Scene.Fresh();
        // The event list is cleared so that Sent finds only this game's values.
        GameAnalytics.Events.Clear();
        string played = EndGame("ad nofill", "tap FirstScreen/PlayButton", "wait 1");
        Assert.Contains("[Analytics] AD_INT_REQ_ERROR_No fil", played);
        // Sent returns the value of the last event with the given name.
        float Sent(string id) => GameAnalytics.Events.Last(e => e.Name == id).Value.Value;
        Assert.Equal(ScoreManager.LastMass, Sent("GD_Last_Mass"));
        Assert.Equal(ScoreManager.LastMass, Sent("GD_Last_Mass_Life1_NoRevive"));
        Assert.Equal(ScoreManager.BestMass, Sent("GD_Best_Mass"));
        Assert.Equal(ScoreManager.LastSurviveTime, Sent("GD_Last_SurvivalTime"));
        Assert.InRange(Sent("GD_PlayTime"), 1.9f, 2.1f);
        Assert.Contains("[Analytics] UI_Button_Play", Scene.Run("tap MenuScreen/PlayButton"));
    }

    [Fact]
    public void RatePromptAfterEnoughSessionsAndALongGameRateNowOrLaterAndTheMenuButton()
    {
        Scene.Fresh();
        Scene.Restart();
        // The second session comes from the restart. minGameTime is lowered to 2 through
        // reflection so that a 2 s game is long enough.
        typeof(RatePopupValues).GetField("minGameTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Values.Instance.rate, 2);
        EndGame("ad nofill", "tap MenuScreen/PlayButton", "wait 2");
        string screen = Scene.Run("screen");
        Assert.Contains("Title: Do you enjoy playing", screen);
        Assert.Contains("LaterButton: (button)", screen);
        Scene.Run("tap RatePopup/Panel/LaterButton");
        Assert.False(RatePopup.instance.panel.activeSelf);
        Assert.Equal(RatePopup.RatePopupStatus.Remind, RatePopup.instance.RateStatus);
        // Later sets the Remind status and a session count of 2.
        Assert.Equal(2, RatePopup.instance.RateSessionCount);
        string menu = Scene.Run("tap MenuScreen/RateButton");
        Assert.Contains("OpenURL market://details?id=com.example.spinners", menu);
        Assert.Contains("RateMyApp_FromMainMenu", menu);
        // The menu's rate button opens the store and then hides itself.
        Assert.False(RatePopup.instance.rateButtonAtMenu.gameObject.activeSelf);

        // The panel is shown by hand. Rate now sets Showed, and after that the prompt is refused
        // even for a 100 s game.
        RatePopup.instance.panel.SetActive(true);
        Assert.Contains("OpenURL market://details?id=", Scene.Run("tap RatePopup/Panel/RateNowButton"));
        Assert.Equal(RatePopup.RatePopupStatus.Showed, RatePopup.instance.RateStatus);
        Assert.False(RatePopup.instance.CanShowRate(100));
    }

    [Fact]
    public void RatePromptBranches()
    {
        Scene.Fresh();
        RatePopup rate = RatePopup.instance;
        Assert.False(rate.CanShowRate(100)); // None: one session only
        Scene.Restart();
        rate = RatePopup.instance;
        // 30 is refused and 31 is accepted, so the game must be strictly longer than the limit.
        Assert.False(rate.CanShowRate(30)); // None: game not longer than MinGameTime
        Assert.True(rate.CanShowRate(31));

        // The status and the count are written straight to PlayerPrefs, where CanShowRate reads
        // them.
        PlayerPrefs.SetString("RateStatus", "Remind");
        PlayerPrefs.SetInt("RateSessionCount", -1);
        Assert.False(rate.CanShowRate(100)); // Remind on the same day
        // A remind date one day back, in M/d/yyyy form, allows the prompt again.
        rate.RemindDate = DateTime.Now.AddDays(-1).ToString("M/d/yyyy");
        Assert.True(rate.CanShowRate(100));
        rate.RateSessionCount = 0;
        Assert.False(rate.CanShowRate(100)); // another day, but too few sessions since
        Scene.Restart();
        // After the restart, the Remind status brings back the menu's rate button.
        Assert.True(RatePopup.instance.rateButtonAtMenu.gameObject.activeSelf);
        Assert.True(RatePopup.instance.CanShowRate(100));
        PlayerPrefs.SetString("RateStatus", "Showed");
        Assert.False(RatePopup.instance.CanShowRate(100));
    }
}
