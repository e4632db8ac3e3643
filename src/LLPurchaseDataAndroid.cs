/// <summary>
/// Android purchase receipt: the signature and the purchase data JSON.
/// </summary>
public struct LLPurchaseDataAndroid 
{
	public string signature;
	public string purchaseDataJson;
}
