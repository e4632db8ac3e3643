/// <summary>
/// Ways an open button unlocks: free chest, video or rate-us.
/// </summary>
public enum OpenButtonType
{
    FreeChest,
    Video,
    RateUs
}
