// Stand-in for Unity's native player loop (the stand-in's own API): object registry, MonoBehaviour messages, coroutines, Invoke timers, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		private sealed class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public double time;
			public float repeat;
		}

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
		private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Timer> timers = new List<Timer>();
		private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

		public static void Post(Action action)
		{
			posted.Enqueue(action);
		}

		// Each reset starts another player; what was sent in an earlier one (an HTTP answer that comes late) is dropped, as a quit player runs no callbacks.
		public static int Generation { get; private set; }

		public static void Post(Action action, int generation)
		{
			posted.Enqueue(() =>
			{
				if (generation == Generation)
				{
					action();
				}
			});
		}

		public static GameObject CreatePrefab(string name)
		{
			GameObject prefab = new GameObject(name, true);
			prefab.isAsset = true;
			return prefab;
		}

		public static void Run(float seconds, float frameTime = 1f / 60f)
		{
			for (int i = (int)Math.Ceiling(seconds / frameTime - 1e-4); i > 0; i--)
			{
				Step(frameTime);
			}
		}

		internal static bool Stepping { get; private set; }

		public static void Step(float deltaTime)
		{
			Stepping = true;
			try
			{
				Action action;
				while (posted.TryDequeue(out action))
				{
					try
					{
						action();
					}
					catch (Exception e)
					{
						Debug.LogError(e);
					}
				}
				Time.Advance(deltaTime);
				RunStarts();
				while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + 1e-5)
				{
					Time.fixedTimeValue += Time.fixedDeltaTime;
					Time.inFixedStep = true;
					Broadcast("FixedUpdate");
					if (Physics2D.autoSimulation)
					{
						Physics2D.Simulate(Time.fixedDeltaTime);
					}
					Time.inFixedStep = false;
				}
				Broadcast("Update");
				RunCoroutines(false);
				RunTimers();
				Broadcast("LateUpdate");
				RunCoroutines(true);
				RunDestroys();
			}
			finally
			{
				Time.inFixedStep = false;
				Time.EndFrame();
				Stepping = false;
			}
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					Send(b, paused ? "OnApplicationFocus" : "OnApplicationPause", 1, false);
					Send(b, paused ? "OnApplicationPause" : "OnApplicationFocus", 1, true);
				}
			}
		}

		public static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.awoken && !b.destroyed)
				{
					Send(b, "OnApplicationQuit", 0, null);
				}
			}
			DestroyAll();
		}

		public static void Reset()
		{
			DestroyAll();
			objects.Clear();
			behaviours.Clear();
			scriptables.Clear();
			pendingStarts.Clear();
			coroutines.Clear();
			timers.Clear();
			destroys.Clear();
			posted.Clear();
			Generation++;
			Time.Reset();
			Resources.Clear();
		}

		private static void DestroyAll()
		{
			for (int pass = 0; pass < 5 && (objects.Exists(g => !g.destroyed) || scriptables.Exists(s => !s.destroyed)); pass++)
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (!go.destroyed && (object)go.transform.parentValue == null)
					{
						DestroyNow(go);
					}
				}
				foreach (ScriptableObject so in scriptables.ToArray())
				{
					DestroyNow(so);
				}
				Purge();
			}
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void Register(MonoBehaviour b)
		{
			behaviours.Add(b);
		}

		internal static void InitScriptable(ScriptableObject so)
		{
			scriptables.Add(so);
			Send(so, "Awake", 0, null);
			if (!so.destroyed)
			{
				so.live = true;
				Send(so, "OnEnable", 0, null);
			}
		}

		internal static List<Object> FindObjects(Type type, bool first)
		{
			List<Object> found = new List<Object>();
			for (int i = 0; i < objects.Count && !(first && found.Count > 0); i++)
			{
				GameObject go = objects[i];
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				found.AddRange(go.components.FindAll(type.IsInstanceOfType));
			}
			found.AddRange(scriptables.FindAll(s => !s.destroyed && type.IsInstanceOfType(s)));
			return found;
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (b.destroyed || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake", 0, null);
			}
			if (b.enabledValue && !b.live && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.live = true;
				Send(b, "OnEnable", 0, null);
				if (!b.started && !b.startQueued)
				{
					b.startQueued = true;
					pendingStarts.Add(b);
				}
			}
		}

		private static void Sleep(MonoBehaviour b)
		{
			if (b.live)
			{
				b.live = false;
				Send(b, "OnDisable", 0, null);
			}
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if ((object)b.gameObject != null && b.gameObject.activeInHierarchy)
			{
				if (b.enabledValue)
				{
					Wake(b);
				}
				else
				{
					Sleep(b);
				}
			}
		}

		internal static void HierarchyActivated(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null)
				{
					continue;
				}
				if (active)
				{
					Wake(b);
				}
				else
				{
					Sleep(b);
					StopCoroutines(b, null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelfValue)
				{
					HierarchyActivated(child.gameObject, active);
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeValue + Math.Max(0f, delay)));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				if (go.dying)
				{
					return;
				}
				List<GameObject> all = new List<GameObject>();
				Collect(go, all);
				List<MonoBehaviour> scripts = new List<MonoBehaviour>();
				all.ForEach(g => scripts.AddRange(Array.ConvertAll(g.GetComponents(typeof(MonoBehaviour)), c => (MonoBehaviour)c)));
				scripts.ForEach(Sleep);
				scripts.ForEach(Finish);
				foreach (GameObject g in all)
				{
					g.components.ForEach(c => c.destroyed = true);
					g.destroyed = true;
				}
				if ((object)go.transform.parentValue != null)
				{
					go.transform.parentValue.children.Remove(go.transform);
					go.transform.parentValue = null;
				}
				return;
			}
			Component component = obj as Component;
			if (component is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + component.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			if (component is MonoBehaviour)
			{
				Sleep((MonoBehaviour)component);
				Finish((MonoBehaviour)component);
			}
			if ((object)component != null && (object)component.gameObject != null)
			{
				component.gameObject.components.Remove(component);
			}
			ScriptableObject so = obj as ScriptableObject;
			if ((object)so != null && so.live)
			{
				so.live = false;
				Send(so, "OnDisable", 0, null);
			}
			if ((object)so != null)
			{
				Send(so, "OnDestroy", 0, null);
			}
			obj.destroyed = true;
		}

		private static void Collect(GameObject go, List<GameObject> all)
		{
			go.dying = true;
			all.Add(go);
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, all);
			}
		}

		private static void Finish(MonoBehaviour b)
		{
			StopCoroutines(b, null);
			CancelInvokes(b, null);
			if (b.awoken && !b.destroyed)
			{
				Send(b, "OnDestroy", 0, null);
			}
			b.destroyed = true;
		}

		private static void RunDestroys()
		{
			for (int pass = 0; pass < 10 && destroys.Count > 0; pass++)
			{
				Predicate<KeyValuePair<Object, double>> isDue = p => p.Value <= Time.timeValue + 1e-6;
				List<Object> due = destroys.FindAll(isDue).ConvertAll(p => p.Key);
				destroys.RemoveAll(isDue);
				if (due.Count == 0)
				{
					break;
				}
				due.ForEach(DestroyNow);
			}
			Purge();
		}

		private static void Purge()
		{
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			scriptables.RemoveAll(s => s.destroyed);
		}

		private static void RunStarts()
		{
			for (int pass = 0; pass < 100 && pendingStarts.Count > 0; pass++)
			{
				MonoBehaviour[] batch = pendingStarts.ToArray();
				pendingStarts.Clear();
				foreach (MonoBehaviour b in batch)
				{
					b.startQueued = false;
					if (!b.started && b.isActiveAndEnabled)
					{
						b.started = true;
						Send(b, "Start", 0, null);
					}
				}
			}
		}

		private static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && b.live && !b.destroyed && FindMessage(b.GetType(), message, 0) != null)
				{
					Send(b, message, 0, null);
				}
			}
		}

		internal static MethodInfo FindMessage(Type type, string name, int argc)
		{
			MethodInfo found;
			if (!messages.TryGetValue((type, name, argc), out found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						int n = m.Name == name && !m.IsGenericMethodDefinition ? m.GetParameters().Length : 2;
						if (argc < 0 ? n <= 1 : n == argc)
						{
							found = m;
							break;
						}
					}
				}
				messages[(type, name, argc)] = found;
			}
			return found;
		}

		internal static bool Send(Object target, string message, int argc, object arg)
		{
			MethodInfo m = FindMessage(target.GetType(), message, argc);
			if (m == null)
			{
				return false;
			}
			try
			{
				IEnumerator routine = m.Invoke(target, argc == 0 || (argc < 0 && m.GetParameters().Length == 0) ? null : new object[] { arg }) as IEnumerator;
				if (routine != null && target is MonoBehaviour)
				{
					StartCoroutine((MonoBehaviour)target, routine, null);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines)
			{
				if ((object)c.owner == owner && (match == null || match(c)))
				{
					c.done = true;
				}
			}
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && c.IsReady(endOfFrame))
				{
					c.Advance();
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			timers.Add(new Timer { owner = owner, method = method, time = Time.timeValue + delay, repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			timers.RemoveAll(t => (object)t.owner == owner && (method == null || t.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return timers.Exists(t => (object)t.owner == owner && (method == null || t.method == method));
		}

		private static void RunTimers()
		{
			foreach (Timer t in timers.ToArray())
			{
				if (t.time <= Time.timeValue + 1e-6 && timers.Contains(t))
				{
					if (t.repeat > 0f)
					{
						t.time += t.repeat;
					}
					else
					{
						timers.Remove(t);
					}
					if (!t.owner.destroyed && !Send(t.owner, t.method, 0, null))
					{
						Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
					}
				}
			}
		}
	}
}
