// The screenshot with the logo and its share screen; the shaking title text.
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class ScreenshotTests
{
    [Fact]
    public void TheScreenshotButtonSlidesInAndTheShotWithTheLogoIsSharedAtTheGameEnd()
    {
        // The screen is set to 540x960 so the shot's size can be checked against it, and the
        // finally block puts back 1080x1920 even when an assertion fails, because Screen is shared
        // by every later test.
        Screen.width = 540;
        Screen.height = 960;
        try
        {
            Scene.Fresh();
            // The button is still parked at y -200 after 4.9 s of play and at y 135 half a second
            // later, so its slide-in finishes somewhere between 4.9 s and 5.4 s.
            Scene.Run("ad nofill", "tap FirstScreen/PlayButton", "wait 4.9");
            var button = (RectTransform)GameObject.Find("GameScreen/ScreenshotButton").transform;
            Assert.Equal(new Vector2(0, -200), button.anchoredPosition);
            Scene.Run("wait 0.5");
            Assert.Equal(new Vector2(0, 135), button.anchoredPosition);

            // The tap hides the button again within 0.1 s, and the captured texture takes the
            // screen's 540x960 size.
            Scene.Run("tap GameScreen/ScreenshotButton", "wait 0.1");
            Assert.Equal(new Vector2(0, -200), button.anchoredPosition);
            Texture2D shot = CaptureScreenshot.instance.ScreenshotWithLogoTexture;
            Assert.Equal((540, 960), (shot.width, shot.height));
            // The 120x40 logo at half size, 10 pixels in from the bottom left; the screen is black.
            Color logo = new Color(1, 0.5f, 0, 1);
            // At half size the 120x40 logo is 60x20, so from (10, 10) it covers x 10..69 and y
            // 10..29. (69, 29) is its last pixel, and (9, 10), (70, 10) and (10, 30) are the first
            // pixels outside it on the left, right and top.
            Assert.Equal(logo, shot.GetPixel(10, 10));
            Assert.Equal(logo, shot.GetPixel(69, 29));
            Assert.Equal(Color.black, shot.GetPixel(9, 10));
            Assert.Equal(Color.black, shot.GetPixel(70, 10));
            Assert.Equal(Color.black, shot.GetPixel(10, 30));

            // Finalize ends the run by hand; 1.5 s later the end flow shows the screenshot screen
            // in place of the menu.
            GameManager.Instance.PlayerCharacter.Finalize();
            string screen = Scene.Run("wait 1.5", "screen");
            Assert.Contains("[ScreenshotScreen]", screen);
            Assert.DoesNotContain("[MenuScreen]", screen);
            var image = GameObject.Find("ScreenshotScreen/Screenshot").GetComponent<UnityEngine.UI.RawImage>();
            Assert.Same(shot, image.texture);
            // 225x400 is the 540x960 shot scaled by 5/12, so its aspect ratio is kept.
            Assert.Equal(new Vector2(225, 400), image.rectTransform.sizeDelta);
            Assert.Contains("[Share] Twitter: Check my #", Scene.Run("tap ScreenshotScreen/TweetButton"));
            Assert.Contains("[Share] Instagram: Check my #", Scene.Run("tap ScreenshotScreen/InstagramButton"));
            // LastShare ends with the shared image's size, which shows the shot itself was
            // attached to both shares.
            Assert.EndsWith("[image 540x960]", UM_ShareUtility.LastShare);
            Assert.Contains("[MenuScreen]", Scene.Run("tap ScreenshotScreen/CloseButton", "screen"));
            // Closing the share screen opens the menu and clears screenshotTaken.
            Assert.False(GameManager.Instance.screenshotTaken);
        }
        finally { Screen.width = 1080; Screen.height = 1920; }
    }

    [Fact]
    public void TheTitleShakesEveryTenthOfASecondFromItsLayoutAndFollowsItsText()
    {
        Scene.Fresh();
        var title = GameObject.Find("FirstScreen/Title").GetComponent<TMP_Text>();
        // layout is the unshaken vertex data in textInfo, while UploadedGeometry holds what was
        // last sent to the mesh, so the two can be compared.
        Vector3[] layout = title.textInfo.meshInfo[0].vertices;
        int changes = 0;
        Vector3[] last = title.UploadedGeometry[0];
        // Twelve waits of 0.0167 s add up to 0.2004 s, so a shake every tenth of a second gives
        // exactly two changes.
        for (int frame = 0; frame < 12; frame++)
        {
            Scene.Run("wait 0.0167");
            if (!title.UploadedGeometry[0].SequenceEqual(last)) changes++;
            last = title.UploadedGeometry[0];
            CheckShake(title, layout, last);
        }
        Assert.Equal(2, changes);
        // The shake works on copies: textInfo's own vertices stay at their layout.
        Assert.Equal(layout, title.textInfo.meshInfo[0].vertices);

        // A two-line text gives each line its own centre and angle for CheckShake to check.
        title.text = "GO\nGO";
        Scene.Run("wait 0.1");
        CheckShake(title, title.textInfo.meshInfo[0].vertices, title.UploadedGeometry[0]);
        // With empty text nothing new is uploaded, so the same geometry object is still in place
        // half a second later.
        title.text = "";
        last = title.UploadedGeometry[0];
        Scene.Run("wait 0.5");
        Assert.Same(last, title.UploadedGeometry[0]);
        // The single character A gives one quad, which is four vertices.
        title.text = "A";
        Scene.Run("wait 0.25");
        Assert.Equal(4, title.UploadedGeometry[0].Length);
    }

    /// <summary>Each visible character: its quad scaled by 0.95..1.05 about its centre, then turned about its line's
    /// centre by the line's angle (at most 0.25 degrees), each step shifted by (1, 1, 1) as the script's matrices do.</summary>
    static void CheckShake(TMP_Text text, Vector3[] layout, Vector3[] shaken)
    {
        TMP_TextInfo info = text.textInfo;
        Assert.Equal(layout.Length, shaken.Length);
        for (int l = 0; l < info.lineCount; l++)
        {
            TMP_LineInfo line = info.lineInfo[l];
            // The line's centre is the midpoint between the first character's bottom-left corner
            // and the last character's top-right corner.
            Vector3 centre = (info.characterInfo[line.firstCharacterIndex].bottomLeft + info.characterInfo[line.lastCharacterIndex].topRight) / 2;
            float? angle = null;
            for (int c = line.firstCharacterIndex; c <= line.lastCharacterIndex; c++)
            {
                if (!info.characterInfo[c].isVisible) continue;
                int v = info.characterInfo[c].vertexIndex;
                // The quad's diagonal from vertex 0 to vertex 2 is measured before and after. The
                // ratio of its lengths gives the scale, and the difference of its angles gives the
                // turn.
                Vector3 from = layout[v + 2] - layout[v], to = shaken[v + 2] - shaken[v];
                float scale = to.magnitude / from.magnitude;
                float turn = (float)((System.Math.Atan2(to.y, to.x) - System.Math.Atan2(from.y, from.x)) * 180 / System.Math.PI);
                Assert.InRange(scale, 0.95f - 1e-4f, 1.05f + 1e-4f);
                Assert.InRange(turn, -0.2501f, 0.2501f);
                // The first visible character sets the line's angle, and each later one must match
                // it to within 1e-3 degrees.
                Assert.InRange(turn, (angle ?? turn) - 1e-3f, (angle ?? turn) + 1e-3f);
                angle = turn;
                Quaternion r = Quaternion.Euler(0, 0, turn);
                Vector3 mid = (layout[v] + layout[v + 2]) / 2;
                for (int k = 0; k < 4; k++)
                {
                    // For example, with scale 1 and turn 0 this reduces to layout plus (2, 2, 2),
                    // which is the two (1, 1, 1) shifts.
                    Vector3 expected = r * ((layout[v + k] - mid) * scale + Vector3.one + mid - centre) + Vector3.one + centre;
                    Assert.True((expected - shaken[v + k]).magnitude < 1e-3f, $"vertex {v + k}: {shaken[v + k]} not {expected}");
                }
            }
        }
    }
}
