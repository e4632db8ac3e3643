/// <summary>
/// Nonne is zero, so an unset field reads as Nonne.
/// </summary>
public enum ChestScrollItemType
{
	Nonne = 0,
	ForGems = 1,
	AvailableToOpen = 2,
	GetNow = 3
}
