/// <summary>
/// Purchase result for callbacks: product, reward and transaction IDs plus transaction and
/// validation states.
/// </summary>
public struct LLPurchaseCallbackInfo 
{
    public string productID;
    public string rewardID;
    public string transactionID;
    public LLTransactionState transactionState;
    public LLPurchaseValidationState validationState;
}
