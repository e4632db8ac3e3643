using System;

[Serializable]
public class UpgradeCardInfo
{
	public UpgradeLevelType upgradeType;
	public TankType tankType;
	public WeaponType weaponType;
	public CardState cardState;
}
