/// <summary>
/// Pairs a user _id with that user's StatusMessage state.
/// </summary>
public class StatusUserMessage
{
	public string _id;
	public StatusMessage state;
}
