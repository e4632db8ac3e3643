// Stand-in for UnityEngine.Coroutine: a running routine with its stack of nested enumerators and what it waits for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private object wait;
		private int waitFrame;
		private double resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool IsReady(bool endOfFrame)
		{
			if (owner.destroyed)
			{
				done = true;
				return false;
			}
			if (wait is WaitForEndOfFrame || endOfFrame)
			{
				return wait is WaitForEndOfFrame && endOfFrame;
			}
			if (Time.frameCount <= waitFrame)
			{
				return false;
			}
			if (wait is WaitForSeconds)
			{
				return Time.timeValue >= resumeTime - 1e-6;
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait).done;
			}
			return !(wait is AsyncOperation) || ((AsyncOperation)wait).isDone;
		}

		internal void Advance()
		{
			while (stack.Count > 0 && !done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					break;
				}
				if (!moved)
				{
					stack.Pop();
					continue;
				}
				wait = top.Current;
				if (wait is IEnumerator)
				{
					stack.Push((IEnumerator)wait);
					continue;
				}
				waitFrame = PlayerLoop.Stepping ? Time.frameCount : Time.frameCount - 1;
				if (wait is WaitForSeconds)
				{
					resumeTime = Time.timeValue + ((WaitForSeconds)wait).seconds;
				}
				return;
			}
			done = true;
		}
	}
}
