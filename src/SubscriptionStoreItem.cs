public class SubscriptionStoreItem : StoreItem
{
	public override bool Bought
	{
		get
		{
			return SingletonMonoBehaviour<SubscriptionManager>.Instance.ActiveSubscription == BundleShopItemID;
		}
		set
		{
			if (value)
			{
				LLStoreManager.LoadOwnedSubsAndroid();
			}
		}
	}
}
