/*
 * Shows and grants the subscription reward. OnEnable computes the amounts from
 * SubscriptionManager's daily rates times the reward count. The claim button adds the coins, gems
 * and chests, hides the popup and then calls ClaimReward on SubscriptionManager.
 */
using UnityEngine;

public class DiamondMebershipRewardPopup : GUIPopup {

	private const string CHESTS_LABEL_KEY = "ui.popup.diamondmembershipReward.chests.label";

	[SerializeField]
	private tk2dTextMesh coinsTextMesh;

	[SerializeField]
	private tk2dTextMesh gemsTextMesh;

	[SerializeField]
	private tk2dTextMesh chestsTextMesh;

	[SerializeField]
	private tk2dUIItem claimButton;

	private int rewardDay;
	
	private int coinsReward;
	
	private int gemsReward;
	
	private int chestsReward;
	
	private ChestsType typeOfRewardChest;

	protected override void OnEnable() {
		claimButton.OnClick += ClaimButton_OnClick;
		
		// At least one day is paid even when the count is 0; for example, 100 coins per day with a
		// count of 3 gives "+300".
		rewardDay = Mathf.Max(SingletonMonoBehaviour<SubscriptionManager>.Instance.SubscriptionRewardCount, 1);
		
		coinsReward = SingletonMonoBehaviour<SubscriptionManager>.Instance.CoinsForDay * rewardDay;
		gemsReward = SingletonMonoBehaviour<SubscriptionManager>.Instance.GemsForDay * rewardDay;
		chestsReward = SingletonMonoBehaviour<SubscriptionManager>.Instance.ChestsForDay * rewardDay;
		typeOfRewardChest = SingletonMonoBehaviour<SubscriptionManager>.Instance.TypeOfRewardChest;
		
		coinsTextMesh.text = "+" + coinsReward.ToString();
		gemsTextMesh.text = "+" + gemsReward.ToString();
		chestsTextMesh.text = "+" + chestsReward.ToString() + " " + SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(CHESTS_LABEL_KEY);

		base.OnEnable();
	}

	protected override void OnDisable() {
		claimButton.OnClick -= ClaimButton_OnClick;
		
		base.OnDisable();
	}
	
	private void ClaimButton_OnClick() {
		// Grants the values fixed when the popup was enabled, without reading SubscriptionManager
		// again.
		SingletonMonoBehaviour<ProgressManager>.Instance.AddCoins(coinsReward, null, null);
		SingletonMonoBehaviour<ProgressManager>.Instance.AddGems(gemsReward, null, null);
		SingletonMonoBehaviour<ProgressManager>.Instance.AddChestsCountByType(typeOfRewardChest, chestsReward);

		Hide();
		
		SingletonMonoBehaviour<SubscriptionManager>.Instance.ClaimReward();
	}
}
