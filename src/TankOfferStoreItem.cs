using System.Collections.Generic;
using UnityEngine;

public class TankOfferStoreItem : StoreItem
{
	[SerializeField]
	private TankType tankType;

	[SerializeField]
	private bool isSales;

	[SerializeField]
	private int tankCardsCount;

	[SerializeField]
	private int coinsCount;

	[SerializeField]
	private int gemsCount;

	[SerializeField]
	private List<ChestOfferInfo> chestOfferInfos = new List<ChestOfferInfo>();

	[SerializeField]
	private List<WeaponOfferInfo> weaponOfferInfos = new List<WeaponOfferInfo>();

	public TankType TankType
	{
		get { return tankType; }
	}

	public bool IsSales
	{
		get { return isSales; }
	}

	public int TankCardsCount
	{
		get { return tankCardsCount; }
	}

	public int CoinsCount
	{
		get { return coinsCount; }
	}

	public int GemsCount
	{
		get { return gemsCount; }
	}

	public List<ChestOfferInfo> ChestOfferInfos
	{
		get { return chestOfferInfos; }
	}

	public List<WeaponOfferInfo> WeaponOfferInfos
	{
		get { return weaponOfferInfos; }
	}

	public override void PurchaseComplete(LLTransactionState transactionState, LLPurchaseValidationState validationState)
	{
		ProgressManager progressManager = SingletonMonoBehaviour<ProgressManager>.Instance;

		if (!progressManager.OpenedTanks.Contains(tankType))
		{
			progressManager.AddNewTank(tankType, AnalyticsKeys.ParametersKeys.UnlockTypes.INAPP);
		}

		progressManager.SetTankCardsCount(tankType, progressManager.GetTankCardsCount(tankType) + tankCardsCount);

		for (int i = 0; i < weaponOfferInfos.Count; i++)
		{
			WeaponType weaponType = weaponOfferInfos[i].weaponType;
			progressManager.SetWeaponCardsCount(weaponType, progressManager.GetWeaponCardsCount(weaponType) + weaponOfferInfos[i].weaponCardsCount);
		}

		for (int i = 0; i < chestOfferInfos.Count; i++)
		{
			progressManager.AddChestsCountByType(chestOfferInfos[i].chestType, chestOfferInfos[i].chestCount);
		}

		progressManager.AddCoins(coinsCount);
		progressManager.AddGems(gemsCount);

		base.PurchaseComplete(transactionState, validationState);
	}
}
