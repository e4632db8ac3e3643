public enum TankOfferItemType
{
	Tank,
	Weapon,
	Chest,
	Coins,
	Gems
}
