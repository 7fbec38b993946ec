// The cross-promotion button with the stand-in promotion server, and with the server down.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CrossPromotionTests
{
    /// <summary>
    /// Looked up by scene path on every access, so after a restart or a new session it returns
    /// whichever button object the scene holds at that moment.
    /// </summary>
    static RectTransform Button => (RectTransform)GameObject.Find("MenuScreen/CrossPromotionButton").transform;

    /// <summary>
    /// Returns a loopback port that is free at the time of the call, for a server to use or, in the
    /// down test, for nothing to listen on.
    /// </summary>
    static int FreePort()
    {
        // Port 0 lets the operating system choose an unused port, and the chosen port is read back
        // from the bound endpoint.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        // The probe is stopped before returning so that the promotion server can bind the same
        // port.
        probe.Stop();
        return port;
    }

    /// <summary>A returning player's start (the menu opens) with the server on the given port.</summary>
    static string StartAt(int port)
    {
        // The port is set only for this start and cleared right after it, so later starts in the
        // same process don't inherit it.
        Environment.SetEnvironmentVariable("CROSSPROMO_PORT", port.ToString());
        string output = Scene.Returning();
        Environment.SetEnvironmentVariable("CROSSPROMO_PORT", null);
        return output;
    }

    /// <summary>Runs frames until done says so (the HTTP answers come in asynchronously), at most 10 s of the clock.</summary>
    static string WaitFor(Func<string, bool> done, string output = "")
    {
        // Between game steps of 0.05 s it sleeps 5 ms of real time so the asynchronous HTTP answer
        // can arrive. The output passed in is tested before the first step. After 10 s the loop
        // stops and returns the output either way, so the caller's assert reports the failure.
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); clock.ElapsedMilliseconds < 10000 && !done(output); System.Threading.Thread.Sleep(5))
            output += Scene.Run("wait 0.05");
        return output;
    }

    [Fact]
    public void TheButtonSlidesInWithTheAppAndATapReportsTheClickAndOpensTheApp()
    {
        // The click log goes to a temp file, which the finally block deletes after the server
        // stops.
        var server = new CrossPromotionServer.Server { ClicksLogPath = Path.GetTempFileName() };
        int port = FreePort();
        server.Start(port);
        try
        {
            StartAt(port);
            // Before the promotion answer arrives, the button waits off screen at x = -320.
            Assert.Equal(-320, Button.anchoredPosition.x);
            WaitFor(_ => CrossPromotionHandler.CrosspromoLoaded);
            // The extra 0.6 s lets the slide finish, from x = -320 to 25.
            Scene.Run("wait 0.6");
            Assert.Equal(new Vector2(25, 400), Button.anchoredPosition);
            var button = Button.GetComponent<CrossPromotionButton>();
            Assert.Equal("Example Puzzle", button.appName.text);
            byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "icon.png"));
            // In the PNG header, byte 19 is the low byte of the big-endian width and byte 23 the
            // low byte of the height, so these checks hold for an icon under 256 px per side.
            Assert.Equal(png[19], button.appIcon.sprite.texture.width);
            Assert.Equal(png[23], button.appIcon.sprite.texture.height);

            // A new session pushes the button out, asks the server again and slides the button in again.
            CrossPromotionHandler.CrosspromoLoaded = false;
            // The flag is cleared first so the wait below blocks until the second answer arrives,
            // instead of returning at once on the first answer's flag.
            Scene.NewSession();
            Assert.Equal(new Vector2(-320, 400), Button.anchoredPosition);
            WaitFor(_ => CrossPromotionHandler.CrosspromoLoaded);
            Scene.Run("wait 0.6");
            Assert.Equal(new Vector2(25, 400), Button.anchoredPosition);

            // The tap's own output is the starting value, and stepping continues until an OpenURL
            // line appears, because the click is reported asynchronously.
            string opened = WaitFor(o => o.Contains("OpenURL"), Scene.Run("tap MenuScreen/CrossPromotionButton"));
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.puzzle", opened);
            // Clicks are recorded on the server's own threads, hence the lock; Assert.Single also
            // checks that exactly one click was logged.
            lock (server.Clicks) Assert.Equal(("com.example.puzzle", "https://play.google.com/store/apps/details?id=com.example.puzzle"), Assert.Single(server.Clicks));
        }
        finally { server.Stop(); File.Delete(server.ClicksLogPath); }
    }

    [Fact]
    public void WithTheServerDownTheButtonStaysOutAndNothingThrows()
    {
        // No server is started on the chosen port, so the request fails. The code waits for the
        // first CrossPromotion line and then runs one more second to catch anything thrown late.
        string output = WaitFor(o => o.Contains("CrossPromotion:"), StartAt(FreePort())) + Scene.Run("wait 1");
        Assert.Contains("CrossPromotion: promotion request failed", output);
        Assert.DoesNotContain("Exception", output);
        Assert.False(CrossPromotionHandler.CrosspromoLoaded);
        Assert.Equal(-320, Button.anchoredPosition.x);
    }
}
