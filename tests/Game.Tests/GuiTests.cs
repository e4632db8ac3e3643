using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GuiTests
{
	private static tk2dUIItem Button(Component owner)
	{
		return Battle.Child(owner, "button").gameObject.AddComponent<tk2dUIItem>();
	}

	[Fact]
	public void PopupsShowByTypeStackAndCancelLeadsBackToPause()
	{
		Engine.Begin();
		ConfirmationPopup confirmation = Battle.Prefab<ConfirmationPopup>("ConfirmationPopup", "typePopup", PopupType.Confirmation);
		Engine.Set(confirmation, "cancelButton", Button(confirmation), "exitButton", Button(confirmation));
		GUIPopup pause = Battle.Prefab<GUIPopup>("PausePopup", "typePopup", PopupType.PausePopup);
		TweenScale tween = pause.gameObject.AddComponent<TweenScale>();
		Engine.Set(tween, "beginScale", Vector3.zero, "endScale", Vector3.one, "duration", 0.5f);
		pause.TweensData.Add(new GUIControl.TweenData { tween = tween });
		Engine.Make<GUIPopupManager>("popups", new List<GUIPopup> { confirmation, pause });
		List<GUIPopup> shown = new List<GUIPopup>();
		List<GUIPopup> closed = new List<GUIPopup>();
		Action<GUIPopup> onShow = shown.Add;
		Action<GUIPopup> onClose = closed.Add;
		GUIPopup.OnShow += onShow;
		GUIPopup.OnHideActivePopup += onClose;
		try
		{
			GUIPopup first = GUIManager.ShowPopup(PopupType.Confirmation);
			Assert.IsType<ConfirmationPopup>(first);
			Assert.NotSame(confirmation, first);
			Assert.Equal(PopupType.Confirmation, GUIManager.AcivePopupType);
			PlayerLoop.Run(0.1f);

			((tk2dUIItem)Engine.Get(first, "cancelButton")).SimulateClick();
			GUIPopup second = GUIManager.ActivePopup;
			Assert.Equal(PopupType.PausePopup, second.TypePopup);
			PlayerLoop.Run(0.25f);
			Assert.InRange(second.transform.localScale.x, 0.2f, 0.8f);
			PlayerLoop.Run(0.5f);
			Assert.Equal(Vector3.one, second.transform.localScale);
			Assert.False(first.gameObject.activeSelf);
			Assert.Equal(new[] { first, second }, shown);
			Assert.Equal(new[] { first }, closed);

			Assert.Same(first, GUIManager.ShowAdditionalPopup(PopupType.Confirmation));
			Assert.Same(first, GUIManager.ActivePopup);
			first.Hide();
			Assert.Same(second, GUIManager.ActivePopup);

			GUIManager.ClearPopups();
			PlayerLoop.Run(0.6f);
			Assert.Null(GUIManager.ActivePopup);
			Assert.Equal(PopupType.None, GUIManager.AcivePopupType);
			Assert.False(second.gameObject.activeSelf);
			Assert.Equal(Vector3.zero, second.transform.localScale);

			Assert.Null(GUIManager.ShowPopup(PopupType.RateUsPopup));
			Assert.Contains(Engine.Errors, e => e.Contains("RateUsPopup"));
		}
		finally
		{
			GUIPopup.OnShow -= onShow;
			GUIPopup.OnHideActivePopup -= onClose;
		}
	}

	[Fact]
	public void GameStatesSwitchScreensAndBackReturnsThroughHistory()
	{
		Engine.Begin();
		GUIScreen room = Battle.Prefab<GUIScreen>("RoomScreen", "type", ScreenType.Room);
		GUIScreen shop = Battle.Prefab<GUIScreen>("ShopScreen", "type", ScreenType.Shop);
		GUIScreenManager screens = Engine.Make<GUIScreenManager>("screens", new List<GUIScreen> { room, shop },
			"screensWithSwitchAnimation", new List<ScreenType> { ScreenType.Shop },
			"screensWithUniversalScreen", new List<ScreenType>(), "screensClearingHistory", new List<ScreenType>());
		GameManager game = Battle.Asleep<GameManager>();
		Battle.Raise(typeof(GameManager), "OnGameLoaded");
		Assert.False(GUIManager.IsInputEnabled);

		game.CurrentGameState = GameState.Room;
		PlayerLoop.Run(0.1f);
		GUIScreen first = screens.ActiveScreen;
		Assert.Equal(ScreenType.Room, first.Type);
		Assert.NotSame(room, first);
		Assert.Same(screens.transform, first.transform.parent);
		Assert.True(first.IsOpened);
		Assert.True(GUIManager.IsInputEnabled);

		game.CurrentGameState = GameState.Shop;
		PlayerLoop.Run(0.1f);
		Assert.Equal(ScreenType.Shop, screens.ActiveScreen.Type);
		Assert.True(first == null);

		screens.ShowPreviousScreen();
		PlayerLoop.Run(0.1f);
		Assert.Equal(ScreenType.Room, screens.ActiveScreen.Type);
		Assert.True(screens.ActiveScreen.IsOpened);

		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DelayedCallsRunOnceAfterTheirDelayUnlessCancelledOrOwnerGone()
	{
		Engine.Begin();
		GUIManager.InputDisable("loader");
		GUIManager.InputEnableAfterDelay(0.5f, "loader");
		GameObject owner = new GameObject("owner");
		int ownerCalls = 0;
		int cancelledCalls = 0;
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(owner, () => ownerCalls++, 0.3f);
		SchedulerTask cancelled = SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => cancelledCalls++, 0.1f);
		SingletonMonoBehaviour<Scheduler>.Instance.UnscheduleTask(cancelled);

		PlayerLoop.Run(0.4f);
		Assert.False(GUIManager.IsInputEnabled);
		Assert.Equal(1, ownerCalls);
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(owner, () => ownerCalls++, 0.1f);
		UnityEngine.Object.Destroy(owner);
		PlayerLoop.Run(0.2f);
		Assert.True(GUIManager.IsInputEnabled);
		Assert.Equal(1, ownerCalls);
		Assert.Equal(0, cancelledCalls);
	}

	[Fact]
	public void TheSplashShowsTheLoaderImagesPixelsNotABlankTextureOfItsSize()
	{
		string device = Path.Combine(Application.persistentDataPath, "splash-device");
		if (Directory.Exists(device))
		{
			Directory.Delete(device, true);
		}
		Directory.CreateDirectory(device);
		File.WriteAllText(Path.Combine(device, "playerprefs.json"), "{\"ints\": {\"was_privacy_popups_shown\": 1, \"is_user_consent_available\": 1, \"Battles\": 2}, \"floats\": {}, \"strings\": {}}");
		// The start up to the main menu, which shows before the splash fades.
		StartTests.Launch(device, () =>
		{
			GUISplashLoader loader = (GUISplashLoader)Engine.Get(SingletonMonoBehaviour<GUIManager>.Instance, "splashLoader");
			Texture2D texture = (Texture2D)((tk2dSpriteFromTexture)Engine.Get(loader, "splashSprite")).texture;
			Assert.Equal(new Vector2(1920f, 1080f), new Vector2(texture.width, texture.height));
			// loader_1920x1080.png is an opaque black image: each pixel is read from it, where a texture left unfilled is transparent.
			Assert.Equal(Color.black, texture.GetPixel(0, 0));
			Assert.Equal(Color.black, texture.GetPixel(1919, 1079));
		});
	}

	[Fact]
	public void APopupShownWhileTheGameIsPausedStaysAtItsStartAndScalesInWhenTimeRunsAgain()
	{
		Engine.Begin();
		GUIPopup pause = Battle.Prefab<GUIPopup>("PausePopup", "typePopup", PopupType.PausePopup);
		TweenScale tween = pause.gameObject.AddComponent<TweenScale>();
		Engine.Set(tween, "beginScale", Vector3.zero, "endScale", Vector3.one, "duration", 0.5f);
		pause.TweensData.Add(new GUIControl.TweenData { tween = tween });
		Engine.Make<GUIPopupManager>("popups", new List<GUIPopup> { pause });
		Time.timeScale = 0f;
		GUIPopup popup = GUIManager.ShowPopup(PopupType.PausePopup);
		PlayerLoop.Run(0.2f);
		Assert.Equal(Vector3.zero, popup.transform.localScale);

		Time.timeScale = 1f;
		PlayerLoop.Run(0.25f);
		Assert.InRange(popup.transform.localScale.x, 0.2f, 0.8f);
		PlayerLoop.Run(0.5f);
		Assert.Equal(Vector3.one, popup.transform.localScale);
	}

	[Fact]
	public void APerfectShotShownRightAfterAHitStaysItsFullTimeAndIsNotHiddenWithTheHit()
	{
		Engine.Begin();
		GameObject go = new GameObject("PositiveFeedback");
		go.SetActive(false);
		PositiveFeedback feedback = go.AddComponent<PositiveFeedback>();
		Engine.Set(feedback, "comboGameObject", Battle.Child(feedback, "combo").gameObject, "tweenScale", Battle.Child(feedback, "feedback").gameObject.AddComponent<TweenScale>(),
			"comboSliceSprite", Battle.Child(feedback, "comboSlice").gameObject.AddComponent<tk2dSlicedSprite>(), "retinaMultipleElements", new GameObject[0]);
		foreach (string animation in new[] { "perfectShotAnimation", "hitAnimation", "criticalHitAnimation", "toughNutAnimation", "doubleKillAnimation", "tripleKillAnimation" })
		{
			Engine.Set(feedback, animation, Battle.Child(feedback, animation).gameObject.AddComponent<Spine.Unity.SkeletonAnimation>());
		}
		go.SetActive(true);
		PlayerLoop.Step(0.02f);
		GameObject hit = ((Component)Engine.Get(feedback, "hitAnimation")).gameObject;
		GameObject perfectShot = ((Component)Engine.Get(feedback, "perfectShotAnimation")).gameObject;

		feedback.StartAnimationFeedback(PositiveFeedbackType.Hit);
		Assert.True(hit.activeSelf);
		PlayerLoop.Run(0.3f);
		feedback.StartAnimationFeedback(PositiveFeedbackType.PerfectShot);
		Assert.False(hit.activeSelf);
		PlayerLoop.Run(0.3f);
		Assert.True(perfectShot.activeSelf);
		PlayerLoop.Run(0.3f);
		Assert.False(perfectShot.activeSelf);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}
}
