// Unlocking by conditions, the skins screen, the social pages, the congrats screen and
// the new-skin banners.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkinTests
{
    /// <summary>
    /// Shown is true when GameObject.Find locates the object by path, and false when it returns
    /// null.
    /// </summary>
    static bool Shown(string path) { return GameObject.Find(path) != null; }
    static string Image(string path) { return GameObject.Find(path).GetComponent<Image>().sprite.name; }
    static string Congrats() { return GameObject.Find("CongratsScreen/SkinImage").GetComponent<RawImage>().texture.name; }

    /// <summary>Runs host input lines, each tap reaching its button.</summary>
    static string Run(params string[] lines)
    {
        // The test fails if any tap found nothing to tap.
        string output = Scene.Run(lines);
        Assert.DoesNotContain("nothing to tap", output);
        return output;
    }

    [Fact]
    public void SkinsScreenSelectsACardBrowsesTheBasicVariantsAndShowsLockedConditionsWithProgress()
    {
        // The player returns with Killer unlocked and 7 total kills.
        Scene.Returning(("Skin_Killer", 1), ("TotalKillCount", 7));
        string screen = Run("tap SkinButtonContainer/SkinsButton", "screen");
        Assert.Contains("Name: Basic", screen);
        // Opening the skins screen stores Skin_Basic Yellow as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Skin_Basic Yellow"));
        Assert.Equal("Basic Red level 1", Image("Card_Basic/Image"));
        Assert.Contains("ConditionText: Get a total of 20 Kills to unlock!", screen);
        // The progress reads from the saved TotalKillCount: 7 of 20.
        Assert.Contains("ConditionRemaining: 7/20", screen);
        Assert.Contains("ConditionText: Play 5 different days to unlock!", screen);
        Assert.Contains("ConditionRemaining: 1/5", screen);
        Assert.Contains("ConditionText: Play 10 more games!", screen);
        // A locked card such as Speedy has no Select button.
        Assert.False(Shown("Card_Speedy/Select"));

        // The selected basic card switches the skin as it browses, both ways round.
        Run("tap Card_Basic/Next");
        Assert.Equal(1, GameManager.Instance.SelectedSkinIndex);
        // Browsing from index 1, Prev reaches 0, and Prev again wraps to 3, which is Basic Yellow.
        Run("tap Card_Basic/Prev", "tap Card_Basic/Prev");
        Assert.Equal("Basic Yellow level 1", Image("Card_Basic/Image"));
        Assert.Equal(3, GameManager.Instance.SelectedSkinIndex);

        // With Killer selected, browsing the basic card no longer changes the skin, and the index
        // stays 4.
        Run("tap Card_Killer/Select", "tap Card_Basic/Next");
        Assert.True(Shown("Card_Killer/Selected"));
        Assert.False(Shown("Card_Basic/Selected"));
        Assert.True(Shown("Card_Basic/Select"));
        Assert.Equal(4, GameManager.Instance.SelectedSkinIndex);
        Run("tap SkinsScreen/PlayButton");
        Assert.Equal(4, GameManager.Instance.PlayerCharacter.Type);

        // The selection survives a restart, and the basic card opens again at Basic Red.
        Scene.Restart();
        Assert.Equal("Killer level 1", Image("MenuScreen/SkinImage"));
        Run("tap SkinButtonContainer/SkinsButton");
        Assert.True(Shown("Card_Killer/Selected"));
        Assert.Equal("Basic Red level 1", Image("Card_Basic/Image"));
    }

    [Fact]
    public void ConditionsMetAtTheGameEndUnlockAndSelectTheirSkinsShownOneByOneThenTheScreenshot()
    {
        // With 9 games saved and yesterday as the last daily play date, this game reaches Regular
        // and Tomorrow, but not Daily.
        Scene.Returning(("PlayTimes", 9));
        PlayerPrefs.SetString("LastDailyPlayDate", DateTime.UtcNow.AddDays(-1).ToString());
        string output = Run("ad nofill", "tap MenuScreen/PlayButton", "wait 0.5", "tap GameScreen/ScreenshotButton");
        GameManager.Instance.PlayerCharacter.Finalize();
        output += Scene.Run("wait 1.1");
        Assert.Contains("Opened_Skin_Tomorrow", output);
        Assert.Contains("Opened_Skin_Regular", output);
        Assert.DoesNotContain("Opened_Skin_Daily", output);
        // The selected skin is changed to index 12.
        Assert.Equal(12, GameManager.Instance.SelectedSkinIndex);

        Assert.Equal("Tomorrow", Congrats());
        Run("tap CongratsScreen/CloseButton");
        Assert.Equal("Regular", Congrats());
        Run("tap CongratsScreen/CloseButton");
        // After the last congrats closes, the screenshot screen follows, because a shot was taken
        // during the run.
        Assert.True(Shown("ScreenshotScreen"));
        Assert.False(Shown("CongratsScreen"));
    }

    [Fact]
    public void CheckItemOpensAConditionSkinOnceItsValueReachesTheLimit()
    {
        Scene.Fresh();
        SkinCollection skins = SkinCollection.Instance;
        // 19 is below the limit of 20, so nothing opens.
        skins.Check4RewardedSkin(SkinCondition.TotalKill, 19);
        Assert.Empty(skins.IndexList);
        skins.Check4RewardedSkin(SkinCondition.TotalKill, 20);
        // 20 opens Hunter, which is index 7. The call with 25 adds no second entry, and Killer
        // stays locked.
        skins.Check4RewardedSkin(SkinCondition.TotalKill, 25);
        Assert.Equal(new[] { 7 }, skins.IndexList);
        Assert.Equal(1, PlayerPrefs.GetInt("Skin_Hunter"));
        Assert.Equal(0, PlayerPrefs.GetInt("Skin_Killer"));
    }

    [Fact]
    public void SocialButtonTriesTheAppThenThePageUnlocksThatSkinAndTurnsToTheNextPlatform()
    {
        Scene.Returning();
        // The app link is tried first. By 0.7 s no web page has opened; by 1.0 s the web page has
        // opened and the Youtube skin is unlocked.
        string output = Run("tap MenuScreen/YoutubeButton", "wait 0.7");
        Assert.Contains("OpenURL https://youtube.com/examplestudio", output);
        Assert.DoesNotContain("OpenURL https://www.youtube.com/examplestudio", output);
        output = Scene.Run("wait 0.3");
        Assert.Contains("OpenURL https://www.youtube.com/examplestudio", output);
        Assert.Contains("Opened_Skin_Youtube", output);
        Assert.Equal("Youtube", Congrats());
        Run("tap CongratsScreen/CloseButton");
        // The social button then turns from Youtube to Instagram.
        Assert.True(Shown("MenuScreen/InstagramButton"));
        Assert.False(Shown("MenuScreen/YoutubeButton"));

        // The game left within 0.75 s: the app opened, no web page.
        output = Run("tap MenuScreen/InstagramButton", "pause", "resume", "wait 1");
        Assert.Contains("OpenURL instagram://user?username=example.studio", output);
        Assert.DoesNotContain("OpenURL https://www.instagram.com", output);
        Assert.Equal("Instagram", Congrats());

        // The Facebook card does the same and turns the menu's button too.
        output = Run("tap CongratsScreen/CloseButton", "tap SkinButtonContainer/SkinsButton", "tap Card_Facebook/OpenButton", "wait 1");
        Assert.Contains("OpenURL fb://page/FACEBOOK_PAGE_ID", output);
        Assert.Contains("OpenURL https://www.facebook.com/examplegame/", output);
        Assert.Equal("Facebook", Congrats());
        // The Facebook skin, index 13, becomes the selected skin.
        Assert.Equal(13, GameManager.Instance.SelectedSkinIndex);
        Run("tap CongratsScreen/CloseButton");
        Assert.True(Shown("MenuScreen/TwitterButton"));

        // The menu's share button sends a store link through the share sheet.
        Assert.Matches(@"\[Share\] Share sheet: Share\.\.\. .* game on the market! .* http://play\.google\.com/store/apps/details\?id=",
            Run("tap MenuScreen/ShareButton"));
    }

    [Fact]
    public void AfterEachPlatformTheButtonSkipsOpenSkinsAndOnceAllAreOpenItCycles()
    {
        // Twitter is already open and the current button is Facebook, so the loop walks Youtube,
        // Instagram, Facebook and Twitter in that order.
        Scene.Returning(("Skin_Twitter", 1));
        PlayerPrefs.SetString("CurrentButton", "Facebook");
        Scene.Restart();
        foreach (string next in new[] { "Youtube", "Instagram", "Facebook", "Twitter" })
        {
            string shown = Utils.instance.CurrentButton;
            // Each pass taps the button on show and expects the next platform's button to replace
            // it.
            string output = Run("tap MenuScreen/" + shown + "Button", "wait 1");
            bool congrats = Shown("CongratsScreen");
            if (congrats) Run("tap CongratsScreen/CloseButton");
            Assert.Equal(next, Utils.instance.CurrentButton);
            Assert.True(Shown("MenuScreen/" + next + "Button"));
            Assert.False(Shown("MenuScreen/" + shown + "Button"));
            // A page whose skin is open only turns the button: no unlock, no congrats.
            Assert.Equal(next != "Twitter", congrats && output.Contains("Opened_Skin_" + shown));
        }
        // The last turned button is kept across a restart.
        Scene.Restart();
        Assert.True(Shown("MenuScreen/TwitterButton"));
    }

    [Fact]
    public void CongratsSharesTheNewSkinsImageWithTheTextOnFacebookAndTwitter()
    {
        Scene.Returning();
        Run("tap MenuScreen/YoutubeButton", "wait 1");
        string text = "I've got a new skin! http://play.google.com/store/apps/details?id=";
        string output = Run("tap CongratsScreen/FacebookButton", "tap CongratsScreen/TwitterButton");
        Assert.Matches(@"\[Share\] Facebook: Hey! .*" + System.Text.RegularExpressions.Regex.Escape(text), output);
        Assert.Matches(@"\[Share\] Twitter: Hey! .*" + System.Text.RegularExpressions.Regex.Escape(text), output);
        // The congrats share carries a 256x256 image, and the congrats screen stays open after
        // sharing.
        Assert.Contains("[image 256x256]", output);
        Assert.Equal("Youtube", Congrats());
    }

    [Fact]
    public void NewSkinBannersShowForANewPlayerAndStopOnceTheSkinsScreenWasSeen()
    {
        Scene.Returning();
        // The banner still shows for a returning player who has never opened the skins screen.
        Scene.Restart();
        string screen = Scene.Run("screen");
        Assert.Contains("NewSkinBanner: NEW SKINS!", screen);
        Run("tap SkinButtonContainer/SkinsButton");
        Assert.True(Shown("Card_Killer/NewBanner"));

        // Once the skins screen has been seen and closed, both the menu banner and the card
        // banners stay off after a restart.
        Run("tap SkinsScreen/CloseButton");
        Scene.Restart();
        Assert.DoesNotContain("NewSkinBanner", Scene.Run("screen"));
        Run("tap SkinButtonContainer/SkinsButton");
        Assert.False(Shown("Card_Killer/NewBanner"));
    }
}
