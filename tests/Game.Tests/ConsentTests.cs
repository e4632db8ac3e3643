using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ConsentTests
{
	private readonly List<string[]> popups = new List<string[]>();
	private readonly List<LLAndroidJavaCallback[]> buttons = new List<LLAndroidJavaCallback[]>();
	private readonly List<bool> adsConsent = new List<bool>();
	private readonly List<bool> analyticsConsent = new List<bool>();
	private LLAndroidJavaCallback eeaAnswer;

	private object Device(string className, string member, bool isStatic, Type returnType, object[] args)
	{
		if (member == "LLActivityShowPopup")
		{
			popups.Add((string[])args[4]);
			buttons.Add((LLAndroidJavaCallback[])args[6]);
		}
		else if (member == "LLIronSourceSetUserConsent")
		{
			adsConsent.Add((bool)args[0]);
		}
		else if (member == "LLFirebaseSetUserConsent")
		{
			analyticsConsent.Add((bool)args[0]);
		}
		else if (member == "LLEEALocationManagerRequestLocation")
		{
			eeaAnswer = (LLAndroidJavaCallback)args[args.Length - 1];
		}
		return null;
	}

	private void Press(string label)
	{
		int popup = popups.Count - 1;
		buttons[popup][Array.IndexOf(popups[popup], label)].Invoke();
	}

	private List<PrivacyPluginResponse> Launch(bool keepPrefs)
	{
		Engine.Begin(keepPrefs);
		AndroidJavaObject.JavaSide = Device;
		List<PrivacyPluginResponse> responses = new List<PrivacyPluginResponse>();
		SingletonMonoBehaviour<LLPrivacyManager>.Instance.Initialize(responses.Add);
		PlayerLoop.Run(0.5f);
		return responses;
	}

	[Fact]
	public void FirstOfflineLaunchAsksTermsThenConsentAndTheAnswerIsKeptForLaterLaunches()
	{
		List<PrivacyPluginResponse> responses = Launch(false);
		Assert.Single(popups);
		Assert.Empty(responses);

		Press("ACCEPT");
		Assert.Equal(2, popups.Count);
		Assert.Empty(responses);
		Press("Deny");
		Assert.Equal(new[] { PrivacyPluginResponse.AppInitializationAvailable }, responses);
		Assert.Equal(new[] { false }, adsConsent);
		Assert.Equal(new[] { false }, analyticsConsent);

		responses = Launch(true);
		Assert.Equal(2, popups.Count);
		Assert.Equal(new[] { PrivacyPluginResponse.AppInitializationAvailable }, responses);
		Assert.Equal(new[] { false, false }, adsConsent);
		Assert.Equal(new[] { false, false }, analyticsConsent);
		Assert.True(SingletonMonoBehaviour<LLPrivacyManager>.Instance.IsPrivacyButtonAvailable);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OnlineLaunchOutsideTheEeaStartsWithConsentAndNoPopups()
	{
		Engine.Begin();
		Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		AndroidJavaObject.JavaSide = Device;
		List<PrivacyPluginResponse> responses = new List<PrivacyPluginResponse>();
		SingletonMonoBehaviour<LLPrivacyManager>.Instance.Initialize(responses.Add);
		PlayerLoop.Run(0.5f);
		Assert.Empty(responses);

		eeaAnswer.Invoke(false);

		Assert.Equal(new[] { PrivacyPluginResponse.AppInitializationAvailable }, responses);
		Assert.Equal(new[] { true }, adsConsent);
		Assert.Equal(new[] { true }, analyticsConsent);
		Assert.Empty(popups);
		Assert.False(SingletonMonoBehaviour<LLPrivacyManager>.Instance.IsPrivacyButtonAvailable);
	}
}
