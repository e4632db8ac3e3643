using UnityEngine;

public class OfferWallRewardPopup : GUIPopup
{
	[SerializeField]
	private tk2dTextMesh rewardLabel;

	[SerializeField]
	private tk2dUIItem claimButton;

	private int rewardAmount;

	public int RewardAmount
	{
		get { return rewardAmount; }
	}

	public void Init(int rewardAmount)
	{
		this.rewardAmount = rewardAmount;
		if (rewardLabel != null)
		{
			rewardLabel.text = rewardAmount.ToString();
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (claimButton != null)
		{
			claimButton.OnClick += ClaimButton_OnClick;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (claimButton != null)
		{
			claimButton.OnClick -= ClaimButton_OnClick;
		}
	}

	protected override void CloseButton_OnClick()
	{
		ClaimButton_OnClick();
	}

	private void ClaimButton_OnClick()
	{
		if (rewardAmount > 0)
		{
			SingletonMonoBehaviour<ProgressManager>.Instance.AddGems(rewardAmount);
			rewardAmount = 0;
		}
		Hide();
	}
}
