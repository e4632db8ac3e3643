/// <summary>
/// HUD modes for player targeting, moving and shooting, enemy actions and the prepare phase.
/// </summary>
public enum HudElementsState
{
    None,
    PlayerTankTargetingVisible,
    PlayerTankTargetingInvisible,
    PlayerTankMove,
    PlayerTankShoot,
    EnemyShoot,
    EnemyTargeting,
    Prepare
}
