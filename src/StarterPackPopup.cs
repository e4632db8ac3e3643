using System;
using UnityEngine;

public class StarterPackPopup : GUIPopup
{
	[SerializeField]
	private StarterPackStoreItem starterPackStoreItem;

	[SerializeField]
	private tk2dUIItem buyButton;

	[SerializeField]
	private tk2dTextMesh coinsLabel;

	[SerializeField]
	private tk2dTextMesh gemsLabel;

	[SerializeField]
	private tk2dTextMesh chestsLabel;

	public static event Action ShowFirstStarterPackPopup;

	protected override void OnEnable()
	{
		base.OnEnable();
		if (buyButton != null)
		{
			buyButton.OnClick += BuyButton_OnClick;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (buyButton != null)
		{
			buyButton.OnClick -= BuyButton_OnClick;
		}
	}

	public override void Show(Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
		progress.LastPopupStarterPackDate = SingletonMonoBehaviour<ProposalManager>.Instance.DateTimeNowWithOffSet;
		if (starterPackStoreItem != null)
		{
			SetLabel(coinsLabel, starterPackStoreItem.CoinsCountReward);
			SetLabel(gemsLabel, starterPackStoreItem.GemCountReward);
			SetLabel(chestsLabel, starterPackStoreItem.CountOfChestReward);
		}
		base.Show(onFinished, immediately, delay, callInvokes);
		if (!progress.IsShowFirstPopupStarterPack)
		{
			progress.IsShowFirstPopupStarterPack = true;
			if (ShowFirstStarterPackPopup != null)
			{
				ShowFirstStarterPackPopup();
			}
		}
	}

	private void SetLabel(tk2dTextMesh label, int value)
	{
		if (label != null)
		{
			label.text = value.ToString();
		}
	}

	private void BuyButton_OnClick()
	{
		if (starterPackStoreItem == null)
		{
			return;
		}
		// The store prices and sells the starter pack that the shop registered first, as the chest shop's starter pack cell buys it.
		StoreItem storeItem = SingletonMonoBehaviour<ShopManager>.Instance.GetStoreItemByID(starterPackStoreItem.ShopItemID);
		GUIManager.InputDisable(this);
		storeItem.Buy((success) =>
		{
			GUIManager.InputEnable(this);
			if (success)
			{
				Hide();
			}
		});
	}
}
