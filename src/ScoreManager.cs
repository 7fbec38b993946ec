/*
 * Static accessors that store run statistics in PlayerPrefs, each under a key equal to its
 * property name. Setting a Last value that beats the stored best also sets the Best value, and
 * that setter reports the value to SocialPlatformsManager leaderboards. Mass, survive time and
 * kills count higher as better, while rank counts lower as better and defaults to 1000. B4Revive
 * values are stored separately and never touch the bests. Raising a reported best needs
 * SocialPlatformsManager.instance to exist, or the setter throws a NullReferenceException.
 */
using UnityEngine;
using System.Text;

public class ScoreManager {
    /// <summary>
    /// Example: with BestMass 100, setting 120 stores 120 in both keys and submits 120; setting 80
    /// leaves the best unchanged.
    /// </summary>
    public static int LastMass
    {
        get { return PlayerPrefs.GetInt("LastMass", 0); }
        set
        {
            PlayerPrefs.SetInt("LastMass", value);

            if(value > BestMass)
            {
                BestMass = value;
            }
        }
    }
    public static int LastMassB4Revive
    {
        get { return PlayerPrefs.GetInt("LastMassB4Revive", 0); }
        set { PlayerPrefs.SetInt("LastMassB4Revive", value); }
    }
    public static int BestMass
    {
        get { return PlayerPrefs.GetInt("BestMass", 0); }
        set {
            PlayerPrefs.SetInt("BestMass", value);

            SocialPlatformsManager.instance.SendHighscore(value);
        }
    }

    /// <summary>
    /// Lower is better: with the default best of 1000, a first rank of 50 becomes the best rank.
    /// </summary>
    public static int LastRank
    {
        get { return PlayerPrefs.GetInt("LastRank", 1000); }
        set
        {
            PlayerPrefs.SetInt("LastRank", value);

            if (value < BestRank)
            {
                BestRank = value;
            }
        }
    }
    public static int BestRank
    {
        get { return PlayerPrefs.GetInt("BestRank", 1000); }
        set { PlayerPrefs.SetInt("BestRank", value); }
    }

    public static float LastSurviveTime
    {
        get { return PlayerPrefs.GetFloat("LastSurviveTime", 0); }
        set
        {
            PlayerPrefs.SetFloat("LastSurviveTime", value);

            if(value > BestSurviveTime)
            {
                BestSurviveTime = value;
            }
        }
    }
    public static float LastSurviveTimeB4Revive
    {
        get { return PlayerPrefs.GetFloat("LastSurviveTimeB4Revive", 0); }
        set { PlayerPrefs.SetFloat("LastSurviveTimeB4Revive", value); }
    }
    public static float BestSurviveTime
    {
        get { return PlayerPrefs.GetFloat("BestSurviveTime", 0); }
        set
        {
            PlayerPrefs.SetFloat("BestSurviveTime", value);

            // The leaderboard takes an integer, so seconds are truncated, e.g. 93.7 is sent as 93.
            SocialPlatformsManager.instance.SendBestSurviveTime((int)value);
        }
    }
    
    /// <summary>
    /// Works like LastMass: a higher value raises BestKill, which reports it.
    /// </summary>
    public static int LastKill
    {
        get { return PlayerPrefs.GetInt("LastKill", 0); }
        set
        {
            PlayerPrefs.SetInt("LastKill", value);

            if (value > BestKill)
            {
                BestKill = value;
            }
            
        }
    }
    public static int PlayTimes
    {
        get { return PlayerPrefs.GetInt("PlayTimes", 0); }
        set
        {
            PlayerPrefs.SetInt("PlayTimes", value);
        }
    }
    public static int ReviveGame
    {
        get { return PlayerPrefs.GetInt("ReviveGame", 0); }
        set
        {
            PlayerPrefs.SetInt("ReviveGame", value);
        }
    }
    
    public static int LastKillB4Revive
    {
        get { return PlayerPrefs.GetInt("LastKillB4Revive", 0); }
        set { PlayerPrefs.SetInt("LastKillB4Revive", value); }
    }
    public static int BestKill
    {
        get { return PlayerPrefs.GetInt("BestKill", 0); }
        set {
            PlayerPrefs.SetInt("BestKill", value);

            SocialPlatformsManager.instance.SendKillCount(value);
        }
    }
    public static int TotalKillCount
    {
        get { return PlayerPrefs.GetInt("TotalKillCount", 0); }
        set { PlayerPrefs.SetInt("TotalKillCount", value); }
    }

    public static string LastDailyPlayDate
    {
        // Returns "None" when no date has been stored yet.
        get { return PlayerPrefs.GetString("LastDailyPlayDate", "None"); }
        set
        {
            PlayerPrefs.SetString("LastDailyPlayDate", value);
        }
    }
    public static int ConsecutiveDailyPlay
    {
        // Defaults to 1 rather than 0 when nothing is stored.
        get { return PlayerPrefs.GetInt("ConsecutiveDailyPlay", 1); }
        set
        {
            PlayerPrefs.SetInt("ConsecutiveDailyPlay", value);
        }
    }
}
