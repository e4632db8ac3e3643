using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GarageTests
{
	// Starts the scene on a device past the tutorial with the given prefs (JSON members of "ints" and "strings").
	internal static void OnDevice(string name, string ints, string strings, Action<MainMenuScreen> run)
	{
		string device = Path.Combine(Application.persistentDataPath, name);
		if (Directory.Exists(device))
		{
			Directory.Delete(device, true);
		}
		Directory.CreateDirectory(device);
		File.WriteAllText(Path.Combine(device, "playerprefs.json"), "{\"ints\": {\"was_privacy_popups_shown\": 1, \"is_user_consent_available\": 1, " + ints + "}, \"floats\": {}, \"strings\": {" + strings + "}}");
		StartTests.Launch(device, () =>
		{
			Assert.True(StartTests.StepUntil(() => GUIManager.IsInputEnabled));
			run((MainMenuScreen)SingletonMonoBehaviour<GUIScreenManager>.Instance.ActiveScreen);
		});
	}

	internal static T Field<T>(Component owner, string name)
	{
		return (T)Engine.Get(owner, name);
	}

	internal static void Press(tk2dUIItem button)
	{
		button.SimulateClick();
		PlayerLoop.Run(1.5f);
	}

	[Fact]
	public void TheShowcaseScrollsToATankThatIsBoughtForCoinsOrRefusedForTooFew()
	{
		OnDevice("garage-buy", "\"Battles\": 2, \"coins\": 1500", string.Empty, menu =>
		{
			ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
			Press(Field<tk2dUIItem>(menu, "playVsComputerButton"));
			Assert.Equal("KOALITSIA", Field<tk2dTextMesh>(menu, "tankNameLabel").text);
			Assert.False(Field<GameObject>(menu, "chooseTankLayouterGameObject").activeInHierarchy);

			Press(Field<tk2dUIItem[]>(menu, "buyTankByCoinsButtons")[0]);
			Assert.Equal(500, progress.Coins);
			Assert.Contains(TankType.Koalitsia, progress.OpenedTanks);
			Assert.Contains(WeaponType.Nuke, progress.OpenedWeapons);
			Assert.True(Field<GameObject>(menu, "chooseTankLayouterGameObject").activeInHierarchy);

			Press(Field<tk2dUIItem>(menu, "rightScrollUIItem"));
			Assert.Equal("ROCKET", Field<tk2dTextMesh>(menu, "tankNameLabel").text);
			Press(Field<tk2dUIItem[]>(menu, "buyTankByCoinsButtons")[0]);
			Assert.Equal(500, progress.Coins);
			Assert.DoesNotContain(TankType.Rocket, progress.OpenedTanks);
			Assert.Equal(PopupType.ShopCoinsPopup, GUIManager.AcivePopupType);
			Assert.Empty(Engine.Errors);
		});
	}

	[Fact]
	public void TankAndWeaponUpgradesSpendCardsAndCoinsAndAreRefusedWithTooFew()
	{
		string upgradeButtonDate = DateTime.Now.AddDays(-1).ToBinary().ToString();
		OnDevice("garage-upgrade", "\"Battles\": 5, \"total_sessions_count\": 5, \"coins\": 1000",
			"\"open_tanks_64\": \"1\", \"open_weapon_64\": \"1;4;3\", \"tank_level_1\": \"0;10\", \"weapon_level_1\": \"1;10\", \"last_upgrade_button_date\": \"" + upgradeButtonDate + "\"", menu =>
		{
			ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
			Press(Field<tk2dUIItem>(menu, "playVsComputerButton"));
			Assert.Equal("ABRAMS", Field<tk2dTextMesh>(menu, "tankNameLabel").text);
			Press(Field<tk2dUIItem>(menu, "upgradeTankButton"));
			Assert.Equal("10/10", Field<tk2dTextMesh>(menu, "upgradeTankBarLabel").text);

			Press(Field<tk2dUIItem>(menu, "upgradeTankByMoneyButton"));
			Assert.Equal(1, progress.GetTankLevel(TankType.Abrams));
			Assert.Equal(0, progress.GetTankCardsCount(TankType.Abrams));
			Assert.Equal(500, progress.Coins);
			Assert.Equal("0/20", Field<tk2dTextMesh>(menu, "upgradeTankBarLabel").text);
			GUIManager.ClearPopups();

			GameObject[] cells = Field<GameObject[]>(menu, "weaponUpgradeInfoCells");
			Press(Field<tk2dUIItem>(cells[0].GetComponentInChildren<GUIWeaponUpgradeInfo>(), "upgradeButton"));
			Assert.Equal(2, progress.GetWeaponLevel(WeaponType.BigShot));
			Assert.Equal(300, progress.Coins);
			GUIManager.ClearPopups();

			Press(Field<tk2dUIItem>(cells[1].GetComponentInChildren<GUIWeaponUpgradeInfo>(), "upgradeButton"));
			Assert.Equal(1, progress.GetWeaponLevel(WeaponType.Railgun));
			Assert.Equal(300, progress.Coins);
			Assert.Empty(Engine.Errors);
		});
	}
}
