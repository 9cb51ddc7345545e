// Stand-in for the HOTween tween library: a small tween engine ticked by the player loop. A tweener
// moves the named fields and properties (float, int, Vector2/3, Color, Quaternion, a rotation plug or
// a path plug) of its target over its duration with its ease, honours delay, loops, ids, Kill and
// Complete, and fires its callbacks on time; a sequence runs its tweeners and callbacks by time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	/// <summary>The kind of tween (the stand-in's tweens are all of one kind).</summary>
	public enum TweenType { Tweener, Sequence }
}

namespace Holoville.HOTween.Plugins
{
	public class PlugQuaternion
	{
		internal readonly Vector3 euler;
		internal readonly bool relative;
		public PlugQuaternion(Vector3 endEuler) : this(endEuler, false) { }
		public PlugQuaternion(Vector3 endEuler, bool isRelative) { euler = endEuler; relative = isRelative; }
		/// <summary>
		/// The ease argument is dropped in this stub, so the rotation follows the tween's own ease,
		/// while HOTween lets a PlugQuaternion carry an ease of its own.
		/// </summary>
		public PlugQuaternion(Vector3 endEuler, EaseType ease) : this(endEuler, false) { }
		public PlugQuaternion(Vector3 endEuler, EaseType ease, bool isRelative) : this(endEuler, isRelative) { }
		/// <summary>Turns past 360 degrees instead of the shortest way (the stand-in always does).</summary>
		public PlugQuaternion Beyond360() { return this; }
	}
}

namespace Holoville.HOTween
{
	using Holoville.HOTween.Plugins;

	public enum EaseType
	{
		Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic,
		EaseInOutCubic, EaseInQuart, EaseOutQuart, EaseInOutQuart, EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseInExpo,
		EaseOutExpo, EaseInOutExpo, EaseInCirc, EaseOutCirc, EaseInOutCirc, EaseInElastic, EaseOutElastic, EaseInOutElastic,
		EaseInBack, EaseOutBack, EaseInOutBack, EaseInBounce, EaseOutBounce, EaseInOutBounce
	}
	public enum LoopType { Restart, Yoyo, Incremental }
	public enum PathType { Linear, Curved }
	public class PlugVector3Path
	{
		internal readonly Vector3[] path;
		public PlugVector3Path(Vector3[] path) : this(path, PathType.Curved) { }
		/// <summary>
		/// The path type is ignored in this stub: PathPoint always moves along straight segments
		/// between the points, while HOTween bends a Curved path (the default here too) smoothly
		/// through them.
		/// </summary>
		public PlugVector3Path(Vector3[] path, PathType type) { this.path = path; }
	}
	public enum UpdateType { Update, LateUpdate, FixedUpdate, TimeScaleIndependentUpdate }

