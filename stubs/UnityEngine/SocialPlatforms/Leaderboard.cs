// Stand-in for UnityEngine.SocialPlatforms.Impl.Leaderboard: a board whose scores the active platform loads into it.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class Leaderboard : ILeaderboard
    {
        private string[] m_UserIDs = new string[0];
        private IScore m_LocalUserScore;
        private IScore[] m_Scores = new IScore[0];

        public Leaderboard()
        {
            id = "Invalid";
            range = new Range(1, 10);
            timeScope = TimeScope.AllTime;
        }

        public string id { get; set; }
        public UserScope userScope { get; set; }
        public Range range { get; set; }
        public TimeScope timeScope { get; set; }
        public IScore localUserScore { get { return m_LocalUserScore; } }
        public uint maxRange { get { return 0; } }
        public IScore[] scores { get { return m_Scores; } }
        public string title { get { return string.Empty; } }
        public bool loading { get { return Social.Active.GetLoading(this); } }

        internal void SetLocalUserScore(IScore score) { m_LocalUserScore = score; }
        internal void SetScores(IScore[] scores) { m_Scores = scores; }

        public void SetUserFilter(string[] userIDs) { m_UserIDs = userIDs ?? new string[0]; }
        public void LoadScores(Action<bool> callback) { Social.Active.LoadScores(this, callback); }
        public override string ToString() { return "ID: '" + id + "' Users: " + m_UserIDs.Length; }
    }
}
