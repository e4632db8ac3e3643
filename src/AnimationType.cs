public enum AnimationType
{
    None = 0,
    TankMove = 1,
    TankStop = 2,
    TankStopBack = 3,
    TankShot = 4,
    PreDeath = 5
}
