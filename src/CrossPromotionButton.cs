/*
 * Shows a promoted app on a UI button once CrossPromotionHandler delivers a result: it swaps in
 * the icon and name, slides the button into view and pulses the icon. A click forwards the
 * result's URL and bundle id to CrossPromotionHandler.SendClickToServer. Events are subscribed
 * only while enabled, and a result that arrived earlier is applied on enable. A session-count
 * change from Utils parks the button off-screen and stops every animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CrossPromotionButton : MonoBehaviour {
    public Button button;
    public Image appIcon;
    public Text appName;

    public RectTransform buttonRect;

    /// <summary>
    /// Last applied result; the click listener reads it, so it stays null until a result arrives.
    /// </summary>
    CrossPromotionResult crossPromotionResult;

    WaitForSeconds wfs = new WaitForSeconds(10f);
    WaitForEndOfFrame wfef = new WaitForEndOfFrame();

    /// <summary>
    /// Set once a result is applied, so re-enabling does not apply the stored result again.
    /// </summary>
    bool loaded = false;

    void Awake () {        
        buttonRect = (RectTransform) button.transform;

        button.onClick.AddListener (() => {
            StartCoroutine (CrossPromotionHandler.SendClickToServer (crossPromotionResult.appUrl, crossPromotionResult.appBundleId, 5f));
        });
    }

    void OnEnable () {
        CrossPromotionHandler.OnCrossPromotionSuccess += CrossPromotionHandler_OnCrossPromotionSuccess;
        Utils.OnSessionCountChanged += Utils_OnSessionCountChanged;

        // Catches a result that finished loading while this component was disabled and so missed
        // the event.
        if (!loaded && CrossPromotionHandler.CrosspromoLoaded)
            CrossPromotionHandler_OnCrossPromotionSuccess(CrossPromotionHandler.Result);
    }

    void OnDisable () {
        CrossPromotionHandler.OnCrossPromotionSuccess -= CrossPromotionHandler_OnCrossPromotionSuccess;
        Utils.OnSessionCountChanged -= Utils_OnSessionCountChanged;
    }

    void CrossPromotionHandler_OnCrossPromotionSuccess (CrossPromotionResult result) {
        crossPromotionResult = result;

        if (appIcon.sprite != null && appIcon.sprite.texture != null)
            Destroy(appIcon.sprite.texture);

        // The sprite spans the whole texture, with its pivot at the bottom-left corner.
        appIcon.sprite = Sprite.Create(
            crossPromotionResult.texture, 
            new Rect (0f, 0f, crossPromotionResult.texture.width, crossPromotionResult.texture.height), 
            Vector2.zero
        );

        appName.text = crossPromotionResult.appName;

        StartCoroutine (MoveOverSeconds (new Vector2 (25f, buttonRect.anchoredPosition.y), 0.5f));
        StartCoroutine(ScaleUpDown());

        loaded = true;
    }

    void Utils_OnSessionCountChanged () {
        // Parks the button one width plus 20 units left of its anchor, e.g. x = -220 for a
        // 200-wide button; StopAllCoroutines ends both the slide and the pulse loop.
        buttonRect.anchoredPosition = new Vector2 (-buttonRect.sizeDelta.x - 20f, buttonRect.anchoredPosition.y);
        StopAllCoroutines();
    }

    /// <summary>
    /// Runs until stopped: wait 10 s, grow to 1.1 over 0.3 s, then shrink back to 1 over 0.3 s.
    /// </summary>
    IEnumerator ScaleUpDown () {
        while (true) {
            yield return wfs;
            yield return StartCoroutine (ScaleOverSeconds (1.1f, 0.3f));
            yield return StartCoroutine (ScaleOverSeconds (1f, 0.3f));
        }
    }

    IEnumerator ScaleOverSeconds (float end, float seconds) {
        float elapsedTime = 0f;
        float startingScale = appIcon.transform.localScale.x;
        float currentScale = 0f;

        // Time.deltaTime rarely lands exactly on seconds, so the loop can stop short of or past
        // the end, and the assignment after it snaps to the exact target.
        while (elapsedTime <= seconds) {            
            currentScale = Mathf.Lerp(startingScale, end, (elapsedTime / seconds));
            appIcon.transform.localScale = Vector3.one * currentScale;
            elapsedTime += Time.deltaTime;
            yield return wfef;
        }

        appIcon.transform.localScale = Vector3.one * end;
    }

    IEnumerator MoveOverSeconds (Vector2 end, float seconds) {
        float elapsedTime = 0f;
        Vector2 startingPos = buttonRect.anchoredPosition;
        
        while (elapsedTime <= seconds) {            
            buttonRect.anchoredPosition = Vector2.Lerp(startingPos, end, (elapsedTime / seconds));
            elapsedTime += Time.deltaTime;
            yield return wfef;
        }

        buttonRect.anchoredPosition = end;
    }
}
