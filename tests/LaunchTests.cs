// Launch, sessions, the AES helpers and the FPS label.
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstStartShowsTheFirstScreenWithTheDefaultNameAndAReturningPlayerTheMenu()
    {
        Scene.Fresh();
        string screen = Scene.Run("screen");
        Assert.Contains("[FirstScreen]", screen);
        Assert.Contains("NameInput: " + Values.Instance.PlayerName, screen);
        Assert.DoesNotContain("[MenuScreen]", screen);

        // With a best survival time stored, the next start counts as a returning player and opens
        // the menu.
        PlayerPrefs.SetFloat("BestSurviveTime", 12f);
        Scene.Restart();
        screen = Scene.Run("screen");
        Assert.Contains("[MenuScreen]", screen);
        Assert.DoesNotContain("[FirstScreen]", screen);
    }

    [Fact]
    public void EachStartAndEachReturnAfterAMinuteCountsASession()
    {
        Scene.Fresh();
        // A fresh start counts 1 and a restart 2. A one-second pause and resume leaves it at 2,
        // and only NewSession raises it to 3.
        Assert.Equal(1, Utils.instance.SessionCount);
        Scene.Restart();
        Assert.Equal(2, Utils.instance.SessionCount);

        Scene.Run("pause", "wait 1", "resume");
        Assert.Equal(2, Utils.instance.SessionCount);

        Scene.NewSession();
        Assert.Equal(3, Utils.instance.SessionCount);
    }

    [Fact]
    public void AesTurnsTextIntoBase64AndBackAndAWrongKeyGivesKeyError()
    {
        string cipher = Security.EncryptStringAES("top secret");
        Assert.Equal("top secret", Security.DecryptStringAES(cipher));
        // FromBase64String throws if the cipher text isn't valid Base64, so this call is the
        // check.
        System.Convert.FromBase64String(cipher);

        string key = "0123456789abcdef0123456789ABCDEF";
        string keyed = Security.EncryptStringAES("top secret", key);
        Assert.NotEqual(cipher, keyed);
        Assert.Equal("top secret", Security.DecryptStringAES(keyed, key));
        // A different 32-character key returns the string "keyError" instead of throwing.
        Assert.Equal("keyError", Security.DecryptStringAES(keyed, "ABCDEF0123456789abcdef0123456789"));
    }

    [Fact]
    public void TheFpsLabelIsDrawnEveryFrame()
    {
        Scene.Fresh();
        // At 60 fps a frame takes 1000 / 60 = 16.67 ms, which the label shows as 16.7.
        Assert.Contains("label: 16.7 ms (60 fps)", Scene.Run("wait 2", "screen"));
    }
}
