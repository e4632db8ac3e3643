/*
 * Schedules the game's daily reminder and daily-gift local notifications, and switches them on or
 * off from a stored player setting. Awake and each regain of focus call RecalculateNotifications,
 * which at most once per day moves on to the next message text in each rotation and then registers
 * or clears both notifications. Registering first cancels every notification under the type's key,
 * clamps the time to a window and queues up to fourteen daily copies with the platform plugin. The
 * on/off flag, both text indices and the last rotation date are stored in CustomPlayerPrefs.
 */
using System;
using UnityEngine;

public class NotificationManager : SingletonMonoBehaviour<NotificationManager>
{
	private const string DEBUG_NOTIFICATION_KEY = "Debug notification...";

	private const string DAILY_NOTIFICATION_KEY = "Daily notification";

	private const string DAILY_GIFT_NOTIFICATION_KEY = "Daily gift ready";

	private const int HOURS = 13;

	private const int MINUTIES = 45;

	private const int MAX_NOTIFUCATION_HOUR = 23;

	private const int MIN_NOTIFICATION_HOUR = 10;

	private HTTPRequestManager httpRequestManager;

	private string[] dailyTexts = new string[5]
	{
		"ui.notification.daily.text0",
		"ui.notification.daily.text1",
		"ui.notification.daily.text2",
		"ui.notification.daily.text3",
		"ui.notification.daily.text4"
	};

	private string[] dailyGiftTexts = new string[6]
	{
		"ui.notification.dailygift.text0",
		"ui.notification.dailygift.text1",
		"ui.notification.dailygift.text2",
		"ui.notification.dailygift.text3",
		"ui.notification.dailygift.text4",
		"ui.notification.dailygift.text5"
	};

	private string[] debugNotificationsText = new string[1]
	{
		"Debug message"
	};

	/// <summary>
	/// Defaults to enabled when nothing is stored. The setter saves the value and at once registers
	/// or clears both notification types, so enabling or disabling takes effect immediately.
	/// </summary>
	public bool IsNotificationsEnabled
	{
		get
		{
			return CustomPlayerPrefs.GetBool("Notification", true);
		}
		private set
		{
			CustomPlayerPrefs.SetBool("Notification", value, true);
			UpdateNotifications(value);
		}
	}

	private int DailyTextNumber
	{
		get
		{
			return CustomPlayerPrefs.GetInt("notify_daily_text_number", 0);
		}
		set
		{
			CustomPlayerPrefs.SetInt("notify_daily_text_number", value, true);
		}
	}

	private int DailyGiftTextNumber
	{
		get
		{
			return CustomPlayerPrefs.GetInt("notify_daily_gift_text_number", 0);
		}
		set
		{
			CustomPlayerPrefs.SetInt("notify_daily_gift_text_number", value, true);
		}
	}

