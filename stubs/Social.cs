// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) and the Google
// Play Games plug-in that installs itself as its platform. A local platform: signing in succeeds,
// reported progress and scores are kept by id (progress only while signed in, else the report
// fails), and the UIs print what is kept.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public class LocalUser : ILocalUser
    {
        /// <summary>Host side: a test may sign the user out.</summary>
        public bool authenticated { get; set; }

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("[Social] signed in");
            authenticated = true;
            callback(true);
        }
    }

    public static class Social
    {
        public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("[Social] achievement " + achievementID + " " + progress);
            if (localUser.authenticated) achievements[achievementID] = progress;
            callback(localUser.authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("[Social] score " + score + " on " + board);
            scores[board] = score;
            callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("[Social] achievements: " + string.Join(", ", achievements.Select(a => a.Key + " " + a.Value)));
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("[Social] leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static bool activated;

        public static void Activate()
        {
            activated = true;
            UnityEngine.Debug.Log("[PlayGames] activated as the Social platform");
        }
    }
}
