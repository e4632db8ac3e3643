using System;
using UnityEngine;

public class GiftCell : MonoBehaviour
{
	private const string HEADER_BLUE = "gift_header_blue";
	private const string HEADER_ORANGE = "gift_header_orange";

	[SerializeField]
	private tk2dUIItem claimButton;

	[SerializeField]
	private tk2dBaseSprite rewardSprite;

	[SerializeField]
	private tk2dBaseSprite headerSprite;

	[SerializeField]
	private tk2dTextMesh rewardLabel;

	[SerializeField]
	private tk2dTextMesh dayLabel;

	[SerializeField]
	private GameObject claimedObject;

	[SerializeField]
	private GameObject availableObject;

	[SerializeField]
	private GameObject arrowObject;

	private GiftInfo info;

	public static event Action<GiftInfo> GiftClaimed;

	public bool IsClaimed { get; private set; }

	public bool IsAvailable { get; private set; }

	private void OnEnable()
	{
		if (claimButton != null)
		{
			claimButton.OnClick += ClaimButton_OnClick;
		}
	}

	private void OnDisable()
	{
		if (claimButton != null)
		{
			claimButton.OnClick -= ClaimButton_OnClick;
		}
	}

	public void InitWithOptions(int number, int currentGiftNumber, bool isLastInRow)
	{
		GiftManager manager = SingletonMonoBehaviour<GiftManager>.Instance;
		info = manager.GetGiftInfoByIndex(number);
		IsClaimed = number < currentGiftNumber;
		IsAvailable = number == currentGiftNumber && manager.IsGiftAvailable;
		if (rewardSprite != null && !string.IsNullOrEmpty(info.spriteName))
		{
			rewardSprite.SetSprite(info.spriteName);
		}
		if (headerSprite != null)
		{
			headerSprite.SetSprite(info.headerType == GiftHeaderType.Orange ? HEADER_ORANGE : HEADER_BLUE);
		}
		if (rewardLabel != null)
		{
			rewardLabel.gameObject.SetActive(info.isVisibleRewardText);
			rewardLabel.text = info.rewardValue.ToString();
		}
		if (dayLabel != null)
		{
			dayLabel.text = (number + 1).ToString();
		}
		if (arrowObject != null)
		{
			arrowObject.SetActive(!isLastInRow);
		}
		UpdateState();
	}

	private void UpdateState()
	{
		if (claimedObject != null)
		{
			claimedObject.SetActive(IsClaimed);
		}
		if (availableObject != null)
		{
			availableObject.SetActive(IsAvailable);
		}
	}

	private void ClaimButton_OnClick()
	{
		if (!IsAvailable || IsClaimed)
		{
			return;
		}
		IsAvailable = false;
		IsClaimed = true;
		UpdateState();
		if (GiftClaimed != null)
		{
			GiftClaimed(info);
		}
	}
}