	/// <summary>
	/// Starts as DateTime.MinValue, so the first RecalculateNotifications call always counts as a
	/// new day.
	/// </summary>
	private DateTime LastUpdateDate
	{
		get
		{
			return CustomPlayerPrefs.GetDateTime("notify_show_count", DateTime.MinValue);
		}
		set
		{
			CustomPlayerPrefs.SetDateTime("notify_show_count", value, true);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		RecalculateNotifications();
	}

	private void OnEnable()
	{
		GameManager.OnGameFocus += GameManager_OnGameFocus;
	}

	private void OnDisable()
	{
		GameManager.OnGameFocus -= GameManager_OnGameFocus;
	}

	public void Register()
	{
		EnableNotifications();
	}

	public void UpdateNotifications(bool isEnable)
	{
		if (isEnable)
		{
			RegisterDailyGift();
			RegisterDailyNotification();
		}
		else
		{
			ClearAllNotification(RidesNotificationType.DailyGift);
			ClearAllNotification(RidesNotificationType.Daily);
		}
	}

	/// <summary>
	/// Cancelling the key first makes registration a replacement: calling this again never stacks
	/// duplicates. Each of the repeatTime passes is one day after the previous one, and the text is
	/// fetched on each pass.
	/// </summary>
	public void RegisterNotification(RidesNotificationType type, DateTime fireDate, int repeatTime = 1, bool isRepeatEveryDay = false)
	{
		string notificationKey = ChoseKeyString(type);
		UnregisterLocalNotification(notificationKey);
		DateTime fireDate2 = ChoseDate(fireDate);
		for (int i = 0; i < repeatTime; i++)
		{
			string text = ChoseNotificationString(type);
			RegisterLocalNotification(notificationKey, text, text, fireDate2.AddDays(i), isRepeatEveryDay);
		}
	}

	public void EnableNotifications()
	{
		IsNotificationsEnabled = true;
	}

	public void DisableNotifications()
	{
		IsNotificationsEnabled = false;
		// Setting the date here means that after disabling, the texts do not rotate again until a
		// full day has passed.
		LastUpdateDate = DateTime.Now;
	}

	private void RecalculateNotifications()
	{
		ResetAppBadgeIcon();
		// TimeSpan.Days counts whole days, so 23 hours since the last update does not rotate. Each
		// index wraps around its array, for example a daily index of 4 becomes 5 and then resets
		// to 0.
		if ((DateTime.Now - LastUpdateDate).Days >= 1)
		{
			LastUpdateDate = DateTime.Now;
			DailyTextNumber++;
			if (DailyTextNumber >= dailyTexts.Length)
			{
				DailyTextNumber = 0;
			}
			DailyGiftTextNumber++;
			if (DailyGiftTextNumber >= dailyGiftTexts.Length)
			{
				DailyGiftTextNumber = 0;
			}
			UpdateNotifications(IsNotificationsEnabled);
		}
	}

	private string ChoseKeyString(RidesNotificationType type)
	{
		switch (type)
		{
		case RidesNotificationType.Debug:
			return "Debug notification...";
		case RidesNotificationType.Daily:
			return "Daily notification";
		case RidesNotificationType.DailyGift:
			return "Daily gift ready";
		default:
			return null;
		}
	}

	private void ResetAppBadgeIcon()
	{
	}

	private string ChoseNotificationString(RidesNotificationType type)
	{
		switch (type)
		{
		case RidesNotificationType.Debug:
			return debugNotificationsText.RandomObject();
		case RidesNotificationType.Daily:
			// The stored index picks the localisation key. RecalculateNotifications keeps it
			// within the array's bounds.
			return SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(dailyTexts[DailyTextNumber]);
		case RidesNotificationType.DailyGift:
			return SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(dailyGiftTexts[DailyGiftTextNumber]);
		default:
			return null;
		}
	}

	private void RegisterDailyGift()
	{
		// Fires one day after the last gift was claimed. Dropping the seconds turns 09:12:37 into
		// 09:12:00, and ChoseDate then moves that time to 10:00:00 because it falls before the
		// window opens.
		DateTime fireDate = SingletonMonoBehaviour<ProgressManager>.Instance.LastGiftDate.AddDays(1.0);
		fireDate = fireDate.AddSeconds(-fireDate.Second);
		RegisterNotification(RidesNotificationType.DailyGift, fireDate, 1, true);
	}

	private void RegisterDailyNotification()
	{
		RegisterNotification(RidesNotificationType.Daily, DateTime.Today.AddHours(13.0).AddMinutes(45.0), 1, true);
	}

	private void RegisterLocalNotification(string notificationKey, string notificationId, string alertBody, DateTime fireDate, bool isRepeatEveryDay)
	{
		// Nothing is scheduled while notifications are off or any string is empty, which covers
		// the null key or text returned for an unknown type.
		if (!string.IsNullOrEmpty(notificationKey) && !string.IsNullOrEmpty(notificationId) && !string.IsNullOrEmpty(alertBody) && IsNotificationsEnabled)
		{
			// A daily repeat is sent as fourteen separate occurrences. Past occurrences are
			// skipped: at 15:00 a 13:45 daily start skips today and queues the next thirteen days.
			int num = (!isRepeatEveryDay) ? 1 : 14;
			for (int i = 0; i < num; i++)
			{
				if (fireDate > DateTime.Now)
				{
					LLNotificationManager.ScheduleLocalNotification(notificationKey, notificationId, LLNotificationSettings.IconFileName(), Application.productName, alertBody, fireDate, 1);
				}
				fireDate = fireDate.AddDays(1.0);
			}
		}
	}

	private void UnregisterLocalNotification(string notificationKey)
	{
		if (!string.IsNullOrEmpty(notificationKey))
		{
			LLNotificationManager.CancelAllLocalNotification(notificationKey);
		}
	}

	private DateTime ChoseDate(DateTime nextNotificationTime)
	{
		// Times before 10:00 are moved to 10:00:00 on the same date. Other times keep their hour,
		// minute and second, so 14:20:35 stays as it is. Building a new DateTime also drops any
		// milliseconds.
		bool flag = nextNotificationTime.Hour > 23 || nextNotificationTime.Hour < 10;
		int day = (nextNotificationTime.Hour <= 23) ? nextNotificationTime.Day : (nextNotificationTime.Day + 1);
		int hour = (!flag) ? nextNotificationTime.Hour : 10;
		int minute = (!flag) ? nextNotificationTime.Minute : 0;
		int second = (!flag) ? nextNotificationTime.Second : 0;
		return new DateTime(nextNotificationTime.Year, nextNotificationTime.Month, day, hour, minute, second);
	}

	private void ClearAllNotification(RidesNotificationType type)
	{
		UnregisterLocalNotification(ChoseKeyString(type));
	}

	/// <summary>
	/// Running the recalculation on regaining focus lets a session left in the background pick up a
	/// day change.
	/// </summary>
	private void GameManager_OnGameFocus(bool isFocus)
	{
		if (isFocus)
		{
			RecalculateNotifications();
		}
	}
}
