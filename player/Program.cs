using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
	private const float FRAME_TIME = 1f / 60f;
	private const double START_TIMEOUT = 60.0;
	private const string OPEN_URL_LOG = "Application.OpenURL: ";

	private static readonly BlockingCollection<string> input = new BlockingCollection<string>();
	private static readonly Stopwatch clock = Stopwatch.StartNew();
	private static bool menuShown;
	private static double browserUntil;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		PrivacyServer server = new PrivacyServer(Path.Combine(Application.persistentDataPath, "privacy-server.json"));
		Environment.SetEnvironmentVariable("PRIVACY_SERVER_URI", server.Uri);
		AndroidJavaObject.JavaSide = AndroidDevice.Answer;
		// A link opens the browser: the game loses focus and gets it back a second later, as when the user returns.
		Application.logMessageReceived += (condition, stackTrace, type) =>
		{
			if (condition.StartsWith(OPEN_URL_LOG))
			{
				browserUntil = clock.Elapsed.TotalSeconds + 1.0;
			}
		};
		Thread reader = new Thread(ReadInput) { IsBackground = true };
		reader.Start();
		SceneLoader.Load(Path.Combine(AppContext.BaseDirectory, "Scene", "main.scene.json"), typeof(GameManager).Assembly);
		double waitUntil = 0.0;
		double next = clock.Elapsed.TotalSeconds;
		bool quit = false;
		while (!quit)
		{
			PlayerLoop.Step(FRAME_TIME);
			if (browserUntil > 0.0 && clock.Elapsed.TotalSeconds >= browserUntil)
			{
				browserUntil = 0.0;
				PlayerLoop.Pause(true);
				PlayerLoop.Pause(false);
			}
			if (!menuShown && IsMainMenuShown())
			{
				menuShown = true;
				Show();
			}
			if (AndroidDevice.DialogChanged)
			{
				AndroidDevice.DialogChanged = false;
				Show();
			}
			bool ready = menuShown || AndroidDevice.Dialog != null || clock.Elapsed.TotalSeconds > START_TIMEOUT;
			string line;
			if (ready && clock.Elapsed.TotalSeconds >= waitUntil && input.TryTake(out line))
			{
				quit = line == null || Execute(line.Trim(), ref waitUntil);
			}
			next += FRAME_TIME;
			double sleep = next - clock.Elapsed.TotalSeconds;
			if (sleep > 0)
			{
				Thread.Sleep(TimeSpan.FromSeconds(sleep));
			}
			else
			{
				next = clock.Elapsed.TotalSeconds;
			}
		}
		Application.Quit();
		server.Dispose();
		return 0;
	}

	private static void ReadInput()
	{
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			input.Add(line);
		}
		input.Add(null);
	}

	private static bool Execute(string line, ref double waitUntil)
	{
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return false;
		}
		Console.WriteLine("> " + line);
		string[] parts = line.Split(new[] { ' ' }, 2);
		string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
		switch (parts[0])
		{
		case "press":
			Press(argument);
			break;
		case "wait":
			double seconds;
			if (double.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
			{
				waitUntil = clock.Elapsed.TotalSeconds + seconds;
			}
			else
			{
				Console.WriteLine("wait needs seconds, e.g. wait 2");
			}
			break;
		case "show":
			Show();
			break;
		case "quit":
			return true;
		default:
			Console.WriteLine("commands: press <path>, wait <seconds>, show, quit");
			break;
		}
		return false;
	}

	private static bool IsMainMenuShown()
	{
		GUIScreenManager manager = SingletonMonoBehaviour<GUIScreenManager>.InstanceIfExist;
		GUIScreen screen = manager != null ? manager.ActiveScreen : null;
		return screen != null && screen.Type == ScreenType.MainMenu && screen.IsOpened && !screen.IsAnimating;
	}

	private static void Press(string path)
	{
		if (path.StartsWith(AndroidDevice.DIALOG_PATH + "/"))
		{
			Console.WriteLine(AndroidDevice.Press(path.Substring(AndroidDevice.DIALOG_PATH.Length + 1)) ? "pressed " + path : "no button " + path);
			return;
		}
		tk2dUIItem item = UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().FirstOrDefault(i => ("/" + PathOf(i.transform, null)).EndsWith("/" + path));
		if (item == null)
		{
			Console.WriteLine("no button " + path);
		}
		else if (ShownPopups().Any() && !ShownPopups().Any(p => p.GetComponentsInChildren<tk2dUIItem>().Contains(item)))
		{
			Console.WriteLine("button " + path + " is covered by popup " + ShownPopups().Last().name);
		}
		else if (!item.CanBePressed)
		{
			Console.WriteLine("button " + path + " cannot be pressed now (input is locked)");
		}
		else
		{
			Console.WriteLine("pressed " + path);
			try
			{
				item.SimulateClick();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}
	}

	private static void Show()
	{
		StringBuilder text = new StringBuilder();
		if (AndroidDevice.Dialog != null)
		{
			text.AppendLine("dialog \"" + AndroidDevice.Dialog.Header + "\": " + AndroidDevice.Dialog.Message);
			foreach (string label in AndroidDevice.Dialog.Labels)
			{
				text.AppendLine("  button " + AndroidDevice.DIALOG_PATH + "/" + label);
			}
		}
		GUIScreenManager screens = SingletonMonoBehaviour<GUIScreenManager>.InstanceIfExist;
		if (screens != null)
		{
			foreach (GUIScreen screen in new GUIScreen[] { screens.ActiveScreen, screens.LayeredScreen, screens.VersusScreen }.Where(s => s != null && s.gameObject.activeInHierarchy))
			{
				Describe(text, "screen", screen);
			}
		}
		foreach (GUIPopup popup in ShownPopups())
		{
			Describe(text, "popup", popup);
		}
		Console.Write(text.Length > 0 ? text.ToString() : "nothing on the screen\n");
	}

	private static IEnumerable<GUIPopup> ShownPopups()
	{
		return UnityEngine.Object.FindObjectsOfType<GUIPopup>().Where(p => p.IsShown && p.transform.parent != null && p.transform.parent.GetComponentInParent<GUIControl>(true) == null);
	}

	private static void Describe(StringBuilder text, string kind, GUIControl control)
	{
		text.AppendLine(kind + " " + control.name + (control is GUIScreen ? " (" + ((GUIScreen)control).Type + ")" : control is GUIPopup ? " (" + ((GUIPopup)control).TypePopup + ")" : string.Empty));
		foreach (tk2dTextMesh label in control.GetComponentsInChildren<tk2dTextMesh>().Where(l => !string.IsNullOrEmpty(l.text)))
		{
			text.AppendLine("  label " + PathOf(label.transform, control.transform) + ": \"" + label.text.Replace("\n", "\\n") + "\"");
		}
		foreach (tk2dUIItem button in control.GetComponentsInChildren<tk2dUIItem>())
		{
			text.AppendLine("  button " + PathOf(button.transform, control.transform));
		}
	}

	private static string PathOf(Transform t, Transform root)
	{
		string path = t.name;
		for (Transform p = t; p != root && p.parent != null; p = p.parent)
		{
			path = p.parent.name + "/" + path;
		}
		return path;
	}
}
