/// <summary>
/// AI kinds; Default is 0, so an unset AIType field reads Default.
/// </summary>
public enum AIType
{
	Default = 0,
	Easy = 1,
	FakeUser = 2
}
