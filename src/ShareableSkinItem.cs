/*
 * A skin tile that unlocks when the player opens one of the game's social pages. While the skin is
 * locked, Start wires an open button that starts the coroutine for the store entry's platform.
 * Each coroutine tries the app link, waits to see whether the app was paused, and otherwise opens
 * the web page. It then unlocks the skin, raises OnPageOpened and opens the congratulations
 * screen. The pageOpening flag blocks repeat taps while a routine runs, and an unlocked tile
 * behaves as a plain selectable item.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShareableSkinItem : SkinItem
{
    public SkinPlatform platform;
    public Button openButton;
    bool pageOpening;
    bool leftApp;

    /// <summary>
    /// Raised with the platform after a page routine unlocks the skin; having no listeners is
    /// allowed.
    /// </summary>
    public static System.Action<SkinPlatform> OnPageOpened;

    private void FireOnPageOpened(SkinPlatform p)
    {
        if (OnPageOpened != null)
            OnPageOpened(p);
    }

    protected override void Start()
    {
        base.Start();
        platform = GameManager.Instance.FidgetStore.fidgetTypes[skinIndex].skinPlatform;

        // Locked tiles replace the select controls with the open button. Unlocked tiles get the
        // normal selected or deselected visuals.
        if (!Opened)
        {
            openButton.onClick.AddListener(delegate
            {
                // A tap during a running routine is ignored, so only one page sequence runs at a
                // time.
                if (!pageOpening)
                {
                    // A platform other than these four makes the tap do nothing.
                    if (platform == SkinPlatform.Facebook)
                    {
                        StartCoroutine(OpenFacebookPageRoutine());
                    }
                    else if (platform == SkinPlatform.Twitter)
                    {
                        StartCoroutine(OpenTwitterPageRoutine());
                    }
                    else if (platform == SkinPlatform.Youtube)
                    {
                        StartCoroutine(OpenYoutubePageRoutine());
                    }
                    else if (platform == SkinPlatform.Instagram)
                    {
                        StartCoroutine(OpenInstagramPageRoutine());
                    }
                }
            });

            openButton.gameObject.SetActive(true);
            selectedPanel.SetActive(false);
            selectButton.gameObject.SetActive(false);
        }
        else
        {
            if (selected)
            {
                SelectItem();
            }
            else
            {
                DeselectItem();
            }
        }
    }

    public override void SelectItem()
    {
        base.SelectItem();
        openButton.gameObject.SetActive(false);
    }

    private void OnApplicationPause(bool paused)
    {
        // Only the pause is recorded. The routines clear leftApp before opening a link and read it
        // after their wait.
        if (paused)
            leftApp = true;
    }

    private IEnumerator OpenFacebookPageRoutine()
    {
        pageOpening = true;
        leftApp = false;

        AnalyticManager.SendEvent(AnalyticManager.OpenFacebookPageForSkin);

        // If the app link works, the app pauses within the 0.75 s wait and the web fallback is
        // skipped. Otherwise the page URL is opened instead.
        Application.OpenURL(Utils.FacebookAppURL);
        yield return new WaitForSeconds(0.75f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL(Utils.FacebookPageURL);
            yield return new WaitForSeconds(0.1f);
        }

        // The skin unlocks after either path. Because OpenItem fires the select event, the skin
        // also becomes the selected one.
        OpenItem();
        FireOnPageOpened(SkinPlatform.Facebook);
        pageOpening = false;

        UIScreenController.instance.OpenCongrats();
    }

    private IEnumerator OpenTwitterPageRoutine()
    {
        pageOpening = true;
        leftApp = false;

        AnalyticManager.SendEvent(AnalyticManager.OpenTwitterPageForSkin);

        // Same app-then-web sequence as the Facebook routine, using the Twitter links and
        // analytics event.
        Application.OpenURL(Utils.TwitterAppURL);
        yield return new WaitForSeconds(0.75f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL(Utils.TwitterPageURL);
            yield return new WaitForSeconds(0.1f);
        }

        OpenItem();
        FireOnPageOpened(SkinPlatform.Twitter);
        pageOpening = false;

        UIScreenController.instance.OpenCongrats();
    }

    private IEnumerator OpenYoutubePageRoutine()
    {
        pageOpening = true;
        leftApp = false;

        AnalyticManager.SendEvent(AnalyticManager.OpenYoutubePageForSkin);

        // Same app-then-web sequence, using the YouTube links and analytics event.
        Application.OpenURL(Utils.YoutubeAppURL);
        yield return new WaitForSeconds(0.75f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL(Utils.YoutubePageURL);
            yield return new WaitForSeconds(0.1f);
        }

        OpenItem();
        FireOnPageOpened(SkinPlatform.Youtube);
        pageOpening = false;

        UIScreenController.instance.OpenCongrats();
    }

    private IEnumerator OpenInstagramPageRoutine()
    {
        pageOpening = true;
        leftApp = false;

        AnalyticManager.SendEvent(AnalyticManager.OpenInstagramPageForSkin);

        // Same app-then-web sequence, using the Instagram links and analytics event.
        Application.OpenURL(Utils.InstagramAppURL);
        yield return new WaitForSeconds(0.75f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL(Utils.InstagramPageURL);
            yield return new WaitForSeconds(0.1f);
        }

        OpenItem();
        FireOnPageOpened(SkinPlatform.Instagram);
        pageOpening = false;

        UIScreenController.instance.OpenCongrats();
    }
}
