/// <summary>
/// Google permission kinds: profile, Drive app folder and GamesLite.
/// </summary>
public enum LLGooglePermission
{
    Profile,
    DriveAppFolder,
    GamesLite
}
