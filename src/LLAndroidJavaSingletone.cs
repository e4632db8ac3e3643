using UnityEngine;

public static class LLAndroidJavaSingletone<T>
{
	private const string DEFAULT_PACKAGE = "com.llplugins.";

	private static string className;
	private static AndroidJavaClass javaClass;

	public static string ClassName
	{
		get
		{
			return className ?? (DEFAULT_PACKAGE + typeof(T).Name);
		}
	}

	private static AndroidJavaClass JavaClass
	{
		get
		{
			if (javaClass == null)
			{
				javaClass = new AndroidJavaClass(ClassName);
			}

			return javaClass;
		}
	}

	public static void RegisterClassName(string name)
	{
		className = name;
		javaClass = null;
	}

	public static void CallStatic(string methodName, params object[] args)
	{
		JavaClass.CallStatic(methodName, args);
	}

	public static R CallStatic<R>(string methodName, params object[] args)
	{
		return JavaClass.CallStatic<R>(methodName, args);
	}
}
