/*
 * Shows newly won skins one at a time from the queue of indices in SkinCollection.IndexList,
 * removing each index once its shareable image and name are shown. Each press of close shows the
 * next queued skin. With the queue empty, close goes to the menu, or to the screenshot screen if a
 * screenshot was taken during the game. The share buttons post a fixed message with the store link
 * and the displayed image.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class CongratsScreen : UIScreen {
	public GameObject panel;
	public RawImage skinImage;
    public Button closeButton;
    public Button fbButton;
    public Button twButton;

    private Texture2D tex;
    private string nameOfSkin;
    
    public void Awake() {
        closeButton.onClick.AddListener(ChangeStatus);
        fbButton.onClick.AddListener(ShareOnFacebook);
        twButton.onClick.AddListener(ShareOnTwitter);
    }

    public override void ShowScreen()
    {
        base.ShowScreen();
        // With an empty queue, whatever texture was set before stays in place.
        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            skinImage.texture = GameManager.Instance.FidgetStore.fidgetTypes[SkinCollection.Instance.IndexList[0]].shareableFidget;
            nameOfSkin = GameManager.Instance.FidgetStore.fidgetTypes[SkinCollection.Instance.IndexList[0]].name;

            SkinCollection.Instance.IndexList.RemoveAt(0);
        }

    }

    public void ChangeStatus() {
        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            skinImage.texture = GameManager.Instance.FidgetStore.fidgetTypes[SkinCollection.Instance.IndexList[0]].shareableFidget;
            nameOfSkin = GameManager.Instance.FidgetStore.fidgetTypes[SkinCollection.Instance.IndexList[0]].name;
            SkinCollection.Instance.IndexList.RemoveAt(0);
        }
        else if (!GameManager.Instance.screenshotTaken)
		{
			UIScreenController.instance.OpenMenu();
		}
		else
		{
			UIScreenController.instance.OpenScreenshot();
		}
    }

    public void ShareOnTwitter()
    {
        // Nothing is shared until some skin image has been shown.
        if (skinImage.texture != null)
        {
            UM_ShareUtility.TwitterShare("Hey! Check out #fispio. I've got a new skin! " + Utils.StorePageURL, (Texture2D)skinImage.texture);
            AnalyticManager.SendEvent(AnalyticManager.ShareSkinOnTwitter);
        }
    }

    public void ShareOnFacebook()
    {
        if (skinImage.texture != null)
        {            
            UM_ShareUtility.FacebookShare("Hey! Check out #fispio. I've got a new skin! " + Utils.StorePageURL, (Texture2D)skinImage.texture);
            AnalyticManager.SendEvent(AnalyticManager.ShareSkinOnFacebook);
        }
    }
}
