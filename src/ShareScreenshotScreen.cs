/*
 * A screen that previews the captured screenshot with logo and shares it to Twitter or Instagram
 * with a fixed caption plus the store page link. ShowScreen assigns the texture and resizes the
 * preview. HideScreen clears the game's screenshot flag, and the close button returns to the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareScreenshotScreen : UIScreen
{
    Texture2D texture;
    public Button tweetButton;
    public Button instagramShareButton;
    public RawImage ssImage;
    public Button closeButton;

    private void Start()
    {
        tweetButton.onClick.AddListener(ShareOnTwitter);
        instagramShareButton.onClick.AddListener(ShareOnInstagram);
        closeButton.onClick.AddListener(delegate
        {
            UIScreenController.instance.OpenMenu();
        });
    }

    public override void ShowScreen()
    {
        ssImage.texture = CaptureScreenshot.instance.ScreenshotWithLogoTexture;
        // Keeps the preview height and sets the width from the texture's aspect ratio. For
        // example, height 600 with a 1080×1920 texture gives a width of 337.5.
        ssImage.rectTransform.sizeDelta = new Vector2(ssImage.rectTransform.sizeDelta.y * ((float)ssImage.texture.width / ssImage.texture.height), ssImage.rectTransform.sizeDelta.y);
    }

    public override void HideScreen()
    {
        base.HideScreen();
        // Clears the game's screenshot flag each time this screen is hidden.
        GameManager.Instance.screenshotTaken = false;
    }

    public void ShareOnTwitter()
    {
        // Sharing does nothing when no texture has been assigned to the preview.
        if (ssImage.texture != null)
        {
            UM_ShareUtility.TwitterShare("Check my #fidgetspinner speed in www.spinner-game.example ! #fispio " + Utils.StorePageURL, (Texture2D)ssImage.texture);
        }
    }

    public void ShareOnInstagram()
    {
        if (ssImage.texture != null)
        {
            UM_ShareUtility.InstagramShare("Check my #fidgetspinner speed in www.spinner-game.example ! #fispio @game.studio " + Utils.StorePageURL, (Texture2D)ssImage.texture);
        }
    }
}
