public class ActMessage
{
	public int key;
	public string playerId;
}
