using System;

public struct SubscriptionResult
{
	public string productID;
	public string subscriptionID;
	public DateTime purchaseDate;
	public DateTime expirationDate;
}
