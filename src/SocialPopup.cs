using System;
using UnityEngine;

public class SocialPopup : GUIPopup
{
	public const string INSTAGRAM_URL = "https://www.instagram.com/YOUR_ACCOUNT_NAME";

	[SerializeField]
	private tk2dTextMesh headerLabel;

	[SerializeField]
	private tk2dTextMesh textLabel;

	[SerializeField]
	private tk2dTextMesh actionLabel;

	[SerializeField]
	private tk2dTextMesh closeLabel;

	[SerializeField]
	private tk2dTextMesh rewardLabel;

	[SerializeField]
	private tk2dUIItem actionButton;

	private SocialPopupType type;
	private Action callback;

	public SocialPopupType Type
	{
		get { return type; }
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (actionButton != null)
		{
			actionButton.OnClick += ActionButton_OnClick;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (actionButton != null)
		{
			actionButton.OnClick -= ActionButton_OnClick;
		}
	}

	public void InitPopup(SocialPopupType type, Action callback = null)
	{
		this.type = type;
		this.callback = callback;
		ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
		ProposalManager proposals = SingletonMonoBehaviour<ProposalManager>.Instance;
		bool isInvite = type == SocialPopupType.Invite;
		SetText(headerLabel, isInvite ? LocalizationKeys.POPUP_SOCIAL_FB_HEADER_TEXT : LocalizationKeys.POPUP_SOCIAL_ING_HEADER_TEXT);
		SetText(textLabel, isInvite ? LocalizationKeys.POPUP_SOCIAL_FB_TEXT : LocalizationKeys.POPUP_SOCIAL_ING_TEXT);
		SetText(actionLabel, isInvite ? LocalizationKeys.POPUP_SOCIAL_FB_BUTTON_ACTION : LocalizationKeys.POPUP_SOCIAL_ING_BUTTON_ACTION);
		SetText(closeLabel, isInvite ? LocalizationKeys.POPUP_SOCIAL_FB_BUTTON_CLOSE : LocalizationKeys.POPUP_SOCIAL_ING_BUTTON_CLOSE);
		if (rewardLabel != null)
		{
			rewardLabel.text = (isInvite ? proposals.InviteGemsReward : proposals.InstagramGemsReward).ToString();
		}
		switch (type)
		{
			case SocialPopupType.InstagramFirst:
				progress.LastInstagramDate = proposals.DateTimeNowWithOffSet;
				break;
			case SocialPopupType.InstagramSecond:
				progress.LastSecondInstagramDate = proposals.DateTimeNowWithOffSet;
				break;
			case SocialPopupType.Invite:
				progress.LastInviteDate = proposals.DateTimeNowWithOffSet;
				break;
		}
	}

	private void SetText(tk2dTextMesh label, string key)
	{
		if (label != null)
		{
			label.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(key);
		}
	}

	private void ActionButton_OnClick()
	{
		if (type == SocialPopupType.Invite)
		{
			SingletonMonoBehaviour<InviteManager>.Instance.Invite((success) =>
			{
				if (success)
				{
					SingletonMonoBehaviour<ProgressManager>.Instance.InvitesCount++;
					GiveReward(SingletonMonoBehaviour<ProposalManager>.Instance.InviteGemsReward, SingletonMonoBehaviour<ProposalManager>.Instance.InviteCoinsReward);
				}
			});
			return;
		}
		Application.OpenURL(INSTAGRAM_URL);
		ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
		if (type == SocialPopupType.InstagramFirst)
		{
			progress.IsSubscribedFirstInstagram = true;
		}
		else if (type == SocialPopupType.InstagramSecond)
		{
			progress.IsSubscribedSecondInstagram = true;
		}
		GiveReward(SingletonMonoBehaviour<ProposalManager>.Instance.InstagramGemsReward, SingletonMonoBehaviour<ProposalManager>.Instance.InstagramCoinsReward);
	}

	private void GiveReward(int gems, int coins)
	{
		ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
		progress.AddGems(gems);
		progress.AddCoins(coins);
		Action action = callback;
		callback = null;
		Hide();
		if (action != null)
		{
			action();
		}
	}
}
