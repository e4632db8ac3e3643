using System;
using AOT;

public sealed class LLTapdaqManager
{
	private const string METHOD_INIT = "LLTapdaqInit";
	private const string METHOD_IS_INTERSTITIAL_AVAILABLE = "LLTapdaqIsInterstitialAvailable";
	private const string METHOD_SHOW_INTERSTITIAL = "LLTapdaqShowInterstitial";

	private delegate void LLTapdaqNativeDelegateStatus(bool result);
	private delegate void LLTapdaqNativeDelegate();

	public static event Action<bool> OnTapdaqInterstitialShow;
	public static event Action OnTapdaqInterstitialFinish;

	public static bool IsInterstitialAvailable
	{
		get
		{
			return LLAndroidJavaSingletone<LLTapdaqManager>.CallStatic<bool>(METHOD_IS_INTERSTITIAL_AVAILABLE, LLTapdaqSettings.PlacementTag());
		}
	}

	public static void Initialize()
	{
		LLAndroidJavaSingletone<LLTapdaqManager>.CallStatic(METHOD_INIT,
			LLTapdaqSettings.AppID(), LLTapdaqSettings.ClientKey(),
			LLAndroidJavaCallback.ProxyCallback(new Action<bool>(InterstitialDidPresent), -1f),
			LLAndroidJavaCallback.ProxyCallback(new Action(InterstitialDidDismiss), -1f));
	}

	public static void ShowInterstitial()
	{
		if (IsInterstitialAvailable)
		{
			LLAndroidJavaSingletone<LLTapdaqManager>.CallStatic(METHOD_SHOW_INTERSTITIAL, LLTapdaqSettings.PlacementTag());
		}
		else
		{
			InterstitialDidPresent(false);
		}
	}

	[MonoPInvokeCallback(typeof(LLTapdaqNativeDelegateStatus))]
	private static void InterstitialDidPresent(bool result)
	{
		if (OnTapdaqInterstitialShow != null)
		{
			OnTapdaqInterstitialShow(result);
		}
	}

	[MonoPInvokeCallback(typeof(LLTapdaqNativeDelegate))]
	private static void InterstitialDidDismiss()
	{
		if (OnTapdaqInterstitialFinish != null)
		{
			OnTapdaqInterstitialFinish();
		}
	}
}
