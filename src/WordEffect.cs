/*
 * Plays a pooled word popup. ShowWord hides both visuals, plays a sound, and tweens either the
 * single word sprite or the staggered lollipop group. When the tween sequence finishes, the object
 * goes back to the pool. Reset restores the position and colours that the fade changed, and
 * OnDisable kills a sequence that is still running.
 */
using UnityEngine;

using Holoville.HOTween;

using PriveLio.Diagnostics;

public class WordEffect : BMRecycler
{
	public tk2dSprite image;
	public GameObject lollipop;
	public GameObject[] lollipopObj;
	public tk2dSprite[] lollipopSprites;


	#region Private member variables

	private WORD_TYPE wordType;
	private Sequence seq;
	#endregion


	#region Constants

	/// <summary>
	/// Indexed by (int)WORD_TYPE for both the sound and the sprite name, so the array order must
	/// follow the enum order.
	/// </summary>
	private static readonly string[] WORDS = new string[]
	{
		"good", "great", "fantastic", "perfect", "awesome", "crazy", "shuffling", "bonustime"
	};
	#endregion

	public override void Reset()
	{
		base.Reset();

		transform.localPosition = Vector3.zero;

		for (int i = 0, cnt = lollipopSprites.Length; i < cnt; i++)
		{
			lollipopSprites[i].color = Color.white;
		}

		image.color = Color.white;
	}

	void OnDisable()
	{
		if (seq != null)
		{
			seq.Kill();
			seq = null;
		}
	}

	public void ShowWord(WORD_TYPE _wordType)
	{
		// Both visuals are hidden first so a recycled instance shows only the one chosen below.
		lollipop.SetActive(false);
		image.gameObject.SetActive(false);
		wordType = _wordType;
		if (wordType == WORD_TYPE.SHUFFLE)
		{
			BMSoundHelper.Play("change_block");
			ShowEffect();
		}
		else if (wordType == WORD_TYPE.BONUS)
		{
			BMSoundHelper.Play("bonus_time");
			ShowEffectLollipop();
		}
		else
		{
			// Sound names are built from the word, for example "compose_great".
			BMSoundHelper.Play("compose_" + WORDS[(int)wordType]);
			ShowEffect();
		}
	}

	private void ShowEffect()
	{
		image.gameObject.SetActive(true);
		image.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		image.spriteName = WORDS[(int)wordType];

		// Timeline: the sprite grows from 0.1 to 1.1 with a bounce over 0.8 s, then at 1.3 s it
		// fades and rises to y 4.5 in 0.1 s. Completion returns it to the pool.
		seq = new Sequence(new SequenceParms().OnComplete(delegate() 
		{
			BMPool.Abandon(gameObject);
		}));
		TweenParms tp = new TweenParms().Prop("localScale", Vector3.one * 1.1f).Ease(EaseType.EaseOutBounce);
		seq.Insert(0.0f, HOTween.To(image.transform, 0.8f, tp));

		tp = new TweenParms().Prop("color", new Color(1, 1, 1, 0));
		seq.Insert(1.3f, HOTween.To(image, 0.1f, tp));

		tp = new TweenParms().Prop("localPosition", new Vector3(0, 4.5f, 0));
		seq.Insert(1.3f, HOTween.To(transform, 0.1f, tp));

		seq.Play();
	}

	private void ShowEffectLollipop()
	{
		lollipop.SetActive(true);

		for (int i = 0, cnt = lollipopObj.Length; i < cnt; i++)
		{
			lollipopObj[i].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		}
		
		seq = new Sequence(new SequenceParms().OnComplete(delegate()
		{
			BMPool.Abandon(gameObject);
		}));
		
		TweenParms tp = new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBounce);

		for (int i = 0, cnt = lollipopObj.Length; i < cnt; i++)
		{
			// Pieces start 0.1 s apart, so four pieces begin at 0, 0.1, 0.2 and 0.3 s, and all
			// fade together at 1.6 s.
			seq.Insert((i * 0.1f), HOTween.To(lollipopObj[i].transform, 0.8f, tp));
		}

		tp = new TweenParms().Prop("color", new Color(1, 1, 1, 0));
		for (int i = 0, cnt = lollipopSprites.Length; i < cnt; i++)
		{
			seq.Insert(1.6f, HOTween.To(lollipopSprites[i], 0.1f, tp));
		}

		tp = new TweenParms().Prop("localPosition", new Vector3(0, 4.5f, 0));
		seq.Insert(1.6f, HOTween.To(transform, 0.1f, tp));

		seq.Play();
	}
}
