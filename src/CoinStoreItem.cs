/*
 * A purchasable coin pack. Setting Bought to true adds the reward plus the bonus coins through the
 * progress manager, plays a shop sound picked by the item's shop ID, and sends a coin purchase
 * analytics event. Only after that does the base class store the flag.
 */
using UnityEngine;

public class CoinStoreItem : StoreItem {

    [SerializeField]
    private int coinsReward;
    [SerializeField]
    private int coinsBonusReward;

    public int StoreItemContentCount {
        get { return coinsReward; }
    }

    public int StoreItemBonusContentCount {
        get { return coinsBonusReward; }
    }

    public override bool Bought {
        get {
            return base.Bought;
        }
        set {
            // The reward branch runs on every assignment of true, because the earlier value is not
            // read here; assigning false goes straight to the base setter.
            if (value) {
                CustomDebug.Log("you bought " + coinsReward + coinsBonusReward + " coins^^^^");
                // Base and bonus amounts are granted together; for example, 500 plus a 100 bonus
                // credits 600 coins.
                SingletonMonoBehaviour<ProgressManager>.Instance.AddCoins(coinsReward + coinsBonusReward);

                string sizeStr = string.Empty;
                // An ID outside these four cases leaves sizeStr empty and plays no sound; coins.l
                // and coins.xl share one sound key but report different sizes.
                switch (this.ShopItemID){
                    case "coins.s": {
                            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("shopBuyFewCoins");
                            sizeStr = "s";
                            break;
                        }
                    case "coins.m": {
                            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("shopBuyMediumCoins");
                            sizeStr = "m";
                            break;
                        }
                    case "coins.l": {
                            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("shopBuyManyCoins");
                            sizeStr = "l";
                            break;
                        }
                    case "coins.xl": {
                            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("shopBuyManyCoins");
                            sizeStr = "xl";
                            break;
                        }
                    default: {
                            break;
                        }
                }

                // Sends the pack size from the switch, total minutes played, and the base class's
                // current validation state converted to snake case.
                SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.PURCHASE_COINS, new System.Collections.Generic.Dictionary<string, object> {
                        {AnalyticsKeys.ParametersKeys.SIZE, sizeStr},
                        {AnalyticsKeys.ParametersKeys.MINUTES_GAME, SingletonMonoBehaviour<ProgressManager>.Instance.TotalGameMinutes},
                        {AnalyticsKeys.ParametersKeys.VALIDATION_STATE, currentValidationState.ToString().PascalToSnakeCase()}
                 });
            }

            // Persisting comes last for both true and false, after the rewards and the analytics.
            base.Bought = value;
        }
    }
}
