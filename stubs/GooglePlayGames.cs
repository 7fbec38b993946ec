// Stand-in for the games sign-in and leaderboard service (GooglePlayGames): the local user signs in at once; it keeps the best score per leaderboard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;
        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        // Best score reported per leaderboard id, and achievement progress per id.
        public readonly Dictionary<string, long> BestScores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
        // How many times the leaderboards were shown.
        public int LeaderboardShows;

        readonly LocalUser user = new LocalUser();
        public ILocalUser localUser { get { return user; } }

        // Each launch activates a fresh platform, signed out.
        public static PlayGamesPlatform Activate()
        {
            instance = new PlayGamesPlatform();
            Social.Active = instance;
            Log("activated");
            return instance;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated && (!BestScores.TryGetValue(board, out long best) || score > best)) BestScores[board] = score;
            Log("score " + score + " to " + board + (user.authenticated ? "" : " refused: not signed in"));
            if (callback != null) callback(user.authenticated);
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (user.authenticated && (!Progress.TryGetValue(achievementId, out double was) || progress > was)) Progress[achievementId] = progress;
            Log("progress " + progress + " to " + achievementId + (user.authenticated ? "" : " refused: not signed in"));
            if (callback != null) callback(user.authenticated);
        }

        public void ShowLeaderboardUI()
        {
            // Only prints the best scores kept here; the real call opens the service's leaderboard
            // screen.
            LeaderboardShows++;
            Debug.Log("[Leaderboards] " + (BestScores.Count == 0 ? "(empty)" : string.Join(", ", BestScores.Select(p => p.Key + ": " + p.Value))));
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("[Achievements] " + (Progress.Count == 0 ? "(none)" : string.Join(", ", Progress.Select(p => p.Key + ": " + p.Value + "%"))));
        }

        static void Log(string s) { if (DebugLogEnabled) Debug.Log("[PlayGames] " + s); }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get { return authenticated ? "LocalPlayer" : ""; } }

            public void Authenticate(Action<bool> callback)
            {
                // Sign-in always succeeds at once here, with no prompt; the real service can fail
                // or be cancelled, and then it reports false.
                authenticated = true;
                Log("signed in as " + userName);
                if (callback != null) callback(true);
            }
        }
    }
}
