// Stand-in for UnityEngine.SocialPlatforms.Impl.Score: a score kept by the active platform.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class Score : IScore
    {
        public Score(string leaderboardID, long value, string userID, string formattedValue, int rank)
        {
            this.leaderboardID = leaderboardID;
            this.value = value;
            this.userID = userID;
            date = DateTime.Now;
            this.formattedValue = formattedValue;
            this.rank = rank;
        }

        public string leaderboardID { get; set; }
        public long value { get; set; }
        public DateTime date { get; private set; }
        public string formattedValue { get; private set; }
        public string userID { get; private set; }
        public int rank { get; private set; }

        public void ReportScore(Action<bool> callback) { Social.ReportScore(value, leaderboardID, callback); }
    }
}
