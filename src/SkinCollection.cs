/*
 * A singleton that owns the skin grid and turns score counters into unlocks. Start collects the
 * active SkinItem children of skinContainer. CheckItems and Check4RewardedSkin then open every
 * locked condition skin whose store limit the given value reaches. The class also handles the
 * static select event by swapping the selected tile and writing the selection to GameManager. It
 * supplies the label templates for condition tiles and advances the daily play streak.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinCollection : MonoBehaviour
{
    private static SkinCollection instance;

    public Transform skinContainer;
    public SkinItem[] skinItems;

    #region Multiple
    /// <summary>
    /// Templates are filled with string.Format. ConditionSkinItem passes the remaining count for
    /// ReviveXTimes and PlayXTimes and the limit for the others. ComeBackTomorrow has no
    /// placeholder, so its argument is ignored.
    /// </summary>
    public Dictionary<SkinCondition, string> conditionLabelTexts = new Dictionary<SkinCondition, string>()
    {
        { SkinCondition.Kill, "Make {0} Kills in a single game to unlock!" },
        { SkinCondition.Speed, "Make {0} Spin Speed in a single game to unlock!" },
        { SkinCondition.Survive, "Survive for {0} seconds in a single game to unlock!" },
        { SkinCondition.TotalKill, "Get a total of {0} Kills to unlock!" },
        { SkinCondition.ComeBackTomorrow, "Come back tomorrow to unlock!" },
        { SkinCondition.DailyPlay, "Play {0} different days to unlock!" },
        { SkinCondition.WatchAd, "Watch {0} ads\nwithin 24 hours" },
        { SkinCondition.ReviveXTimes, "Use {0} more extra lives!"},
        { SkinCondition.PlayXTimes, "Play {0} more games!"}
    };
    #endregion
    /// <summary>
    /// Collects skin indexes opened through OpenItem. RewardedSkinPopup treats a non-empty list as
    /// the signal to show the congratulations screen.
    /// </summary>
    public List<int> IndexList;

    public static SkinCollection Instance
    {
        get { return instance; }
    }
    private void Awake()
    {
        // Keeps the first instance; any later one destroys its own GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        IndexList = new List<int>();
    }
    private void Start()
    {
        // Only active tiles are gathered. Positions in this array are the itemIndex values the
        // select handler indexes with.
        skinItems = skinContainer.GetComponentsInChildren<SkinItem>(false);
    }

    private void OnEnable()
    {
        SkinItem.OnSkinItemSelected += SkinItem_OnSkinItemSelected;
    }
    private void OnDisable()
    {
        SkinItem.OnSkinItemSelected -= SkinItem_OnSkinItemSelected;
    }

    public void CheckItems()
    {
        // Single-game conditions use last-game values, while cumulative ones use totals.
        // ComeBackTomorrow and DailyPlay both use the consecutive daily count, so ComeBackTomorrow
        // with limit 1 opens once one new day has been counted.
        CheckItem(SkinCondition.Speed, ScoreManager.LastMass);
        CheckItem(SkinCondition.Kill, ScoreManager.LastKill);
        CheckItem(SkinCondition.Survive, (int)ScoreManager.LastSurviveTime);
        CheckItem(SkinCondition.TotalKill, ScoreManager.TotalKillCount);
        CheckItem(SkinCondition.ComeBackTomorrow, ScoreManager.ConsecutiveDailyPlay);
        CheckItem(SkinCondition.DailyPlay, ScoreManager.ConsecutiveDailyPlay);
        CheckItem(SkinCondition.ReviveXTimes, ScoreManager.ReviveGame);
        CheckItem(SkinCondition.PlayXTimes, ScoreManager.PlayTimes);
    }

    public void Check4RewardedSkin(SkinCondition condition, int value)
    {
        CheckItem(condition, value);
    }

    void CheckItem(SkinCondition condition, int value)
    {
        for (int i = 0; i < skinItems.Length; i++)
        {
            // A tile opens only when it is a condition skin, still locked, has the requested
            // condition, and its limit is at most value. For example, limit 50 opens at 50 or
            // more.
            if (skinItems[i].skinType == SkinType.Condition && !skinItems[i].Opened)
            {
                if (GameManager.Instance.FidgetStore.fidgetTypes[skinItems[i].skinIndex].skinCondition == condition)
                { 
                    if (GameManager.Instance.FidgetStore.fidgetTypes[skinItems[i].skinIndex].limit <= value)
                    {
                        skinItems[i].OpenItem();
                    }
                }
            }
        }
    }

    private void SkinItem_OnSkinItemSelected(int itemIndex, int skinIndex)
    {
        // The old tile is deselected before the new indexes are stored. Both itemIndex values are
        // positions in skinItems.
        skinItems[GameManager.Instance.SelectedItemIndex].DeselectItem();
        GameManager.Instance.SelectedItemIndex = itemIndex;
        GameManager.Instance.SelectedSkinIndex = skinIndex;
        skinItems[itemIndex].SelectItem();
    }

    public void DailyPlayCalculation()
    {
        if (ScoreManager.LastDailyPlayDate == "None")
        {
            ScoreManager.LastDailyPlayDate = DateTime.UtcNow.ToString();
        }

        // Counts a day only when the UTC calendar date is past the stored date. The first call
        // seeds the date, so that same day adds nothing. A gap of several days still adds just one
        // and does not reset the count.
        if (DateTime.UtcNow.Date > Convert.ToDateTime(ScoreManager.LastDailyPlayDate).Date)
        {
            ScoreManager.ConsecutiveDailyPlay++;
            ScoreManager.LastDailyPlayDate = DateTime.UtcNow.ToString();
        }
    }
}
