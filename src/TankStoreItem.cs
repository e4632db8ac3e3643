public class TankStoreItem : StoreItem
{
	private string unlockType = AnalyticsKeys.ParametersKeys.UnlockTypes.COINS;

	private GUITank cachedGUITank;

	public TankType TankType
	{
		get
		{
			if (cachedGUITank == null)
			{
				cachedGUITank = GetComponent<GUITank>();
			}

			return cachedGUITank != null ? cachedGUITank.TankType : TankType.None;
		}
	}

	public override bool Bought
	{
		get
		{
			return base.Bought || SingletonMonoBehaviour<ProgressManager>.Instance.OpenedTanks.Contains(TankType);
		}
		set
		{
			ProgressManager progressManager = SingletonMonoBehaviour<ProgressManager>.Instance;

			if (value && TankType != TankType.None && !progressManager.OpenedTanks.Contains(TankType))
			{
				progressManager.AddNewTank(TankType, unlockType);
			}

			base.Bought = value;
		}
	}

	public override void PurchaseComplete(LLTransactionState transactionState, LLPurchaseValidationState validationState)
	{
		unlockType = AnalyticsKeys.ParametersKeys.UnlockTypes.INAPP;
		base.PurchaseComplete(transactionState, validationState);
		unlockType = AnalyticsKeys.ParametersKeys.UnlockTypes.COINS;
	}

	protected override string GetContentTypeForAnalytics()
	{
		return TankType.ToString();
	}

	protected override string GetPurchaseTypeForAnalytics()
	{
		return AnalyticsKeys.ParametersKeys.PurchaseType.TANK;
	}
}
