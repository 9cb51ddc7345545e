/*
 * Fades a hidden frost sprite in from transparent white after startDelay, holds it for
 * destroyDelay, then hides it and restarts every attached particle system from one sequence
 * callback.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class FrostBlock : MonoBehaviour
{
    public SpriteRenderer sprite;
    public ParticleSystem[] particles;
    
    public void ShowEffect(float startDelay, float destroyDelay = 0f)
    {
        sprite.gameObject.SetActive(true);
        sprite.color = new Color(1f, 1f, 1f, 0f);

        Sequence seqMain = new Sequence(new SequenceParms().OnComplete(() =>
            {
                sprite.gameObject.SetActive(false);
                // Stopping first makes Play start each system over, even when an earlier call left
                // it playing.
                for(int i = 0; i < particles.Length; ++i)
                {
                    particles[i].Stop();
                    particles[i].Play();
                }
            }));
        
        seqMain.AppendInterval(startDelay);
        seqMain.Append(HOTween.To(sprite, 0.3f, "color", Color.white));
        seqMain.AppendInterval(destroyDelay);
        seqMain.Play();
    }
}
