using System;
using Holoville.HOTween;
using UnityEngine;

/*
 * Small animations the screens and pieces share: fading what an object shows, a round pop of a piece,
 * moving a transform along one axis, and a counter that rolls up to a number.
 */
public static class GameObjectExt
{
	// Tweens the colour alpha of each sprite and text of the object (and, recursively, its children); a fade in shows the object.
	static void Fade( GameObject go, bool recursive, float duration, float alpha, Action onComplete )
	{
		if( alpha > 0f ) go.SetActive(true);
		var targets = new System.Collections.Generic.List<object>();
		foreach( var c in recursive ? go.GetComponentsInChildren<Component>(true) : go.GetComponents<Component>() )
			if( c is tk2dBaseSprite || c is tk2dTextMesh || c is SpriteRenderer ) targets.Add(c);
		if( targets.Count == 0 )
		{
			if( onComplete != null ) onComplete();
			return;
		}
		for( int i = 0 ; i < targets.Count ; i++ )
		{
			object target = targets[i];
			Color color = (Color)target.GetType().GetField("color").GetValue(target);
			color.a = alpha;
			var parms = new TweenParms().Prop("color", color);
			if( i == 0 && onComplete != null )
				parms.OnComplete(() => onComplete());
			HOTween.To(target, duration, parms);
		}
	}

	public static void FadeIn( this GameObject go, float duration, float alpha = 1f )
	{
		Fade(go, false, duration, alpha, null);
	}

	public static void FadeOut( this GameObject go, float duration, bool deactivate = false, Action onComplete = null )
	{
		Fade(go, false, duration, 0f, () =>
		{
			if( deactivate ) go.SetActive(false);
			if( onComplete != null ) onComplete();
		});
	}

	public static void FadeInRecursively( this GameObject go, float duration, float alpha = 1f )
	{
		Fade(go, true, duration, alpha, null);
	}

	public static void FadeOutRecursively( this GameObject go, float duration, bool deactivate = false )
	{
		Fade(go, true, duration, 0f, () => { if( deactivate ) go.SetActive(false); });
	}

	// Pops the object in: from no size to its own.
	public static void PopupFadeIn( this GameObject go, float duration )
	{
		Vector3 scale = go.transform.localScale;
		go.SetActive(true);
		go.transform.localScale = Vector3.zero;
		HOTween.To(go.transform, duration, new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutBack));
		Fade(go, true, duration, 1f, null);
	}

	// Moves the object by distance along x, y or both (local), or to a local position.
	public static Tweener SlideX( this GameObject go, float distance, float duration, EaseType ease, float overshoot )
	{
		return SlideLocal(go, new Vector3(distance, 0f, 0f), duration, ease, overshoot);
	}

	public static Tweener SlideY( this GameObject go, float distance, float duration, EaseType ease, float overshoot )
	{
		return SlideLocal(go, new Vector3(0f, distance, 0f), duration, ease, overshoot);
	}

	public static Tweener SlideLocal( this GameObject go, Vector3 distance, float duration, EaseType ease, float overshoot )
	{
		return HOTween.To(go.transform, duration, new TweenParms().Prop("localPosition", distance, true).Ease(ease, overshoot));
	}

	public static Tweener SlideLocalAbs( this GameObject go, Vector3 position, float duration, EaseType ease, float overshoot )
	{
		return HOTween.To(go.transform, duration, new TweenParms().Prop("localPosition", position).Ease(ease, overshoot));
	}

	// A quick pop of the object's scale and back.
	public static Tweener Round( this GameObject go )
	{
		Vector3 scale = go.transform.localScale;
		return HOTween.To(go.transform, 0.1f, new TweenParms().Prop("localScale", scale * 1.2f).Loops(2, LoopType.Yoyo));
	}

	public static void SetLocalPositionX( this Transform t, float x )
	{
		Vector3 p = t.localPosition; p.x = x; t.localPosition = p;
	}

	public static void SetLocalPositionY( this Transform t, float y )
	{
		Vector3 p = t.localPosition; p.y = y; t.localPosition = p;
	}

	public static void SetLocalPositionZ( this Transform t, float z )
	{
		Vector3 p = t.localPosition; p.z = z; t.localPosition = p;
	}

	// Rolls the text's number up to value over the duration; format turns the number into the text.
	public static void IncreaseNumberWithAnimation( this tk2dTextMesh text, int value, float duration, Func<string, string> format = null )
	{
		int from;
		int.TryParse(new string(Array.FindAll(text.text.ToCharArray(), char.IsDigit)), out from);
		var counter = new Counter { value = from };
		HOTween.To(counter, duration, new TweenParms().Prop("value", value).Ease(EaseType.Linear).OnUpdate(() =>
		{
			text.text = format != null ? format(counter.value.ToString()) : counter.value.ToString();
			text.Commit();
		}));
	}

	class Counter
	{
		public int value;
	}
}
