// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Unity engine, not available here): local sign-in that always succeeds; reports print one line each, no network.
using System;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) { if (callback != null) callback(true); }
        }

        private static readonly LocalUser s_LocalUser = new LocalUser();

        public static ILocalUser localUser { get { return s_LocalUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("achievement " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
            if (callback != null) callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("score " + board + " " + score.ToString(CultureInfo.InvariantCulture));
            if (callback != null) callback(true);
        }

        /// <summary>
        /// These print a line instead of opening the platform's achievements or leaderboard UI.
        /// </summary>
        public static void ShowAchievementsUI() { Console.WriteLine("achievements UI"); }
        public static void ShowLeaderboardUI() { Console.WriteLine("leaderboards UI"); }
    }
}
