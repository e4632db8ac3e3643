/// <summary>
/// Transaction outcomes; Failed is first, so an unset value reads as Failed.
/// </summary>
public enum LLTransactionState
{
    Failed,
    Purchased,
    RePurchased,
    Restored
}
