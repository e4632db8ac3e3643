using System;

public class LLAndroidJavaCallback
{
	private readonly Delegate callback;
	private readonly float delay;

	private LLAndroidJavaCallback(Delegate callback, float delay)
	{
		this.callback = callback;
		this.delay = delay;
	}

	public static LLAndroidJavaCallback ProxyCallback(Delegate callback, float delay)
	{
		return new LLAndroidJavaCallback(callback, delay);
	}

	public static LLAndroidJavaCallback ProxyCallback<T>(Action<T> callback, float delay = -1f)
	{
		return new LLAndroidJavaCallback(callback, delay);
	}

	public static LLAndroidJavaCallback ProxyCallback<T1, T2>(Action<T1, T2> callback, float delay = -1f)
	{
		return new LLAndroidJavaCallback(callback, delay);
	}

	public void Invoke(params object[] args)
	{
		if (callback == null)
		{
			return;
		}

		if (delay < 0f)
		{
			callback.DynamicInvoke(args);
		}
		else
		{
			Scheduler scheduler = SingletonMonoBehaviour<Scheduler>.Instance;
			scheduler.CallMethodWithDelay(scheduler, () => callback.DynamicInvoke(args), delay);
		}
	}
}
