/// <summary>
/// Battle result screen outcome: win, defeat or draw, with None as the default.
/// </summary>
public enum ResultScreenType
{
    None,
    Win,
    Defeat,
    Draw
}
