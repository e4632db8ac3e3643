/// <summary>
/// Carries a MultiplayerUser in either of two fields, user or message.
/// </summary>
public class GetMultiplayerUserMessage
{
	public MultiplayerUser user;
	public MultiplayerUser message;
}
