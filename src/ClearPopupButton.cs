/*
 * Fades a popup button's sprite, and its optional text and image, from transparent to opaque
 * white. Each tween is tagged with its sprite's GameObject instance ID, so ResetButton can
 * complete any running fade before setting alpha back to zero.
 */

using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Surrogates;
using DG.Tweening.Plugins.Options;

using UnityEngine;

public class ClearPopupButton : MonoBehaviour
{
	public BoxCollider buttonCollider;
	public tk2dSprite buttonSprite;
	public tk2dTextMesh textSprite;
	public tk2dSprite imageSprite;


	public void ResetButton()
	{
		//button
		DOTween.Complete(buttonSprite.gameObject.GetInstanceID());
		buttonCollider.enabled = false;
		buttonSprite.color = new Color(1f, 1f, 1f, 0f);
		
		//text
		if(textSprite != null)
		{
			DOTween.Complete(textSprite.gameObject.GetInstanceID());
			buttonCollider.enabled = false;
			textSprite.color = new Color(1f, 1f, 1f, 0f);
		}

		//image
		if(imageSprite != null)
		{
			DOTween.Complete(imageSprite.gameObject.GetInstanceID());	
			buttonCollider.enabled = false;
			imageSprite.color = new Color(1f, 1f, 1f, 0f);
		}
	}

	public void FadeIn(float duration)
	{
		// Finishes any earlier fade and sets alpha to zero, so every fade starts from fully
		// transparent.
		ResetButton();

		// Copies the sprite to a local, so the lambdas keep the sprite from this call. The InQuad
		// ease starts slowly and speeds up toward full opacity.
		var bSprite = buttonSprite;
		DOTween.To(() => { return (ColorWrapper)bSprite.color; }, x => bSprite.color = x, Color.white, duration).SetEase(Ease.InQuad).SetId(bSprite.gameObject.GetInstanceID());
		
		if(textSprite != null)
		{
			var tSprite = textSprite;
			DOTween.To(() => { return (ColorWrapper)tSprite.color; }, x => tSprite.color = x, Color.white, duration).SetEase(Ease.InQuad).SetId(tSprite.gameObject.GetInstanceID());	
		}

		if(imageSprite != null)
		{
			var iSprite = imageSprite;
			DOTween.To(() => { return (ColorWrapper)iSprite.color; }, x => iSprite.color = x, Color.white, duration).SetEase(Ease.InQuad).SetId(iSprite.gameObject.GetInstanceID());	
		}
	}
}
