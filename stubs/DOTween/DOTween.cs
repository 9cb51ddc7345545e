// Stand-in for the DOTween tween library, as far as the game calls it: a tween of a value through a
// getter and a setter over a duration with an ease, found by id to be completed; ticked by the
// player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening.Core.Surrogates
{
	public struct ColorWrapper
	{
		public Color value;
		public static implicit operator ColorWrapper(Color c) { return new ColorWrapper { value = c }; }
		public static implicit operator Color(ColorWrapper w) { return w.value; }
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<T>();
	public delegate void DOSetter<T>(T value);
}

namespace DG.Tweening
{
	using DG.Tweening.Core;
	using DG.Tweening.Core.Surrogates;

	public enum Ease { Linear, InQuad, OutQuad, InOutQuad }

	public class Tweener
	{
		internal object id;
		internal Ease ease = Ease.OutQuad;
		internal float elapsed, duration;
		internal Action<float> apply;
		internal Action start;
		bool started;

		public Tweener SetEase(Ease e) { ease = e; return this; }
		public Tweener SetId(object i) { id = i; return this; }

		internal bool Advance(float dt)
		{
			if (!started) { started = true; start(); }
			elapsed = Math.Min(elapsed + dt, duration);
			float t = duration <= 0 ? 1 : elapsed / duration;
			apply(ease == Ease.Linear ? t : ease == Ease.InQuad ? t * t : ease == Ease.OutQuad ? 1 - (1 - t) * (1 - t) : t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t));
			return elapsed >= duration;
		}
	}

	public static class DOTween
	{
		static readonly List<Tweener> running = new List<Tweener>();
		static bool hooked;

		static void Update()
		{
			foreach (var t in running.ToList())
				if (t.Advance(Time.deltaTime)) running.Remove(t);
		}

		public static Tweener To(DOGetter<ColorWrapper> getter, DOSetter<ColorWrapper> setter, Color endValue, float duration)
		{
			if (!hooked) { hooked = true; PlayerLoop.afterUpdate += Update; }
			Color from = Color.white;
			var tween = new Tweener { duration = duration };
			tween.start = () => from = getter();
			tween.apply = t => setter(Color.Lerp(from, endValue, t));
			running.Add(tween);
			return tween;
		}

		public static bool IsTweening(object id) { return running.Any(t => Equals(t.id, id)); }

		public static int Complete(object id)
		{
			var found = running.Where(t => Equals(t.id, id)).ToList();
			foreach (var t in found) { t.Advance(t.duration); running.Remove(t); }
			return found.Count;
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	/// <summary>Options of a colour tween (the stand-in has none that matter).</summary>
	public struct ColorOptions { public bool alphaOnly; }
}
