using System;

[Serializable]
public class WeaponBarInfo
{
	public WeaponType type;
	public int level = 1;
	public int cards;
	public bool isRare;
	public int availableShootsCount = 1;

	public WeaponBarInfo()
	{
	}

	public WeaponBarInfo(WeaponType type)
	{
		this.type = type;
	}
}
