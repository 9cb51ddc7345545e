/*
 * Flies a pooled ball sprite from where it was spawned into the current Yeti and takes one point
 * of Yeti health at the start. When the flight ends, it returns itself to the pool and plays a hit
 * particle at the impact point.
 */
using UnityEngine;
using Holoville.HOTween;

public class YetiAttackBall : BMRecycler
{
    public Sprite[] sprites;
    SpriteRenderer spriteRenderer;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Play(Vector3 scale, int index)
    {
        // With no Yeti present nothing happens: health is not touched and the ball is neither
        // animated nor returned to the pool.
        if (Yeti.Current == null) return;
        if(JMFUtils.GM.YetiHealth > 0) 
            JMFUtils.GM.YetiHealth--;

        transform.localScale = scale;
        Vector3 targetPos = Yeti.Current.transform.position;
        targetPos.z--;
        spriteRenderer.sprite = sprites[index];

        Sequence seq = new Sequence(new SequenceParms()
            .OnComplete(delegate ()
            {
                BMPool.Abandon(this.gameObject);

                ParticlePlayer particle = BMPool.GetItem<ParticlePlayer>("AttackParticle", JMFUtils.GM.transform);
                particle.transform.position = targetPos;
                particle.transform.Translate(0, -0.7f, 0);
                particle.Play();
            }));

        seq.Append(HOTween.To(this.transform, 0.2f, new TweenParms().Prop("localScale", scale * 1.5f).Ease(EaseType.EaseOutQuad)));
        seq.Append(HOTween.To(this.transform, 0.3f, new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutQuad)));
        // Inserted at time zero, the 0.5-second move runs alongside the scale pulse (1.5x over
        // 0.2s, then back over 0.3s), so both finish together.
        seq.Insert(0, HOTween.To(this.transform, 0.5f, new TweenParms().Prop("position", targetPos).Ease(EaseType.EaseInQuad)));
        seq.Play();
    }
}
