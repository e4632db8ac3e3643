/// <summary>
/// Leaderboard rows to fetch: the current player, rows centered on them, or the top.
/// </summary>
public enum LLLeaderboardType
{
    CurrentPlayer,
    Centered,
    Top
}
