// Stand-in for the engine's player loop: the host ticks it with a time step; each frame sends the
// mouse messages, Start, Update, the coroutines, Invoke, LateUpdate and the tweens, then destroys
// what was destroyed. Also Time, Coroutine and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		/// <summary>Called once a frame after LateUpdate (the tween engines hook here).</summary>
		public static event Action afterUpdate;

		class InvokeCall { public MonoBehaviour target; public string method; public float at, repeat; }

		internal static IEnumerable<GameObject> Roots() { return roots.ToList(); }
		internal static bool IsRoot(GameObject go) { return roots.Contains(go); }
		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		/// <summary>Destroys every object, as a fresh start of the program.</summary>
		public static void Reset()
		{
			foreach (var r in roots.ToList()) DestroyNow(r);
			roots.Clear(); destroyQueue.Clear(); invokes.Clear();
			Time.time = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Application.ResetQuit();
		}

		/// <summary>The device pauses or resumes the program: every active object hears OnApplicationPause.</summary>
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

		internal static void Broadcast(string method, object value)
		{
			foreach (var root in Roots())
				if (root.activeSelf) root.BroadcastMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Runs frames of at most 1/30 s until the given time has passed.</summary>
		public static void Tick(float seconds)
		{
			const float step = 1f / 30f;
			do
			{
				float dt = Math.Min(step, Math.Max(seconds, 0.0001f));
				Frame(dt);
				seconds -= dt;
			} while (seconds > 0.0001f);
		}

		public static void Frame(float dt)
		{
			Time.deltaTime = dt * Time.timeScale;
			Time.unscaledDeltaTime = dt;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += dt;
			Time.frameCount++;
			Input.BeginFrame();
			var all = Behaviours();
			// No FixedUpdate is ever sent, and fixedDeltaTime only holds its value, unlike Unity,
			// which runs FixedUpdate on a fixed step alongside these messages.
			foreach (var b in all) if (!b.started && Live(b)) { b.started = true; Messages.Lifecycle(b, "Start"); }
			foreach (var b in all) if (b.started && Live(b)) Messages.Lifecycle(b, "Update");
			Coroutines.StepAll(all.OfType<MonoBehaviour>());
			RunInvokes();
			foreach (var b in all) if (b.started && Live(b)) Messages.Lifecycle(b, "LateUpdate");
			afterUpdate?.Invoke();
			Input.EndFrame();
			foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.obj);
			}
		}

		static bool Live(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }
		static List<Behaviour> Behaviours()
		{
			var list = new List<Behaviour>();
			foreach (var r in roots.ToList()) if (r.activeSelf) list.AddRange(r.GetComponentsInChildren<Behaviour>(false));
			return list;
		}

		internal static void Destroy(Object o, float t) { destroyQueue.Add((o, Time.time + t)); }

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) Lifecycle.ActivationChanged(go, false);
				var tree = go.GetComponentsInChildren<Transform>(true);
				foreach (var c in go.GetComponentsInChildren<Component>(true).Reverse()) DestroyComponent(c, false);
				foreach (var t in tree) t.gameObject.destroyed = true;
				if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
				roots.Remove(go);
			}
			else if (o is Component c) DestroyComponent(c, true);
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c, bool alone)
		{
			if (c.destroyed) return;
			if (c is Behaviour b)
			{
				if (alone && b.onEnableSent) Lifecycle.SetEnabled(b, false);
				if (b is MonoBehaviour mb) foreach (var co in mb.coroutines.ToList()) co.Stop();
				CancelInvoke(b as MonoBehaviour, null);
				if (b.awoken) Messages.Lifecycle(b, "OnDestroy");
			}
			c.destroyed = true;
			if (alone) c.gameObject.components.Remove(c);
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new InvokeCall { target = target, method = method, at = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Any(i => i.target == (object)target && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (var call in invokes.ToList())
			{
				if (!invokes.Contains(call) || call.at > Time.time + 0.0001f) continue;
				if (call.target.destroyed) { invokes.Remove(call); continue; }
				if (call.repeat > 0) call.at += call.repeat; else invokes.Remove(call);
				var m = Messages.Find(call.target.GetType(), call.method);
				if (m != null) Messages.Call(call.target, m, null);
				else Debug.LogError("Invoke: no method " + call.method);
			}
		}
	}

	public static class Time
	{
		public static float time, deltaTime, unscaledDeltaTime, realtimeSinceStartup, timeScale = 1f;
		public static int frameCount;
		/// <summary>
		/// Same as Time.time, since no scene ever loads, unlike Unity, which restarts this count at
		/// each scene load.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
		public static float fixedDeltaTime = 0.02f;
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal string method;
		internal bool done;
		internal float waitUntil;
		internal Coroutine waitFor;
		internal int steppedFrame;

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }
		internal void Stop() { done = true; owner.coroutines.Remove(this); }
	}

	static class Coroutines
	{
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine { owner = owner, method = method, steppedFrame = Time.frameCount };
			c.stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because " + owner.name + " is inactive");
				c.done = true;
				return c;
			}
			owner.coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StepAll(IEnumerable<MonoBehaviour> behaviours)
		{
			foreach (var mb in behaviours)
				foreach (var c in mb.coroutines.ToList())
					if (!c.done && c.steppedFrame != Time.frameCount && !mb.destroyed && mb.gameObject.activeInHierarchy)
					{
						c.steppedFrame = Time.frameCount;
						Step(c);
					}
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.waitFor != null) { if (!c.waitFor.done) return; c.waitFor = null; }
				if (Time.time + 0.0001f < c.waitUntil) return;
				var top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.Stop(); return; }
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.Stop();
					continue;
				}
				switch (top.Current)
				{
					case WaitForSeconds w: c.waitUntil = Time.time + w.seconds; return;
					case Coroutine inner: c.waitFor = inner; continue;
					case IEnumerator nested: c.stack.Push(nested); continue;
					// WaitForEndOfFrame, WaitForFixedUpdate, null and any other value all resume
					// on the next frame's step, after Update, unlike Unity, which resumes the
					// first two at the end of the frame and after FixedUpdate.
					default: return;
				}
			}
		}
	}
}
