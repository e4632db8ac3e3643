using System;
using UnityEngine;

public class AdvertisingManager : SingletonMonoBehaviour<AdvertisingManager>
{
	private const string METHOD_GET_ADVERTISING_ID = "LLAdvertisingGetAdvertisingId";
	private const string VIDEO_WATCH_COUNT_KEY = "video_watch_count";
	private const string INTERSTITIAL_WATCH_COUNT_KEY = "interstitial_watch_count";

	public static event Action OnVideoAdStart;
	public static event Action<bool> OnVideoAdFinish;
	public static event Action OnInterstitialAdStart;
	public static event Action<bool> OnInterstitialAdFinish;
	public static event Action<int> OnOfferwallRewardReady;

	private Action<bool> videoCallback;
	private string advertisingId;

	public string VideoType
	{
		get;
		set;
	}

	public bool IsVideoShowing
	{
		get;
		private set;
	}

	public bool IsInterstitialShowing
	{
		get;
		private set;
	}

	public bool IsOfferwallShowing
	{
		get;
		private set;
	}

	public bool IsTapdaqAvailable
	{
		get
		{
			return LLTapdaqManager.IsInterstitialAvailable;
		}
	}

	public int VideoWatchCount
	{
		get { return CustomPlayerPrefs.GetInt(VIDEO_WATCH_COUNT_KEY, 0); }
		private set { CustomPlayerPrefs.SetInt(VIDEO_WATCH_COUNT_KEY, value); }
	}

	public int InterstitialWatchCount
	{
		get { return CustomPlayerPrefs.GetInt(INTERSTITIAL_WATCH_COUNT_KEY, 0); }
		private set { CustomPlayerPrefs.SetInt(INTERSTITIAL_WATCH_COUNT_KEY, value); }
	}

	public string AdvertisingId
	{
		get
		{
			if (string.IsNullOrEmpty(advertisingId))
			{
				advertisingId = LLAndroidJavaSingletone<AdvertisingManager>.CallStatic<string>(METHOD_GET_ADVERTISING_ID) ?? string.Empty;
			}

			return advertisingId;
		}
	}

	public int TankOfferGroupNumber
	{
		get
		{
			return RemoteSettings.GetInt(AnalyticsKeys.RemoteSettingsKeys.REMOTE_UPGRADE_PACK, AnalyticsKeys.RemoteSettingsKeys.REMOTE_UPGRADE_PACK_DEFAULT);
		}
	}

	private bool IsNoAds
	{
		get
		{
			return SingletonMonoBehaviour<ProgressManager>.Instance.NoAdsBought;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		LLIronSourceManager.Initialize();
	}

	private void OnEnable()
	{
		LLIronSourceManager.OnIronSourceVideoShow += LLIronSourceManager_OnIronSourceVideoShow;
		LLIronSourceManager.OnIronSourceVideoFinish += LLIronSourceManager_OnIronSourceVideoFinish;
		LLIronSourceManager.OnIronSourceInterstitialShow += LLIronSourceManager_OnIronSourceInterstitialShow;
		LLIronSourceManager.OnIronSourceInterstitialFinish += LLIronSourceManager_OnIronSourceInterstitialFinish;
		LLIronSourceManager.OnIronSourceOfferwallCreditsReceived += LLIronSourceManager_OnIronSourceOfferwallCreditsReceived;
		LLIronSourceManager.OnIronSourceOfferwallShow += LLIronSourceManager_OnIronSourceOfferwallShow;
	}

	private void OnDisable()
	{
		LLIronSourceManager.OnIronSourceVideoShow -= LLIronSourceManager_OnIronSourceVideoShow;
		LLIronSourceManager.OnIronSourceVideoFinish -= LLIronSourceManager_OnIronSourceVideoFinish;
		LLIronSourceManager.OnIronSourceInterstitialShow -= LLIronSourceManager_OnIronSourceInterstitialShow;
		LLIronSourceManager.OnIronSourceInterstitialFinish -= LLIronSourceManager_OnIronSourceInterstitialFinish;
		LLIronSourceManager.OnIronSourceOfferwallCreditsReceived -= LLIronSourceManager_OnIronSourceOfferwallCreditsReceived;
		LLIronSourceManager.OnIronSourceOfferwallShow -= LLIronSourceManager_OnIronSourceOfferwallShow;
	}

	public void ShowVideo(Action<bool> callback = null)
	{
		if (IsVideoShowing || !LLIronSourceManager.IsVideoAvailable)
		{
			CustomDebug.Log("Video is not available: " + VideoType);

			if (callback != null)
			{
				callback(false);
			}

			return;
		}

		videoCallback = callback;
		IsVideoShowing = true;
		LLIronSourceManager.ShowVideo();
	}

	public void ShowInterstitial()
	{
		if (IsNoAds || IsVideoShowing || IsInterstitialShowing || !LLIronSourceManager.IsInterstitialAvailable)
		{
			return;
		}

		IsInterstitialShowing = true;
		LLIronSourceManager.ShowInterstitial();
	}

	public void ShowBanner()
	{
		if (!IsNoAds)
		{
			LLIronSourceManager.ShowBanner();
		}
	}

	public void HideBanner()
	{
		LLIronSourceManager.HideBanner();
	}

	public void ShowOfferwall()
	{
		if (LLIronSourceManager.IsOfferwallAvailable)
		{
			LLIronSourceManager.ShowOfferwall();
		}
	}

	public void ShowCrossPromo()
	{
		if (!IsNoAds && IsTapdaqAvailable)
		{
			LLTapdaqManager.ShowInterstitial();
		}
	}

	private void FinishVideo(bool isWatched)
	{
		IsVideoShowing = false;

		if (isWatched)
		{
			VideoWatchCount++;
		}

		Action<bool> callback = videoCallback;
		videoCallback = null;

		if (callback != null)
		{
			callback(isWatched);
		}

		if (OnVideoAdFinish != null)
		{
			OnVideoAdFinish(isWatched);
		}
	}

	private void LLIronSourceManager_OnIronSourceVideoShow(bool result)
	{
		if (!result)
		{
			FinishVideo(false);
		}
		else if (OnVideoAdStart != null)
		{
			OnVideoAdStart();
		}
	}

	private void LLIronSourceManager_OnIronSourceVideoFinish(bool isWatched)
	{
		FinishVideo(isWatched);
	}

	private void LLIronSourceManager_OnIronSourceInterstitialShow(bool result)
	{
		if (result)
		{
			InterstitialWatchCount++;

			if (OnInterstitialAdStart != null)
			{
				OnInterstitialAdStart();
			}
		}
		else
		{
			FinishInterstitial(false);
		}
	}

	private void LLIronSourceManager_OnIronSourceInterstitialFinish()
	{
		FinishInterstitial(true);
	}

	private void FinishInterstitial(bool isShown)
	{
		IsInterstitialShowing = false;

		if (OnInterstitialAdFinish != null)
		{
			OnInterstitialAdFinish(isShown);
		}
	}

	private void LLIronSourceManager_OnIronSourceOfferwallShow(bool isShown)
	{
		IsOfferwallShowing = isShown;
	}

	private void LLIronSourceManager_OnIronSourceOfferwallCreditsReceived(int credits)
	{
		if (OnOfferwallRewardReady != null)
		{
			OnOfferwallRewardReady(credits);
		}
	}
}
