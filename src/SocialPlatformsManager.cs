/*
 * Wraps Unity's Social API, backed by Google Play Games, as a single shared instance. Start
 * activates the platform, sets the leaderboard IDs, and signs in without prompting only if the
 * stored flag says the player was signed in before. The flag is saved on a successful sign-in and
 * refreshed whenever the app pauses. Report methods do nothing unless the user is authenticated.
 * The Show methods sign in first when needed, and the leaderboard also pushes the stored bests
 * before opening.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Assets.SimpleAndroidNotifications;
using System.Collections.Generic;
using GooglePlayGames;

public class SocialPlatformsManager : MonoBehaviour
{
    public static SocialPlatformsManager instance;

    [HideInInspector]
    private string scoreLeaderboardID;

    private string surviveTimeLeaderboardID;
    private string killCountboardID;

    /// <summary>
    /// Reads the live sign-in state from the platform on every access.
    /// </summary>
    private bool IsAuthenticated { get { return Social.localUser.authenticated; } }
    
    /// <summary>
    /// Persisted between launches as 1 or 0 under "Logedin".
    /// </summary>
    public bool isLogedin
    {
        get { return PlayerPrefs.GetInt("Logedin", 0) == 1; }
        set { PlayerPrefs.SetInt("Logedin", value ? 1 : 0); }
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(gameObject);
    }
    
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // Saves the current state on pause, so a sign-out during the session stops the
            // automatic sign-in at the next launch.
            isLogedin = IsAuthenticated;
        }
    }
    

    void Start()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        scoreLeaderboardID = "YOUR_SCORE_LEADERBOARD_ID";
        surviveTimeLeaderboardID = "YOUR_SURVIVE_TIME_LEADERBOARD_ID";
        killCountboardID = "YOUR_KILL_COUNT_LEADERBOARD_ID";
        // Avoids a sign-in prompt for players who never signed in.
        if (isLogedin) Authenticate();
    }

    public void Authenticate(System.Action<bool> callback = null)
    {
        // When already authenticated, nothing happens and the callback is not invoked.
        if (IsAuthenticated == false)
        {
            Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    isLogedin = true;
                }
                // The callback receives the result whether sign-in succeeded or failed.
                if (callback != null) callback(success);
            });
        }
    }
    
    public void SendHighscore(int score, System.Action<bool> callback = null)
    {
        if (IsAuthenticated)
        {
            // Send score to our public leaderboard
            Social.ReportScore(score, scoreLeaderboardID, sended =>
            {
            });
        }
    }
    public void SendBestSurviveTime(int surviveTime, System.Action<bool> callback = null)
    {
        if (IsAuthenticated)
        {
            // Send score to our public leaderboard
            Social.ReportScore(surviveTime, surviveTimeLeaderboardID, sended =>
            {
            });
        }
    }
    
    public void SendKillCount(int killCount, System.Action<bool> callback = null)
    {
        if (IsAuthenticated)
        {
            // Send score to our public leaderboard
            Social.ReportScore(killCount, killCountboardID, sended =>
            {
            });
        }
    }
    public void ShowLeaderboard()
    {
        if (IsAuthenticated)
        {
            // Pushes the locally stored bests first so the board includes them.
            SendDatasToStore();
            Social.ShowLeaderboardUI();
        }
        else
        {
            // Opens the leaderboard only if this sign-in succeeds.
            Authenticate(authResult =>
            {
                if (authResult)
                {
                    SendDatasToStore();
                    Social.ShowLeaderboardUI();
                }
            });
        }
    }
    public void ShowAchievements()
    {
        if (IsAuthenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Authenticate(auth =>
            {
                if (auth)
                {
                    Social.ShowAchievementsUI();
                }
            });
        }
    }

    public void ReportProgress(string achievemetId, float progress)
    {
        if (IsAuthenticated)
        {
            // Unity's Social API treats progress 100 as a completed achievement.
            Social.ReportProgress(achievemetId, progress, sended =>
            {
                if (sended)
                {
                    Debug.Log("achivement progress : SUCCESS");
                }
                else
                {
                    Debug.Log("achivement progress : FAIL");
                }
            });

        }
    }

    public void SendDatasToStore()
    {
        SendHighscore(ScoreManager.BestMass);
        // Survive time is truncated to whole seconds, as in ScoreManager.
        SendBestSurviveTime((int)ScoreManager.BestSurviveTime);
        SendKillCount(ScoreManager.BestKill);
    }

    /// <summary>
    /// Reports as complete each achievement whose threshold is at most count, e.g. {a:10, b:50}
    /// with count 30 completes only a.
    /// </summary>
    private void ReportListedAchievements(Dictionary<string, int> dict, int count)
    {
        foreach (KeyValuePair<string, int> entry in dict)
        {
            if (entry.Value <= count)
                ReportProgress(entry.Key, 100);
        }
    }
}
