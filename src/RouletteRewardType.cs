/// <summary>
/// Roulette rewards with implicit values, so TankUpgrade2 is 11 and inserting a member shifts every
/// later number.
/// </summary>
public enum RouletteRewardType
{
    Coins1,
    Coins2,
    Coins3,
    Coins4,

    Weapon5,
    Weapon10,

    WeaponBigShot5,
    WeaponBigShot10,

    TankUpgrade1,

    Gems1,
    Gems2,

    TankUpgrade2
}
