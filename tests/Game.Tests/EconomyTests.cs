using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	[Fact]
	public void CoinsAndGemsAreCountedAnnouncedAndSpentSpendingIsTotalled()
	{
		ProgressManager progress = Engine.StartGame();
		List<bool> coinsRaised = new List<bool>();
		System.Action<bool> onCoins = added => coinsRaised.Add(added);
		ProgressManager.CoinsUpdate += onCoins;
		try
		{
			progress.AddCoins(250);
			progress.AddCoins(-100, "Koalitsia", "tank");
			progress.AddGems(7);
			progress.AddGems(-2);
		}
		finally
		{
			ProgressManager.CoinsUpdate -= onCoins;
		}

		Assert.Equal(150, progress.Coins);
		Assert.Equal(5, progress.Gems);
		Assert.Equal(new[] { true, false }, coinsRaised);
		Assert.Equal(100f, progress.TotalSpendCoins);
		Assert.Equal(2f, progress.TotalSpendGems);
		progress.AddChestsCountByType(ChestsType.Gold, 2);
		progress.AddChestsCountByType(ChestsType.Gold, 1);
		Assert.Equal(3, progress.GetChestsCountByType(ChestsType.Gold));
		Assert.Equal(0, progress.GetChestsCountByType(ChestsType.Silver));
	}

	[Fact]
	public void TankIsBoughtForCoinsOnlyWhenTheyAreEnoughAndThenOpensItsWeapons()
	{
		ProgressManager progress = Engine.StartGame();
		ShopItem tank = SingletonMonoBehaviour<ShopManager>.Instance.GetShopItem(ShopItemID.TANK_KOALITSIA);
		List<bool> results = new List<bool>();

		progress.AddCoins(299);
		tank.BuyForCoins(results.Add);
		Assert.False(tank.Bought);
		Assert.Equal(299, progress.Coins);
		Assert.DoesNotContain(TankType.Koalitsia, progress.OpenedTanks);

		progress.AddCoins(1);
		tank.BuyForCoins(results.Add);
		Assert.Equal(new[] { false, true }, results);
		Assert.True(tank.Bought);
		Assert.Equal(0, progress.Coins);
		Assert.Contains(TankType.Koalitsia, progress.OpenedTanks);
		Assert.Contains(WeaponType.Railgun, progress.OpenedWeapons);
		Assert.Equal(TankType.None, SingletonMonoBehaviour<ContentManager>.Instance.GetExpensiveTank(1000));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WeaponUpgradeNeedsCardsAndCoinsAndSpendsThem()
	{
		ProgressManager progress = Engine.StartGame();
		List<int> upgraded = new List<int>();
		System.Action<int> onUpgrade = level => upgraded.Add(level);
		ProgressManager.OnWeaponUpgraded += onUpgrade;
		try
		{
			progress.SetWeaponCardsCount(WeaponType.BigShot, 4);
			progress.AddCoins(1000);
			Assert.False(progress.IsWeaponUpgradeAvailable(WeaponType.BigShot, false));
			Assert.False(progress.UpgradeWeapon(WeaponType.BigShot));

			progress.SetWeaponCardsCount(WeaponType.BigShot, 7);
			progress.AddCoins(-950);
			Assert.False(progress.UpgradeWeapon(WeaponType.BigShot));
			Assert.True(progress.IsWeaponUpgradeAvailable(WeaponType.BigShot, true));

			progress.AddCoins(70);
			Assert.True(progress.UpgradeWeapon(WeaponType.BigShot));
		}
		finally
		{
			ProgressManager.OnWeaponUpgraded -= onUpgrade;
		}

		Assert.Equal(new[] { 2 }, upgraded);
		Assert.Equal(2, progress.GetWeaponLevel(WeaponType.BigShot));
		Assert.Equal(2, progress.GetWeaponCardsCount(WeaponType.BigShot));
		Assert.Equal(20, progress.Coins);
		Assert.Equal(1, progress.GetWeaponLevel(WeaponType.Nuke));
	}
}
