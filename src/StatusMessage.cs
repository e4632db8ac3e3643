/// <summary>
/// Current match, lobby and party values, each kept as a string.
/// </summary>
public class StatusMessage
{
	public string match;
	public string lobby;
	public string party;
}
