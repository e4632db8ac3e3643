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

	// A device past consent and the tutorial, with five battles and the given chests, started from the scene data up to the main menu's proposal.
	private static void InMenu(string chests, Action<ProposalBase> run)
	{
		GarageTests.OnDevice("proposal-chest-device", "\"is_last_position_in_europe\": 1, \"was_super_foolish_popup_closed\": 1, \"Battles\": 5, \"opened_tanks_count\": 1, " + chests,
			"\"open_tanks_64\": \"1\", \"open_weapon_64\": \"1;4;3\", \"tank_level_1\": \"0;0\", \"weapon_level_1\": \"1;0\", \"weapon_level_3\": \"1;0\", \"weapon_level_4\": \"1;0\", "
			+ "\"last_tank_offer_time\": \"" + DateTime.Now.AddHours(-1).ToBinary() + "\"", menu =>
		{
			Assert.True(StartTests.StepUntil(() => menu.CurrentProposal != null));
			run(menu.CurrentProposal);
			Assert.Empty(Engine.Errors);
		});
	}

	private static ChestsType[] ShownChests(ProposalBase proposal)
	{
		return Array.ConvertAll(proposal.GetComponentsInChildren<ChestAnimation>(),
			chest => SingletonMonoBehaviour<ContentManager>.Instance.AllChestsInfo.Find(c => chest.name.StartsWith(c.ChestAnimation.name)).Type);
	}

	private static void HideAndShow(ProposalBase proposal)
	{
		proposal.gameObject.SetActive(false);
		PlayerLoop.Step(1f / 60f);
		proposal.gameObject.SetActive(true);
		PlayerLoop.Step(1f / 60f);
	}

	[Fact]
	public void MenuProposalShowsOneOwnedChestAfterItIsHiddenAndShownAgain()
	{
		InMenu("\"Gold_chest\": 1", proposal =>
		{
			Assert.Equal(new[] { ChestsType.Gold }, ShownChests(proposal));
			HideAndShow(proposal);
			Assert.Equal(new[] { ChestsType.Gold }, ShownChests(proposal));
		});
	}

	[Fact]
	public void MenuProposalShowsTheCostliestOwnedChestWhateverTheOrderOfTheChestList()
	{
		InMenu("\"Simple_chest\": 1, \"Gold_chest\": 2", proposal =>
		{
			Assert.Equal(new[] { ChestsType.Gold }, ShownChests(proposal));
			// The costliest chest, not owned, listed first.
			SingletonMonoBehaviour<ContentManager>.Instance.AllChestsInfo.Reverse();
			HideAndShow(proposal);
			Assert.Equal(new[] { ChestsType.Gold }, ShownChests(proposal));
		});
	}
}
