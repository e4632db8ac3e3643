/// <summary>
/// Leaderboard time windows: daily, weekly or all time.
/// </summary>
public enum LLLeaderboardTimeSpan
{
    Daily,
    Weekly,
    AllTime
}
