/*
 * Plays one HOTween on this object's local position, rotation or scale toward targetValue. The
 * settings come from the inspector, and the tween starts once in Start after delay seconds. With
 * isLoop it repeats without end.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;

public class TweenAnim : MonoBehaviour 
{
	public enum TweenType
	{
		Position,
		Rotation,
		Scale
	}
	
	public TweenType tweenType;
	public EaseType ease;
	public Vector3 targetValue;
	
	public bool isLoop;
	public float delay = 0.5f;
	public float duration = 1f;
	
	void Start()
	{
		TweenParms parms = new TweenParms();
		switch(tweenType)
		{
			case TweenType.Position:
				parms.Prop("localPosition", targetValue).Ease(ease);
				break;
			case TweenType.Rotation:
				// For rotation, targetValue is read as Euler angles, and the ease goes to the
				// quaternion plugin instead of through Ease.
				parms.Prop("localRotation", new PlugQuaternion(targetValue, ease).Beyond360());
				break;
			case TweenType.Scale:
				parms.Prop("localScale", targetValue).Ease(ease);
				break;
		}
		
		// A loop count of -1 means infinite.
		if(isLoop) parms.Loops(-1);
		parms.Delay(delay);
		HOTween.To(transform, duration, parms);
	}
}
