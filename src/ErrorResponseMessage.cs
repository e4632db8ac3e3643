/// <summary>
/// Plain data holder for an error response's name, code, message and failure id.
/// </summary>
public class ErrorResponseMessage
{
    public string name;
    public string code;
    public string message;
    public string failureId;
}
