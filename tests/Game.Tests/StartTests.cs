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

	private static string[] ServerUsers(string device)
	{
		return JObject.Parse(File.ReadAllText(Path.Combine(device, "privacy-server.json"))).Properties().Select(p => p.Name).ToArray();
	}

	// Starts the game on the device kept in the folder as Program.Main does, up to the main menu or the first system dialog.
	internal static void Launch(string device, Action run)
	{
		Engine.Begin();
		Application.SetPersistentDataPath(device);
		Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		PrivacyServer server = new PrivacyServer(Path.Combine(device, "privacy-server.json"));
		try
		{
			Environment.SetEnvironmentVariable("PRIVACY_SERVER_URI", server.Uri);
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
			Environment.SetEnvironmentVariable("PRIVACY_SERVER_URI", null);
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
			Assert.False(SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive);
			Assert.Empty(Engine.Errors);
		});
		return device;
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
		Launch(device, () =>
		{
			Assert.True(IsMainMenuShown());
			Assert.True(StepUntil(IsStartOver));

			Assert.False(AndroidDevice.DialogChanged);
			Assert.Equal(GameState.Menu, SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState);
			Assert.Equal(users, ServerUsers(device));
			Assert.False(SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive);
			Assert.Empty(Engine.Errors);
		});
	}
}
