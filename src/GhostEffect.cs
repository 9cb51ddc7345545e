/*
 * Pooled ghost effect that plays its sprite animation while it grows and fades in, holds, then
 * shrinks and fades out. Reset must restore transparent colour and unit scale, because Play only
 * tweens toward end values.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GhostEffect : BMRecycler
{
    public tk2dSprite sprite;
    tk2dSpriteAnimator animator;

    void Awake()
    {
        animator = sprite.GetComponent<tk2dSpriteAnimator>();
    }

    public override void Reset()
    {
        base.Reset();
        sprite.color = new Color(1f, 1f, 1f, 0f);
        transform.localScale = Vector3.one;
    }

    public void Play()
    {
        animator.Play();

        Sequence seqMain = new Sequence(new SequenceParms().OnComplete(() =>
            {
                animator.StopAndResetFrame();
            }));

        TweenParms parms = new TweenParms().Prop("localScale", Vector3.one * 2f).Ease(EaseType.EaseInOutCubic);
        seqMain.Append(HOTween.To(transform, 0.5f, parms));
        seqMain.Insert(0f, HOTween.To(sprite, 0.5f, "color", Color.white));
        seqMain.AppendInterval(1.5f);
        
        parms = new TweenParms().Prop("localScale", new Vector3(0.01f, 0.01f, 0.01f)).Ease(EaseType.EaseInOutCubic);
        seqMain.Append(HOTween.To(transform, 0.2f, parms));
        // The fade-out is inserted at 2 s to line up with the shrink: a 0.5 s grow plus a 1.5 s
        // hold ends at 2 s.
        seqMain.Insert(2f, HOTween.To(sprite, 0.2f, "color", new Color(1f, 1f, 1f, 0f)));

        seqMain.Play();
    }
}
