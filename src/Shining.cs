/*
 * Spins this object forever around Z, one full turn every 20 seconds, restarting on enable.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;

public class Shining : MonoBehaviour
{
	Tweener tweener;
	
	void OnEnable()
	{
		if(tweener != null && !tweener.destroyed) tweener.Kill();
		
		TweenParms parm = new TweenParms();
		
		// Beyond360 makes the -360 degree target a full turn instead of no rotation.
		parm.Prop("localRotation", new PlugQuaternion(new Vector3(0f, 0f, -360f), EaseType.Linear).Beyond360())
			.Loops(-1, LoopType.Restart);
		tweener = HOTween.To(transform, 20f, parm);
	}
	
	void OnDisable()
	{
		if(tweener != null && !tweener.destroyed)
		{
			tweener.Kill();
			tweener = null;
		}
	}
}
