// Stand-in for UnityEngine.Object: identity, Unity's "fake null", Instantiate (copies of hierarchies and assets), Destroy and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static int lastInstanceId;
		private int instanceId = Interlocked.Increment(ref lastInstanceId);
		private string objectName = string.Empty;
		internal bool destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		public HideFlags hideFlags { get; set; }

		internal virtual string GetName()
		{
			return objectName;
		}

		internal virtual void SetName(string value)
		{
			objectName = value;
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			return (other == null || (object)o != null) && this == o;
		}

		public override string ToString()
		{
			return destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed;
			bool yNull = (object)y == null || y.destroyed;
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, true, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Clone(original, parent, false, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Clone(original, parent, instantiateInWorldSpace, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, null, false, true, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Clone(original, parent, false, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj)
			{
				PlayerLoop.ScheduleDestroy(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (obj)
			{
				PlayerLoop.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if ((object)go != null && (object)go.transform.parent != null)
			{
				Debug.Log("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = PlayerLoop.FindObjects(type, true);
			return found.Count > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return PlayerLoop.FindObjects(typeof(T), false).ConvertAll(o => (T)o).ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return PlayerLoop.FindObjects(type, false).ToArray();
		}

		private static Object Clone(Object original, Transform parent, bool worldStays, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if ((object)source == null)
			{
				return CloneAsset(original);
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneShell(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			Transform t = copy.transform;
			if (placed || (object)parent == null || worldStays)
			{
				if (!placed)
				{
					position = source.transform.position;
					rotation = source.transform.rotation;
				}
				t.localPosition = position;
				t.localRotation = rotation;
				t.SetParent(parent, true);
				if (placed)
				{
					t.localScale = source.transform.localScale;
				}
			}
			else
			{
				t.SetParent(parent, false);
			}
			if (copy.activeInHierarchy)
			{
				PlayerLoop.HierarchyActivated(copy, true);
			}
			return map[original];
		}

		private static GameObject CloneShell(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.hideFlags = source.hideFlags;
			copy.activeSelfValue = source.activeSelf;
			Transform from = source.transform, to = copy.transform;
			to.localPositionValue = from.localPositionValue;
			to.localRotationValue = from.localRotationValue;
			to.localScaleValue = from.localScaleValue;
			map[source] = copy;
			map[from] = to;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
					nc.hideFlags = c.hideFlags;
					if (c is Behaviour)
					{
						((Behaviour)nc).enabledValue = ((Behaviour)c).enabledValue;
					}
					copy.Attach(nc);
					map[c] = nc;
				}
			}
			foreach (Transform child in from.children)
			{
				Transform ct = CloneShell(child.gameObject, map).transform;
				ct.parentValue = to;
				to.children.Add(ct);
			}
			return copy;
		}

		private static Object CloneAsset(Object original)
		{
			Object copy;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (original is ScriptableObject)
			{
				copy = (Object)Activator.CreateInstance(original.GetType(), true);
				copy.hideFlags = original.hideFlags;
			}
			else
			{
				copy = (Object)original.MemberwiseClone();
				copy.instanceId = Interlocked.Increment(ref lastInstanceId);
			}
			map[original] = copy;
			CopyFields(original, copy, map, 0);
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject)
			{
				PlayerLoop.InitScriptable((ScriptableObject)copy);
			}
			return copy;
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(InstanceFields))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || (f.IsInitOnly && !engine) || typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						continue;
					}
					object value;
					if (TryCopyValue(f.GetValue(source), map, engine, depth, out value))
					{
						f.SetValue(target, value);
					}
				}
			}
		}

		private static bool TryCopyValue(object value, Dictionary<Object, Object> map, bool engine, int depth, out object result)
		{
			result = value;
			if (value == null || value is string || value.GetType().IsValueType && !IsSerializedStruct(value.GetType()))
			{
				return true;
			}
			Object asset = value as Object;
			if ((object)asset != null)
			{
				Object mapped;
				if (map.TryGetValue(asset, out mapped))
				{
					result = mapped;
				}
				return true;
			}
			Type type = value.GetType();
			if (depth > 10 || value is Delegate)
			{
				return false;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				if (array.Rank == 1 && (!type.GetElementType().IsValueType || IsSerializedStruct(type.GetElementType())))
				{
					for (int i = 0; i < copy.Length; i++)
					{
						object item;
						if (TryCopyValue(array.GetValue(i), map, engine, depth + 1, out item))
						{
							copy.SetValue(item, i);
						}
					}
				}
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type, ((IList)value).Count);
				foreach (object element in (IList)value)
				{
					object item;
					list.Add(TryCopyValue(element, map, engine, depth + 1, out item) ? item : element);
				}
				result = list;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && (type.Namespace == null || !type.Namespace.StartsWith("System")))
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map, depth + 1);
				result = copy;
				return true;
			}
			return engine || type.Assembly == typeof(Object).Assembly;
		}

		// A game's [Serializable] struct holds references that Instantiate points at the copy, as Unity does.
		private static bool IsSerializedStruct(Type type)
		{
			return type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.Assembly != typeof(Object).Assembly && type.IsDefined(typeof(SerializableAttribute), false)
				&& (type.Namespace == null || !type.Namespace.StartsWith("System"));
		}
	}
}
