/*
 * Pops the object in from zero to full scale with a 0.5 s bounce each time it is enabled, killing
 * any leftover tween first.
 */
using UnityEngine;

using Holoville.HOTween;

public class Candy : MonoBehaviour 
{
	Tweener tweener;
	
	void OnEnable ()
	{
		if (null != tweener && !tweener.destroyed) {
			tweener.Kill();
		}
		
		transform.localScale = Vector3.zero;
		
		TweenParms myParams = new TweenParms().Prop ("localScale", Vector3.one).Ease (EaseType.EaseOutBounce);
		tweener = HOTween.To (transform, 0.5f, myParams);
		
	}
	
	void OnDisable ()
	{
		if (null != tweener && !tweener.destroyed) {
			tweener.Kill();
			tweener = null;
		}
	}
}
