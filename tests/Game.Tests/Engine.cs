using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Engine
{
	public static readonly List<string> Errors = new List<string>();

	[ModuleInitializer]
	internal static void Init()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", path);
		AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
		{
			try
			{
				Directory.Delete(path, true);
			}
			catch (IOException)
			{
			}
		};
		Application.logMessageReceived += (text, stack, type) =>
		{
			// GameCenterManager logs it when the game service has nothing kept for the player yet (a new device).
			if ((type == LogType.Error || type == LogType.Exception) && text != "Wrong achievements parsing!")
			{
				Errors.Add(text);
			}
		};
	}

	public static readonly WeaponUpgradeInfo[] Upgrades =
	{
		new WeaponUpgradeInfo { Level = 1 },
		new WeaponUpgradeInfo { Level = 2, EnoughCardCount = 5, EnoughMoney = 100 },
		new WeaponUpgradeInfo { Level = 3, EnoughCardCount = 10, EnoughMoney = 300 }
	};

	public static void Begin(bool keepPrefs = false)
	{
		PlayerLoop.Reset();
		if (keepPrefs)
		{
			Application.SetPersistentDataPath(Application.persistentDataPath);
		}
		else
		{
			PlayerPrefs.DeleteAll();
			File.Delete(Path.Combine(Application.persistentDataPath, "game-service.json"));
		}
		Application.SetInternetReachability(NetworkReachability.NotReachable);
		AndroidJavaObject.JavaSide = null;
		Social.Active = null;
		LLStoreManager.OwnedSubsLoaded(null);
		LLFirebaseManager.SetUserConsent(true);
		LLFacebookManager.SetUserConsent(true);
		LLIronSourceManager.SetUserConsent(true);
		LLTapjoyManager.SetUserConsent(true);
		Errors.Clear();
	}

	public static ProgressManager StartGame(bool keepPrefs = false)
	{
		Begin(keepPrefs);
		GameObject shop = new GameObject("ShopManager");
		shop.SetActive(false);
		Add<ShopManager>(shop, "weeklySubscriptionStoreItem", Child<SubscriptionStoreItem>(shop, "shopItemID", ShopItemID.SUBSCRIPTION_WEEKLY),
			"monthlySubscriptionStoreItem", Child<SubscriptionStoreItem>(shop, "shopItemID", ShopItemID.SUBSCRIPTION_MONTHLY),
			"yearlySubscriptionStoreItem", Child<SubscriptionStoreItem>(shop, "shopItemID", ShopItemID.SUBSCRIPTION_YEARLY));
		Child<CoinStoreItem>(shop, "shopItemID", ShopItemID.COINS_M, "coinsReward", 1000, "coinsBonusReward", 100);
		Child<NoAdsStoreItem>(shop, "shopItemID", ShopItemID.NO_ADS);
		shop.SetActive(true);
		GUIWeapon bigShot = Make<GUIWeapon>("type", WeaponType.BigShot, "weaponName", "BigShot", "enoughCardsForLevel", Upgrades);
		GUIWeapon nuke = Make<GUIWeapon>("type", WeaponType.Nuke, "weaponName", "Nuke", "enoughCardsForLevel", Upgrades);
		GUIWeapon railgun = Make<GUIWeapon>("type", WeaponType.Railgun, "weaponName", "Railgun", "enoughCardsForLevel", Upgrades);
		GUITank abrams = Make<GUITank>("type", TankType.Abrams, "tankName", "Abrams", "enoughCardsForLevel", Upgrades, "levelCount", 3);
		GameObject koalitsia = new GameObject("Koalitsia");
		koalitsia.SetActive(false);
		GUITank koalitsiaTank = Add<GUITank>(koalitsia, "type", TankType.Koalitsia, "tankName", "Koalitsia", "enoughCardsForLevel", Upgrades, "levelCount", 3);
		Add<TankStoreItem>(koalitsia, "shopItemID", ShopItemID.TANK_KOALITSIA, "priceCoins", 300, "canBuyForCoins", true);
		koalitsia.SetActive(true);
		List<WeaponType> none = new List<WeaponType>();
		Make<ContentManager>("allTanks", new List<GUITank> { abrams, koalitsiaTank }, "allWeapons", new[] { bigShot, nuke, railgun },
			"allTanksLevels", new string[0], "allChestsInfo", new List<ChestInfo>(), "commonWeapons", none, "typeOne", none, "typeTwo", none,
			"typeThree", none, "typeOnlyInGame", none, "tankWeaponsInfos", new[]
			{
				new TankWeaponsInfo { TankType = TankType.Abrams, weaponTypes = new[] { WeaponType.BigShot, WeaponType.Nuke } },
				new TankWeaponsInfo { TankType = TankType.Koalitsia, weaponTypes = new[] { WeaponType.Railgun } }
			});
		ProgressManager progress = Make<ProgressManager>("startOpenedWeaponTypes", new List<WeaponType> { WeaponType.BigShot },
			"startOpenedTankTypes", new List<TankType> { TankType.Abrams });
		PlayerLoop.Step(1f / 60f);
		return progress;
	}

	public static T Make<T>(params object[] fields) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T component = Add<T>(go, fields);
		go.SetActive(true);
		return component;
	}

	public static T Add<T>(GameObject inactive, params object[] fields) where T : Component
	{
		T component = inactive.AddComponent<T>();
		Set(component, fields);
		return component;
	}

	public static T Child<T>(GameObject parent, params object[] fields) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = parent.transform;
		return Add<T>(go, fields);
	}

	public static void Raise(Type type, string eventName, params object[] args)
	{
		Delegate handler = (Delegate)type.GetField(eventName, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		if (handler != null)
		{
			handler.DynamicInvoke(args);
		}
	}

	public static void Set(object target, params object[] fields)
	{
		for (int i = 0; i < fields.Length; i += 2)
		{
			FieldInfo field = null;
			for (Type t = target.GetType(); field == null && t != null; t = t.BaseType)
			{
				field = t.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			field.SetValue(target, fields[i + 1]);
		}
	}

	public static object Get(object target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null)
			{
				return field.GetValue(target);
			}
		}
		return null;
	}
}
