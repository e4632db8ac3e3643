/// <summary>
/// Outcome of a promo visit: opened or skipped.
/// </summary>
public enum LLPromoVisitType
{
	Opened,
	Skipped
}
