using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ChestShopTests
{
	// A device past consent and the tutorial, with Abrams and its three weapons, started from the scene data up to the open chest shop.
	private static void InShop(int coins, int gems, string cards, Action<ProgressManager, ChestShopScreen> run)
	{
		string device = Path.Combine(Application.persistentDataPath, "chest-device");
		if (Directory.Exists(device))
		{
			Directory.Delete(device, true);
		}
		Directory.CreateDirectory(device);
		JObject ints = new JObject { ["was_privacy_popups_shown"] = 1, ["is_user_consent_available"] = 1, ["is_last_position_in_europe"] = 1,
			["was_super_foolish_popup_closed"] = 1, ["Battles"] = 2, ["opened_tanks_count"] = 1, ["coins"] = coins, ["gems"] = gems };
		JObject strings = new JObject { ["open_tanks_64"] = "1", ["open_weapon_64"] = "1;4;3", ["tank_level_1"] = "0;0", ["weapon_level_1"] = "1;0",
			["weapon_level_3"] = "1;0", ["weapon_level_4"] = "1;0", ["user_id_gdpr"] = "chest-tests", ["cards_generation_list"] = cards,
			["last_cards_generation_date"] = DateTime.Now.ToBinary().ToString() };
		File.WriteAllText(Path.Combine(device, "playerprefs.json"), new JObject { ["ints"] = ints, ["floats"] = new JObject(), ["strings"] = strings }.ToString());
		StartTests.Launch(device, () =>
		{
			GUIScreenManager screens = SingletonMonoBehaviour<GUIScreenManager>.Instance;
			Assert.True(StartTests.StepUntil(() => GUIManager.IsInputEnabled && screens.ActiveScreen.Type == ScreenType.MainMenu));
			screens.ShowOverlayerScreen(ScreenType.ChestShop);
			ChestShopScreen shop = null;
			Assert.True(StartTests.StepUntil(() => GUIManager.IsInputEnabled && (shop = screens.LayeredScreen as ChestShopScreen) != null && shop.IsOpened && !shop.IsAnimating));
			PlayerLoop.Run(0.5f);
			run(SingletonMonoBehaviour<ProgressManager>.Instance, shop);
		});
	}

	private static void Press(object owner, string button)
	{
		((tk2dUIItem)Engine.Get(owner, button)).SimulateClick();
	}

	private static bool IsClaimOver()
	{
		return tk2dUIManager.Instance.InputEnabled && GUIManager.ActivePopup == null;
	}

	[Fact]
	public void ChestIsBoughtForGemsOnlyWhenAffordableAndOpeningItPaysItsRewardAndSpendsIt()
	{
		InShop(0, 15, "", (progress, shop) =>
		{
			List<ChestScrollItem> cells = (List<ChestScrollItem>)Engine.Get(shop, "chestScrollItemList");
			Assert.Equal(new[] { "SILVER", "GOLD", "CRYSTAL" }, cells.ConvertAll(c => ((tk2dTextMesh)Engine.Get(c, "headerTextMesh")).text));

			Press(cells[2], "buyManyByGemsButton");
			Assert.Equal(PopupType.ShopGemsPopup, GUIManager.AcivePopupType);
			Assert.Equal(15, progress.Gems);
			GUIManager.ClearPopups();
			Assert.True(StartTests.StepUntil(IsClaimOver));

			tk2dUIItem open = (tk2dUIItem)Engine.Get(cells[0], "getButton");
			Assert.False(open.CanBePressed);
			Press(cells[0], "buyManyByGemsButton");
			Assert.Equal(5, progress.Gems);
			Assert.Equal(1, progress.GetChestsCountByType(ChestsType.Simple));
			Assert.True(StartTests.StepUntil(() => tk2dUIManager.Instance.InputEnabled));
			Assert.True(open.CanBePressed);
			Assert.False(((tk2dUIItem)Engine.Get(cells[0], "buyManyByGemsButton")).gameObject.activeInHierarchy);

			Press(cells[0], "getButton");
			Assert.True(StartTests.StepUntil(() => GUIManager.AcivePopupType == PopupType.Roulette));
			Assert.True(StartTests.StepUntil(() => progress.GetChestsCountByType(ChestsType.Simple) == 0));
			Assert.True(StartTests.StepUntil(IsClaimOver));
			Assert.True(StartTests.StepUntil(() => !open.CanBePressed));
			int cards = progress.GetTankCardsCount(TankType.Abrams) + progress.GetWeaponCardsCount(WeaponType.BigShot)
				+ progress.GetWeaponCardsCount(WeaponType.Railgun) + progress.GetWeaponCardsCount(WeaponType.Napalm);
			Assert.True(progress.Coins > 0 || progress.Gems > 5 || cards > 0);
			Assert.Empty(Engine.Errors);
		});
	}

	[Fact]
	public void OpeningTheFreeChestOffersNotificationsInAPopupWhoseCloseGivesInputBack()
	{
		InShop(0, 0, "", (progress, shop) =>
		{
			Press(shop.GetComponentInChildren<FreeChestScrollItem>(), "getButton");
			Assert.True(StartTests.StepUntil(() => GUIManager.AcivePopupType == PopupType.Notifications && GUIManager.IsInputEnabled));
			Assert.Equal("ui.popup.notifications.label", GUIManager.ActivePopup.GetComponentInChildren<tk2dTextMesh>().text);

			Press(GUIManager.ActivePopup, "closeButton");
			Assert.True(StartTests.StepUntil(IsClaimOver));
			Assert.Empty(Engine.Errors);
		});
	}

	[Fact]
	public void DailyCardBoughtForCoinsShowsTheCardAndAddsItsCardsToTheTankOrWeapon()
	{
		string deal = "[{\"upgradeType\":\"UpgradeTank\",\"tankType\":\"Abrams\",\"cardState\":\"ByCoins\"},{\"upgradeType\":\"UpgradeWeapon\",\"weaponType\":\"Napalm\",\"cardState\":\"ByCoins\"}]";
		InShop(800, 0, deal, (progress, shop) =>
		{
			List<CardShopScrollItem> cells = (List<CardShopScrollItem>)Engine.Get(shop, "cardScrollItemList");
			tk2dTextMesh price = (tk2dTextMesh)Engine.Get(cells[0], "coinsLabel");
			Assert.True(price.gameObject.activeInHierarchy);
			Press(cells[0], "getButton");
			Assert.Equal("ABRAMS", ((tk2dTextMesh)Engine.Get(GUIManager.ActivePopup, "weaponNameLabel")).text);
			Assert.True(StartTests.StepUntil(IsClaimOver));
			Press(cells[1], "getButton");
			Assert.Equal("NAPALM", ((tk2dTextMesh)Engine.Get(GUIManager.ActivePopup, "weaponNameLabel")).text);
			Assert.True(StartTests.StepUntil(IsClaimOver));

			Assert.Equal(0, progress.Coins);
			Assert.Equal(5, progress.GetTankCardsCount(TankType.Abrams));
			Assert.Equal(5, progress.GetWeaponCardsCount(WeaponType.Napalm));
			Assert.Equal(new[] { CardState.Claimed, CardState.Claimed }, SingletonMonoBehaviour<CardsManager>.Instance.UpgradeCardInfos.ConvertAll(c => c.cardState));
			Assert.False(price.gameObject.activeInHierarchy);
			Assert.True(((GameObject)Engine.Get(cells[0], "claimedGO")).activeInHierarchy);
			Assert.Empty(Engine.Errors);
		});
	}
}
