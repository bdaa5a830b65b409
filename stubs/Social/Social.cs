// Stand-in for UnityEngine.Social: hands each call on to the active platform (Play Games once PlayGamesPlatform.Activate() ran).
using System;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
    public static class Social {
        // Set by PlayGamesPlatform.Activate(); null = no platform, nothing is signed in or sent.
        internal static PlayGamesPlatform active;
        private static readonly ILocalUser nobody = new NoUser();

        public static ILocalUser localUser {
            get { return active != null ? active.localUser : nobody; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            if (active != null) { active.ReportProgress(achievementID, progress, callback); return; }
            Console.WriteLine("[Social] no platform: progress " + achievementID + " not sent");
            if (callback != null) callback(false);
        }

        public static void ReportScore(long score, string board, Action<bool> callback) {
            if (active != null) { active.ReportScore(score, board, callback); return; }
            Console.WriteLine("[Social] no platform: score " + score + " not sent");
            if (callback != null) callback(false);
        }

        public static void ShowAchievementsUI() {
            if (active != null) active.ShowAchievementsUI();
            else Console.WriteLine("[Social] no platform: no achievements UI");
        }

        public static void ShowLeaderboardUI() {
            if (active != null) active.ShowLeaderboardUI();
            else Console.WriteLine("[Social] no platform: no leaderboard UI");
        }

        private class NoUser : ILocalUser {
            public bool authenticated {
                get { return false; }
            }

            public void Authenticate(Action<bool> callback) {
                Console.WriteLine("[Social] no platform: sign-in fails");
                if (callback != null) callback(false);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}
