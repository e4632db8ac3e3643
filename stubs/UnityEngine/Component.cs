// Stand-in for UnityEngine.Component: the part of a GameObject, forwarding lookups to it.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public Transform transform
		{
			get { return (object)go == null ? null : go.transform; }
		}

		public GameObject gameObject
		{
			get { return go; }
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		internal override string GetName()
		{
			return (object)go == null ? base.GetName() : go.name;
		}

		internal override void SetName(string value)
		{
			if ((object)go == null)
			{
				base.SetName(value);
			}
			else
			{
				go.name = value;
			}
		}

		public bool CompareTag(string tag)
		{
			return go.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public Component[] GetComponents(Type type)
		{
			return go.GetComponents(type);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return go.GetComponentInChildren<T>(includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			return go.GetComponentInChildren(type, includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return go.GetComponentsInChildren(type, includeInactive);
		}

		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			return go.GetComponentInParent<T>(includeInactive);
		}

		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			return go.GetComponentInParent(type, includeInactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			go.SendMessage(methodName, null, options);
		}
	}
}
