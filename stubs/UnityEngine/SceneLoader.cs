// Stand-in for Unity's scene deserialization: builds the scene's objects, prefabs and Resources assets from a JSON file (the stand-in's own API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class SceneLoader
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private const int MaxPlaceholderDepth = 3;

		private static Assembly[] assemblies = new Assembly[0];
		private static string sceneFolder = string.Empty;
		private static readonly Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();
		private static readonly Dictionary<Type, Type> concreteTypes = new Dictionary<Type, Type>();

		public static List<GameObject> Load(string path, params Assembly[] scriptAssemblies)
		{
			assemblies = scriptAssemblies.Concat(new[] { typeof(Object).Assembly }).ToArray();
			RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
			JObject scene = JObject.Parse(System.IO.File.ReadAllText(path));
			sceneFolder = System.IO.Path.GetDirectoryName(path);
			List<KeyValuePair<Object, JObject>> pending = new List<KeyValuePair<Object, JObject>>();
			foreach (JObject data in Items(scene["prefabs"]))
			{
				GameObject prefab = PlayerLoop.CreatePrefab((string)data["name"]);
				roots[prefab.name] = prefab;
				Build(prefab, data, pending);
			}
			List<GameObject> sceneRoots = new List<GameObject>();
			foreach (JObject data in Items(scene["objects"]))
			{
				GameObject go = new GameObject((string)data["name"], true);
				roots[go.name] = go;
				sceneRoots.Add(go);
				Build(go, data, pending);
				go.activeSelfValue = false;
			}
			foreach (KeyValuePair<string, JToken> asset in (JObject)scene["resources"] ?? new JObject())
			{
				Object value = asset.Value.Type == JTokenType.String ? Resolve((string)asset.Value, typeof(Object)) : ScriptableObject.CreateInstance(FindType((string)asset.Value["type"]));
				if (asset.Value.Type == JTokenType.Object)
				{
					value.name = asset.Key;
					pending.Add(new KeyValuePair<Object, JObject>(value, (JObject)asset.Value));
				}
				Resources.Register(asset.Key, value);
			}
			foreach (KeyValuePair<Object, JObject> item in pending)
			{
				Fill(item.Key, item.Value["fields"] as JObject, 0, item.Key as Component);
			}
			int index = 0;
			foreach (JObject data in Items(scene["objects"]))
			{
				sceneRoots[index++].SetActive(data.Value<bool?>("active") ?? true);
			}
			RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
			return sceneRoots;
		}

		private static IEnumerable<JObject> Items(JToken list)
		{
			return list == null ? Enumerable.Empty<JObject>() : list.Children<JObject>();
		}

		private static void RunInitializers(RuntimeInitializeLoadType when)
		{
			foreach (Type type in assemblies.SelectMany(a => a.GetTypes()))
			{
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					RuntimeInitializeOnLoadMethodAttribute a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
					if (a != null && (a.loadType == when || (when == RuntimeInitializeLoadType.BeforeSceneLoad && a.loadType > when)) && m.GetParameters().Length == 0)
					{
						m.Invoke(null, null);
					}
				}
			}
		}

		private static void Build(GameObject go, JObject data, List<KeyValuePair<Object, JObject>> pending)
		{
			go.activeSelfValue = go.isAsset || go.activeSelfValue && (data.Value<bool?>("active") ?? true);
			if (data["layer"] != null)
			{
				go.layer = LayerMask.NameToLayer((string)data["layer"]);
			}
			if (data["position"] != null)
			{
				go.transform.localPositionValue = data["position"].ToObject<Vector3>();
			}
			foreach (JObject c in Items(data["components"]))
			{
				Type type = FindType((string)c["type"]);
				Component component = go.components.Find(x => x.GetType() == type) ?? Attach(go, type, 0);
				if (component is Behaviour && c["enabled"] != null)
				{
					((Behaviour)component).enabledValue = (bool)c["enabled"];
				}
				pending.Add(new KeyValuePair<Object, JObject>(component, c));
			}
			foreach (JObject child in Items(data["children"]))
			{
				GameObject childObject = new GameObject((string)child["name"], true);
				childObject.transform.parentValue = go.transform;
				go.transform.children.Add(childObject.transform);
				Build(childObject, child, pending);
			}
		}

		private static Component Attach(GameObject go, Type type, int depth)
		{
			foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
			{
				foreach (Type r in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
				{
					if (r != null && !r.IsAbstract && (object)go.GetComponent(r) == null)
					{
						Component rc = Attach(go, r, depth);
						Fill(rc, null, depth, rc);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			go.Attach(c);
			return c;
		}

		public static Type FindType(string name)
		{
			foreach (Assembly a in assemblies)
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null)
				{
					return t;
				}
			}
			throw new ArgumentException("Scene data names an unknown type: " + name);
		}

		internal static void InitSerialized(Component c)
		{
			Fill(c, null, MaxPlaceholderDepth, c);
		}

		private static void Fill(object target, JObject data, int depth, Component owner)
		{
			for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					JToken token = data == null ? null : data[f.Name];
					if (!IsSerialized(f) || engine && token == null)
					{
						continue;
					}
					if (token != null && !(token.Type == JTokenType.String && IsUnsetVariable((string)token)))
					{
						f.SetValue(target, Convert(token, f.FieldType, depth, owner));
					}
					else
					{
						object value = f.GetValue(target);
						if (value == null || value is Object && !(Object)value)
						{
							f.SetValue(target, Default(owner, f, depth));
						}
					}
				}
			}
		}

		private static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType);
		}

		private static bool IsSerializable(Type t)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializable(t.GetGenericArguments()[0]);
			}
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly && t.IsValueType
				|| t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		private static object Default(Component ownerComponent, FieldInfo f, int depth)
		{
			Type t = f.FieldType;
			if (t.IsArray)
			{
				return Array.CreateInstance(t.GetElementType(), 0);
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t == typeof(string))
			{
				return t == typeof(string) ? string.Empty : Activator.CreateInstance(t);
			}
			if (!typeof(Object).IsAssignableFrom(t))
			{
				object value = t.IsValueType ? Activator.CreateInstance(t) : New(t);
				if (depth < 5)
				{
					Fill(value, null, depth + 1, ownerComponent);
				}
				return value;
			}
			if ((object)ownerComponent == null || depth >= MaxPlaceholderDepth || IsSingleton(t))
			{
				return null;
			}
			if (t.IsAbstract && t != typeof(Transform) && typeof(Component).IsAssignableFrom(t))
			{
				Type abstractType = t;
				if (!concreteTypes.TryGetValue(abstractType, out t))
				{
					concreteTypes[abstractType] = t = assemblies.SelectMany(a => a.GetTypes()).Where(d => !d.IsAbstract && abstractType.IsAssignableFrom(d)).OrderBy(d => d.Name.Length).FirstOrDefault() ?? abstractType;
				}
			}
			if (t == typeof(Material))
			{
				return new Material((Shader)null) { name = f.Name };
			}
			if (t != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(t) && (!t.IsAbstract || t == typeof(Transform))))
			{
				return null;
			}
			GameObject placeholder = f.Name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase) ? PlayerLoop.CreatePrefab(f.Name) : new GameObject(f.Name, true);
			if (!placeholder.isAsset)
			{
				placeholder.transform.parentValue = ownerComponent.transform;
				ownerComponent.transform.children.Add(placeholder.transform);
			}
			if (t == typeof(GameObject))
			{
				return placeholder;
			}
			if (t == typeof(Transform))
			{
				return placeholder.transform;
			}
			Component c = Attach(placeholder, t, depth + 1);
			if (c is Renderer)
			{
				((Renderer)c).sharedMaterial = new Material((Shader)null) { name = f.Name };
			}
			Fill(c, null, depth + 1, c);
			return c;
		}

		private static bool IsSingleton(Type t)
		{
			for (; t != null; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition().Name.StartsWith("SingletonMonoBehaviour"))
				{
					return true;
				}
			}
			return false;
		}

		private static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		private static bool IsUnsetVariable(string text)
		{
			return text.StartsWith("${") && text.EndsWith("}") && string.IsNullOrEmpty(Environment.GetEnvironmentVariable(text.Substring(2, text.Length - 3)));
		}

		private static object Convert(JToken token, Type t, int depth, Component owner)
		{
			if (token.Type == JTokenType.Null)
			{
				return null;
			}
			if (token.Type == JTokenType.String && ((string)token).StartsWith("${"))
			{
				string text = (string)token;
				return Convert(new JValue(Environment.GetEnvironmentVariable(text.Substring(2, text.Length - 3))), t, depth, owner);
			}
			if (t == typeof(TextAsset))
			{
				return new TextAsset(System.IO.File.ReadAllText(System.IO.Path.Combine(sceneFolder, (string)token)));
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return Resolve((string)token, t);
			}
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (JToken item in token.Children())
				{
					items.Add(Convert(item, element, depth, owner));
				}
				if (!t.IsArray)
				{
					return items;
				}
				Array array = Array.CreateInstance(element, items.Count);
				items.CopyTo(array, 0);
				return array;
			}
			if (token.Type == JTokenType.Object && t.Assembly != typeof(Object).Assembly && !t.IsPrimitive)
			{
				object value = New(t);
				Fill(value, (JObject)token, depth + 1, owner);
				return value;
			}
			return token.ToObject(t);
		}

		private static Object Resolve(string reference, Type t)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(t))
			{
				Object asset = Resources.Load(reference.TrimStart('@'), t);
				if (!asset)
				{
					throw new ArgumentException("Scene data refers to an unknown " + t.Name + " resource: " + reference);
				}
				return asset;
			}
			string[] parts = reference.TrimStart('@').Split('/');
			GameObject go;
			if (!roots.TryGetValue(parts[0], out go))
			{
				throw new ArgumentException("Scene data refers to an unknown object: " + reference);
			}
			for (int i = 1; i < parts.Length; i++)
			{
				Transform child = go.transform.children.Find(c => c.name == parts[i]);
				if ((object)child == null)
				{
					throw new ArgumentException("Scene data refers to an unknown object: " + reference);
				}
				go = child.gameObject;
			}
			if (t == typeof(GameObject) || t == typeof(Object))
			{
				return go;
			}
			Component found = go.GetComponent(t);
			if ((object)found == null)
			{
				throw new ArgumentException("Scene data refers to " + reference + " as " + t.Name + ", which it does not carry");
			}
			return found;
		}
	}
}
