// Jobs 8, 10, 11, 13 and 14: revive, start bigger, interstitials, watch-ad skins and the trial wheel.
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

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
        typeof(AdManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AdManager.Instance, value);
    }

    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    /// <summary>A fresh start, one game (its start ends the first rewarded gap) and the menu.</summary>
    static void FirstGame(bool fill)
    {
        Scene.Fresh();
        Scene.Run(fill ? "ad fill" : "ad nofill", "tap FirstScreen/PlayButton", "wait 1.1");
        Die();
        Scene.Run("tap RevivePopup/CloseButton", "ad fill");
    }

    [Fact]
    public void AWatchedAdRevivesOnceAGameAtTheMaxMassAndCloseEndsTheGame()
    {
        Scene.Fresh();
        Scene.Run("ad fill", "tap FirstScreen/PlayButton", "wait 1.1");
        Player.Mass = 40;
        Player.Mass = 25;
        Assert.Contains("Message: Continue with your max spin speed (40)", Die() + Scene.Run("screen"));
        Scene.Run("tap RevivePopup/WatchAdButton", "ad watch");
        Assert.Equal(1, ScoreManager.ReviveGame);
        Assert.True(Player.IsAlive);
        Assert.Equal(40, Player.Mass);
        Assert.Contains("[GameScreen]", Scene.Run("screen"));

        AdManager.Instance.RequestRewardedAd();
        Die();
        string screen = Scene.Run("screen");
        Assert.DoesNotContain("[RevivePopup]", screen);
        Assert.Contains("[MenuScreen]", screen);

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
        FirstGame(false);
        Assert.Contains("[MenuScreen]", Scene.Run("screen"));
    }

    [Fact]
    public void StartBiggerFromTheMenuAndTheSkinsScreenAfterTheRewardedGaps()
    {
        FirstGame(true);
        // The skins screen, open under the menu since the load, is visited and left once.
        Scene.Run("tap SkinButtonContainer/SkinsButton", "tap SkinsScreen/CloseButton");
        string menu = Scene.Run("screen");
        Assert.Contains("StartBiggerButton", menu);
        Assert.DoesNotContain("  PlayButton", menu.Substring(menu.IndexOf("[MenuScreen]")));

        int plays = ScoreManager.PlayTimes;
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
        string started = Scene.Run("tap SkinButtonContainer/SkinsButton", "tap SkinsScreen/StartBiggerPanel/StartBiggerButton", "ad watch");
        Assert.Equal(1, Count(started, "Game Started"));
        Assert.Equal(plays + 1, ScoreManager.PlayTimes);
        Assert.Equal(GameManager.Instance.bigStartMass, Player.Mass);
        Assert.Contains("[GameScreen]", Scene.Run("screen"));
    }
}
