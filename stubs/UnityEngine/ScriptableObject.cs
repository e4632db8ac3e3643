// Stand-in for UnityEngine.ScriptableObject: data assets made by CreateInstance, with Awake/OnEnable.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal bool live;

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			PlayerLoop.InitScriptable(so);
			return so;
		}
	}
}
