public static class ObjectExtension
{
	public static bool IsNull<T>(this T obj) where T : class
	{
		UnityEngine.Object unityObject = obj as UnityEngine.Object;
		return ReferenceEquals(obj, null) || (!ReferenceEquals(unityObject, null) && unityObject == null);
	}
}
