/*
 * Leaderboard query settings: which rows, over which Unity TimeScope, and how many rows.
 */
using UnityEngine.SocialPlatforms;

public struct LeaderboardConfiguration
{
    public LLLeaderboardType leaderboardType;
    public TimeScope timeScope;
    public int rowCount;
}
