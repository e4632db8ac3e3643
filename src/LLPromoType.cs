/// <summary>
/// Promo action kinds: like, comment or subscription.
/// </summary>
public enum LLPromoType
{
    Like,
    Comment,
    Subscription
}
