/*
 * Counts enabled penguin animations and gives each one a looping squash-and-stretch idle. The
 * sequence is built on the first enable and only paused on disable. Later enables resume it
 * instead of rebuilding it.
 */
using UnityEngine;
using Holoville.HOTween;

public class PenguinAni : MonoBehaviour
{
    Sequence idleSeq;
    public static int TotalCount { get; private set; }

	private void OnEnable()
	{
		TotalCount++;
        AnimationIdle();
	}

	private void OnDisable()
	{
		TotalCount--;
        if (idleSeq != null)
        {
            idleSeq.Pause();
        }
	}

    public void AnimationIdle()
    {
        if (idleSeq == null)
        {
            JMFUtils.autoScale(gameObject);

            // Captured after autoScale, so every tween scales relative to the fitted size.
            Vector3 originScale = transform.localScale;
            Vector3 position = transform.localPosition;
            // Local y becomes minus half the rendered height; a height of 2 gives -1. This happens
            // only on the first build.
            position.y = -renderer.bounds.size.y * 0.5f;
            transform.localPosition = position;
            
            // Loops(-1) repeats forever. Four back-to-back 0.3 s tweens make a 1.2 s cycle: wide
            // (x 1.05, y 0.95), back to the original, tall (x 0.95, y 1.05), back again.
            idleSeq = new Sequence(new SequenceParms().Loops(-1));
            TweenParms parms = new TweenParms().Prop("localScale", new Vector3(originScale.x * 1.05f, originScale.y * 0.95f, originScale.z * 1f)).Ease(EaseType.Linear);
            idleSeq.Insert(0f, HOTween.To(transform, 0.3f, parms));
            parms = new TweenParms().Prop("localScale", originScale).Ease(EaseType.Linear);
            idleSeq.Insert(.3f, HOTween.To(transform, 0.3f, parms));
            parms = new TweenParms().Prop("localScale", new Vector3(originScale.x * 0.95f, originScale.y * 1.05f, originScale.z * 1f)).Ease(EaseType.Linear);
            idleSeq.Insert(.6f, HOTween.To(transform, 0.3f, parms));
            parms = new TweenParms().Prop("localScale", originScale).Ease(EaseType.Linear);
            idleSeq.Insert(.9f, HOTween.To(transform, 0.3f, parms));

            idleSeq.Play();
        }
        else
        {
            idleSeq.Play();
        }
    }
}
