using System;

[Serializable]
public class TankUpgradeInfo
{
	public int level;
	public int cards;
}
