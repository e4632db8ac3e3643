using UnityEngine;

public class GUIRouletteSlot : MonoBehaviour
{
	[SerializeField]
	private GUIRouletteScrollCell rewardView;

	[SerializeField]
	private GUIControl fadeControl;

	[SerializeField]
	private GameObject winEffect;

	[SerializeField]
	private TweenScale winTweenScale;

	private bool isWinnerSlot;
	private RouletteReward currentRewardInfo;

	public bool IsWinnerSlot
	{
		get { return isWinnerSlot; }
		set { isWinnerSlot = value; }
	}

	public RouletteReward CurrentRewardInfo
	{
		get { return currentRewardInfo; }
	}

	public void InitSlot(RouletteReward reward)
	{
		currentRewardInfo = reward;
		if (rewardView != null)
		{
			rewardView.gameObject.SetActive(true);
			rewardView.Init(reward);
		}
		if (fadeControl != null)
		{
			fadeControl.ShowImmediately();
		}
		SetEffectActive(false);
	}

	public void DeinitSlot()
	{
		currentRewardInfo = null;
		if (rewardView != null)
		{
			rewardView.gameObject.SetActive(false);
		}
		SetEffectActive(false);
	}

	public void PrepareSlot()
	{
		if (!isWinnerSlot && fadeControl != null)
		{
			fadeControl.Hide();
		}
	}

	public void StartEffect()
	{
		SetEffectActive(true);
		if (winTweenScale != null)
		{
			winTweenScale.SetBeginStateImmediately();
			winTweenScale.SetEndState();
		}
	}

	private void SetEffectActive(bool isActive)
	{
		if (winEffect != null)
		{
			winEffect.SetActive(isActive);
		}
	}
}
