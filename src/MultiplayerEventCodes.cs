/// <summary>
/// Values are set explicitly, so reordering members keeps each code's number; PlayerOnline sits
/// apart at 1000.
/// </summary>
enum MultiplayerEventCodes
{
    StartMatch = 1,
    AddWeapon = 2,
    TankTransform = 3,
    BarrelTransform = 4,
    Fire = 5,
    TapActivation = 6,
    StartTimer = 7,
    Emoji = 8,
    Map = 9,
    Damage = 10,
    BonusBox = 11,
    Sync = 12,
    Death = 13,
    MovementStateChange = 14,
    GeneralFire = 15,
    CancelRound = 16,
    HealthPoints = 17,
    GetBonusBox = 18,
    ShootingInfo = 19,
    PlayerOnline = 1000
}
