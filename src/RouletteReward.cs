/// <summary>
/// One roulette prize: its type plus an optional weapon, tank or card count, defaulting to null or
/// 0.
/// </summary>
public class RouletteReward
{
	public RouletteRewardType type;
	public GUIWeapon weapon;
	public GUITank tank;
	public int cardsCount;

	public RouletteReward(RouletteRewardType type, GUIWeapon weapon = null, int cardsCount = 0, GUITank tank = null)
	{
		this.type = type;
		this.weapon = weapon;
		this.cardsCount = cardsCount;
		this.tank = tank;
	}
}
