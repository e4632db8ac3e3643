public enum AchivementType
{
	BattleMaster,
	DeadEye,
	DamageDealer,
	ChestMaster,
	Weaponsmith,
	TankDeath,
	TankWasted,
	TankHealthPointsChanged
}
