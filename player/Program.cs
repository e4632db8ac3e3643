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
	private const double DRAG_HOLD = 0.25;
	private const string OPEN_URL_LOG = "Application.OpenURL: ";

	private static readonly BlockingCollection<string> input = new BlockingCollection<string>();
	private static readonly Stopwatch clock = Stopwatch.StartNew();
	private static bool menuShown;
	private static double browserUntil;
	private static tk2dUIItem dragItem;
	private static Vector2 dragFrom;
	private static Vector2 dragBy;
	private static double dragStart;
	private static double dragSeconds = -1.0;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		PrivacyServer server = new PrivacyServer(Path.Combine(Application.persistentDataPath, "privacy-server.json"));
		Environment.SetEnvironmentVariable("PRIVACY_SERVER_URI", server.Uri);
		RestServer restServer = new RestServer(Path.Combine(Application.persistentDataPath, "rest-server.json"));
		Environment.SetEnvironmentVariable("REST_SERVER_URI", restServer.Uri + "/");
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
			UpdateDrag();
			PlayerLoop.Step(FRAME_TIME);
			if (browserUntil > 0.0 && clock.Elapsed.TotalSeconds >= browserUntil)
			{
				browserUntil = 0.0;
				AndroidDevice.Pause(true);
				AndroidDevice.Pause(false);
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
		restServer.Dispose();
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
		case "drag":
			StartDrag(argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), ref waitUntil);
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
			Console.WriteLine("commands: press <path>, drag <path> <dx> <dy> [seconds], wait <seconds>, show, quit");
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
		// "<path>#n" takes the n-th of several buttons with the same path, in the order that show prints them.
		int number;
		int hash = path.LastIndexOf('#');
		if (hash < 0 || !int.TryParse(path.Substring(hash + 1), out number) || number < 1)
		{
			number = 1;
			hash = path.Length;
		}
		string itemPath = path.Substring(0, hash);
		tk2dUIItem item = UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().Where(i => ("/" + PathOf(i.transform, null)).EndsWith("/" + itemPath))
			.OrderBy(i => HierarchyOrder(i.transform), StringComparer.Ordinal).Skip(number - 1).FirstOrDefault();
		if (item == null)
		{
			Console.WriteLine("no button " + path);
		}
		else if (ShownPopups().Any() && !ShownPopups().Any(p => p.GetComponentsInChildren<tk2dUIItem>().Contains(item)))
		{
			Console.WriteLine("button " + path + " is covered by popup " + ShownPopups().Last().name);
		}
		else if (IsScaledAway(item.transform))
		{
			Console.WriteLine("button " + path + " is hidden (scaled to nothing)");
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

	private static void StartDrag(string[] args, ref double waitUntil)
	{
		System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
		float dx, dy, seconds = 0.5f;
		if (args.Length < 3 || !float.TryParse(args[1], System.Globalization.NumberStyles.Float, inv, out dx) || !float.TryParse(args[2], System.Globalization.NumberStyles.Float, inv, out dy)
			|| args.Length > 3 && !float.TryParse(args[3], System.Globalization.NumberStyles.Float, inv, out seconds))
		{
			Console.WriteLine("drag needs a path and screen pixels, e.g. drag GameScreen/controlWeaponSpriteVertical -120 80 1");
			return;
		}
		Transform target = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.gameObject.activeInHierarchy && ("/" + PathOf(t, null)).EndsWith("/" + args[0]));
		if (target == null)
		{
			Console.WriteLine("no object " + args[0]);
			return;
		}
		Camera camera = SingletonMonoBehaviour<GUIManager>.Instance.GUICamera;
		dragFrom = camera.WorldToScreenPoint(target.position);
		dragBy = new Vector2(dx, dy);
		dragItem = target.GetComponent<tk2dUIItem>() ?? ItemAt(dragFrom);
		if (dragItem != null && ShownPopups().Any() && !ShownPopups().Any(p => p.GetComponentsInChildren<tk2dUIItem>().Contains(dragItem)))
		{
			Console.WriteLine("touch at " + args[0] + " is covered by popup " + ShownPopups().Last().name);
			return;
		}
		Console.WriteLine("touch at " + args[0] + " (" + dragFrom.x.ToString("0", inv) + "," + dragFrom.y.ToString("0", inv) + ") on " + (dragItem != null ? PathOf(dragItem.transform, null) : "no button") + ", moving " + dx.ToString(inv) + "," + dy.ToString(inv));
		dragStart = clock.Elapsed.TotalSeconds;
		dragSeconds = Math.Max(seconds, FRAME_TIME);
		waitUntil = dragStart + dragSeconds + DRAG_HOLD + FRAME_TIME * 2;
		Input.SetTouches(new Touch { position = dragFrom, rawPosition = dragFrom, phase = TouchPhase.Began, tapCount = 1 });
		if (dragItem != null)
		{
			dragItem.SimulateDown();
		}
	}

	private static void UpdateDrag()
	{
		if (dragSeconds < 0.0)
		{
			return;
		}
		double elapsed = clock.Elapsed.TotalSeconds - dragStart;
		Vector2 position = dragFrom + dragBy * (float)Math.Min(1.0, elapsed / dragSeconds);
		bool lift = elapsed >= dragSeconds + DRAG_HOLD;
		Input.SetTouches(new Touch { position = position, rawPosition = dragFrom, deltaPosition = position - (Vector2)Input.mousePosition, phase = lift ? TouchPhase.Ended : elapsed < dragSeconds ? TouchPhase.Moved : TouchPhase.Stationary, tapCount = 1 });
		if (lift)
		{
			dragSeconds = -1.0;
			if (dragItem != null)
			{
				dragItem.SimulateRelease(dragItem.GetComponent<BoxCollider>() == null || ItemAt(position) == dragItem);
			}
			Input.SetTouches();
			Console.WriteLine("released at (" + position.x.ToString("0", System.Globalization.CultureInfo.InvariantCulture) + "," + position.y.ToString("0", System.Globalization.CultureInfo.InvariantCulture) + ")");
		}
	}

	private static tk2dUIItem ItemAt(Vector2 screen)
	{
		Vector3 world = SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.ScreenToWorldPoint(screen);
		return UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().Select(i => new { item = i, box = i.GetComponent<BoxCollider>() })
			.Where(h => h.box != null && h.box.enabled && h.item.CanBePressed && world.x >= h.box.bounds.min.x && world.x <= h.box.bounds.max.x && world.y >= h.box.bounds.min.y && world.y <= h.box.bounds.max.y)
			.OrderBy(h => h.box.bounds.size.x * h.box.bounds.size.y).Select(h => h.item).FirstOrDefault();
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
		foreach (tk2dProgressBar bar in control.GetComponentsInChildren<tk2dProgressBar>())
		{
			text.AppendLine("  bar " + PathOf(bar.transform, control.transform) + ": " + bar.fillAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
		}
		foreach (Spine.Unity.SkeletonAnimation animation in control.GetComponentsInChildren<Spine.Unity.SkeletonAnimation>().Where(a => !string.IsNullOrEmpty(a.AnimationName)))
		{
			text.AppendLine("  animation " + PathOf(animation.transform, control.transform) + ": " + animation.AnimationName);
		}
		// A button scaled to nothing is not on the display; it keeps its number among those with the same path, as press counts them.
		tk2dUIItem[] items = control.GetComponentsInChildren<tk2dUIItem>();
		List<string> buttons = items.Select(b => PathOf(b.transform, control.transform)).ToList();
		for (int i = 0; i < buttons.Count; i++)
		{
			int same = buttons.Count(b => b == buttons[i]);
			if (!IsScaledAway(items[i].transform))
			{
				text.AppendLine("  button " + buttons[i] + (same > 1 ? "#" + (buttons.Take(i + 1).Count(b => b == buttons[i])) : string.Empty));
			}
		}
	}

	// The game hides some buttons by scaling them, or a parent, to zero: a finger cannot touch them.
	private static bool IsScaledAway(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			if (t.localScale.x == 0f || t.localScale.y == 0f)
			{
				return true;
			}
		}
		return false;
	}

	private static string HierarchyOrder(Transform t)
	{
		string order = string.Empty;
		for (Transform p = t; p.parent != null; p = p.parent)
		{
			int index = 0;
			while (p.parent.GetChild(index) != p)
			{
				index++;
			}
			order = index.ToString("D5") + "/" + order;
		}
		return t.root.name + "/" + order;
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
