/*
 * Shows the remaining time bomb count. OnEnable seeds the text from TimeBomb.TotalCount and
 * subscribes to the relay, and OnDisable unsubscribes. Each change pulses the count and, at zero
 * or below, swaps it for the complete icon.
 */
using UnityEngine;

using Holoville.HOTween;
using PriveLio;

public class TimeBombMission : MonoBehaviour {
    public tk2dSprite icon;
    public tk2dSprite completeIcon;
    public tk2dTextMesh textMesh;

    #region Unity Message

    void OnEnable() {
        textMesh.text = TimeBomb.TotalCount.ToString();
        textMesh.Commit();

        completeIcon.gameObject.SetActive(false);
        textMesh.gameObject.SetActive(true);

        JMFRelay.OnChangeRemainTimeBomb += OnChangeRemainTimeBomb;
    }

    void OnDisable() {
        JMFRelay.OnChangeRemainTimeBomb -= OnChangeRemainTimeBomb;
    }

    void OnChangeRemainTimeBomb(int timeBombCount) {
        // 남은 개수 갱신
        textMesh.text = timeBombCount.ToString();
        textMesh.Commit();
        AnimateGain(textMesh.gameObject);

        if (timeBombCount <= 0) {
            completeIcon.gameObject.SetActive(true);
            textMesh.gameObject.SetActive(false);
            AnimateGain(completeIcon.gameObject);
        }
    }
    #endregion

    /// <summary>
    /// Finishes any tween still running under this object's instance id first, so each pulse starts
    /// from the resting scale. Yoyo with 2 loops goes to 1.5x and back in 0.4s.
    /// </summary>
    Tweener AnimateGain(GameObject go) {
        HOTween.Complete(go.GetInstanceID());
        TweenParms parm = new TweenParms()
            .Prop("localScale", Vector3.one * 1.5f)
            .IntId(go.GetInstanceID())
            .Loops(2, LoopType.Yoyo)
            .Ease(EaseType.EaseInOutQuad);

        return HOTween.To(go.transform, 0.2f, parm);
    }
}
