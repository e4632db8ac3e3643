/// <summary>
/// Plain data holder for one chest entry, with every field stored as a string.
/// </summary>
public class ChestUserInfo
{
	public string _id;
	public string type;
	public string kind;
	public string finishTime;
}
