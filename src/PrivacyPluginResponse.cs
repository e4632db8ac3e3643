/// <summary>
/// Privacy plugin result; AppInitializationAvailable signals that app initialization may proceed.
/// </summary>
public enum PrivacyPluginResponse
{
    None,
    AppInitializationAvailable
}
