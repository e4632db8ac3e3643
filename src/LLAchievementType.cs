/// <summary>
/// Achievement kinds, Standart or Incremental, with Standart as the default value.
/// </summary>
public enum LLAchievementType
{
    Standart,
    Incremental
}
