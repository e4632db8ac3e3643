/// <summary>
/// Tank entry with its TankType name and a gems-and-coins cost.
/// </summary>
public class TankInfoMessage
{
	public TankType name;
	public TankCostMessage cost;
}

public class TankCostMessage
{
	public int gems;
	public int coins;
}
