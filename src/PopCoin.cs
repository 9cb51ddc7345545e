/*
 * Shows a pooled floating score popup. Reset hides it at zero scale, restores colors and child
 * scales, and starts a 1.5-second timer that returns it to the pool. SetText and SetScale fill in
 * the sign, magnitude and size. Animate bounces it up and back, returns it to the pool, and fades
 * the text.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PopCoin : BMRecycler 
{
	public tk2dSprite coin;
	public tk2dTextMesh text;
	public tk2dTextMesh sign;
	private float ANIMATION_SEC = 0.5f;

	private IEnumerator CoRun()
	{
		yield return new WaitForSeconds(1.5f);
		BMPool.Abandon(gameObject);
	}

	public override void Reset()
	{
		base.Reset();
		// Zero scale keeps the popup invisible until SetScale gives it a size.
		transform.localScale = Vector3.zero;

		coin.transform.localScale = Vector3.one;
		coin.transform.localPosition = Vector3.zero;
		coin.color = new Color(1f, 1f, 1f, 1f);
		text.color = new Color(1, 0.8627451f, 0.12156863f, 1f);
		sign.color = new Color(1, 0.8627451f, 0.12156863f, 1f);

		text.transform.localScale = Vector3.one;
		sign.transform.localScale = Vector3.one;

		StartCoroutine(CoRun());
	}

	public void SetText(int _score)
	{
		if(_score>=0){
			sign.text = "+";
		}else {
			sign.text = "-";
		}

		// The magnitude alone is shown beside the separate sign, so -25 appears as "-" and "25".
		text.text = Mathf.Abs(_score).ToString();
		text.Commit();
		sign.Commit();
		
	}

	/** Set scale
	 * 
	 *  Param     : _score = score
	 * */
	public void SetScale(int _score)
	{
		float scaleSize = 1f;
		// With -75 the magnitude is 75, which falls in the 41 to 99 band and gives scale 1.6.
		int temScore = Mathf.Abs(_score);

		//가격에 따라서 scale 설정 
		if(temScore <= 40){
			scaleSize = 1.3f;
		}else if(temScore <= 99){
			scaleSize = 1.6f;
		}else if(temScore >= 100){
			scaleSize = 2f;
		}
			
		transform.localScale = Vector3.one * scaleSize;
	}

	/** Detail animation
	 * 
	 * */
	public void Animate()
	{
		//포물선 애니메이션 
		Sequence seq = new Sequence();
		TweenParms parameter = new TweenParms()
			.Prop("localPosition", Vector3.up*3, true)
			.Loops(2, LoopType.Yoyo)
			.Ease(EaseType.EaseOutQuad)
			.OnComplete(()=> {
				BMPool.Abandon(gameObject);
			});
		// It moves 3 units up in 0.5 seconds and yoyos back in another 0.5 seconds.
		seq.Insert(0, HOTween.To(transform, ANIMATION_SEC, parameter)); // 0.5	
		
		//텍스트 감추기 
		Color color = text.color;
		parameter =  new TweenParms()
			.Prop("color", new Color(color[0], color[1], color[2], 0f))
			.Ease(EaseType.Linear);
		// The fade starts at 0.4 seconds and lasts 0.8 seconds, so it ends at 1.2 seconds.
		seq.Insert(0.4f, HOTween.To(text, ANIMATION_SEC*2-0.2f, parameter));
		seq.Insert(0.4f, HOTween.To(sign, ANIMATION_SEC*2-0.2f, parameter));
		seq.Play();
	}

}
