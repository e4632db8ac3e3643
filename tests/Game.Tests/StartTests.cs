using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	private const float FRAME_TIME = 1f / 60f;

	internal static bool StepUntil(Func<bool> done, double seconds = 15.0)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > seconds)
			{
				return false;
			}
			PlayerLoop.Step(FRAME_TIME);
			Thread.Sleep(1);
		}
		return true;
	}

	internal static bool IsMainMenuShown()
	{
		GUIScreenManager manager = SingletonMonoBehaviour<GUIScreenManager>.InstanceIfExist;
		GUIScreen screen = manager != null ? manager.ActiveScreen : null;
		return screen != null && screen.Type == ScreenType.MainMenu && screen.IsOpened && !screen.IsAnimating;
	}

	// The start is over when the splash is gone: input is open again and the first-launch offer is shown over the main menu.
	internal static bool IsStartOver()
	{
		return IsMainMenuShown() && GUIManager.IsInputEnabled && GUIManager.AcivePopupType == SingletonMonoBehaviour<AnalyticsManager>.Instance.FirstLaunchPopupType;
	}

	private static string[] ServerUsers(string device, string file = "privacy-server.json", string users = null)
	{
		JObject saved = JObject.Parse(File.ReadAllText(Path.Combine(device, file)));
		return ((JObject)(users == null ? saved : saved[users])).Properties().Select(p => p.Name).ToArray();
	}

	private static bool IsLoggedIn()
	{
		return SingletonMonoBehaviour<HTTPRequestManager>.Instance.WebSocketToken != null;
	}

	// Starts the game on the device kept in the folder as Program.Main does, up to the main menu or the first system dialog.
	internal static void Launch(string device, Action run)
	{
		Engine.Begin();
		Application.SetPersistentDataPath(device);
		Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		PrivacyServer server = new PrivacyServer(Path.Combine(device, "privacy-server.json"));
		RestServer restServer = new RestServer(Path.Combine(device, "rest-server.json"));
		try
		{
			Environment.SetEnvironmentVariable("PRIVACY_SERVER_URI", server.Uri);
			Environment.SetEnvironmentVariable("REST_SERVER_URI", restServer.Uri + "/");
			AndroidJavaObject.JavaSide = AndroidDevice.Answer;
			AndroidDevice.DialogChanged = false;
			SceneLoader.Load(Path.Combine(AppContext.BaseDirectory, "Scene", "main.scene.json"), typeof(GameManager).Assembly);
			Assert.True(StepUntil(() => IsMainMenuShown() || AndroidDevice.Dialog != null), "the start stopped before the menu");
			run();
		}
		finally
		{
			Application.Quit();
			server.Dispose();
			restServer.Dispose();
			Environment.SetEnvironmentVariable("PRIVACY_SERVER_URI", null);
			Environment.SetEnvironmentVariable("REST_SERVER_URI", null);
			Application.SetPersistentDataPath(Path.GetDirectoryName(device));
			PlayerLoop.Reset();
		}
	}

	internal static string FirstStart()
	{
		string device = Path.Combine(Application.persistentDataPath, "start-device");
		if (Directory.Exists(device))
		{
			Directory.Delete(device, true);
		}
		Launch(device, () =>
		{
			Assert.False(IsMainMenuShown());
			Assert.True(AndroidDevice.Press("ACCEPT"));
			Assert.True(StepUntil(() => AndroidDevice.Dialog != null));
			Assert.True(AndroidDevice.Press("ACCEPT"));
			Assert.True(StepUntil(IsStartOver));

			Assert.Null(AndroidDevice.Dialog);
			Assert.Equal(GameState.Menu, SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState);
			Assert.Single(ServerUsers(device));
			Assert.True(StepUntil(IsLoggedIn));
			Assert.Single(ServerUsers(device, "rest-server.json", "users"));
			Assert.False(SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive);
			Assert.Equal(5, SingletonMonoBehaviour<AchivementsManager>.Instance.Achievements.Count);
			Assert.Empty(Engine.Errors);
		});
		return device;
	}

	// A device past the tutorial with five battles, today's daily missions dealt and no offer popup due (the no-ads offer was just shown, another one a battle ago, the tank offer's half hour is over), and the given keys.
	private static string PastTutorialDevice(JObject strings)
	{
		string device = Path.Combine(Application.persistentDataPath, "past-tutorial-device");
		if (Directory.Exists(device))
		{
			Directory.Delete(device, true);
		}
		Directory.CreateDirectory(device);
		JObject ints = new JObject { ["was_privacy_popups_shown"] = 1, ["is_user_consent_available"] = 1, ["is_last_position_in_europe"] = 1, ["was_super_foolish_popup_closed"] = 1,
			["Battles"] = 5, ["total_sessions_count"] = 5, ["battles_count_between_offset"] = 1 };
		JObject kept = new JObject { ["last_popup_noads_date"] = DateTime.Now.ToBinary().ToString(), ["last_tank_offer_time"] = DateTime.Now.AddHours(-1).ToBinary().ToString(),
			["daily_mission_generate"] = DateTime.Now.ToBinary().ToString(),
			["daily_mission_cell_0"] = "3", ["daily_mission_cell_1"] = "2", ["daily_mission_cell_2"] = "8",
			["daily_mission_DriveMiles"] = "0;100;50;2", ["daily_mission_KillTanks"] = "0;2;100;2", ["daily_mission_Fires"] = "0;20;50;2" };
		kept.Merge(strings);
		File.WriteAllText(Path.Combine(device, "playerprefs.json"), new JObject { ["ints"] = ints, ["floats"] = new JObject(), ["strings"] = kept }.ToString());
		return device;
	}

	private static MainMenuScreen OpenedMainMenu()
	{
		Assert.True(StepUntil(() => IsMainMenuShown() && GUIManager.IsInputEnabled && GUIManager.ActivePopup == null));
		return (MainMenuScreen)SingletonMonoBehaviour<GUIScreenManager>.Instance.ActiveScreen;
	}

	[Fact]
	public void DueDailyGiftIsTheProposalButtonsOfferAndItsClaimPaysAndMovesTheCalendarOn()
	{
		Launch(PastTutorialDevice(new JObject { ["last_gift_date"] = DateTime.Now.AddDays(-2).ToBinary().ToString() }), () =>
		{
			MainMenuScreen menu = OpenedMainMenu();
			Assert.Equal(ProposalType.DailyGift, menu.CurrentProposal.Type);
			((tk2dUIItem)Engine.Get(menu, "proposalButton")).SimulateClick();
			Assert.Equal(GameState.Gift, SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState);
			GUIScreenManager screens = SingletonMonoBehaviour<GUIScreenManager>.Instance;
			Assert.True(StepUntil(() => screens.ActiveScreen.Type == ScreenType.Gift && screens.ActiveScreen.IsOpened && GUIManager.IsInputEnabled));

			GiftCell[] days = screens.ActiveScreen.GetComponentsInChildren<GiftCell>();
			Assert.Equal(GiftManager.GIFT_COUNT, days.Length);
			Assert.Equal(new[] { 0 }, Enumerable.Range(0, days.Length).Where(i => days[i].IsAvailable));
			((tk2dUIItem)Engine.Get(days[0], "claimButton")).SimulateClick();
			Assert.Equal(100, SingletonMonoBehaviour<ProgressManager>.Instance.Coins);
			Assert.Equal(1, SingletonMonoBehaviour<GiftManager>.Instance.CurrentGiftNumber);

			menu = OpenedMainMenu();
			Assert.Equal(ProposalType.TimerChest, menu.CurrentProposal.Type);
			Assert.Empty(Engine.Errors);
		});
	}

	[Fact]
	public void FinishedDailyMissionIsClaimedFromItsCellOnce()
	{
		Launch(PastTutorialDevice(new JObject { ["daily_mission_KillTanks"] = "2;2;100;2" }), () =>
		{
			((tk2dUIItem)Engine.Get(OpenedMainMenu(), "dailyMissionButton")).SimulateClick();
			Assert.True(StepUntil(() => GUIManager.AcivePopupType == PopupType.DailyMission && GUIManager.IsInputEnabled));
			DailyMissionCell[] cells = GUIManager.ActivePopup.GetComponentsInChildren<DailyMissionCell>();
			tk2dUIItem[] claims = cells.Select(c => (tk2dUIItem)Engine.Get(c, "claimButton")).ToArray();
			Assert.Equal(new[] { false, true, false }, claims.Select(b => b.gameObject.activeSelf));

			claims[1].SimulateClick();
			Assert.True(StepUntil(() => !claims[1].gameObject.activeSelf));
			Assert.Equal(100, SingletonMonoBehaviour<ProgressManager>.Instance.Coins);
			Assert.True(SingletonMonoBehaviour<AchivementsManager>.Instance.IsClaimedMission(1));
			Assert.Equal("1/3", ((tk2dTextMesh)Engine.Get(GUIManager.ActivePopup, "progressBarLabel")).text);
			Assert.Empty(Engine.Errors);
		});
	}

	[Fact]
	public void DueTankOfferShowsItsBundlePriceAndRunningTimerAndABuyLeftUnpaidGrantsNothing()
	{
		Launch(PastTutorialDevice(new JObject { ["last_tank_offer_time"] = DateTime.Now.ToBinary().ToString() }), () =>
		{
			Assert.True(StepUntil(() => GUIManager.AcivePopupType == PopupType.TankOfferProposal && GUIManager.IsInputEnabled && SingletonMonoBehaviour<ShopManager>.Instance.IsAllItemsReceived));
			GUIPopup popup = GUIManager.ActivePopup;
			string[] labels = popup.GetComponentsInChildren<tk2dTextMesh>().Select(l => l.text).ToArray();
			foreach (string bundle in new[] { "ABRAMS", "x30", "BIGSHOT", "x20", "GOLD", "x1", "5000", "100" })
			{
				Assert.Contains(bundle, labels);
			}
			Assert.EndsWith("$4.99", ((System.Collections.Generic.List<tk2dTextMesh>)Engine.Get(popup, "buyLabels"))[0].text);
			tk2dTextMesh timer = (tk2dTextMesh)Engine.Get(popup, "tankOfferTimerLabel");
			Assert.True(StepUntil(() => timer.text.Contains(" 0:29:"), 3.0));
			string shown = timer.text;
			Assert.True(StepUntil(() => timer.text != shown, 3.0));

			ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
			((System.Collections.Generic.List<tk2dUIItem>)Engine.Get(popup, "buyButtons"))[0].SimulateClick();
			Assert.True(StepUntil(() => tk2dUIManager.Instance.InputEnabled, 3.0));
			Assert.Equal(new[] { 0, 0, 0 }, new[] { progress.Coins, progress.Gems, progress.GetTankCardsCount(TankType.Abrams) });
			Assert.False(progress.LastTankOfferStoreItem.Bought);
			Assert.Empty(Engine.Errors);
		});
	}

	[Fact]
	public void NewDeviceAcceptsBothSystemDialogsAndReachesTheMainMenuWithOneUserOnTheServer()
	{
		FirstStart();
	}

	[Fact]
	public void SecondStartOnTheSameDeviceGoesToTheMainMenuWithoutDialogs()
	{
		string device = FirstStart();
		string[] users = ServerUsers(device);
		string[] restUsers = ServerUsers(device, "rest-server.json", "users");
		Launch(device, () =>
		{
			Assert.True(IsMainMenuShown());
			Assert.True(StepUntil(IsStartOver));

			Assert.False(AndroidDevice.DialogChanged);
			Assert.Equal(GameState.Menu, SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState);
			Assert.Equal(users, ServerUsers(device));
			Assert.True(StepUntil(IsLoggedIn));
			Assert.Equal(restUsers, ServerUsers(device, "rest-server.json", "users"));
			Assert.Equal(restUsers[0], SingletonMonoBehaviour<HTTPRequestManager>.Instance.OwnerPlayerAccountID);
			Assert.False(SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive);
			Assert.Empty(Engine.Errors);
		});
	}
}
