/// <summary>
/// Reward kinds for daily missions; Random is 0, the default.
/// </summary>
public enum DailyMissionReward
{
	Random = 0,
	Gems = 1,
	Coins = 2
}
