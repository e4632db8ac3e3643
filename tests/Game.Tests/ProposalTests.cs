using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ProposalTests
{
	[Fact]
	public void RatePopupFollowsAWinAfterThreeBattlesComesBackADayLaterUnratedAndNeverOnceRated()
	{
		ProgressManager progress = Engine.StartGame();
		ProposalManager proposals = SingletonMonoBehaviour<ProposalManager>.Instance;
		RateUsPopup rate = Battle.Prefab<RateUsPopup>("RateUsPopup", "typePopup", PopupType.RateUsPopup);
		Engine.Set(rate, "rateButton", Battle.Child(rate, "rateButton").gameObject.AddComponent<tk2dUIItem>());
		Engine.Make<GUIPopupManager>("popups", new List<GUIPopup> { rate });
		proposals.SetResultType(ResultScreenType.Win);
		progress.BattleFinish(LevelType.VsAILevel, true);
		progress.BattleFinish(LevelType.VsAILevel, true);
		Assert.False(proposals.IsRateUsAvailable);
		progress.BattleFinish(LevelType.VsAILevel, true);
		Assert.True(proposals.IsRateUsAvailable);
		proposals.SetResultType(ResultScreenType.Defeat);
		Assert.False(proposals.IsRateUsAvailable);
		proposals.SetResultType(ResultScreenType.Win);

		GUIManager.ShowPopup(PopupType.RateUsPopup).Hide();
		Assert.False(proposals.IsRateUsAvailable);
		proposals.TimeSpanOffset = TimeSpan.FromHours(24.01);
		Assert.True(proposals.IsRateUsAvailable);

		((tk2dUIItem)Engine.Get(GUIManager.ShowPopup(PopupType.RateUsPopup), "rateButton")).SimulateClick();
		proposals.TimeSpanOffset = TimeSpan.FromDays(30);
		Assert.False(proposals.IsRateUsAvailable);
	}
}
