/*
 * In-game overlay. Each show returns the screenshot button to its start position, clears
 * GameManager's screenshot flag and raises OnGameScreenOpened, then after five seconds slides the
 * button to 0,135 over 0.3 seconds. Pressing the button takes a screenshot, sets the flag read by
 * the congratulations screen and snaps the button back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class GameScreen : UIScreen {
    public delegate void GameScreenAction();
    public static event GameScreenAction OnGameScreenOpened;
    public static event GameScreenAction OnGameScreenClosed;
    public Button takeScreenshot;
    private RectTransform ssButtonRect;
    private Vector2 startingPos;
    private Vector2 endPos;

    public GameObject joystick;
    public GameObject boostButton;

    readonly WaitForEndOfFrame wfef = new WaitForEndOfFrame();
    readonly WaitForSeconds wfbs = new WaitForSeconds(5);
    void Awake() {
        takeScreenshot.onClick.AddListener(() =>
        {
            CaptureScreenshot.instance.TakeScreenshotWithLogo();
            GameManager.Instance.screenshotTaken = true;
            ssButtonRect.anchoredPosition = startingPos;
        });
        ssButtonRect = (RectTransform)takeScreenshot.transform;
        // Read in Awake, before any show, so that ShowScreen and the click handler can restore it.
        startingPos = ssButtonRect.anchoredPosition;
        endPos = new Vector2(0, 135);
    }

    public override void ShowScreen() {

        ssButtonRect.anchoredPosition = startingPos;
        GameManager.Instance.screenshotTaken = false;
        if (OnGameScreenOpened != null) {
            OnGameScreenOpened();
        }
        StartCoroutine(WaitForButtonMove(endPos, 0.3f));
    }

    IEnumerator WaitForButtonMove(Vector2 end, float seconds) {
        yield return wfbs;
        MoveScreenshotButton(end, seconds);
    }

    public void MoveScreenshotButton(Vector2 end, float seconds) {
        StartCoroutine(MoveOverSeconds(end, seconds));
    }

    IEnumerator MoveOverSeconds(Vector2 end, float seconds) {
        float elapsedTime = 0;
        // Lerp runs from the saved start, not from the current position. The final assignment sets
        // the exact end, since the last step's fraction may fall below 1.
        while (elapsedTime <= seconds) {
            ssButtonRect.anchoredPosition = Vector2.Lerp(startingPos, end, (elapsedTime / seconds));
            elapsedTime += Time.deltaTime;
            yield return wfef;
        }
        ssButtonRect.anchoredPosition = end;
    }
}
