/// <summary>
/// Error body with a message text and a stack string.
/// </summary>
public class RestResponseErrorMessage
{
	public string message;
	public string stack;
}
