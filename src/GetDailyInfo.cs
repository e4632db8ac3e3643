/// <summary>
/// Plain data holder pairing a user, a daily gift and a second user value.
/// </summary>
public class GetDailyInfo
{
    public MultiplayerUser user;
    public RewardsDailyInfo gift;
    public MultiplayerUser message;
}
