/// <summary>
/// One daily reward entry: a reward name and its count.
/// </summary>
public class RewardsDailyInfo
{
	public string name;
	public int count;
}
