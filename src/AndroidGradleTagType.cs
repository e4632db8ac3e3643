/// <summary>
/// The two Gradle tag kinds, Dependencies (0) and Repositories (1).
/// </summary>
public enum AndroidGradleTagType
{
	Dependencies = 0,
	Repositories = 1
}
