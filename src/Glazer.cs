/*
 * Shows the glazer animation object for 0.3 s per call, then rewinds the animator and hides the
 * object again. Enabling or disabling the component always hides the object and rewinds the
 * animator, so each play starts clean.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class Glazer : MonoBehaviour
{
    public GameObject animation;
    public tk2dSpriteAnimator animator;

    void OnEnable()
    {
        SetActive(false);
        animator.StopAndResetFrame();
    }
    
    void OnDisable()
    {
        SetActive(false);
        animator.StopAndResetFrame();
    }

    public void PlayAnimation()
    {
        SetActive(true);
        animator.Play();

        Sequence seq = new Sequence(new SequenceParms().OnComplete(() =>
        {
            animator.StopAndResetFrame();
            SetActive(false);
        }));

        seq.AppendInterval(0.3f);
        seq.Play();
    }

    void SetActive(bool isActive)
    {
        animation.SetActive(isActive);
    }
}
