using System;

[Serializable]
public struct WeaponUpgradeInfo
{
	public int Level;
	public int EnoughCardCount;
	public int EnoughMoney;
}
