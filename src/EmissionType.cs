/// <summary>
/// Emission kinds; Divide is 0, so it is the default.
/// </summary>
public enum EmissionType
{
	Divide = 0,
	DivideCircle = 1,
	Burst = 2,
	DivideLine = 3
}
