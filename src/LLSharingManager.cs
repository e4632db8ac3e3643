using System;
using AOT;

public sealed class LLSharingManager
{
	private const string METHOD_INIT = "LLSharingInit";
	private const string METHOD_SHARE_ALL = "LLSharingShareAll";

	private delegate void LLSharingNativeDelegate(int result);

	public static event Action<int> OnShareComplete;
	public static event Action<int> OnShareDismiss;

	public static void Initialize()
	{
		LLAndroidJavaSingletone<LLSharingManager>.CallStatic(METHOD_INIT,
			LLAndroidJavaCallback.ProxyCallback(new Action<int>(ShareCompleted), -1f),
			LLAndroidJavaCallback.ProxyCallback(new Action<int>(ShareDismissed), -1f));
	}

	public static void ShareAll(string text, string url)
	{
		LLAndroidJavaSingletone<LLSharingManager>.CallStatic(METHOD_SHARE_ALL, text, url);
	}

	[MonoPInvokeCallback(typeof(LLSharingNativeDelegate))]
	private static void ShareCompleted(int result)
	{
		if (OnShareComplete != null)
		{
			OnShareComplete(result);
		}
	}

	[MonoPInvokeCallback(typeof(LLSharingNativeDelegate))]
	private static void ShareDismissed(int result)
	{
		if (OnShareDismiss != null)
		{
			OnShareDismiss(result);
		}
	}
}
