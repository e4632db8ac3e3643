using System;
using AOT;

public sealed class LLActivity
{
	private const string METHOD_SHOW_POPUP = "LLActivityShowPopup";
	private const string METHOD_SET_DEBUG_ENABLE = "LLActivitySetDebugEnable";
	private const string METHOD_SET_VISIBLE_STATE_CALLBACK = "LLActivitySetVisibleStateCallback";

	private delegate void LLActivityNativeDelegateState(bool isBackgroundEntered);

	private static event Action<bool> onChangeVisibleState;

	public static event Action<bool> OnChangeVisibleState
	{
		add
		{
			if (onChangeVisibleState == null)
			{
				LLAndroidJavaSingletone<LLActivity>.CallStatic(METHOD_SET_VISIBLE_STATE_CALLBACK,
					LLAndroidJavaCallback.ProxyCallback(new Action<bool>(ChangeVisibleState), -1f));
			}

			onChangeVisibleState += value;
		}
		remove
		{
			onChangeVisibleState -= value;
		}
	}

	public static void SetDebugEnable(bool isEnable)
	{
		LLAndroidJavaSingletone<LLActivity>.CallStatic(METHOD_SET_DEBUG_ENABLE, isEnable);
	}

	public static void ShowPopup(string header, string message, bool isCancelable, LLAndroidButtonOnPopup[] buttons = null)
	{
		int length = buttons == null ? 0 : buttons.Length;
		string[] labels = new string[length];
		int[] indexes = new int[length];
		LLAndroidJavaCallback[] callbacks = new LLAndroidJavaCallback[length];

		for (int i = 0; i < length; i++)
		{
			labels[i] = buttons[i].label;
			indexes[i] = (int)buttons[i].index;
			callbacks[i] = LLAndroidJavaCallback.ProxyCallback(buttons[i].clickCallback, -1f);
		}

		LLAndroidJavaSingletone<LLActivity>.CallStatic(METHOD_SHOW_POPUP, header, message, isCancelable, length, labels, indexes, callbacks);
	}

	[MonoPInvokeCallback(typeof(LLActivityNativeDelegateState))]
	private static void ChangeVisibleState(bool isBackgroundEntered)
	{
		if (onChangeVisibleState != null)
		{
			onChangeVisibleState(isBackgroundEntered);
		}
	}
}
