/*
 * Floating score label taken from the pool. ShowPoint or ShowQuestPoint sets the tint and text,
 * then a single HOTween sequence raises and fades the label and abandons the object when it
 * finishes. Reset puts the text back at the origin before the next use.
 */
using Holoville.HOTween;
using UnityEngine;

//======================================================================================================================
public class BlockPoint : BMRecycler
{
	public tk2dTextMesh text;
	/// <summary>
	/// Palette indexed by the caller's colorIndex, so valid values run from 0 to 7.
	/// </summary>
	readonly Color[] colors = new Color[] {
		new Color(1.0f, 0.25f, 0.25f, 1.0f),
		new Color(1.0f, 0.94f, 0.0f, 1.0f),
		new Color(0.3f, 0.99f, 0.21f, 1.0f),
		new Color(0.0f, 0.8f, 1.0f, 1.0f),
		new Color(0.99f, 0.28f, 1.0f, 1.0f),
		new Color(1.0f, 0.55f, 0.11f, 1.0f),
		Color.white,
		new Color(1.0f, 0.31f, 0.87f, 1.0f),
	};

	#region BlockPoint
	public override void Reset()
	{
		base.Reset();

		text.transform.localPosition = Vector3.zero;
	}

	public void ShowPoint(int colorIndex, int point)
	{
		text.color = colors[colorIndex];
		text.text = string.Format("{0}", point);
		text.Commit();

		text.scale = Vector3.one * 0.9f;

		Color color = text.color;
		color.a = 0.0f;

		Sequence sequence = new Sequence(new SequenceParms().OnComplete(() => {
			BMPool.Abandon(gameObject);
		}));

		Vector3 pos = text.transform.localPosition;
		pos.y = 0.4f;

		// The rise lasts 1 s and the fade starts at 0.7 s for 0.3 s, so both end together at 1.0
		// s, when OnComplete returns the object to BMPool.
		sequence.Append(HOTween.To(text.transform, 1.0f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutQuad)));

		sequence.Insert(0.7f, HOTween.To(text, 0.3f, "color", color));
		sequence.Play();
	}

	/// <summary>
	/// Same motion as ShowPoint at 1.2 scale; format receives point as its {0} argument.
	/// </summary>
	public void ShowQuestPoint(int colorIndex, int point, string format)
	{
		text.color = colors[colorIndex];
		text.text = string.Format(format, point);
		text.Commit();

		text.scale = Vector3.one * 1.2f;

		Color color = text.color;
		color.a = 0.0f;

		Sequence sequence = new Sequence(new SequenceParms().OnComplete(() => {
			BMPool.Abandon(gameObject);
		}));

		Vector3 pos = text.transform.localPosition;
		pos.y = 0.4f;

		sequence.Append(HOTween.To(text.transform, 1.0f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutQuad)));

		sequence.Insert(0.7f, HOTween.To(text, 0.3f, "color", color));
		sequence.Play();
	}
	#endregion
}
