/// <summary>
/// Camera states numbered 0 to 11; None (0) is what a default-initialized field holds.
/// </summary>
public enum CameraState
{
	None = 0,
	ViewWinnerTank = 1,
	ViewTankDeath = 2,
	ViewTankDamage = 3,
	ViewTankDamageToMe = 4,
	ViewTankDamageFromMe = 5,
	FollowWeaponsFromMe = 6,
	FollowWeapons = 7,
	FollowTank = 8,
	TweenPosition = 9,
	Nothing = 10,
	FollowMoveByTank = 11
}
