/// <summary>
/// Android subscription result: product and order IDs with purchase and expiration dates stored as
/// doubles.
/// </summary>
public struct LLSubscriptionResultAndroid 
{
	public string productID;
	public string orderID;
	public double purchaseDate;
	public double expirationDate;
}
