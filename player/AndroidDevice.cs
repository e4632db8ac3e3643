// Stand-in for the phone side of the game's Android plug-ins: keeps the system dialogs that LLActivity shows so typed commands can tap them, answers the EEA location request as unknown, and answers every other Java call as a device with nothing installed.
using System;
using UnityEngine;

public static class AndroidDevice
{
	public const string DIALOG_PATH = "dialog";

	private const string NOTIFICATION_CLASS = "com.llplugins.LLNotificationManager";
	private const string ACTIVITY_CLASS = "com.llplugins.LLActivity";
	private const string EEA_CLASS = "com.llplugins.LLEeaLocationManager";

	public class SystemDialog
	{
		public string Header;
		public string Message;
		public string[] Labels;
		public LLAndroidJavaCallback[] Callbacks;
	}

	public static SystemDialog Dialog { get; private set; }

	public static bool DialogChanged { get; set; }

	public static object Answer(string className, string member, bool isStatic, Type returnType, object[] args)
	{
		if (className == NOTIFICATION_CLASS)
		{
			PrintNotification(member, args);
		}
		else if (className == ACTIVITY_CLASS && member == "LLActivityShowPopup")
		{
			Dialog = new SystemDialog { Header = (string)args[0], Message = (string)args[1], Labels = (string[])args[4], Callbacks = (LLAndroidJavaCallback[])args[6] };
			DialogChanged = true;
		}
		else if (className == EEA_CLASS && member == "LLEEALocationManagerRequestLocation")
		{
			LLAndroidJavaCallback callback = (LLAndroidJavaCallback)args[2];
			PlayerLoop.Post(() => callback.Invoke(IsLocationInEeaOrUnknown()));
		}
		else if (className == EEA_CLASS && member == "LLEEALocationManagerIsLocationInEeaOrUknown")
		{
			return IsLocationInEeaOrUnknown();
		}
		return null;
	}

	// No location service here: the location is unknown, which the plug-in answers as "in the EEA or unknown".
	private static bool IsLocationInEeaOrUnknown()
	{
		return true;
	}

	public static bool Press(string label)
	{
		SystemDialog dialog = Dialog;
		int index = dialog == null ? -1 : Array.IndexOf(dialog.Labels, label);
		if (index < 0)
		{
			return false;
		}
		Dialog = null;
		dialog.Callbacks[index].Invoke();
		return true;
	}

	// The phone's notification list: what the game schedules (key, title, body, fire time) or cancels (key) is printed.
	private static void PrintNotification(string member, object[] args)
	{
		if (member == "LLNotificationManagerScheduleLocalNotification")
		{
			Console.WriteLine("notification scheduled [{0}] {1}: \"{2}\" at {3}", args[0], args[3], args[4], args[5]);
		}
		else if (member == "LLNotificationManagerCancelAllLocalNotificationWithKey")
		{
			Console.WriteLine("notifications cancelled [{0}]", args[0]);
		}
	}
}
