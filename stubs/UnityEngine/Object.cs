// Stand-in for the game engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour and MonoBehaviour with the lifecycle messages, coroutines, Invoke and SendMessage.
// No rendering: objects hold their values and receive their messages as the engine sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum HideFlags { None, HideAndDontSave, DontSave }

	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return instanceId; }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { if (!IsNull(o)) PlayerLoop.Destroy(o, t); }
		public static void DestroyImmediate(Object o) { if (!IsNull(o)) PlayerLoop.DestroyNow(o); }
		/// <summary>
		/// Empty body: the object is kept or lost just like any other, unlike Unity, where this
		/// keeps a root object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		public static T Instantiate<T>(T original) where T : Object { return (T)Prefabs.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Prefabs.Clone(original, parent); }
		public static Object Instantiate(Object original) { return Prefabs.Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var o = Prefabs.Clone(original, null);
			var t = o is GameObject g ? g.transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		/// <summary>
		/// Collects components on active roots only, so asking for typeof(GameObject) or a
		/// ScriptableObject type finds nothing here, unlike Unity, which returns active GameObjects
		/// and loaded ScriptableObjects as well.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var root in PlayerLoop.Roots())
				if (root.activeSelf)
					found.AddRange(root.GetComponentsInChildren(type, false));
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		bool activeField = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types) : this(name, false)
		{
			PlayerLoop.AddRoot(this);
			foreach (var t in types) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			components.Add(new Transform { gameObjectRef = this });
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeField; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy
		{
			get
			{
				if (!activeField || destroyed || isAsset) return false;
				var p = transform.parent;
				return p == null ? PlayerLoop.IsRoot(this) : p.gameObject.activeInHierarchy;
			}
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (value == activeField) return;
			bool was = activeInHierarchy;
			activeField = value;
			if (was != activeInHierarchy) Lifecycle.ActivationChanged(this, !was);
		}
		public void SetActiveRecursively(bool value)
		{
			foreach (Transform c in transform) c.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectRef = this;
			components.Add(c);
			if (activeInHierarchy) Lifecycle.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(type, includeInactive, list);
			return list.ToArray();
		}
		void Collect(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeSelf) return;
			list.AddRange(GetComponents(type));
			foreach (Transform c in transform) c.gameObject.Collect(type, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}
		public void BroadcastMessage(string method) { BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value) { BroadcastMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var go in GetComponentsInChildren<Transform>(false).Select(t => t.gameObject).ToList())
				received |= Messages.Send(go, method, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + method + " has no receiver on " + name);
		}

		public static GameObject Find(string path)
		{
			foreach (var root in PlayerLoop.Roots())
			{
				if (!root.activeSelf) continue;
				if (root.name == path) return root;
				var t = root.transform.Find(path.StartsWith(root.name + "/") ? path.Substring(root.name.Length + 1) : path);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			foreach (var root in PlayerLoop.Roots())
				foreach (var t in root.GetComponentsInChildren<Transform>(false))
					if (t.name == path) return t.gameObject;
			return null;
		}
		/// <summary>
		/// A tag no object has gives null in this stub, and no tag is ever checked as defined,
		/// unlike Unity, which throws a UnityException for an undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (var root in PlayerLoop.Roots())
				foreach (var t in root.GetComponentsInChildren<Transform>(false))
					if (t.gameObject.tag == tag) return t.gameObject;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectRef;
		public GameObject gameObject { get { return gameObjectRef; } }
		public Transform transform { get { return gameObjectRef.transform; } }
		public override string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public bool CompareTag(string t) { return gameObject.tag == t; }

		public void SendMessage(string method) { gameObject.SendMessage(method); }
		public void SendMessage(string method, object value) { gameObject.SendMessage(method, value); }
		public void SendMessage(string method, object value, SendMessageOptions options) { gameObject.SendMessage(method, value, options); }
		public void BroadcastMessage(string method) { gameObject.BroadcastMessage(method); }
		public void BroadcastMessage(string method, object value) { gameObject.BroadcastMessage(method, value); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options) { gameObject.BroadcastMessage(method, value, options); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken, started, onEnableSent;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (gameObjectRef != null && gameObject.activeInHierarchy && awoken)
					Lifecycle.SetEnabled(this, value);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		public bool useGUILayout;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
		public Coroutine StartCoroutine(string method, object value)
		{
			var m = Messages.Find(GetType(), method);
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Coroutines.Start(this, routine, method);
		}
		public void StopCoroutine(Coroutine c) { if (c != null) c.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.Runs(routine)).ToList()) c.Stop(); }
		public void StopCoroutine(string method) { foreach (var c in coroutines.Where(c => c.method == method).ToList()) c.Stop(); }
		public void StopAllCoroutines() { foreach (var c in coroutines.ToList()) c.Stop(); }

		public void Invoke(string method, float time) { PlayerLoop.AddInvoke(this, method, time, -1f); }
		public void InvokeRepeating(string method, float time, float repeatRate) { PlayerLoop.AddInvoke(this, method, time, repeatRate); }
		public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string method) { PlayerLoop.CancelInvoke(this, method); }
		public bool IsInvoking(string method) { return PlayerLoop.IsInvoking(this, method); }
		public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only builds the instance: no Awake or OnEnable is sent, unlike Unity, which sends both
		/// when it creates a ScriptableObject.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	/// <summary>Calls a message method by name on every component of an object, as the engine does.</summary>
	static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string method)
		{
			if (cache.TryGetValue((type, method), out var found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(Flags | BindingFlags.DeclaredOnly).Where(m => m.Name == method && m.GetParameters().Length <= 1)
					.OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
			return cache[(type, method)] = found;
		}

		internal static bool Call(Component c, MethodInfo m, object value)
		{
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value != null || !ps[0].ParameterType.IsValueType ? value : Activator.CreateInstance(ps[0].ParameterType) };
			object result;
			try { result = m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			if (result is IEnumerator routine && c is MonoBehaviour mb) Coroutines.Start(mb, routine, m.Name);
			return true;
		}

		internal static bool Send(GameObject go, string method, object value)
		{
			bool received = false;
			foreach (var c in go.components.ToList())
			{
				if (c.destroyed || (c is Behaviour b && !b.enabled && !(c is MonoBehaviour))) continue;
				var m = Find(c.GetType(), method);
				if (m != null) received |= Call(c, m, value);
			}
			return received;
		}

		internal static void Lifecycle(Component c, string method)
		{
			var m = Find(c.GetType(), method);
			if (m != null && m.GetParameters().Length == 0) Call(c, m, null);
		}
	}

	/// <summary>The engine's order of Awake, OnEnable, Start, OnDisable and OnDestroy.</summary>
	static class Lifecycle
	{
		internal static void Wake(Component c)
		{
			if (!(c is Behaviour b) || c.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Messages.Lifecycle(c, "Awake");
			}
			if (b.enabled && !b.onEnableSent && c.gameObject.activeInHierarchy) SetEnabled(b, true);
		}

		internal static void SetEnabled(Behaviour b, bool on)
		{
			if (on == b.onEnableSent) return;
			b.onEnableSent = on;
			Messages.Lifecycle(b, on ? "OnEnable" : "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool on)
		{
			if (on) WakeTree(go);
			else
			{
				foreach (var c in go.GetComponentsInChildren<Behaviour>(true))
				{
					if (c.onEnableSent) SetEnabled(c, false);
					if (c is MonoBehaviour mb) foreach (var co in mb.coroutines.ToList()) co.Stop();
				}
			}
		}

		internal static void WakeTree(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var c in go.components.ToList()) Wake(c);
			foreach (Transform t in go.transform.Cast<Transform>().ToList()) WakeTree(t.gameObject);
		}
	}
}
