/*
 * A purchasable gem pack. Setting Bought to true adds the reward plus the bonus gems through the
 * progress manager, plays a shop sound picked by the gems.* ID, and sends a gem purchase analytics
 * event. After that, the base class stores the flag.
 */
using UnityEngine;

public class GemStoreItem : StoreItem {

    [SerializeField]
    private int gemsReward;
    [SerializeField]
    private int gemsBonusReward;

    public int StoreItemContentCount {
        get { return gemsReward; }
    }

    public int StoreItemBonusContentCount {
        get { return gemsBonusReward; }
    }

    public override bool Bought {
        get {
            return base.Bought;
        }
        set {
            // Every assignment of true grants gems again, since the earlier value is not checked;
            // false passes straight to the base setter.
            if (value) {
                CustomDebug.Log("you bought " + gemsReward + gemsBonusReward + " gems^^^^");
                // For example, 50 gems with a 10 bonus credits 60.
                SingletonMonoBehaviour<ProgressManager>.Instance.AddGems(gemsReward + gemsBonusReward);

                string sizeStr = string.Empty;
                // Gem packs reuse the coin purchase sound keys; an unknown ID leaves the size
                // empty and plays nothing.
                switch (this.ShopItemID){
                    case "gems.s": {
                            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("shopBuyFewCoins");
                            sizeStr = "s";
                            break;
                        }
                    case "gems.m": {
                            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("shopBuyMediumCoins");
                            sizeStr = "m";
                            break;
                        }
                    case "gems.l": {
                            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("shopBuyManyCoins");
                            sizeStr = "l";
                            break;
                        }
                    case "gems.xl": {
                            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("shopBuyManyCoins");
                            sizeStr = "xl";
                            break;
                        }
                    default: {
                            break;
                        }
                }

                // Reports the size, total minutes played and the base class's validation state
                // converted to snake case.
                SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.PURCHASE_GEMS, new System.Collections.Generic.Dictionary<string, object> {
                        {AnalyticsKeys.ParametersKeys.SIZE, sizeStr},
                        {AnalyticsKeys.ParametersKeys.MINUTES_GAME, SingletonMonoBehaviour<ProgressManager>.Instance.TotalGameMinutes},
                        {AnalyticsKeys.ParametersKeys.VALIDATION_STATE, currentValidationState.ToString().PascalToSnakeCase()}
                 });
            }

            // Stored last for any value, after the rewards and the analytics.
            base.Bought = value;
        }
    }
}
