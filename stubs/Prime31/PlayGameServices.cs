// Stand-in for Prime31's PlayGameServices: sign-in of a local player, leaderboards and achievements kept in the cloud folder.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static partial class PlayGameServices
    {
        class AchievementState
        {
            public bool revealed;
            public bool unlocked;
            public int completedSteps;
        }

        static bool signedIn;
        static bool authenticateCalled;
        static Dictionary<string, long> scores;
        static Dictionary<string, AchievementState> achievements;
        static List<GPGAchievementMetadata> registered = new List<GPGAchievementMetadata>();
        static HashSet<string> lowerIsBetter = new HashSet<string>();

        // Host hook: an achievement of the game as the Play Console defines it (totalSteps 0 = not incremental).
        public static void RegisterAchievement(string id, string name, int totalSteps, bool hidden)
        {
            registered.RemoveAll(a => a.achievementId == id);
            registered.Add(new GPGAchievementMetadata
            {
                achievementId = id, name = name, totalSteps = totalSteps,
                state = hidden ? GPGAchievementMetadata.STATE_HIDDEN : GPGAchievementMetadata.STATE_REVEALED
            });
        }

        // Host hook: a leaderboard whose best score is the lowest (e.g. a time); others keep the highest.
        public static void RegisterLeaderboard(string id, bool lowerScoreIsBetter)
        {
            if (lowerScoreIsBetter)
                lowerIsBetter.Add(id);
            else
                lowerIsBetter.Remove(id);
        }

        static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static void authenticate()
        {
            // Only the first call to authenticate can fail, and only when PGS_SIGNIN_FAILS is "1".
            // A failed sign-in raises no callback at all here, whereas the Prime31 plugin reports
            // it to the game.
            bool fails = !authenticateCalled && Setting("PGS_SIGNIN_FAILS", "0") == "1";
            authenticateCalled = true;
            ServiceRunner.Later(() =>
            {
                if (fails)
                    return;
                signedIn = true;
                GPGManager.OnAuthenticationSucceeded(getLocalPlayerInfo().playerId);
            });
        }

        public static bool isSignedIn()
        {
            return signedIn;
        }

        public static GPGPlayerInfo getLocalPlayerInfo()
        {
            if (!signedIn)
                return new GPGPlayerInfo();
            return new GPGPlayerInfo { name = Setting("PGS_PLAYER_NAME", "Player One"), playerId = Setting("PGS_PLAYER_ID", "g01") };
        }

        static Dictionary<string, long> Scores
        {
            get { return scores ??= Cloud.Read<Dictionary<string, long>>("leaderboards.json"); }
        }

        public static void submitScore(string leaderboardId, long score, string tag)
        {
            if (!signedIn)
                return;
            if (Scores.TryGetValue(leaderboardId, out long best) && (lowerIsBetter.Contains(leaderboardId) ? best <= score : best >= score))
                return;
            Scores[leaderboardId] = score;
            Cloud.Write("leaderboards.json", Scores);
        }

        /// <summary>
        /// This only prints the scores to the console, where the plugin opens the Play Games
        /// leaderboard screen.
        /// </summary>
        public static void showLeaderboards()
        {
            if (!signedIn)
                return;
            Console.WriteLine("[Play Games] Leaderboards of " + getLocalPlayerInfo().name);
            foreach (var entry in Scores)
                Console.WriteLine("  " + entry.Key + ": " + entry.Value);
            if (Scores.Count == 0)
                Console.WriteLine("  (no scores)");
        }

        static AchievementState State(string id)
        {
            achievements ??= Cloud.Read<Dictionary<string, AchievementState>>("achievements.json");
            if (!achievements.TryGetValue(id, out var state))
                achievements[id] = state = new AchievementState();
            return state;
        }

        static void SaveAchievements()
        {
            Cloud.Write("achievements.json", achievements);
        }

        static GPGAchievementMetadata Definition(string id)
        {
            return registered.Find(a => a.achievementId == id)
                ?? new GPGAchievementMetadata { achievementId = id, name = id, state = GPGAchievementMetadata.STATE_REVEALED };
        }

        static void Unlock(string id, AchievementState state, bool notify)
        {
            state.unlocked = true;
            state.revealed = true;
            if (notify)
                Console.WriteLine("[Play Games] Achievement unlocked: " + Definition(id).name);
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
            var state = State(achievementId);
            if (!signedIn || state.unlocked)
                return;
            int total = Definition(achievementId).totalSteps;
            if (total > 0)
                state.completedSteps = total;
            Unlock(achievementId, state, showsCompletionNotification);
            SaveAchievements();
        }

        public static void revealAchievement(string achievementId)
        {
            var state = State(achievementId);
            if (!signedIn || state.revealed)
                return;
            state.revealed = true;
            SaveAchievements();
        }

        public static void incrementAchievement(string achievementId, int numSteps)
        {
            var state = State(achievementId);
            int total = Definition(achievementId).totalSteps;
            if (!signedIn || state.unlocked || total <= 0 || numSteps <= 0)
                return;
            state.completedSteps = Math.Min(total, state.completedSteps + numSteps);
            if (state.completedSteps == total)
                Unlock(achievementId, state, true);
            SaveAchievements();
        }

        public static List<GPGAchievementMetadata> getAllAchievementMetadata()
        {
            if (!signedIn)
                return null;
            var list = new List<GPGAchievementMetadata>();
            foreach (var definition in registered)
            {
                var state = State(definition.achievementId);
                list.Add(new GPGAchievementMetadata
                {
                    achievementId = definition.achievementId, name = definition.name, totalSteps = definition.totalSteps,
                    completedSteps = state.completedSteps,
                    state = state.unlocked ? GPGAchievementMetadata.STATE_UNLOCKED
                        : state.revealed ? GPGAchievementMetadata.STATE_REVEALED : definition.state
                });
            }
            return list;
        }

        /// <summary>
        /// This prints the achievements to the console, where the plugin opens the Play Games
        /// achievement screen.
        /// </summary>
        public static void showAchievements()
        {
            var list = getAllAchievementMetadata();
            if (list == null)
                return;
            Console.WriteLine("[Play Games] Achievements of " + getLocalPlayerInfo().name);
            string[] states = { "unlocked", "revealed", "hidden" };
            foreach (var a in list)
                Console.WriteLine("  " + a.name + " (" + a.achievementId + "): " + states[a.state]
                    + (a.totalSteps > 0 ? ", steps " + a.completedSteps + "/" + a.totalSteps : ""));
            if (list.Count == 0)
                Console.WriteLine("  (no achievements)");
        }
    }
}
