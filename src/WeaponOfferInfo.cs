using System;

[Serializable]
public struct WeaponOfferInfo
{
	public WeaponType weaponType;
	public int weaponCardsCount;
}
