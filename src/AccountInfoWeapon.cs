public class AccountInfoWeapon
{
	public WeaponType type;
	public int level;
}
