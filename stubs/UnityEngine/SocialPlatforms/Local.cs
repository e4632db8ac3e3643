// Stand-in for UnityEngine.SocialPlatforms.Local: a device with no game service signed in (sign-in fails, lists are empty, reports fail); answers come on the player loop.
using System;

namespace UnityEngine.SocialPlatforms
{
    public class Local : ISocialPlatform
    {
        private readonly Impl.LocalUser m_LocalUser = new Impl.LocalUser();

        public ILocalUser localUser { get { return m_LocalUser; } }

        private static void Answer<T>(Action<T> callback, T value)
        {
            if (callback != null) PlayerLoop.Post(() => callback(value));
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { Answer(callback, new IUserProfile[0]); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Answer(callback, false); }
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { Answer(callback, new IAchievementDescription[0]); }
        public void LoadAchievements(Action<IAchievement[]> callback) { Answer(callback, new IAchievement[0]); }
        public IAchievement CreateAchievement() { return new Impl.Achievement(); }
        public void ReportScore(long score, string board, Action<bool> callback) { Answer(callback, false); }
        public void LoadScores(string leaderboardID, Action<IScore[]> callback) { Answer(callback, new IScore[0]); }
        public ILeaderboard CreateLeaderboard() { return new Impl.Leaderboard(); }
        public void ShowAchievementsUI() { Debug.Log("Social: no game service signed in, achievements UI not shown"); }
        public void ShowLeaderboardUI() { Debug.Log("Social: no game service signed in, leaderboard UI not shown"); }
        public void Authenticate(ILocalUser user, Action<bool> callback) { Answer(callback, false); }
        public void LoadFriends(ILocalUser user, Action<bool> callback) { Answer(callback, false); }
        public void LoadScores(ILeaderboard board, Action<bool> callback) { Answer(callback, false); }
        public bool GetLoading(ILeaderboard board) { return false; }
    }
}
