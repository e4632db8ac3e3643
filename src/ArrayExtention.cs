using System.Collections.Generic;

public static class ArrayExtention
{
	public static T RandomObject<T>(this IList<T> list)
	{
		if (list == null || list.Count == 0)
		{
			return default(T);
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static T FirstObject<T>(this IList<T> list)
	{
		return list == null || list.Count == 0 ? default(T) : list[0];
	}

	public static T LastObject<T>(this IList<T> list)
	{
		return list == null || list.Count == 0 ? default(T) : list[list.Count - 1];
	}
}
