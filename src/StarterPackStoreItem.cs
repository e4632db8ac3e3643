/*
 * Starter pack store item. On a completed purchase of an unbought pack, it raises a static event
 * and grants a fixed bundle of coins, gems and chests of one type. It then logs analytics and
 * defers to the base completion logic.
 */
using UnityEngine;

public class StarterPackStoreItem : StoreItem {

    public static System.Action OnStarterPackPurchased;

    [SerializeField]
    private int coinsReward;
    [SerializeField]
    private int gemsReward;
    [SerializeField]
    private int numberOfChests;
    [SerializeField]
    private ChestsType chestType;

    public int GemCountReward {
        get { return gemsReward; }
    }

    public int CoinsCountReward {
        get { return coinsReward; }
    }

    public int CountOfChestReward {
        get { return numberOfChests; }
    }

    public override void PurchaseComplete(LLTransactionState transactionState, LLPurchaseValidationState validationState) {
        // Grants only while Bought is false, so a completion for an already bought pack goes
        // straight to the base.
        if (!Bought) {
            if (OnStarterPackPurchased != null) {
                OnStarterPackPurchased();
            }

            SingletonMonoBehaviour<ProgressManager>.Instance.AddCoins(coinsReward);
            SingletonMonoBehaviour<ProgressManager>.Instance.AddGems(gemsReward);
            SingletonMonoBehaviour<ProgressManager>.Instance.AddChestsCountByType(chestType, numberOfChests);

            // Analytics fire only for the Purchased transaction state, while other states still
            // receive the rewards.
            if (transactionState == LLTransactionState.Purchased) {
                SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.PURCHASE_STARTER_PACK, new System.Collections.Generic.Dictionary<string, object> {
                    {AnalyticsKeys.ParametersKeys.PLACEMENT, SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState},
                    {AnalyticsKeys.ParametersKeys.MINUTES_GAME, SingletonMonoBehaviour<ProgressManager>.Instance.TotalGameMinutes},
                    {AnalyticsKeys.ParametersKeys.VALIDATION_STATE, currentValidationState.ToString().PascalToSnakeCase()}
                });
            }
        }

        // Runs in every case, after any rewards.
        base.PurchaseComplete(transactionState, validationState);
    }
}
