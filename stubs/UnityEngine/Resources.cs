// Stand-in for the engine's Resources and Instantiate: a prefab is a JSON description under
// <Application.dataPath>/Resources/<path>.json that is built into an object tree; Instantiate
// clones a tree as the engine does (serialized fields copied, references inside the tree remapped).
// Art, sound and other assets load as blank placeholders of the asked type.
//
// Prefab file: { "name": "...", "active": true, "position": [x,y,z], "scale": [x,y,z], "rotation": [x,y,z],
//   "tag": "...", "components": [ { "type": "TypeName", "field": value, ... } ], "children": [ ... ] }
// A value is a number, string, bool or enum name, an array, an object for a plain class or struct,
// "@path/in/tree" (a reference; "@" is the root), "res:Name" (another prefab) or { "size": n }
// (an array of n placeholders). A child { "prefab": "Name", "name": ..., "position": ... } is that
// prefab's tree (with the values the child gives in its place), its references read from its own
// root. Every public or [SerializeField] object field left unset gets a
// blank placeholder; unset arrays, lists and strings are empty, as the engine leaves them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>
		/// Without a type this stub loads only a prefab, as a GameObject, whereas Unity's
		/// Resources.Load(path) loads an asset of any type found at the path.
		/// </summary>
		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			if (cache.TryGetValue(key, out var o) && o) return o;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				string file = PrefabFile(path);
				if (!File.Exists(file)) return null;
				var go = Prefabs.Build(JObject.Parse(File.ReadAllText(file)));
				o = type == typeof(GameObject) ? go : go.GetComponent(type);
			}
			else
			{
				// Any type other than GameObject or a component gets a new blank object even when
				// nothing exists at the path, whereas Unity returns null for a path with no asset.
				o = (Object)Activator.CreateInstance(type, true);
				o.name = Path.GetFileName(path);
			}
			return cache[key] = o;
		}
		internal static string PrefabFile(string path) { return Path.Combine(Application.dataPath, "Resources", path + ".json"); }
		/// <summary>
		/// Always gives an empty array, whereas Unity returns every asset of type T under the path.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		/// <summary>
		/// Does nothing and returns nothing, whereas Unity frees assets nothing refers to and
		/// returns an AsyncOperation to wait on.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	static class Prefabs
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static Dictionary<string, Type> types;

		static Type FindType(string name)
		{
			if (types == null)
			{
				types = new Dictionary<string, Type>();
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] all;
					try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
					foreach (var t in all) if (typeof(Object).IsAssignableFrom(t)) types[t.FullName] = t;
				}
			}
			if (types.TryGetValue(name, out var found)) return found;
			types = null;
			throw new InvalidOperationException("Prefab names an unknown component type " + name);
		}

		/// <summary>The fields the engine serializes: public or [SerializeField], not static or [NonSerialized].</summary>
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(Flags | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly) && !f.Name.Contains("<"))
						yield return f;
		}

		internal static GameObject Build(JObject desc)
		{
			var refs = new List<Action>();
			var given = new HashSet<(Component, string)>();
			var root = BuildTree(desc, null, refs, given);
			foreach (var r in refs) r();
			foreach (var c in root.GetComponentsInChildren<Component>(true).ToList()) FillPlaceholders(c, 0, given);
			return root;
		}

		static GameObject BuildTree(JObject desc, GameObject root, List<Action> refs, HashSet<(Component, string)> given)
		{
			var go = new GameObject((string)desc["name"] ?? "GameObject", true);
			root = root ?? go;
			if (desc["active"] != null) go.SetActive((bool)desc["active"]);
			if (desc["tag"] != null) go.tag = (string)desc["tag"];
			var t = go.transform;
			if (desc["position"] is JArray p) t.localPosition = Vec(p);
			if (desc["scale"] is JArray s) t.localScale = Vec(s);
			if (desc["rotation"] is JArray r) t.localRotation = Quaternion.Euler(Vec(r));
			foreach (JObject cd in desc["components"] ?? new JArray())
			{
				var type = FindType((string)cd["type"]);
				var c = type == typeof(Transform) ? t : (Component)Activator.CreateInstance(type, true);
				if (c != t) { c.gameObjectRef = go; go.components.Add(c); }
				foreach (var prop in cd.Properties())
				{
					if (prop.Name == "type") continue;
					if (prop.Name == "enabled" && c is Behaviour b) { b.enabled = (bool)prop.Value; continue; }
					var member = (MemberInfo)type.GetField(prop.Name, Flags) ?? type.GetProperty(prop.Name, Flags);
					if (member == null) throw new InvalidOperationException(type.Name + " has no field " + prop.Name);
					var value = prop.Value;
					given.Add((c, member.Name));
					refs.Add(() => SetMember(c, member, Convert(value, MemberType(member), root)));
				}
			}
			foreach (JObject child in desc["children"] ?? new JArray())
			{
				var ct = (child["prefab"] == null ? BuildTree(child, root, refs, given) : BuildTree(Nested(child), null, refs, given)).transform;
				ct.parentRef = t;
				t.children.Add(ct);
			}
			return go;
		}

		/// <summary>The prefab a child names, with the name, position... the child gives in its place.</summary>
		static JObject Nested(JObject child)
		{
			var desc = JObject.Parse(File.ReadAllText(Resources.PrefabFile((string)child["prefab"])));
			foreach (var prop in child.Properties()) if (prop.Name != "prefab") desc[prop.Name] = prop.Value;
			return desc;
		}

		static Vector3 Vec(JArray a) { return new Vector3((float)a[0], (float)a[1], a.Count > 2 ? (float)a[2] : 0f); }
		static Type MemberType(MemberInfo m) { return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType; }
		static void SetMember(object target, MemberInfo m, object value)
		{
			if (m is FieldInfo f) f.SetValue(target, value); else ((PropertyInfo)m).SetValue(target, value);
		}

		static object Convert(JToken v, Type type, GameObject root)
		{
			if (v.Type == JTokenType.Null) return null;
			if (v.Type == JTokenType.String && typeof(Object).IsAssignableFrom(type))
			{
				string s = (string)v;
				if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), type);
				if (s.StartsWith("@"))
				{
					var path = s.Substring(1);
					var t = path.Length == 0 ? root.transform : root.transform.Find(path);
					if (t == null) throw new InvalidOperationException("Prefab " + root.name + " has no object at " + path);
					if (type == typeof(GameObject)) return t.gameObject;
					return t.gameObject.GetComponent(type) ?? throw new InvalidOperationException(path + " has no " + type.Name);
				}
				var asset = (Object)Activator.CreateInstance(type, true);
				asset.name = s;
				return asset;
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = v is JObject o && o["size"] != null
					? Enumerable.Range(0, (int)o["size"]).Select(i => Placeholder(elem, root, i.ToString(), 0)).ToList()
					: ((JArray)v).Select(x => Convert(x, elem, root)).ToList();
				var array = Array.CreateInstance(elem, items.Count);
				for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
				return type.IsArray ? array : Activator.CreateInstance(type, array);
			}
			if (type.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(type, (string)v) : Enum.ToObject(type, (int)v);
			if (type == typeof(Vector3) || type == typeof(Vector2)) { var vec = Vec((JArray)v); return type == typeof(Vector2) ? (object)(Vector2)vec : vec; }
			if (type == typeof(Color)) { var a = (JArray)v; return new Color((float)a[0], (float)a[1], (float)a[2], a.Count > 3 ? (float)a[3] : 1f); }
			if (v is JObject obj && !type.IsValueType && type != typeof(string) && type != typeof(object))
			{
				var inst = Activator.CreateInstance(type, true);
				foreach (var prop in obj.Properties())
				{
					var member = (MemberInfo)type.GetField(prop.Name, Flags) ?? type.GetProperty(prop.Name, Flags);
					SetMember(inst, member, Convert(prop.Value, MemberType(member), root));
				}
				return inst;
			}
			return v.ToObject(type);
		}

		static object Placeholder(Type type, GameObject owner, string name, int depth)
		{
			if (type == typeof(GameObject)) return Child(owner, name);
			if (type == typeof(Transform)) return Child(owner, name).transform;
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				var go = Child(owner, name);
				var c = (Component)Activator.CreateInstance(type, true);
				c.gameObjectRef = go;
				go.components.Add(c);
				if (depth < 2) FillPlaceholders(c, depth + 1);
				return c;
			}
			if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
			{
				var o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
				return o;
			}
			return null;
		}

		static GameObject Child(GameObject owner, string name)
		{
			var go = new GameObject(name, true);
			go.transform.parentRef = owner.transform;
			owner.transform.children.Add(go.transform);
			return go;
		}

		static void FillPlaceholders(Component c, int depth, HashSet<(Component, string)> given = null)
		{
			if (c.GetType().Assembly == typeof(Object).Assembly) return;
			foreach (var f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null || (given != null && given.Contains((c, f.Name)))) continue;
				var t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
				else if (typeof(Object).IsAssignableFrom(t)) f.SetValue(c, Placeholder(t, c.gameObject, f.Name, depth));
				else if (t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		/// <summary>Object.Instantiate: a copy of the tree; then Awake and OnEnable when it is active.</summary>
		internal static Object Clone(Object original, Transform parent)
		{
			var go = original is GameObject g ? g : ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(go, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component src && !(src is Transform))
					foreach (var f in SerializedFields(src.GetType()))
						f.SetValue(pair.Value, Remap(f.GetValue(src), map));
			copy.name = go.name + "(Clone)";
			if (parent != null) { copy.transform.parentRef = parent; parent.children.Add(copy.transform); }
			else PlayerLoop.AddRoot(copy);
			Lifecycle.WakeTree(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			var t = go.transform; var st = src.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[st] = t;
			foreach (var c in src.components.Skip(1))
			{
				if (c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObjectRef = go;
				if (c is Behaviour b && !b.enabled) ((Behaviour)nc).enabled = false;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in st.children)
			{
				var ct = CopyTree(child.gameObject, map).transform;
				ct.parentRef = t;
				t.children.Add(ct);
			}
			return go;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in list) copy.Add(Remap(x, map));
				return copy;
			}
			if (v != null && v.GetType().IsClass && v.GetType().IsSerializable && !(v is string) && !(v is Delegate))
			{
				var copy = Activator.CreateInstance(v.GetType(), true);
				foreach (var f in v.GetType().GetFields(Flags)) f.SetValue(copy, Remap(f.GetValue(v), map));
				return copy;
			}
			return v;
		}
	}
}
