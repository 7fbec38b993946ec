/*
 * Decides when to ask for a store rating and keeps its state in PlayerPrefs: the status as an enum
 * name, the session count when the player closed the popup, and the date of that close. The menu
 * asks CanShowRate with the last game's length. The rate button marks the status Showed and opens
 * the store page, while close marks Remind and records the session and date. On each session count
 * change, the separate menu rate button is shown or hidden from the same stored values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class RatePopup : MonoBehaviour {
    public static RatePopup instance = null;

    public GameObject panel;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI rateText;

    public Button rateButton;
    public Button closeButton;
    public Button rateButtonAtMenu;

    public RatePopupStatus RateStatus {
        // The status is saved as its name and parsed back; with no key saved it reads as None.
        get { return (RatePopupStatus)Enum.Parse(typeof(RatePopupStatus), PlayerPrefs.GetString("RateStatus", RatePopupStatus.None.ToString())); }
        private set { PlayerPrefs.SetString("RateStatus", value.ToString()); }
    }

    public int RateSessionCount {
        get { return PlayerPrefs.GetInt("RateSessionCount", 0); }
        set { PlayerPrefs.SetInt("RateSessionCount", value); }
    }

    public string RemindDate {
        // With no key saved this reads as today's date.
        get { return PlayerPrefs.GetString("RemindDate", DateTime.Now.ToString("M/d/yyyy")); }
        set { PlayerPrefs.SetString("RemindDate", value); }
    }

    string title = "Do you enjoy playing fisp.io?";
    string message = "Your support with ratings and reviews can help us grow the game.";
    string rate = "Rate Now";
    string later = "Later";
    string no = "No, thanks";

    public enum RatePopupStatus {
        None,
        Showed,
        Remind,
        Ignore
    }

    void Awake() {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        titleText.text = title;
        rateText.text = rate;

        rateButton.onClick.AddListener(() => {
                RateStatus = RatePopupStatus.Showed;
                AnalyticManager.SendEvent("RateMyApp_PopupRate_Yes");
                // Called directly to refresh the menu button at once, which hides it now that the
                // status is Showed.
                Utils_OnSessionCountChanged();
                Application.OpenURL(Utils.StorePageURLRate);
                panel.SetActive(false);
        });

        closeButton.onClick.AddListener(() => {
            RateStatus = RatePopupStatus.Remind;
            RateSessionCount = Utils.instance.SessionCount;
            RemindDate = DateTime.Now.ToString("M/d/yyyy");
            Utils_OnSessionCountChanged();
            panel.SetActive(false);
        });

        if (rateButtonAtMenu != null)
        {
            rateButtonAtMenu.onClick.AddListener(() => {
                    RateStatus = RatePopupStatus.Showed;
                    Application.OpenURL(Utils.StorePageURLRate);
                    AnalyticManager.SendEvent("RateMyApp_FromMainMenu");
                    rateButtonAtMenu.gameObject.SetActive(false);
            });
        }
    }

    void OnEnable() {
        Utils.OnSessionCountChanged += Utils_OnSessionCountChanged;
    }

    void OnDisable() {
        Utils.OnSessionCountChanged -= Utils_OnSessionCountChanged;
    }

    private void Utils_OnSessionCountChanged() {
        if (rateButtonAtMenu != null) {
            if (RateStatus == RatePopupStatus.Remind) {
                rateButtonAtMenu.gameObject.SetActive(true);
            } else if (RateStatus == RatePopupStatus.Ignore && Utils.instance.SessionCount - RateSessionCount >= 6) {
                rateButtonAtMenu.gameObject.SetActive(true);
            } else {
                rateButtonAtMenu.gameObject.SetActive(false);
            }
        }
    }

    public void ShowPopup() {
        panel.SetActive(true);
    }

    public bool CanShowRate(float gameLenght) {
        // None needs a game longer than rate.MinGameTime and enough sessions since
        // RateSessionCount, which starts at 0. For example, with 9 sessions, a saved 5 and
        // AfterSession 3, 9 - 5 = 4 passes. Remind uses the laterRate thresholds and also needs a
        // day other than the saved one.
        if (RateStatus == RatePopupStatus.None && gameLenght > Values.Instance.rate.MinGameTime && Utils.instance.SessionCount - RateSessionCount >= Values.Instance.rate.AfterSession) {
            return true;
        } else if (RateStatus == RatePopupStatus.Remind && gameLenght > Values.Instance.laterRate.MinGameTime && Utils.instance.SessionCount - RateSessionCount >= Values.Instance.laterRate.AfterSession) {
            // Dates are compared as M/d/yyyy strings, so any day other than the one saved on close
            // passes.
            if (!RemindDate.Equals(DateTime.Now.ToString("M/d/yyyy"))) {
                return true;
            }
        }
        return false;
    }
}
