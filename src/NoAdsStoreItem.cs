
/// <summary>
/// Remove-ads store item. When a purchase completes and the item is not yet bought, it raises the
/// static OnRemoveAdsPurchased event for any listeners. For the Purchased transaction state only,
/// it also sends an analytics event with the current game state, play minutes and validation state.
/// The base PurchaseComplete runs afterwards in every case.
/// </summary>
public class NoAdsStoreItem : StoreItem {

    public static System.Action OnRemoveAdsPurchased;

    public override void PurchaseComplete(LLTransactionState transactionState, LLPurchaseValidationState validationState) {
        if (!Bought) {
            if (OnRemoveAdsPurchased != null) {
                OnRemoveAdsPurchased();
            }

            if (transactionState == LLTransactionState.Purchased) {
                SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.PURCHASE_NO_ADS, new System.Collections.Generic.Dictionary<string, object> {
                    {AnalyticsKeys.ParametersKeys.PLACEMENT, SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState},
                    {AnalyticsKeys.ParametersKeys.MINUTES_GAME, SingletonMonoBehaviour<ProgressManager>.Instance.TotalGameMinutes},
                    {AnalyticsKeys.ParametersKeys.VALIDATION_STATE, currentValidationState.ToString().PascalToSnakeCase()}
                });
            }
        }

        base.PurchaseComplete(transactionState, validationState);
    }
}
