/// <summary>
/// Roulette chest kinds with explicit values 0 to 5, so each member's number stays fixed if members
/// move.
/// </summary>
public enum RouletteChestType
{
    Free = 0,
    Ad = 1,
    Gold = 2,
    Simple = 3,
    Crystal = 4,
    CrystalFake = 5,
}
