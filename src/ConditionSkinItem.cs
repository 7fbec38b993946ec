/*
 * A skin tile that unlocks when the player meets a gameplay condition read from the store entry at
 * skinIndex. Awake caches the condition and limit. It wires the watch-ad button to hand this tile
 * to the rewarded popup, and the try button to the wheel popup. OnEnable rebuilds the requirement
 * label and progress text from ScoreManager counters each time the tile is shown. Start chooses
 * between the selected or deselected visuals and the requirement area. The unlock itself happens
 * through OpenItem, which SkinCollection calls once a counter reaches the limit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConditionSkinItem : SkinItem
{
    public SkinCondition condition;
    public GameObject Lock;
    public TextMeshProUGUI conditionText;
    public TextMeshProUGUI conditionRemaining;
    public GameObject conditionArea;

    public Button WatchAdButton;
    public RewardedSkinPopup RewardedSkinPopup;

    public bool isTry;

    public Button TryButton;
    public WheelPopup tryPopup;

    public GameObject onlyInMobile;
    public Button googlePlayButton;
    public Button appStoreButton;

    int limit;
    public int Limit { get { return limit; } }

    protected override void Awake()
    {
        base.Awake();
        // base.Awake runs first so the sprite and name are set. Condition and limit come from the
        // same store entry and must be cached before OnEnable formats the labels.
        condition = GameManager.Instance.FidgetStore.fidgetTypes[skinIndex].skinCondition;
        limit = GameManager.Instance.FidgetStore.fidgetTypes[skinIndex].limit;

        if (condition == SkinCondition.WatchAd)
        {
            WatchAdButton.gameObject.SetActive(true);
            Lock.SetActive(false);
            // The tile is copied to a local because ShowScreen takes a ref parameter. ShowScreen
            // runs before activation, so the popup's OnEnable already reads the PlayerPrefs keys
            // for this skin's index.
            WatchAdButton.onClick.AddListener(delegate { ConditionSkinItem item = this; RewardedSkinPopup.ShowScreen(ref item); RewardedSkinPopup.gameObject.SetActive(true); });
        }

        if (isTry)
        {
            TryButton.onClick.AddListener(delegate {
                tryPopup.gameObject.SetActive(true);

                // The third argument is the inverse of the ad check: false when a rewarded ad is
                // loaded, true otherwise.
                if (AdManager.Instance.IsRewardedAdLoaded())
                    tryPopup.ShowWheelPopup(itemImage.sprite, skinIndex, false);
                else
                    tryPopup.ShowWheelPopup(itemImage.sprite, skinIndex, true);
            });
        }
    }

    private void OnEnable()
    {
        // For the count-down conditions the label shows what is still needed. For example, limit
        // 10 with PlayTimes 7 gives "Play 3 more games!". Other conditions show the limit itself.
        // Every condition used by a store entry needs a key in conditionLabelTexts, or the
        // dictionary lookup throws.
        if (condition == SkinCondition.PlayXTimes)
            conditionText.text = string.Format(SkinCollection.Instance.conditionLabelTexts[condition], limit - ScoreManager.PlayTimes);

        else if (condition == SkinCondition.ReviveXTimes)
            conditionText.text = string.Format(SkinCollection.Instance.conditionLabelTexts[condition], limit - ScoreManager.ReviveGame);
        else
            conditionText.text = string.Format(SkinCollection.Instance.conditionLabelTexts[condition], limit);

        // While locked, only TotalKill and DailyPlay show progress as current/limit, such as
        // 12/50. Every other condition hides the progress text. Unlocked tiles leave it untouched.
        if (!Opened)
        {
            switch (condition)
            {
                case SkinCondition.TotalKill:
                    conditionRemaining.text = string.Format("{0}/{1}", ScoreManager.TotalKillCount, limit);
                    break;
                case SkinCondition.DailyPlay:
                    conditionRemaining.text = string.Format("{0}/{1}", ScoreManager.ConsecutiveDailyPlay, limit);
                    break;

                default:
                    conditionRemaining.gameObject.SetActive(false);
                    break;
            }
        }

        if (isTry)
        {
            // The try button needs network access and a locked skin. When it shows, the condition
            // area is moved to y -225 to make room, keeping its x and z.
            if (Application.internetReachability != NetworkReachability.NotReachable && !Opened)
            {
                TryButton.gameObject.SetActive(true);
                conditionArea.transform.localPosition = new Vector3(conditionArea.transform.localPosition.x, -225,
                    conditionArea.transform.localPosition.z);
            }
            else
            {
                TryButton.gameObject.SetActive(false);
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        // Opened reads PlayerPrefs. An unlocked tile gets selected or deselected visuals, while a
        // locked tile only turns on its requirement area.
        if (Opened)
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
        else
        {
            conditionArea.SetActive(true);
        }
    }

    public override void SelectItem()
    {
        // Adds hiding of the requirement area to the base selected-state visuals.
        base.SelectItem();
        conditionArea.SetActive(false);
    }
}
