// Stand-in for the platform's game service (UnityEngine.SocialPlatforms.Local): signs in a local player on this device, keeps the achievement progress and scores reported to it in game-service.json beside the player prefs and answers loads from what it kept; answers come on the player loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.SocialPlatforms
{
    public class Local : ISocialPlatform
    {
        private class Store
        {
            public string userID;
            public string userName;
            public Dictionary<string, double> achievements = new Dictionary<string, double>();
            public Dictionary<string, long> scores = new Dictionary<string, long>();
        }

        private readonly Impl.LocalUser m_LocalUser = new Impl.LocalUser();

        public ILocalUser localUser { get { return m_LocalUser; } }

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "game-service.json"); } }

        private static Store Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
        }

        private static void Save(Store store)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(store, Formatting.Indented));
        }

        private static void Answer<T>(Action<T> callback, T value)
        {
            if (callback != null) PlayerLoop.Post(() => callback(value));
        }

        private Impl.Score ScoreOf(Store store, string board)
        {
            long value;
            if (!m_LocalUser.authenticated || !store.scores.TryGetValue(board, out value)) return null;
            return new Impl.Score(board, value, store.userID, value.ToString(), 1);
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            Store store = Load();
            if (string.IsNullOrEmpty(store.userID))
            {
                store.userID = SystemInfo.deviceUniqueIdentifier;
                store.userName = Environment.UserName;
                Save(store);
            }
            m_LocalUser.SetSignedIn(store.userID, store.userName);
            Answer(callback, true);
        }

        public void LoadFriends(ILocalUser user, Action<bool> callback) { Answer(callback, m_LocalUser.authenticated); }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            Answer(callback, m_LocalUser.authenticated && userIDs.Contains(m_LocalUser.id) ? new IUserProfile[] { m_LocalUser } : new IUserProfile[0]);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (m_LocalUser.authenticated)
            {
                Store store = Load();
                double kept;
                if (!store.achievements.TryGetValue(achievementID, out kept) || kept < progress)
                {
                    store.achievements[achievementID] = Math.Min(progress, 100.0);
                    Save(store);
                }
            }
            Answer(callback, m_LocalUser.authenticated);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] achievements = m_LocalUser.authenticated
                ? Load().achievements.Select(a => (IAchievement)new Impl.Achievement(a.Key, a.Value)).ToArray()
                : new IAchievement[0];
            Answer(callback, achievements);
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { Answer(callback, new IAchievementDescription[0]); }
        public IAchievement CreateAchievement() { return new Impl.Achievement(); }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (m_LocalUser.authenticated)
            {
                Store store = Load();
                long kept;
                if (!store.scores.TryGetValue(board, out kept) || kept < score)
                {
                    store.scores[board] = score;
                    Save(store);
                }
            }
            Answer(callback, m_LocalUser.authenticated);
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            Impl.Score score = ScoreOf(Load(), leaderboardID);
            Answer(callback, score != null ? new IScore[] { score } : new IScore[0]);
        }

        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            Impl.Leaderboard leaderboard = (Impl.Leaderboard)board;
            Impl.Score score = ScoreOf(Load(), board.id);
            leaderboard.SetLocalUserScore(score);
            leaderboard.SetScores(score != null ? new IScore[] { score } : new IScore[0]);
            Answer(callback, m_LocalUser.authenticated);
        }

        public ILeaderboard CreateLeaderboard() { return new Impl.Leaderboard(); }
        public bool GetLoading(ILeaderboard board) { return false; }

        public void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements of " + m_LocalUser.userName + ": " + string.Join(", ", Load().achievements.Select(a => a.Key + " " + a.Value + "%")));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Social: scores of " + m_LocalUser.userName + ": " + string.Join(", ", Load().scores.Select(s => s.Key + " " + s.Value)));
        }
    }
}
