using UnityEngine;

public class GUIWeapon : MonoBehaviour
{
	[SerializeField]
	private WeaponType type;

	[SerializeField]
	private string weaponName;

	[SerializeField]
	private string weaponIconName;

	[SerializeField]
	private WeaponPriority priority;

	[Header("Upgrade")]
	[SerializeField]
	private WeaponUpgradeInfo[] enoughCardsForLevel;

	public WeaponType WeaponType
	{
		get
		{
			return type;
		}
	}

	public string WeaponName
	{
		get
		{
			return weaponName;
		}
	}

	public string WeaponNameLocalization
	{
		get
		{
			return SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(weaponName);
		}
	}

	public string WeaponIconName
	{
		get
		{
			return weaponIconName;
		}
	}

	public int Level
	{
		get
		{
			return SingletonMonoBehaviour<ProgressManager>.Instance.GetWeaponLevel(WeaponType);
		}
	}

	public WeaponPriority Priority
	{
		get
		{
			return priority;
		}
	}

	public WeaponUpgradeInfo[] EnoughCardsForLevel
	{
		get
		{
			return enoughCardsForLevel;
		}
	}

	public int EnoughCardsForRemainingUpgrade
	{
		get
		{
			int level = Level;
			int sum = 0;
			for (int i = 0; i < EnoughCardsForLevel.Length; i++)
			{
				if (EnoughCardsForLevel[i].Level > level)
				{
					sum += EnoughCardsForLevel[i].EnoughCardCount;
				}
			}
			return sum - SingletonMonoBehaviour<ProgressManager>.Instance.GetWeaponCardsCount(WeaponType);
		}
	}
}
