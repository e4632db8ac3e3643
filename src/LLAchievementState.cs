/// <summary>
/// Achievement visibility states: unlocked, revealed or hidden.
/// </summary>
public enum LLAchievementState
{
    Unlocked,
    Revealed,
    Hidden
}
