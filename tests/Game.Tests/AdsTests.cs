using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AdsTests
{
	private readonly List<string> shown = new List<string>();
	private LLAndroidJavaCallback[] video;
	private LLAndroidJavaCallback[] interstitial;
	private bool adReady;
	private bool watchedToEnd;

	private object AdNetwork(string className, string member, bool isStatic, Type returnType, object[] args)
	{
		switch (member)
		{
			case "LLIronSourceSetVideoCallbacks":
				video = Array.ConvertAll(args, a => (LLAndroidJavaCallback)a);
				break;
			case "LLIronSourceSetInterstitialCallbacks":
				interstitial = Array.ConvertAll(args, a => (LLAndroidJavaCallback)a);
				break;
			case "LLIronSourceShowVideoAd":
				shown.Add("video");
				video[0].Invoke(true);
				video[2].Invoke(watchedToEnd);
				break;
			case "LLIronSourceShowInterstitial":
				shown.Add("interstitial");
				interstitial[0].Invoke(true);
				interstitial[1].Invoke();
				break;
		}
		return member.StartsWith("LLIronSourceIs") ? (object)adReady : null;
	}

	[Fact]
	public void RewardedVideoPaysOnlyWhenAnAdWasReadyAndWatchedToTheEnd()
	{
		Engine.StartGame();
		AndroidJavaObject.JavaSide = AdNetwork;
		AdvertisingManager ads = SingletonMonoBehaviour<AdvertisingManager>.Instance;
		List<string> results = new List<string>();

		ads.ShowVideo(watched => results.Add("none " + watched));
		adReady = true;
		ads.ShowVideo(watched => results.Add("skipped " + watched));
		Assert.True(ads.IsVideoShowing);
		ads.ShowVideo(watched => results.Add("while showing " + watched));
		PlayerLoop.Run(0.2f);
		watchedToEnd = true;
		ads.ShowVideo(watched => results.Add("watched " + watched));
		PlayerLoop.Run(0.2f);

		Assert.Equal(new[] { "none False", "while showing False", "skipped False", "watched True" }, results);
		Assert.Equal(new[] { "video", "video" }, shown);
		Assert.Equal(1, ads.VideoWatchCount);
		Assert.False(ads.IsVideoShowing);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void InterstitialsStopOnceNoAdsIsBought()
	{
		Engine.StartGame();
		AndroidJavaObject.JavaSide = AdNetwork;
		AdvertisingManager ads = SingletonMonoBehaviour<AdvertisingManager>.Instance;
		StoreItem noAds = SingletonMonoBehaviour<ShopManager>.Instance.GetStoreItemByID(ShopItemID.NO_ADS);
		adReady = true;

		ads.ShowInterstitial();
		Assert.False(ads.IsInterstitialShowing);
		LLStoreManager.PurchaseCompleted(noAds.BundleShopItemID, "t1", (int)LLTransactionState.Purchased, (int)LLPurchaseValidationState.Valid, "{}", "sig");
		ads.ShowInterstitial();
		ads.ShowBanner();

		Assert.Equal(new[] { "interstitial" }, shown);
		Assert.Equal(1, ads.InterstitialWatchCount);
		Assert.True(SingletonMonoBehaviour<ProgressManager>.Instance.NoAdsBought);
	}

	[Fact]
	public void WatchedVideoClaimsTheVideoCardWhichThenPaysItsTankCards()
	{
		ProgressManager progress = Engine.StartGame();
		CardsManager cards = Engine.Make<CardsManager>("totalUpgradeCardsCount", 3, "videoUpgradeCardsCount", 1, "weaponUpgradeChance", 1f, "tankUpgradeCardsCount", 5);
		Engine.Raise(typeof(GameManager), "OnGameLoaded");
		UpgradeCardInfo videoCard = cards.UpgradeCardInfos[0];
		AndroidJavaObject.JavaSide = AdNetwork;
		List<CardState> results = new List<CardState>();

		cards.TryGetUpgradeCard(videoCard, results.Add);
		adReady = true;
		watchedToEnd = true;
		cards.TryGetUpgradeCard(videoCard, results.Add);
		PlayerLoop.Run(0.2f);
		cards.GetReward();

		Assert.Equal(new[] { CardState.Claimed }, results);
		Assert.Equal(new[] { "video" }, shown);
		Assert.Equal(5, progress.GetTankCardsCount(TankType.Abrams));
	}

	// Shows an ad on a device past the tutorial whose player set sounds and music in the settings ("Sounds": 0, "Music": 0), once the start has applied them.
	private static void ShowAdOnDevice(string device, string settings, Action<AdvertisingManager> show, Action check)
	{
		GarageTests.OnDevice(device, "\"Battles\": 2, " + settings, string.Empty, menu =>
		{
			PlayerLoop.Run(1f);
			show(SingletonMonoBehaviour<AdvertisingManager>.Instance);
			PlayerLoop.Run(0.2f);
			check();
		});
	}

	[Fact]
	public void AVideoAdLeavesTheSoundsThatThePlayerTurnedOffSilent()
	{
		ShowAdOnDevice("ads-video-sounds-off", "\"Sounds\": 0", ads => ads.ShowVideo(), () =>
		{
			Assert.Equal(1, SingletonMonoBehaviour<AdvertisingManager>.Instance.VideoWatchCount);
			Assert.Equal(1f, SoundsManager.GetCategoryVolume("Music"));
			Assert.Equal(0f, SoundsManager.GetCategoryVolume("Sounds"));
			Assert.Equal(0f, SoundsManager.GetCategoryVolume("UI"));
		});
	}

	[Fact]
	public void AnInterstitialLeavesTheSoundsThatThePlayerTurnedOffSilent()
	{
		ShowAdOnDevice("ads-interstitial-sounds-off", "\"Sounds\": 0", ads => ads.ShowInterstitial(), () =>
		{
			Assert.Equal(1, SingletonMonoBehaviour<AdvertisingManager>.Instance.InterstitialWatchCount);
			Assert.Equal(1f, SoundsManager.GetCategoryVolume("Music"));
			Assert.Equal(0f, SoundsManager.GetCategoryVolume("Sounds"));
			Assert.Equal(0f, SoundsManager.GetCategoryVolume("UI"));
		});
	}

	[Fact]
	public void AVideoAdLeavesTheMusicAndItsRadioThatThePlayerTurnedOffSilent()
	{
		ShowAdOnDevice("ads-video-music-off", "\"Music\": 0", ads => ads.ShowVideo(), () =>
		{
			Assert.Equal(1, SingletonMonoBehaviour<AdvertisingManager>.Instance.VideoWatchCount);
			Assert.Equal(0f, SoundsManager.GetCategoryVolume("Music"));
			Assert.Equal(0f, SoundsManager.GetCategoryVolume("RadioMusic"));
			Assert.Equal(1f, SoundsManager.GetCategoryVolume("Sounds"));
		});
	}
}
