public class ActMessage
{
	public int key;
}
