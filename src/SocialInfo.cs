public class SocialInfo
{
	public string fbId;
	public string gameCenterId;
	public bool isOnline;
	public bool isInBattle;
}
