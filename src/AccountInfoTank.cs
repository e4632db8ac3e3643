public class AccountInfoTank
{
	public TankType type;
	public int level;
	public int cards;
}
