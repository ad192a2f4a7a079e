// Stand-in for the Google Play Games plugin for Unity (namespace Prime31): one local player on this
// machine and no server. The service keeps the player's leaderboard values and achievements on its
// manager object, which answers each call on a later frame through GPGManager's events.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public enum GPGLeaderboardTimeScope { AllTime }

    public class GPGPlayerInfo
    {
        public string playerId;
    }

    public class GPGScore
    {
        public string playerId, leaderboardId;
        public long rank, value;
        public override string ToString() { return leaderboardId + ": player " + playerId + ", rank " + rank + ", value " + value; }
    }

    public static class Utils
    {
        // Logs a dictionary's entries or a list's items, one a line.
        public static void logObject(object obj)
        {
            var dictionary = obj as IDictionary;
            if (dictionary != null)
                foreach (DictionaryEntry entry in dictionary) Debug.Log(entry.Key + ": " + entry.Value);
            else
                foreach (var item in (IEnumerable)obj) Debug.Log(item);
        }
    }

    // The events of what this stand-in doesn't do (cloud data, sharing, sign-out...) are never raised by it.
#pragma warning disable CS0067
    public class GPGManager : MonoBehaviour
    {
        public static event Action<string> authenticationSucceededEvent, authenticationFailedEvent, profileImageLoadedAtPathEvent,
            finishedSharingEvent, reloadDataForKeyFailedEvent, reloadDataForKeySucceededEvent, loadCloudDataForKeyFailedEvent,
            updateCloudDataForKeyFailedEvent, clearCloudDataForKeyFailedEvent, clearCloudDataForKeySucceededEvent,
            deleteCloudDataForKeyFailedEvent, deleteCloudDataForKeySucceededEvent, revealAchievementSucceededEvent;
        public static event Action licenseCheckFailedEvent, userSignedOutEvent;
        public static event Action<int, string> loadCloudDataForKeySucceededEvent, updateCloudDataForKeySucceededEvent;
        public static event Action<string, string> unlockAchievementFailedEvent, incrementAchievementFailedEvent,
            revealAchievementFailedEvent, submitScoreFailedEvent, loadScoresFailedEvent;
        public static event Action<string, bool> unlockAchievementSucceededEvent, incrementAchievementSucceededEvent;
        public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
        public static event Action<List<GPGScore>> loadScoresSucceededEvent;

#pragma warning restore CS0067
        static GPGManager instance;

        // The local player, and the error that sign-in fails with while a test sets one ("": none).
        public string playerId = "local-player", authenticationError = "";
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public readonly HashSet<string> unlockedAchievements = new HashSet<string>();
        public readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();

        public static GPGManager Shared() { return GameLoop.Service(ref instance); }

        void Answer(Action answer) { StartCoroutine(Later(answer)); }

        static IEnumerator Later(Action answer)
        {
            yield return null;
            answer();
        }

        internal void Authenticate()
        {
            Answer(() => {
                if (authenticationError == "") authenticationSucceededEvent?.Invoke(playerId);
                else authenticationFailedEvent?.Invoke(authenticationError);
            });
        }

        // A leaderboard keeps the player's best value.
        internal void SubmitScore(string leaderboardId, long score)
        {
            long best;
            if (!scores.TryGetValue(leaderboardId, out best) || score > best) scores[leaderboardId] = score;
            var report = new Dictionary<string, object> { { "leaderboardId", leaderboardId }, { "score", score }, { "best", scores[leaderboardId] } };
            Answer(() => submitScoreSucceededEvent?.Invoke(leaderboardId, report));
        }

        internal void LoadScores(string leaderboardId)
        {
            var list = new List<GPGScore>();
            long value;
            if (scores.TryGetValue(leaderboardId, out value))
                list.Add(new GPGScore { playerId = playerId, leaderboardId = leaderboardId, rank = 1, value = value });
            Answer(() => loadScoresSucceededEvent?.Invoke(list));
        }

        internal void UnlockAchievement(string achievementId)
        {
            bool newlyUnlocked = unlockedAchievements.Add(achievementId);
            Answer(() => unlockAchievementSucceededEvent?.Invoke(achievementId, newlyUnlocked));
        }

        internal void IncrementAchievement(string achievementId, int steps)
        {
            int held;
            achievementSteps.TryGetValue(achievementId, out held);
            achievementSteps[achievementId] = held + steps;
            // Always reports false, and no step total ever unlocks the achievement here, where the
            // real service unlocks an incremental achievement once its steps are reached.
            Answer(() => incrementAchievementSucceededEvent?.Invoke(achievementId, false));
        }
    }

    public static class PlayGameServices
    {
        public static void authenticate() { GPGManager.Shared().Authenticate(); }

        public static GPGPlayerInfo getLocalPlayerInfo() { return new GPGPlayerInfo { playerId = GPGManager.Shared().playerId }; }

        public static void submitScore(string leaderboardId, long score) { GPGManager.Shared().SubmitScore(leaderboardId, score); }

        public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool option1, bool option2)
        {
            // The time scope and both flags are ignored here, so every call reads the same stored
            // value.
            GPGManager.Shared().LoadScores(leaderboardId);
        }

        public static void unlockAchievement(string achievementId, bool showBanner)
        {
            GPGManager.Shared().UnlockAchievement(achievementId);
        }

        public static void incrementAchievement(string achievementId, int steps) { GPGManager.Shared().IncrementAchievement(achievementId, steps); }
    }
}
