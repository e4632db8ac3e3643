/// <summary>
/// Three manifest parents; a default-initialized value is Manifest (0).
/// </summary>
public enum AndroidManifestParent
{
	Manifest = 0,
	Application = 1,
	MainActivity = 2
}
