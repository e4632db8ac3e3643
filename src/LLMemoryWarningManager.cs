using System;

public sealed class LLMemoryWarningManager
{
	private const string METHOD_REGISTER = "LLMemoryWarningRegister";

	public static void RegisterMemoryWarning(Action callback)
	{
		LLAndroidJavaSingletone<LLMemoryWarningManager>.CallStatic(METHOD_REGISTER, LLAndroidJavaCallback.ProxyCallback(callback, -1f));
	}
}
