/*
 * Persistent app services: it counts play sessions in PlayerPrefs and announces each change,
 * shares the game, and opens the rating link and four social links. Each social routine tries the
 * app link first and falls back to the web page if the game did not go to the background. The
 * first visit to a platform unlocks its skin and shows the congrats screen. ShareableSkinOpened
 * then chooses the one social button to offer next and saves that choice as CurrentButton. Start
 * restores the saved choice on launch. The first instance becomes Utils.instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Utils : MonoBehaviour {

    public delegate void SessionEvent ();

    public static event SessionEvent OnSessionCountChanged; // triggered when SessionCount changes.

    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static Utils instance;
    
    /// <summary>
    /// Link targets assigned in Start; the static getters below return them and are null until
    /// Start has run.
    /// </summary>
    static string storePageURL;
    static string storePageURLRate;
    static string facebookPageURL;
    static string facebookAppURL;
    static string twitterPageURL;
    static string twitterAppURL;
    static string youtubePageURL;
    static string youtubeAppURL;
    static string instagramPageURL;
    static string instagramAppURL;

    /// <summary>
    /// Wall-clock time of the last pause; on resume it decides whether a new session began.
    /// </summary>
    System.DateTime pauseTime;      
    /// <summary>
    /// Both flags are raised on every pause. A social routine clears one flag before opening an app
    /// link and reads it 0.75 s later to learn whether the player left the game. leftApp serves
    /// only the Facebook routine; the other three share leftApp2.
    /// </summary>
    bool leftApp;
    bool leftApp2;
    /// <summary>
    /// Each flag stays true while that platform's routine runs, so repeated clicks don't start a
    /// second routine.
    /// </summary>
    bool facebookPageOppening;
    bool twitterOppening;
    bool youtubeOppening;
    bool instagramOppening;      
    /// <summary>
    /// Set in Start, so a resume before Start never compares against an unset pauseTime.
    /// </summary>
    bool started;        
    
    public enum UIScreens {
        None,
        MenuScreen,
        GameScreen,
        CongratsScreen,
        SkinScreen
    }
    public Dictionary<UIScreens, bool> UIScreensEnableCheck = new Dictionary<UIScreens, bool>() 
    {
        { UIScreens.None, false },
        { UIScreens.MenuScreen, false },
        { UIScreens.GameScreen, false },
        { UIScreens.CongratsScreen, false },
        { UIScreens.SkinScreen, false }
    };

    public Button shareButton;    
    public Button twitterButton;
    public Button facebookButton;
    public Button youtubeButton;
    public Button instagramButton;

    /// <summary>
    /// Skins tied to each platform; their Opened state decides which social button is offered next.
    /// </summary>
    public ShareableSkinItem fbItem;  
    public ShareableSkinItem twItem;     
    public ShareableSkinItem ytItem;    
    public ShareableSkinItem insItem;   
  
    /// <summary>
    /// Persisted name of the SkinPlatform whose button was last shown; returns "None" until one is
    /// saved.
    /// </summary>
    public string CurrentButton {
        get { return PlayerPrefs.GetString("CurrentButton", "None"); }
        set { PlayerPrefs.SetString("CurrentButton", value); }
    }

    public static string StorePageURL { get { return storePageURL; } }
    public static string StorePageURLRate { get { return storePageURLRate; } }
    public static string FacebookPageURL { get { return facebookPageURL; } }
    public static string FacebookAppURL { get { return facebookAppURL; } }
    public static string TwitterPageURL { get { return twitterPageURL; } }
    public static string TwitterAppURL { get { return twitterAppURL; } }
    public static string YoutubePageURL { get { return youtubePageURL; } }
    public static string YoutubeAppURL { get { return youtubeAppURL; } }
    public static string InstagramPageURL { get { return instagramPageURL; } }
    public static string InstagramAppURL { get { return instagramAppURL; } }    

    /// <summary>
    /// Persisted flag, 0 until the player leaves the skins screen, then 1. While it is 0 the new-skin
    /// banners show.
    /// </summary>
    public static int SkinMenuCheck {
        get { return PlayerPrefs.GetInt("SkinMenuCheck", 0); }
        set { PlayerPrefs.SetInt("SkinMenuCheck", value); }
    }

    void Awake () {
        if (instance == null) {
            instance = this;
        } else {
            Destroy(gameObject);
        }

        Application.targetFrameRate = 60;
    }

    void Start () {
        ShareableSkinItem.OnPageOpened += ShareableSkinOpened;

        facebookPageURL = "https://www.facebook.com/examplegame/";
        twitterPageURL = "https://www.twitter.com/examplegame/";
        youtubePageURL = "https://www.youtube.com/examplestudio";
        instagramPageURL = "https://www.instagram.com/example.studio";
        // Both store links end with this app's own identifier; the market: scheme opens the store
        // app directly for rating.
        storePageURL = "http://play.google.com/store/apps/details?id=" + Application.identifier;
        storePageURLRate = "market://details?id=" + Application.identifier;
        facebookAppURL = "fb://page/FACEBOOK_PAGE_ID";
        twitterAppURL = "twitter://user?screen_name=examplegame";
        youtubeAppURL = "https://youtube.com/examplestudio";
        instagramAppURL = "instagram://user?username=example.studio";

        // Counts this launch as a session and raises OnSessionCountChanged; started also lets
        // later resumes be counted.
        started = true;
        SessionCount++;

        shareButton.onClick.AddListener(ShareGame);
        facebookButton.onClick.AddListener(OpenFacebookPage);
        twitterButton.onClick.AddListener(OpenTwitterPage);
        youtubeButton.onClick.AddListener(OpenYoutubePage);
        instagramButton.onClick.AddListener(OpenInstagramPage);

        // Shows exactly one social button: all four are hidden, then the saved one is restored.
        // "None" or any unknown value falls back to the Youtube button.
        twitterButton.gameObject.SetActive(false);
        facebookButton.gameObject.SetActive(false);
        youtubeButton.gameObject.SetActive(false);
        instagramButton.gameObject.SetActive(false);

        if (CurrentButton == SkinPlatform.Facebook.ToString())
            facebookButton.gameObject.SetActive(true);
        else if (CurrentButton == SkinPlatform.Twitter.ToString())
            twitterButton.gameObject.SetActive(true);
        else if (CurrentButton == SkinPlatform.Youtube.ToString())
            youtubeButton.gameObject.SetActive(true);
        else if (CurrentButton == SkinPlatform.Instagram.ToString())
            instagramButton.gameObject.SetActive(true);
        else
            youtubeButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Backed by PlayerPrefs and settable only inside this class; each set raises
    /// OnSessionCountChanged when it has listeners.
    /// </summary>
    public int SessionCount {
        get { return PlayerPrefs.GetInt("AppSessionCount", 0); }
        private set { 
            PlayerPrefs.SetInt("AppSessionCount", value); 

            if (OnSessionCountChanged != null)
                OnSessionCountChanged ();
        }
    }

    void OnApplicationPause (bool paused) {
        if (paused) {
            pauseTime = System.DateTime.Now;
            leftApp = true;    
            leftApp2 = true;
        } else {
            if (started) {
                double secondsElapsed = (System.DateTime.Now - pauseTime).TotalSeconds;

                // A resume after 60 s or more away counts as a new session, e.g. 45 s leaves the
                // count unchanged and 90 s adds one.
                if (secondsElapsed >= 60)
                    SessionCount ++;
            }
        }
    }
    
    public void ShareGame () {
        AnalyticManager.SendEvent (AnalyticManager.ShareGame);

        UM_ShareUtility.ShareMedia ("Share...", "Best #fidgetspinner game on the market! Join #fispio " + StorePageURL);
    }

    public void OpenFacebookPage () {
        if (!facebookPageOppening) 
            StartCoroutine (OpenFacebookPageRoutine());
    }

    public void OpenTwitterPage () {
        if (!twitterOppening) 
            StartCoroutine (OpenTwitterPageRoutine());
    }

    public void OpenYoutubePage () {
        if (!youtubeOppening) 
            StartCoroutine (OpenYoutubePageRoutine());
    }

    public void OpenInstagramPage () {
        if (!instagramOppening) 
            StartCoroutine (OpenInstagramPageRoutine());
    }

    /// <summary>
    /// Picks the one social button to offer after platform p was visited. If all four skins are
    /// unlocked, it advances from the saved CurrentButton through the cycle Facebook, Twitter,
    /// Youtube, Instagram; anything else falls back to Youtube. Otherwise it offers the next
    /// still-locked skin after p in that same cycle. The shown button is saved as CurrentButton; if
    /// none is shown, the saved value stays.
    /// </summary>
    void ShareableSkinOpened (SkinPlatform p) {
        ShareableSkinItem.OnPageOpened -= ShareableSkinOpened;
        twitterButton.gameObject.SetActive(false);
        facebookButton.gameObject.SetActive(false);
        youtubeButton.gameObject.SetActive(false);
        instagramButton.gameObject.SetActive(false);

        // Example: saved "Youtube" with all four skins unlocked shows the Instagram button, and
        // "Instagram" is then saved.
        if (twItem.Opened && ytItem.Opened && insItem.Opened && fbItem.Opened) {
            if (CurrentButton == SkinPlatform.Facebook.ToString())
                twitterButton.gameObject.SetActive(true);
            else if (CurrentButton == SkinPlatform.Twitter.ToString())
                youtubeButton.gameObject.SetActive(true);
            else if (CurrentButton == SkinPlatform.Youtube.ToString())
                instagramButton.gameObject.SetActive(true);
            else if (CurrentButton == SkinPlatform.Instagram.ToString())
                facebookButton.gameObject.SetActive(true);
            else
                youtubeButton.gameObject.SetActive(true);
        }

        switch (p)
        {
            case SkinPlatform.Facebook:
                if (!twItem.Opened)
                    twitterButton.gameObject.SetActive(true);
                else if (!ytItem.Opened)
                    youtubeButton.gameObject.SetActive(true);
                else if (!insItem.Opened)
                    instagramButton.gameObject.SetActive(true);
            break;

            case SkinPlatform.Twitter:
                if (!ytItem.Opened)
                    youtubeButton.gameObject.SetActive(true);
                else if (!insItem.Opened)
                    instagramButton.gameObject.SetActive(true);
                else if (!fbItem.Opened)
                    facebookButton.gameObject.SetActive(true);
            break;

            case SkinPlatform.Youtube:
                if (!insItem.Opened)
                    instagramButton.gameObject.SetActive(true);
                else if (!fbItem.Opened)
                    facebookButton.gameObject.SetActive(true);
                else if (!twItem.Opened)
                    twitterButton.gameObject.SetActive(true);
            break;

            case SkinPlatform.Instagram:
                if (!fbItem.Opened)
                    facebookButton.gameObject.SetActive(true);
                else if (!twItem.Opened)
                    twitterButton.gameObject.SetActive(true);
                else if (!ytItem.Opened)
                    youtubeButton.gameObject.SetActive(true);
            break;
        }

        // All buttons were hidden above and at most one was re-shown, so at most one of these
        // assignments takes effect.
        if (youtubeButton.gameObject.activeSelf)
            CurrentButton = SkinPlatform.Youtube.ToString();

        if (instagramButton.gameObject.activeSelf)
            CurrentButton = SkinPlatform.Instagram.ToString();

        if (facebookButton.gameObject.activeSelf)
            CurrentButton = SkinPlatform.Facebook.ToString();

        if (twitterButton.gameObject.activeSelf)
            CurrentButton = SkinPlatform.Twitter.ToString();

        ShareableSkinItem.OnPageOpened += ShareableSkinOpened;            
    }

    /// <summary>
    /// Opens the app link, waits 0.75 s, and opens the web page unless a pause in between shows the
    /// player left the game. The lock is released before the skin step: the first visit unlocks
    /// fbItem and opens the congrats screen. Every visit ends by refreshing the social buttons.
    /// </summary>
    IEnumerator OpenFacebookPageRoutine () {
        facebookPageOppening = true;

        leftApp = false;
        AnalyticManager.SendEvent (AnalyticManager.OpenFacebookPage);
        Application.OpenURL(facebookAppURL);

        yield return new WaitForSeconds(0.75f);

        // This routine cleared leftApp before opening the link, so true here means
        // OnApplicationPause ran during the wait.
        if (leftApp) {
            leftApp = false;
        } else {
            Application.OpenURL(facebookPageURL);
            yield return new WaitForSeconds(0.1f);
        }

        facebookPageOppening = false;

        if (!fbItem.Opened) {
            yield return new WaitForSeconds(0.1f);
            fbItem.OpenItem();
            UIScreenController.instance.OpenCongrats();
        }

        ShareableSkinOpened(SkinPlatform.Facebook);
    }

    /// <summary>
    /// Same sequence as the Facebook routine for twItem, with leftApp2 as the left-the-game signal.
    /// </summary>
    IEnumerator OpenTwitterPageRoutine () {
        twitterOppening = true;

        leftApp2 = false;
        AnalyticManager.SendEvent (AnalyticManager.OpenTwitterPage);
        Application.OpenURL(twitterAppURL);

        yield return new WaitForSeconds(0.75f);

        if (leftApp2) {
            leftApp2 = false;
        } else {
            Application.OpenURL(twitterPageURL);
            yield return new WaitForSeconds(0.1f);
        }    

        twitterOppening = false;

        if (!twItem.Opened) {
            yield return new WaitForSeconds(0.1f);
            twItem.OpenItem();
            UIScreenController.instance.OpenCongrats();
        }

        ShareableSkinOpened(SkinPlatform.Twitter);
    }

    /// <summary>
    /// Same sequence for ytItem with leftApp2; here the app link and the web link share the https
    /// scheme.
    /// </summary>
    IEnumerator OpenYoutubePageRoutine () {
        youtubeOppening = true;       

        leftApp2 = false;
        AnalyticManager.SendEvent (AnalyticManager.OpenYoutubePage);
        Application.OpenURL(youtubeAppURL);

        yield return new WaitForSeconds(0.75f);

        if (leftApp2) {
            leftApp2 = false;
        } else {
            Application.OpenURL(youtubePageURL);
            yield return new WaitForSeconds(0.1f);
        }

        youtubeOppening = false;

        if (!ytItem.Opened) {
            yield return new WaitForSeconds(0.1f);
            ytItem.OpenItem();
            UIScreenController.instance.OpenCongrats();
        }

        ShareableSkinOpened(SkinPlatform.Youtube);
    }

    /// <summary>
    /// Same sequence for insItem with leftApp2.
    /// </summary>
    IEnumerator OpenInstagramPageRoutine () {
        instagramOppening = true;

        leftApp2 = false;
        AnalyticManager.SendEvent (AnalyticManager.OpenInstagramPage);
        Application.OpenURL(instagramAppURL);

        yield return new WaitForSeconds(0.75f);

        if (leftApp2) {
            leftApp2 = false;
        } else {
            Application.OpenURL(instagramPageURL);
            yield return new WaitForSeconds(0.1f);
        }

        instagramOppening = false;

        if (!insItem.Opened) {
            yield return new WaitForSeconds(0.1f);
            insItem.OpenItem();
            UIScreenController.instance.OpenCongrats();
        }

        ShareableSkinOpened(SkinPlatform.Instagram);
    }

    /// <summary>
    /// Logs the analytics event, then opens the market: rating link built in Start.
    /// </summary>
    public void OpenRatePage () {
        AnalyticManager.SendEvent (AnalyticManager.OpenRatePage);
        Application.OpenURL(storePageURLRate);
    }
}
