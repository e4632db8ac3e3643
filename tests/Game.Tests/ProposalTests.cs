using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ProposalTests
{
	[Fact]
	public void MenuShowsTheFirstDueOfferInPriorityOrderAndOffersWaitTwoBattlesAfterOne()
	{
		ProgressManager progress = Engine.StartGame();
		GUIPopup starter = Battle.Prefab<StarterPackPopup>("StarterPackPopup", "typePopup", PopupType.StarterPack);
		GUIPopup noAds = Battle.Prefab<RemoveAdPopup>("RemoveAdPopup", "typePopup", PopupType.RemoveAd);
		Engine.Make<GUIPopupManager>("popups", new List<GUIPopup> { starter, noAds });
		ProposalManager proposals = Engine.Make<ProposalManager>("proposalPopupMenuPriority", new List<ProposalPopupType> { ProposalPopupType.Starter, ProposalPopupType.NoAds });
		GameManager game = Battle.Asleep<GameManager>();
		for (int i = 0; i < 6; i++)
		{
			progress.BattleFinish(LevelType.VsAILevel, true);
		}
		Func<GameState, PopupType> offerOn = state =>
		{
			game.CurrentGameState = state;
			PlayerLoop.Run(0.6f);
			PopupType shown = GUIManager.AcivePopupType;
			if (GUIManager.ActivePopup != null)
			{
				GUIManager.ActivePopup.Hide();
			}
			game.CurrentGameState = GameState.Game;
			return shown;
		};

		Assert.Equal(PopupType.StarterPack, offerOn(GameState.Menu));
		Assert.Equal(2, progress.BattlesCountBetweenOffset);
		Assert.Equal(PopupType.RemoveAd, offerOn(GameState.Menu));
		proposals.TimeSpanOffset = TimeSpan.FromHours(25);
		progress.BattleFinish(LevelType.VsAILevel, true);
		Assert.Equal(PopupType.None, offerOn(GameState.Menu));
		progress.BattleFinish(LevelType.VsAILevel, true);
		Assert.Equal(PopupType.StarterPack, offerOn(GameState.Menu));
	}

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
