public sealed class LLSocialGPGS
{
	private const string METHOD_ACTIVATE = "LLSocialGPGSActivate";

	private static bool isActivated;

	public static void Activate()
	{
		if (!isActivated)
		{
			isActivated = true;
			LLAndroidJavaSingletone<LLSocialGPGS>.CallStatic(METHOD_ACTIVATE);
		}
	}
}
