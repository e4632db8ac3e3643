using UnityEngine;

public static class BundlePrefix
{
	public static string PrefixInAppPurchaseID()
	{
		return Application.identifier + ".";
	}
}
