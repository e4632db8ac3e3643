public enum AIState
{
    Waiting = 0,
    Prepare = 1,
    Moving = 2,
    Braking = 3,
    Targeting = 4,
    Shooting = 5,
    Dying = 6
}
