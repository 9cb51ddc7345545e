/*
 * Slides a collect banner in on QuestHelper events, counts its "+N" label up to the reported
 * total, then slides it back after two seconds; collects arriving mid-open only update the target
 * and restart the close timer.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class QuestNotification : MonoBehaviour
{
	public tk2dSprite image;
	public tk2dTextMesh collectCount;

	Sequence openSeq;
	Sequence closeSeq;


	/// <summary>
	/// Target total; txCurrentCount holds the shown value.
	/// </summary>
	int count = 0;
	tk2dTextWrap<int> txCurrentCount;
	void OnEnable()
	{
		QuestHelper.OnResetCount += OnResetCount;
		QuestHelper.OnCollect += OnCollect;
	}

	void OnDisable()
	{
		QuestHelper.OnResetCount -= OnResetCount;
		QuestHelper.OnCollect -= OnCollect;
	}

	void Awake()
	{
		txCurrentCount = new tk2dTextWrap<int>(collectCount, count, string.Empty);
		txCurrentCount.SetCustomConverter((val) =>
		{
			return string.Format("+{0:#,###0}", val);
		});
	}

	IEnumerator CoUpdateCount()
	{
		while (txCurrentCount.Value != count)
		{
			// A tenth of the gap per frame, at least one: 0 toward 25 steps by 2, a gap of 3 by 1.
			float diff = (count - txCurrentCount.Value) * 0.1f;
			if (Mathf.Abs(diff) < 1)
				diff = Mathf.Sign(diff);

			txCurrentCount.Value += (int)diff;
			yield return null;
		}
	}

	public void OnResetCount()
	{
		count = 0;
		txCurrentCount.Value = 0;
		transform.localPosition = Vector3.zero;
	}

	public void OnCollect(string spriteName, int _count)
	{
		image.spriteName = spriteName;
		if (openSeq == null)
		{
			if (closeSeq != null)
			{
				// Stops a running close slide so it does not fight the open tween over
				// localPosition.
				HOTween.Kill(closeSeq);
			}
			openSeq = new Sequence(new SequenceParms().
				OnComplete(delegate
				{
					// Only raises the target, never lowers it.
					if (count < _count)
						count = _count;
					StartCoroutine("CoUpdateCount");
					openSeq = null;
				}));

			TweenParms tp = new TweenParms().Prop("localPosition", Vector3.left * 6);
			openSeq.AppendInterval(1);
			openSeq.Append(HOTween.To(transform, .5f, tp));

			openSeq.Play();

			CancelInvoke("CloseBanner");
			// Opening takes 1.5 seconds, so the banner rests about half a second.
			Invoke("CloseBanner", 2f);
		}
		else
		{
			count = _count;
			CancelInvoke("CloseBanner");
			Invoke("CloseBanner", 2f);
		}
	}

	void CloseBanner()
	{
		closeSeq = new Sequence(new SequenceParms().
			OnComplete(delegate
			{
				closeSeq = null;
			}));
		TweenParms tp = new TweenParms().Prop("localPosition", Vector3.zero);
		closeSeq.Append(HOTween.To(transform, .5f, tp));

		closeSeq.Play();
	}
}
