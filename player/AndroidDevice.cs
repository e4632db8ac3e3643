// Stand-in for the phone side of the game's Android plug-ins: keeps the system dialogs that LLActivity shows so typed commands can tap them, answers the EEA location request as unknown, lists store products and answers every purchase unpaid, plays ads to the end, and answers every other Java call as a device with nothing installed.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class AndroidDevice
{
	public const string DIALOG_PATH = "dialog";

	private const string NOTIFICATION_CLASS = "com.llplugins.LLNotificationManager";
	private const string ACTIVITY_CLASS = "com.llplugins.LLActivity";
	private const string EEA_CLASS = "com.llplugins.LLEeaLocationManager";
	private const string STORE_CLASS = "com.llplugins.LLStoreManager";
	private const string ADS_CLASS = "com.llplugins.LLIronSourceManager";
	private const string CURRENCY_CODE = "USD";
	private const int OFFER_CREDITS = 10;

	private static LLAndroidJavaCallback visibleStateCallback;
	private static LLAndroidJavaCallback[] storeCallbacks;
	private static LLAndroidJavaCallback[] videoCallbacks;
	private static LLAndroidJavaCallback[] interstitialCallbacks;
	private static LLAndroidJavaCallback[] offerwallCallbacks;
	private static int offerwallCredits;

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
		else if (className == ACTIVITY_CLASS && member == "LLActivitySetVisibleStateCallback")
		{
			visibleStateCallback = (LLAndroidJavaCallback)args[0];
		}
		else if (className == STORE_CLASS)
		{
			return AnswerStore(member, args);
		}
		else if (className == ADS_CLASS)
		{
			return AnswerAds(member, args);
		}
		return null;
	}

	// The app goes to the background and comes back: Unity's pause messages, then the activity's visible state (true when visible again).
	public static void Pause(bool paused)
	{
		PlayerLoop.Pause(paused);
		if (visibleStateCallback != null)
		{
			visibleStateCallback.Invoke(!paused);
		}
	}

	// A store on this device: it lists the products asked for at its own price, and nobody pays here, so every purchase fails and a restore finds nothing owned.
	private static object AnswerStore(string member, object[] args)
	{
		switch (member)
		{
		case "LLStoreInit":
			storeCallbacks = new LLAndroidJavaCallback[] { (LLAndroidJavaCallback)args[1], (LLAndroidJavaCallback)args[2], (LLAndroidJavaCallback)args[3], (LLAndroidJavaCallback)args[4], (LLAndroidJavaCallback)args[5] };
			break;
		case "LLStoreRequestProducts":
			List<string> productIDs = new List<string>((string[])args[0]);
			productIDs.AddRange((string[])args[1]);
			PlayerLoop.Post(() =>
			{
				foreach (string productID in productIDs)
				{
					decimal price = PriceOf(productID);
					storeCallbacks[0].Invoke(productID, "$" + price.ToString("0.00", CultureInfo.InvariantCulture), price.ToString(CultureInfo.InvariantCulture), CURRENCY_CODE);
				}
				storeCallbacks[1].Invoke();
			});
			break;
		case "LLStoreCanMakePayments":
			return storeCallbacks != null;
		case "LLStoreIsSandbox":
			return false;
		case "LLStoreBuyProduct":
			string buyID = (string)args[0];
			Console.WriteLine("store: " + ((bool)args[1] ? "subscribe to " : "buy ") + buyID + " for $" + PriceOf(buyID).ToString("0.00", CultureInfo.InvariantCulture) + ": not paid");
			PlayerLoop.Post(() => storeCallbacks[2].Invoke(buyID, string.Empty, (int)LLTransactionState.Failed, (int)LLPurchaseValidationState.Undefined, string.Empty, string.Empty));
			break;
		case "LLStoreRestorePurchases":
			Console.WriteLine("store: restore purchases: nothing owned");
			PlayerLoop.Post(() => storeCallbacks[3].Invoke(true));
			break;
		case "LLStoreLoadOwnedSubs":
			PlayerLoop.Post(() => storeCallbacks[4].Invoke("[]"));
			break;
		}
		return null;
	}

	// The store's price list: the size or period in a product's name sets its tier, anything else sells at 4.99.
	private static decimal PriceOf(string productID)
	{
		string[] tiers = { ".s", ".m", ".l", ".xl", ".weekly", ".monthly", ".yearly" };
		int tier = Array.FindIndex(tiers, t => productID.EndsWith(t, StringComparison.Ordinal));
		return tier < 0 ? 4.99m : new decimal[] { 0.99m, 4.99m, 9.99m, 19.99m, 7.99m, 19.99m, 59.99m }[tier];
	}

	// An ad network that always has an ad and plays it to the end through the callbacks the game handed it.
	private static object AnswerAds(string member, object[] args)
	{
		switch (member)
		{
		case "LLIronSourceSetVideoCallbacks":
			videoCallbacks = Array.ConvertAll(args, a => (LLAndroidJavaCallback)a);
			break;
		case "LLIronSourceSetInterstitialCallbacks":
			interstitialCallbacks = Array.ConvertAll(args, a => (LLAndroidJavaCallback)a);
			break;
		case "LLIronSourceSetOfferwallCallbacks":
			offerwallCallbacks = Array.ConvertAll(args, a => (LLAndroidJavaCallback)a);
			break;
		case "LLIronSourceInit":
			int creditsSoFar = offerwallCredits;
			PlayerLoop.Post(() =>
			{
				offerwallCallbacks[0].Invoke(true);
				offerwallCallbacks[1].Invoke(creditsSoFar, true);
			});
			break;
		case "LLIronSourceIsVideoAvailable":
			return videoCallbacks != null;
		case "LLIronSourceIsInterstitialAvailable":
			return interstitialCallbacks != null;
		case "LLIronSourceShowVideoAd":
			Console.WriteLine("ad: rewarded video opened");
			PlayerLoop.Post(() =>
			{
				videoCallbacks[0].Invoke(true);
				Console.WriteLine("ad: rewarded video watched to the end");
				videoCallbacks[2].Invoke(true);
			});
			break;
		case "LLIronSourceShowInterstitial":
			Console.WriteLine("ad: interstitial shown");
			PlayerLoop.Post(() =>
			{
				interstitialCallbacks[0].Invoke(true);
				Console.WriteLine("ad: interstitial closed");
				interstitialCallbacks[1].Invoke();
			});
			break;
		case "LLIronSourceShowOfferwall":
			offerwallCredits += OFFER_CREDITS;
			int creditsInAll = offerwallCredits;
			Console.WriteLine("ad: offerwall shown, an offer completed for " + OFFER_CREDITS + " credits (" + creditsInAll + " in all)");
			PlayerLoop.Post(() =>
			{
				offerwallCallbacks[2].Invoke(true);
				offerwallCallbacks[1].Invoke(creditsInAll, false);
				Console.WriteLine("ad: offerwall closed");
				offerwallCallbacks[2].Invoke(false);
			});
			break;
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
