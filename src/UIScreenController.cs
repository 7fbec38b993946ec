/*
 * Keeps a single screen GameObject active and records the current and previous screen types. Each
 * Open method passes its type and object to ChangeCanvas. ChangeCanvas shifts the current type
 * into previous, hides the screen that was open if it has a different name, and then shows the new
 * one. At start it opens the menu when a best survive time exists, and the first screen otherwise.
 */
using UnityEngine;

public class UIScreenController : MonoBehaviour
{
    public static UIScreenController instance = null;

    private UIScreenType previousScreenType;
    private UIScreenType currentScreenType;

    public UIScreenType PreviousScreenType { get { return previousScreenType; } }
    public UIScreenType CurrentScreenType { get { return currentScreenType; } }

    private GameObject openedScreen;

    public GameObject firstScreen;
    public GameObject menuScreen;
    public GameObject gameScreen;
    public GameObject screenshotScreen;
    public GameObject skinsScreen;
    public GameObject congratsScreen;
    public GameObject revivePopup;
    public GameObject connectionLost;

    private void Awake()
    {
        // The first instance becomes the singleton; any later one destroys its whole GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        // A best survive time above zero means a run has been played, so the menu opens; at zero
        // the first screen opens.
        if (ScoreManager.BestSurviveTime > 0)
            OpenMenu();
        else
            OpenFirst();
    }

    public void ChangeCanvas(UIScreenType type, GameObject screenObject)
    {
        // The shift happens on every call, even when the same screen is reopened: calling OpenMenu
        // twice leaves both types as Menu.
        previousScreenType = currentScreenType;
        currentScreenType = type;

        // On the first call nothing is hidden. Screens are told apart by name, so a new object
        // with the open one's name leaves the old one active.
        if (openedScreen != null && screenObject.name != openedScreen.gameObject.name)
            openedScreen.SetActive(false);

        screenObject.SetActive(true);

        openedScreen = screenObject;
    }

    public void OpenMenu()
    {
        // Only the menu path resets the time scale to 1.
        Time.timeScale = 1;

        ChangeCanvas(UIScreenType.Menu, menuScreen);
    }

    public void OpenFirst()
    {
        ChangeCanvas(UIScreenType.First, firstScreen);
    }

    public void OpenGame()
    {
        ChangeCanvas(UIScreenType.Game, gameScreen);
    }

    public void OpenScreenshot()
    {
        ChangeCanvas(UIScreenType.Screenshot, screenshotScreen);
    }

    public void OpenSkins()
    {
        ChangeCanvas(UIScreenType.Skins, skinsScreen);
    }

    public void OpenCongrats()
    {
        ChangeCanvas(UIScreenType.Congrats, congratsScreen);
    }

    public void OpenRevivePopup()
    {
        ChangeCanvas(UIScreenType.Revive, revivePopup);
    }
}
