using UnityEngine;

public class ShopOldManager : SingletonMonoBehaviour<ShopOldManager>
{
	[SerializeField]
	private PackInfo masterPackInfo;

	[SerializeField]
	private PackInfo starterPackInfo;

	[SerializeField]
	private DiamondsInfo[] diamondsInfo = new DiamondsInfo[0];

	[SerializeField]
	private CoinsInfo[] coinsInfo = new CoinsInfo[0];

	public PackInfo MasterPackInfo
	{
		get
		{
			return masterPackInfo;
		}
	}

	public PackInfo StarterPackInfo
	{
		get
		{
			return starterPackInfo;
		}
	}

	public DiamondsInfo[] DiamondsInfo
	{
		get
		{
			return diamondsInfo;
		}
	}

	public CoinsInfo[] CoinsInfo
	{
		get
		{
			return coinsInfo;
		}
	}
}
