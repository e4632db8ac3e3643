/*
 * Weapon catalog entry with a type, a WeaponType name and an owning TankType. It also holds
 * gold-and-card costs for each level, keyed by string.
 */
using System.Collections.Generic;

public class WeaponInfoMessage
{
	public string type;
	public WeaponType name;
	public TankType owner;
	public Dictionary<string, WeaponLevelMessage> level;

}

public class WeaponLevelMessage
{
	public WeaponCostMessage cost;
}

public class WeaponCostMessage
{
	public int gold;
	public int card;
}
