using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RewardTests
{
	[Fact]
	public void CardShopDealsOnceADaySellsForCoinsOnlyWhenAffordableAndPaysTheCards()
	{
		Engine.StartGame();
		CardsManager cards = Engine.Make<CardsManager>("totalUpgradeCardsCount", 3, "videoUpgradeCardsCount", 1, "weaponUpgradeChance", 1f,
			"weaponUpgradeByCoinsChance", 2f, "weaponUpgradePriceInCoins", 100, "weaponUpgradeCardsCount", 5);
		int dealt = 0;
		Action onDealt = () => dealt++;
		CardsManager.OnNewCardsGenerated += onDealt;
		try
		{
			Engine.Raise(typeof(GameManager), "OnGameLoaded");
			Engine.Raise(typeof(GameManager), "OnGameLoaded");
		}
		finally
		{
			CardsManager.OnNewCardsGenerated -= onDealt;
		}
		List<UpgradeCardInfo> deal = cards.UpgradeCardInfos;
		Assert.Equal(1, dealt);
		Assert.Equal(3, deal.Count);
		Assert.Equal(UpgradeLevelType.UpgradeTank, deal[0].upgradeType);
		Assert.Equal(TankType.Abrams, deal[0].tankType);
		Assert.Equal(CardState.ByVideo, deal[0].cardState);
		Assert.Equal(new[] { CardState.ByCoins, CardState.ByCoins }, new[] { deal[1].cardState, deal[2].cardState });
		Assert.Equal(new HashSet<WeaponType> { WeaponType.BigShot, WeaponType.Nuke }, new HashSet<WeaponType> { deal[1].weaponType, deal[2].weaponType });

		ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
		List<CardState> results = new List<CardState>();
		progress.AddCoins(99);
		cards.TryGetUpgradeCard(deal[1], results.Add);
		cards.TryGetUpgradeCard(deal[0], results.Add);
		Assert.Empty(results);
		Assert.Equal(99, progress.Coins);

		progress.AddCoins(1);
		cards.TryGetUpgradeCard(deal[1], results.Add);
		cards.GetReward();
		Assert.Equal(new[] { CardState.Claimed }, results);
		Assert.Equal(0, progress.Coins);
		Assert.Equal(5, progress.GetWeaponCardsCount(deal[1].weaponType));
		Assert.Equal(new[] { CardState.ByVideo, CardState.Claimed, CardState.ByCoins }, cards.UpgradeCardInfos.ConvertAll(c => c.cardState));
	}

	[Fact]
	public void CardShopDealsNoCardForAWeaponAtItsLastLevel()
	{
		ProgressManager progress = Engine.StartGame();
		progress.AppendWeaponLevel(WeaponType.BigShot, Engine.Upgrades.Length - 1);
		CardsManager cards = Engine.Make<CardsManager>("totalUpgradeCardsCount", 3, "videoUpgradeCardsCount", 1, "weaponUpgradeChance", 1f);
		Engine.Raise(typeof(GameManager), "OnGameLoaded");
		List<UpgradeCardInfo> deal = cards.UpgradeCardInfos;
		Assert.Equal(2, deal.Count);
		Assert.Equal(UpgradeLevelType.UpgradeWeapon, deal[1].upgradeType);
		Assert.Equal(WeaponType.Nuke, deal[1].weaponType);

		// The dealt card of a weapon that reaches its last level can no longer be bought.
		progress.AddCoins(400);
		progress.SetWeaponCardsCount(WeaponType.Nuke, 15);
		Assert.True(progress.UpgradeWeapon(WeaponType.Nuke));
		Assert.NotEqual(CardState.Claimed, cards.UpgradeCardInfos[1].cardState);
		Assert.True(progress.UpgradeWeapon(WeaponType.Nuke));
		Assert.Equal(CardState.Claimed, cards.UpgradeCardInfos[1].cardState);
	}

	[Fact]
	public void FirstAdChestsFollowTheScriptAndLaterChestsDrawOnlyFromWeightedRewards()
	{
		ProgressManager progress = Engine.StartGame();
		RouletteRewardType[] types = (RouletteRewardType[])Enum.GetValues(typeof(RouletteRewardType));
		int[] onlyGems = Array.ConvertAll(types, t => t == RouletteRewardType.Gems2 ? 1 : 0);
		RouletteInfo info = new RouletteInfo { type = RouletteChestType.Ad, weights = onlyGems, coins1 = 10, coins2 = 20, coins3 = 30, coins4 = 40, gems1 = 1, gems2 = 2,
			weapons1 = 5, weapons2 = 10, tankCardCount1 = 2, tankCardCount2 = 4, rewardSlotsRatioWeapons = 4, rewardSlotsRatioGems = 2, rewardSlotsRatioTanks = 2 };
		RouletteManager roulette = Engine.Make<RouletteManager>("rewardsTypes", types, "infosByType", new[] { info });

		roulette.OpenChest(RouletteChestType.Ad);
		Assert.Equal(RouletteManager.TOTAL_SLOTS, roulette.CurrentRewards.Length);
		roulette.GetReward();
		Assert.Equal(5, progress.GetWeaponCardsCount(WeaponType.BigShot));
		roulette.OpenChest(RouletteChestType.Ad);
		roulette.GetReward();
		Assert.Equal(20, progress.Coins);

		progress.NumberOfResultChest = 5;
		List<RouletteRewardType> won = new List<RouletteRewardType>();
		for (int i = 0; i < 5; i++)
		{
			roulette.OpenChest(RouletteChestType.Ad);
			Assert.DoesNotContain(null, roulette.CurrentRewards);
			roulette.GetReward(won.Add);
		}
		Assert.Equal(new[] { RouletteRewardType.Gems2, RouletteRewardType.Gems2, RouletteRewardType.Gems2, RouletteRewardType.Gems2, RouletteRewardType.Gems2 }, won);
		Assert.Equal(10, progress.Gems);
		Assert.Equal(10, progress.NumberOfResultChest);
	}

	[Fact]
	public void DailyGiftComesSixHoursAfterFirstLaunchThenOncePerDay()
	{
		ProgressManager progress = Engine.StartGame();
		GiftInfo coins = new GiftInfo { giftType = GiftType.Coins, rewardValue = 150 };
		GiftInfo gems = new GiftInfo { giftType = GiftType.Gems, rewardValue = 3 };
		SequenceFields sequence = new SequenceFields { info = new[] { coins, gems, coins } };
		GiftManager gifts = Engine.Make<GiftManager>("giftSequence", new[] { sequence });
		ProposalManager proposals = SingletonMonoBehaviour<ProposalManager>.Instance;
		Assert.False(gifts.IsGiftAvailable);
		Assert.InRange(gifts.GiftTimeNeed.TotalHours, 5.99, 6.0);
		List<DateTime> reminders = new List<DateTime>();
		AndroidJavaObject.JavaSide = (className, member, isStatic, returnType, args) =>
		{
			if (member == "LLNotificationManagerScheduleLocalNotification" && (string)args[0] == "Daily gift ready")
			{
				reminders.Add(DateTime.Parse((string)args[5]));
			}
			return null;
		};

		proposals.TimeSpanOffset = TimeSpan.FromHours(6.01);
		Assert.True(Claim(0).IsClaimed);
		Assert.Equal(progress.LastGiftDate.AddDays(1).Date, reminders[0].Date);
		Assert.Equal(150, progress.Coins);
		Assert.Equal(1, gifts.CurrentGiftNumber);
		Assert.True(progress.IsFirstGiftReceived);
		Assert.False(Claim(1).IsClaimed);

		proposals.TimeSpanOffset = TimeSpan.FromHours(30.02);
		Assert.True(Claim(1).IsClaimed);
		Assert.False(Claim(2).IsClaimed);
		Assert.Equal(3, progress.Gems);
		Assert.Equal(150, progress.Coins);
	}

	[Fact]
	public void GemsGiftPaysGemsWhenNoWeaponIsLeftToUpgrade()
	{
		ProgressManager progress = Engine.StartGame();
		progress.AppendWeaponLevel(WeaponType.BigShot, Engine.Upgrades.Length - 1);
		progress.AppendWeaponLevel(WeaponType.Nuke, Engine.Upgrades.Length - 1);
		Assert.True(SingletonMonoBehaviour<RouletteManager>.Instance.IsNoWeaponsForUpgrade);
		GiftInfo gems = new GiftInfo { giftType = GiftType.Gems, rewardValue = 10 };
		Engine.Make<GiftManager>("giftSequence", new[] { new SequenceFields { info = new[] { gems } } });
		SingletonMonoBehaviour<ProposalManager>.Instance.TimeSpanOffset = TimeSpan.FromHours(6.01);

		Assert.True(Claim(0).IsClaimed);
		Assert.Equal(10, progress.Gems);
		Assert.Equal(0, progress.Coins);
	}

	private static GiftCell Claim(int day)
	{
		GameObject go = new GameObject("GiftCell");
		go.SetActive(false);
		tk2dUIItem button = go.AddComponent<tk2dUIItem>();
		GiftCell cell = Engine.Add<GiftCell>(go, "claimButton", button);
		go.SetActive(true);
		cell.InitWithOptions(day, SingletonMonoBehaviour<GiftManager>.Instance.CurrentGiftNumber, false);
		button.SimulateClick();
		return cell;
	}
}
