// Stand-in for Google Play Games: signs in at once; once signed in takes scores and achievement progress (kept for tests), calls back true, prints.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
    public class PlayGamesPlatform {
        // What was sent (a test reads them; Clear() them to start over).
        public static readonly List<(string board, long score)> reportedScores = new List<(string, long)>();
        public static readonly List<(string achievement, double progress)> reportedProgress = new List<(string, double)>();

        private static PlayGamesPlatform instance;
        internal readonly ILocalUser localUser = new PlayGamesUser();

        // Makes Play Games the platform UnityEngine.Social hands on to.
        public static PlayGamesPlatform Activate() {
            if (instance == null) instance = new PlayGamesPlatform();
            UnityEngine.Social.active = instance;
            Console.WriteLine("[PlayGames] activate");
            return instance;
        }

        internal void ReportScore(long score, string board, Action<bool> callback) {
            if (!SignedIn("score", callback)) return;
            reportedScores.Add((board, score));
            Console.WriteLine("[PlayGames] score " + score + " to " + board);
            if (callback != null) callback(true);
        }

        internal void ReportProgress(string achievement, double progress, Action<bool> callback) {
            if (!SignedIn("progress", callback)) return;
            reportedProgress.Add((achievement, progress));
            Console.WriteLine("[PlayGames] progress " + achievement + " " + progress);
            if (callback != null) callback(true);
        }

        private bool SignedIn(string what, Action<bool> callback) {
            if (localUser.authenticated) return true;
            Console.WriteLine("[PlayGames] not signed in: " + what + " not sent");
            if (callback != null) callback(false);
            return false;
        }

        internal void ShowAchievementsUI() {
            Console.WriteLine("[PlayGames] show achievements UI");
        }

        internal void ShowLeaderboardUI() {
            Console.WriteLine("[PlayGames] show leaderboard UI");
        }

        private class PlayGamesUser : ILocalUser {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback) {
                authenticated = true;
                Console.WriteLine("[PlayGames] signed in");
                if (callback != null) callback(true);
            }
        }
    }
}
