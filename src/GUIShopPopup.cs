using System;
using UnityEngine;

public class GUIShopPopup : GUIPopup
{
	[SerializeField]
	private tk2dTextMesh coinsLabel;

	[SerializeField]
	private tk2dTextMesh gemsLabel;

	protected override void OnEnable()
	{
		base.OnEnable();
		ProgressManager.CoinsUpdate += ProgressManager_CoinsUpdate;
		ProgressManager.GemsUpdate += ProgressManager_GemsUpdate;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		ProgressManager.CoinsUpdate -= ProgressManager_CoinsUpdate;
		ProgressManager.GemsUpdate -= ProgressManager_GemsUpdate;
	}

	public override void Show(Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		UpdateBalance();
		base.Show(onFinished, immediately, delay, callInvokes);
	}

	private void UpdateBalance()
	{
		ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
		if (coinsLabel != null)
		{
			coinsLabel.text = progress.Coins.ToString();
		}
		if (gemsLabel != null)
		{
			gemsLabel.text = progress.Gems.ToString();
		}
	}

	private void ProgressManager_CoinsUpdate(bool isAnimated)
	{
		UpdateBalance();
	}

	private void ProgressManager_GemsUpdate(int gems)
	{
		UpdateBalance();
	}
}
