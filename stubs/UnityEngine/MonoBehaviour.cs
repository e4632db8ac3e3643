// Stand-in for UnityEngine.MonoBehaviour: script components with messages, coroutines and Invoke, run by PlayerLoop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool live;
		internal bool startQueued;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return PlayerLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = PlayerLoop.FindMessage(GetType(), methodName, -1);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { value });
			return PlayerLoop.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			PlayerLoop.StopCoroutines(this, c => c == routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			PlayerLoop.StopCoroutines(this, c => c.routine == routine);
		}

		public void StopCoroutine(string methodName)
		{
			PlayerLoop.StopCoroutines(this, c => c.methodName == methodName);
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this, null);
		}

		public void Invoke(string methodName, float time)
		{
			PlayerLoop.AddInvoke(this, methodName, time, -1f);
		}

		public void CancelInvoke()
		{
			PlayerLoop.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			PlayerLoop.CancelInvokes(this, methodName);
		}

		public bool IsInvoking()
		{
			return PlayerLoop.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return PlayerLoop.IsInvoking(this, methodName);
		}
	}
}
