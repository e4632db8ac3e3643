/// <summary>
/// Pairs a promo URL with the promo action type it belongs to.
/// </summary>
public struct LLPromoFetcherUnit
{
	public string promoURL;
	public LLPromoType promoType;
}
