public sealed class LLApplicationStateRegister
{
	private const string METHOD_INIT = "LLApplicationStateRegisterInit";

	private static bool isInitialized;

	public static void Initialize()
	{
		if (!isInitialized)
		{
			isInitialized = true;
			LLAndroidJavaSingletone<LLApplicationStateRegister>.CallStatic(METHOD_INIT);
		}
	}
}
