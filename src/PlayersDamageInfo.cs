/*
 * Damage tallies for one driver: total damage, IDs of tanks killed and damage dealt to each tank
 * ID.
 */
using System.Collections.Generic;

public class PlayersDamageInfo
{
	public string driverID;

	public string weaponIconName;

	public float damages;

	public List<string> killedTanksId = new List<string>();

	public Dictionary<string, float> damageToTank = new Dictionary<string, float>();
}
