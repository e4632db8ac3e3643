/*
 * Per-tank data component. It holds serialized names, sprite names, the garage prefab and
 * per-level card requirements, and it reads purchase state from a TankStoreItem on the same
 * GameObject. The level properties combine the enoughCardsForLevel array with the tank's current
 * level and card count from the ProgressManager singleton. Array entry i is read as the
 * requirement for level i+1. UpgradeInfoByLevel instead matches on each entry's Level field.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUITank : MonoBehaviour
{
	private const string IS_LOCKED_KEY = "lock_";

	[SerializeField]
	private TankType type;

	[SerializeField]
	private string tankName;

	[SerializeField]
	private string tankSpriteName;

	[SerializeField]
	private string tankBackgroundSpriteName;

	[SerializeField]
	private string tankBigIconSpriteName;

	[SerializeField]
	private GarageTank garageTankPrefab;

	[Header("Buy")]
	[SerializeField]
	private TankShopType buyType;

	[Header("Upgrade")]
	[SerializeField]
	private WeaponUpgradeInfo[] enoughCardsForLevel;

	[SerializeField]
	private int levelCount;

	[SerializeField]
	private Spine.Unity.SkeletonAnimation tankOfferAnimation;

	[Spine.Unity.SpineAnimation(dataField = "animationDataAsset")]
	[SerializeField]
	private string tankOfferIdleAnimationName;

	private TankStoreItem tankStoreItem;

	public WeaponUpgradeInfo[] EnoughCardsForLevel
	{
		get
		{
			return enoughCardsForLevel;
		}
	}

	public TankStoreItem TankStoreItem
	{
		get
		{
			// The GetComponent result is cached only when found. A missing component is looked up
			// again on every access.
			if (tankStoreItem == null)
			{
				tankStoreItem = GetComponent<TankStoreItem>();
			}
			
			return tankStoreItem;
		}
	}

	public bool Bought
	{
		get
		{
			// A tank with no TankStoreItem counts as bought.
			if (TankStoreItem != null)
			{
				return TankStoreItem.Bought;
			}
			else
			{
				return true;
			}
		}
	}

	public TankType TankType
	{
		get
		{
			return type;
		}
	}

	public TankShopType BuyType
	{
		get
		{
			return buyType;
		}
	}

	public string TankName
	{
		get
		{
			return tankName;
		}
	}

	public List<WeaponType> WeaponTypes
	{
		get;
		set;
	}

	public string TankSpriteName
	{
		get
		{
			return tankSpriteName;
		}
	}

	public string TankBackgroundSpriteName
	{
		get
		{
			return tankBackgroundSpriteName;
		}
	}

	public string TankBigIconSpriteName
	{
		get
		{
			return tankBigIconSpriteName;
		}
	}

	public GarageTank GarageTankPrefab
	{
		get
		{
			return garageTankPrefab;
		}
	}

	public int PriceInCoins
	{
		get
		{
			return TankStoreItem.PriceCoins;
		}
	}

	public bool IsAvailable
	{
		get;
		set;
	}

	public TankInfoMessage TankInfo
	{
		get;
		set;
	}

	public int MaxAvailableLevel
	{
		get
		{
			// The highest level equals the number of requirement entries.
			return EnoughCardsForLevel.Length;
		}
	}

	public bool IsMaxLevel
	{
		get
		{
			// Returns true once the stored level is at least the entry count.
			return (MaxAvailableLevel <= SingletonMonoBehaviour<ProgressManager>.Instance.TankLevels[TankType].level);
		}
	}

	public int AllCardCount
	{
		get
		{
			int sum = 0;
			for (int i = 0; i < EnoughCardsForLevel.Length; i++)
			{
				sum += EnoughCardsForLevel[i].EnoughCardCount;
			}

			return sum;
		}
	}

	public int EnoughCardsForRemainingUpgrade
	{
		get
		{
			int sum = 0;
			// Sums the requirements for every level above the current one and subtracts the cards
			// already held. Example: entries 10, 20, 30, 40 at level 2 with 5 cards gives i = 3
			// and 4, so 30 + 40 − 5 = 65. At max level the loop does not run, and the result is
			// minus the held cards.
			for (int i = SingletonMonoBehaviour<ProgressManager>.Instance.TankLevels[TankType].level + 1; i <= MaxAvailableLevel; i++)
			{
				sum += EnoughCardsForLevel[i - 1].EnoughCardCount;
			}
			return (sum - SingletonMonoBehaviour<ProgressManager>.Instance.TankLevels[TankType].cards);
		}
	}
	
	public Spine.Unity.SkeletonAnimation TankOfferAnimation
	{
		get
		{
			return tankOfferAnimation;
		}
	}

	public string TankOfferIdleAnimationName
	{
		get
		{
			return tankOfferIdleAnimationName;
		}
	}

    public WeaponUpgradeInfo UpgradeInfoByLevel(int level)
    {
        for (int i = 0; i < enoughCardsForLevel.Length; i++)
        {
            if (enoughCardsForLevel[i].Level == level) return enoughCardsForLevel[i];
        }

        // When no entry has that Level, callers get a freshly constructed default
        // WeaponUpgradeInfo instead of null.
        return new WeaponUpgradeInfo();
    }
}
