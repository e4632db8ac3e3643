// Stand-in for UnityEngine.GameObject: components, activation of its hierarchy, tag and layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool dying;
		internal bool isAsset;
		private readonly Transform transformValue;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal GameObject(string name, bool shell)
		{
			this.name = name;
			transformValue = new Transform();
			Attach(transformValue);
			PlayerLoop.Register(this);
		}

		public Transform transform
		{
			get { return transformValue; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformValue; (object)t != null; t = t.parentValue)
				{
					if (!t.gameObject.activeSelfValue || t.gameObject.isAsset)
					{
						return false;
					}
				}
				return true;
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value || destroyed)
			{
				return;
			}
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy)
			{
				PlayerLoop.HierarchyActivated(this, !was);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			SceneLoader.InitSerialized(c);
			if (c is MonoBehaviour && activeInHierarchy)
			{
				PlayerLoop.Wake((MonoBehaviour)c);
			}
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour)
			{
				PlayerLoop.Register((MonoBehaviour)c);
			}
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return Cast<T>(GetComponents(typeof(T)));
		}

		public Component[] GetComponents(Type type)
		{
			return components.FindAll(type.IsInstanceOfType).ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return null;
			}
			Component found = GetComponent(type);
			for (int i = 0; (object)found == null && i < transformValue.children.Count; i++)
			{
				found = transformValue.children[i].gameObject.GetComponentInChildren(type, includeInactive);
			}
			return found;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}

		private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			found.AddRange(components.FindAll(type.IsInstanceOfType));
			foreach (Transform child in transformValue.children)
			{
				child.gameObject.CollectInChildren(type, includeInactive, found);
			}
		}

		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInParent(typeof(T), includeInactive);
		}

		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			for (Transform t = transformValue; (object)t != null; t = t.parentValue)
			{
				Component found = includeInactive || t.gameObject.activeInHierarchy ? t.gameObject.GetComponent(type) : null;
				if ((object)found != null)
				{
					return found;
				}
			}
			return null;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					received |= c is MonoBehaviour && !c.destroyed && PlayerLoop.Send(c, methodName, -1, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		internal static T[] Cast<T>(Component[] found)
		{
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++)
			{
				result[i] = (T)(object)found[i];
			}
			return result;
		}
	}
}
