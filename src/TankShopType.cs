public enum TankShopType
{
	Usual,
	Premium,
	DiamondMembership
}