	public static class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent e);
	}
	public class TweenEvent { public object[] parms; }

	public abstract class ABSTweenComponentParms<T> where T : ABSTweenComponentParms<T>
	{
		internal string id;
		internal int intId = -1, loops = 1;
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete, onStart, onUpdate, onStepComplete;
		public T Id(string v) { id = v; return (T)this; }
		public T IntId(int v) { intId = v; return (T)this; }
		public T Loops(int v) { return Loops(v, LoopType.Restart); }
		public T Loops(int v, LoopType type) { loops = v; loopType = type; return (T)this; }
		public T OnComplete(TweenDelegate.TweenCallback cb) { onComplete = cb; return (T)this; }
		public T OnStart(TweenDelegate.TweenCallback cb) { onStart = cb; return (T)this; }
		public T OnUpdate(TweenDelegate.TweenCallback cb) { onUpdate = cb; return (T)this; }
		public T OnStepComplete(TweenDelegate.TweenCallback cb) { onStepComplete = cb; return (T)this; }
		/// <summary>
		/// AutoKill, UpdateType and TimeScale change nothing in this stub. Every tween is killed
		/// when it completes and is ticked by the player loop with Time.deltaTime. HOTween honours
		/// each of these settings.
		/// </summary>
		public T AutoKill(bool v) { return (T)this; }
		public T UpdateType(UpdateType v) { return (T)this; }
		public T TimeScale(float v) { return (T)this; }
	}

	public class TweenParms : ABSTweenComponentParms<TweenParms>
	{
		internal readonly List<(string name, object end, bool relative)> props = new List<(string, object, bool)>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal bool paused, speedBased;
		public TweenParms Prop(string name, object end) { return Prop(name, end, false); }
		public TweenParms Prop(string name, object end, bool isRelative) { props.Add((name, end, isRelative)); return this; }
		public TweenParms NewProp(string name, object end) { props.Clear(); return Prop(name, end); }
		public TweenParms Ease(EaseType e) { ease = e; return this; }
		/// <summary>
		/// The amplitude, and the period in the next overload, are ignored in this stub, so elastic
		/// and back eases keep fixed shapes. HOTween uses these values to shape those curves.
		/// </summary>
		public TweenParms Ease(EaseType e, float amplitude) { ease = e; return this; }
		public TweenParms Ease(EaseType e, float amplitude, float period) { ease = e; return this; }
		public TweenParms Delay(float d) { delay = d; return this; }
		public TweenParms Pause() { paused = true; return this; }
		public TweenParms Pause(bool p) { paused = p; return this; }
		/// <summary>
		/// The speedBased flag is stored, but nothing in this stub reads it, so the duration always
		/// stays in seconds. HOTween instead reads a speed-based duration as units per second.
		/// </summary>
		public TweenParms SpeedBased() { speedBased = true; return this; }
	}

	public class SequenceParms : ABSTweenComponentParms<SequenceParms> { }

	public interface IHOTweenComponent
	{
		float duration { get; }
		bool isComplete { get; }
	}

	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		internal string id;
		internal int intId;
		internal int loops;
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete, onStart, onUpdate, onStepComplete;
		internal float elapsed;
		internal bool playing = true, started;
		public bool destroyed { get; internal set; }
		public bool isComplete { get; internal set; }
		public bool isPaused { get { return !playing; } }
		public abstract float duration { get; }
		public float fullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * Math.Max(1, loops); } }

		internal void Apply<T>(ABSTweenComponentParms<T> p) where T : ABSTweenComponentParms<T>
		{
			id = p.id; intId = p.intId; loops = p.loops; loopType = p.loopType;
			onComplete = p.onComplete; onStart = p.onStart; onUpdate = p.onUpdate; onStepComplete = p.onStepComplete;
		}

		public void Play() { playing = true; if (!destroyed) HOTween.Add(this); }
		public void Pause() { playing = false; }
		public void Restart() { elapsed = 0; isComplete = false; started = false; Play(); }
		public void Kill() { destroyed = true; HOTween.Remove(this); }
		public void Complete()
		{
			if (destroyed || loops < 0) { Kill(); return; }
			Advance(fullDuration - elapsed + 0.0001f);
		}

		internal abstract bool TargetGone { get; }
		internal abstract bool Matches(object o);
		protected abstract void Goto(float time, bool forward);

		/// <summary>Moves the clock on; ends (OnComplete) after the last loop.</summary>
		internal void Advance(float dt)
		{
			if (destroyed) return;
			if (TargetGone) { Kill(); return; }
			if (!started) { started = true; onStart?.Invoke(); }
			float before = elapsed;
			elapsed = Math.Min(elapsed + dt, fullDuration);
			int loop = duration <= 0 ? 0 : (int)(elapsed / duration);
			bool done = elapsed >= fullDuration;
			float local = done ? duration : elapsed - loop * duration;
			// Only Yoyo is handled specially here, so LoopType.Incremental replays each loop like
			// Restart. HOTween instead adds the change of each loop onto the next one.
			bool backwards = loopType == LoopType.Yoyo && (done ? Math.Max(1, loops) - 1 : loop) % 2 == 1;
			Goto(backwards ? duration - local : local, !backwards);
			onUpdate?.Invoke();
			if (duration > 0 && (int)(before / duration) != loop && !done) onStepComplete?.Invoke();
			if (done && !isComplete)
			{
				isComplete = true;
				destroyed = true;
				HOTween.Remove(this);
				onComplete?.Invoke();
			}
		}
	}

	public class Tweener : ABSTweenComponent
	{
		readonly object target;
		readonly float tweenDuration, delay;
		readonly EaseType ease;
		readonly List<Prop> props = new List<Prop>();
		internal bool inSequence;

		class Prop
		{
			public MemberInfo member;
			public object start, end, given;
			public bool relative, captured;
		}

		internal Tweener(object target, float duration, TweenParms p, bool from)
		{
			this.target = target;
			tweenDuration = duration;
			delay = p.delay;
			ease = p.ease;
			Apply(p);
			playing = !p.paused;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (var (name, end, relative) in p.props)
			{
				var m = (MemberInfo)target.GetType().GetProperty(name, flags) ?? target.GetType().GetField(name, flags);
				if (m == null) throw new ArgumentException("HOTween: " + target.GetType().Name + " has no " + name);
				props.Add(new Prop { member = m, given = end, relative = relative });
			}
			if (from)
			{
				foreach (var pr in props)
				{
					pr.end = Get(pr.member);
					pr.start = Target(pr, pr.end);
					pr.captured = true;
					Set(pr.member, pr.start);
				}
			}
		}

		public object target_ { get { return target; } }
		public override float duration { get { return tweenDuration + delay; } }
		internal override bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }
		internal override bool Matches(object o)
		{
			if (o is int i) return intId == i && i != -1;
			if (o is string s) return id == s;
			return ReferenceEquals(o, target) || ReferenceEquals(o, this);
		}

		object Get(MemberInfo m) { return m is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)m).GetValue(target); }
		void Set(MemberInfo m, object v)
		{
			if (m is PropertyInfo p) p.SetValue(target, v); else ((FieldInfo)m).SetValue(target, v);
		}

		object Target(Prop pr, object current)
		{
			switch (pr.given)
			{
				// Only the z angle is tweened in this stub, so the x and y parts of the end
				// rotation are dropped. HOTween's PlugQuaternion tweens all three axes.
				case PlugQuaternion q: return new Vector3(pr.relative || q.relative ? ((Quaternion)current).eulerAngles.z + q.euler.z : q.euler.z, 0, 0);
				case Vector3 e when current is Quaternion cq: return new Vector3(pr.relative ? cq.eulerAngles.z + e.z : e.z, 0, 0);
				case PlugVector3Path path: return path;
				case float f when current is Vector3: return pr.relative ? (Vector3)current + Vector3.one * f : Vector3.one * f;
			}
			if (!pr.relative) return Convert(pr.given, current);
			switch (current)
			{
				case Vector3 v: return v + (Vector3)Convert(pr.given, current);
				case Vector2 v: return v + (Vector2)Convert(pr.given, current);
				case Color c: return c + (Color)pr.given;
				case float f: return f + System.Convert.ToSingle(pr.given);
				case int i: return i + System.Convert.ToInt32(pr.given);
			}
			return pr.given;
		}

		static object Convert(object v, object like)
		{
			if (like is float) return System.Convert.ToSingle(v);
			if (like is int) return System.Convert.ToInt32(v);
			if (like is Vector2 && v is Vector3 v3) return (Vector2)v3;
			if (like is Vector3 && v is Vector2 v2) return (Vector3)v2;
			return v;
		}

		protected override void Goto(float time, bool forward)
		{
			if (time < delay && forward && !props.Any(p => p.captured)) return;
			float t = tweenDuration <= 0 ? 1f : Ease.Apply(ease, Mathf.Clamp01((time - delay) / tweenDuration));
			foreach (var pr in props)
			{
				if (!pr.captured)
				{
					var cur = Get(pr.member);
					pr.start = pr.given is PlugQuaternion || cur is Quaternion && pr.given is Vector3 ? new Vector3(((Quaternion)cur).eulerAngles.z, 0, 0) : cur;
					pr.end = Target(pr, cur);
					pr.captured = true;
				}
				Set(pr.member, Lerp(pr.start, pr.end, t, pr.member));
			}
		}

		static object Lerp(object a, object b, float t, MemberInfo m)
		{
			switch (b)
			{
				case PlugVector3Path path:
					return PathPoint((Vector3)a, path.path, t);
				case Vector3 e when (m is PropertyInfo p ? p.PropertyType : ((FieldInfo)m).FieldType) == typeof(Quaternion):
					return Quaternion.Euler(0, 0, ((Vector3)a).x + (e.x - ((Vector3)a).x) * t);
				case float fb: return (float)a + (fb - (float)a) * t;
				case int ib: return (int)Math.Round((int)a + (ib - (int)a) * t);
				case Vector3 vb: return Vector3.LerpUnclamped((Vector3)a, vb, t);
				case Vector2 wb: return (Vector2)Vector3.LerpUnclamped((Vector2)a, wb, t);
				case Color cb: var ca = (Color)a; return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
				case Quaternion qb: return Quaternion.Lerp((Quaternion)a, qb, t);
			}
			return t >= 1 ? b : a;
		}

		static Vector3 PathPoint(Vector3 start, Vector3[] path, float t)
		{
			var points = new List<Vector3> { start };
			points.AddRange(path);
			float total = 0;
			for (int i = 1; i < points.Count; i++) total += Vector3.Distance(points[i - 1], points[i]);
			float along = total * t;
			for (int i = 1; i < points.Count; i++)
			{
				float d = Vector3.Distance(points[i - 1], points[i]);
				if (along <= d || i == points.Count - 1) return Vector3.Lerp(points[i - 1], points[i], d <= 0 ? 1 : along / d);
				along -= d;
			}
			return points[points.Count - 1];
		}
	}

	public class Sequence : ABSTweenComponent
	{
		readonly List<(float at, ABSTweenComponent tween, TweenDelegate.TweenCallback callback)> items = new List<(float, ABSTweenComponent, TweenDelegate.TweenCallback)>();
		float length;

		public Sequence() : this(new SequenceParms()) { }
		public Sequence(SequenceParms p) { Apply(p); playing = false; }

		public override float duration { get { return length; } }
		internal override bool TargetGone { get { return false; } }
		internal override bool Matches(object o)
		{
			if (o is int i) return intId == i && i != -1;
			if (o is string s) return id == s;
			return ReferenceEquals(o, this);
		}

		ABSTweenComponent Own(IHOTweenComponent c)
		{
			var t = (ABSTweenComponent)c;
			HOTween.Remove(t);
			return t;
		}
		public float Append(IHOTweenComponent c) { return Insert(length, c); }
		public float Insert(float time, IHOTweenComponent c)
		{
			var t = Own(c);
			items.Add((time, t, null));
			length = Math.Max(length, time + t.fullDuration);
			return length;
		}
		public float Prepend(IHOTweenComponent c) { return Insert(0, c); }
		public float AppendInterval(float d) { length += d; return length; }
		public float AppendCallback(TweenDelegate.TweenCallback cb) { return InsertCallback(length, cb); }
		public float InsertCallback(float time, TweenDelegate.TweenCallback cb)
		{
			items.Add((time, null, cb));
			length = Math.Max(length, time);
			return length;
		}

		float last = -1f;
		protected override void Goto(float time, bool forward)
		{
			foreach (var (at, tween, callback) in items.ToList())
			{
				if (callback != null)
				{
					if (at > last && at <= time) callback();
				}
				else if (time >= at && !tween.isComplete)
				{
					tween.destroyed = false;
					// At the sequence's end each tween reaches its own end, whatever the float sums left over.
					tween.Advance(time >= length ? tween.fullDuration : time - at - tween.elapsed);
				}
			}
			last = time;
			if (time >= length) last = -1f;
		}
	}

	public static class HOTween
	{
		static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
		static bool hooked;

		internal static void Add(ABSTweenComponent t)
		{
			if (!hooked) { hooked = true; PlayerLoop.afterUpdate += Update; }
			if (!running.Contains(t)) running.Add(t);
		}
		internal static void Remove(ABSTweenComponent t) { running.Remove(t); }

		static void Update()
		{
			foreach (var t in running.ToList())
				if (t.playing && !t.destroyed) t.Advance(Time.deltaTime);
		}

		public static Tweener To(object target, float duration, TweenParms p) { return Start(new Tweener(target, duration, p, false)); }
		public static Tweener To(object target, float duration, string prop, object end) { return To(target, duration, new TweenParms().Prop(prop, end)); }
		public static Tweener To(object target, float duration, string prop, object end, bool relative) { return To(target, duration, new TweenParms().Prop(prop, end, relative)); }
		public static Tweener To(object target, float duration, string prop, object end, bool relative, EaseType ease, float delay)
		{
			return To(target, duration, new TweenParms().Prop(prop, end, relative).Ease(ease).Delay(delay));
		}
		public static Tweener From(object target, float duration, TweenParms p) { return Start(new Tweener(target, duration, p, true)); }
		public static Tweener From(object target, float duration, string prop, object end) { return From(target, duration, new TweenParms().Prop(prop, end)); }

		static Tweener Start(Tweener t)
		{
			Add(t);
			if (t.duration <= 0) t.Advance(0);
			return t;
		}

		static List<ABSTweenComponent> Find(object o) { return running.Where(t => t.Matches(o)).ToList(); }
		public static int Complete(object o) { var l = Find(o); foreach (var t in l) t.Complete(); return l.Count; }
		public static int Kill(object o) { var l = Find(o); foreach (var t in l) t.Kill(); if (o is ABSTweenComponent c) c.Kill(); return l.Count; }
		public static int Kill() { var l = running.ToList(); foreach (var t in l) t.Kill(); return l.Count; }
		public static bool IsTweening(object o) { return Find(o).Any(t => t.playing); }
		public static int Pause(object o) { var l = Find(o); foreach (var t in l) t.Pause(); return l.Count; }
		public static int Play(object o) { var l = Find(o); foreach (var t in l) t.Play(); return l.Count; }
	}

	/// <summary>The ease curves: t from 0 to 1 in, eased t out.</summary>
	static class Ease
	{
		internal static float Apply(EaseType e, float t)
		{
			const float pi = Mathf.PI;
			switch (e)
			{
				case EaseType.Linear: return t;
				case EaseType.EaseInSine: return 1 - Mathf.Cos(t * pi / 2);
				case EaseType.EaseOutSine: return Mathf.Sin(t * pi / 2);
				case EaseType.EaseInOutSine: return -(Mathf.Cos(pi * t) - 1) / 2;
				case EaseType.EaseInQuad: return t * t;
				case EaseType.EaseOutQuad: return 1 - (1 - t) * (1 - t);
				case EaseType.EaseInOutQuad: return InOut(t, 2);
				case EaseType.EaseInCubic: return t * t * t;
				case EaseType.EaseOutCubic: return 1 - Mathf.Pow(1 - t, 3);
				case EaseType.EaseInOutCubic: return InOut(t, 3);
				case EaseType.EaseInQuart: return Mathf.Pow(t, 4);
				case EaseType.EaseOutQuart: return 1 - Mathf.Pow(1 - t, 4);
				case EaseType.EaseInOutQuart: return InOut(t, 4);
				case EaseType.EaseInQuint: return Mathf.Pow(t, 5);
				case EaseType.EaseOutQuint: return 1 - Mathf.Pow(1 - t, 5);
				case EaseType.EaseInOutQuint: return InOut(t, 5);
				case EaseType.EaseInExpo: return t <= 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
				case EaseType.EaseOutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
				case EaseType.EaseInCirc: return 1 - Mathf.Sqrt(1 - t * t);
				case EaseType.EaseOutCirc: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
				case EaseType.EaseInBack: return 2.70158f * t * t * t - 1.70158f * t * t;
				case EaseType.EaseOutBack: return 1 + 2.70158f * Mathf.Pow(t - 1, 3) + 1.70158f * Mathf.Pow(t - 1, 2);
				case EaseType.EaseInOutBack: return t < 0.5f ? Apply(EaseType.EaseInBack, t * 2) / 2 : 0.5f + Apply(EaseType.EaseOutBack, t * 2 - 1) / 2;
				case EaseType.EaseOutElastic: return t <= 0 || t >= 1 ? t : Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * 2 * pi / 3) + 1;
				case EaseType.EaseInElastic: return 1 - Apply(EaseType.EaseOutElastic, 1 - t);
				case EaseType.EaseOutBounce: return Bounce(t);
				case EaseType.EaseInBounce: return 1 - Bounce(1 - t);
				case EaseType.EaseInOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
				// EaseInOutExpo, EaseInOutCirc and EaseInOutElastic have no case here and fall to
				// the in-out quad curve, while HOTween gives each of them its own curve.
				default: return InOut(t, 2);
			}
		}
		static float InOut(float t, float p) { return t < 0.5f ? Mathf.Pow(2 * t, p) / 2 : 1 - Mathf.Pow(-2 * t + 2, p) / 2; }
		static float Bounce(float t)
		{
			const float n = 7.5625f, d = 2.75f;
			if (t < 1 / d) return n * t * t;
			if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
			t -= 2.625f / d; return n * t * t + 0.984375f;
		}
	}
}

namespace Holoville.HOTween.Plugins.Core
{
	/// <summary>The base of the tween plugins (the stand-in's plugins need none).</summary>
	public abstract class ABSTweenPlugin { }
}
