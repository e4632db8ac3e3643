/// <summary>
/// Purchase validation outcomes; Undefined is first, so it is the default value.
/// </summary>
public enum LLPurchaseValidationState
{
    Undefined,
    Valid,
    Invalid,
    EmptyInApp
}
