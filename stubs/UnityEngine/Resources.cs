// Stand-in for UnityEngine.Resources: assets registered by path (Register is the stand-in's own API) answer Load.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Resources
	{
		private static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);

		public static void Register(string path, Object asset)
		{
			List<Object> list;
			if (!assets.TryGetValue(Normalize(path), out list))
			{
				assets[Normalize(path)] = list = new List<Object>();
			}
			list.Remove(asset);
			list.Insert(0, asset);
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			List<Object> list;
			if (path != null && assets.TryGetValue(Normalize(path), out list))
			{
				foreach (Object asset in list)
				{
					if (asset && systemTypeInstance.IsInstanceOfType(asset))
					{
						return asset;
					}
				}
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		internal static void Clear()
		{
			assets.Clear();
		}

		private static string Normalize(string path)
		{
			return path.Replace('\\', '/').Trim('/');
		}
	}
}
