/*
 * Shows up to two special jewel goals for the current level in slots A and B. OnEnable picks the
 * first two jewel types with a positive target and maps each type to its slot's count text in
 * sjDict. It also sets the icon sprites, centres a lone slot and subscribes to collect events.
 * Each event updates only a mapped type's count and pulses it; at zero it swaps the count for that
 * slot's complete icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Holoville.HOTween;
using PriveLio;

public class SpecialJewelMission : MonoBehaviour {
    public GameObject goA;
    public GameObject goB;
    public tk2dSprite iconA;
    public tk2dSprite iconB;
    public tk2dSprite completeIconA;
    public tk2dSprite completeIconB;
    public tk2dTextMesh countA;
    public tk2dTextMesh countB;

    readonly Vector3 leftCollectPos   = Vector3.right * 0.6f;
    readonly Vector3 RightCollectPos = Vector3.right * 2.9f;
    readonly Vector3 centerPos     = Vector3.right * 1.8f;

    /// <summary>
    /// Maps each shown jewel type to its slot's count text; OnCollectSpecialJewel ignores types not
    /// in it.
    /// </summary>
    Dictionary<SJ_COMBINE_TYPE, tk2dTextMesh> sjDict = new Dictionary<SJ_COMBINE_TYPE, tk2dTextMesh>();

    #region Unity Message

    void OnEnable() {
        // The map is cleared because OnEnable runs on every enable, and Add would throw on a key
        // left from the previous one.
        sjDict.Clear();

        goA.SetActive(false);
        goB.SetActive(false);
        countA.gameObject.SetActive(true);
        countB.gameObject.SetActive(true);

        completeIconA.gameObject.SetActive(false);
        completeIconB.gameObject.SetActive(false);

        int countSJ = 0;
        // The array index is the SJ_COMBINE_TYPE value. For example, targets {0,3,0,5,2} put type
        // 1 in slot A and type 3 in slot B, and type 4 is never shown.
        for (int i = 0; i < JMFUtils.GM.CurrentLevel.specialJewels.Length; i++) {
            if (JMFUtils.GM.CurrentLevel.specialJewels[i] <= 0)
                continue;
            
            if (countSJ == 0) {
                goA.SetActive(true);
                sjDict.Add((SJ_COMBINE_TYPE)i, countA);
                UpdateJewel(iconA, countA, (SJ_COMBINE_TYPE)i, JMFUtils.GM.CurrentLevel.specialJewels[i]);
            }
            else if (countSJ == 1) {
                goB.SetActive(true);
                sjDict.Add((SJ_COMBINE_TYPE)i, countB);
                UpdateJewel(iconB, countB, (SJ_COMBINE_TYPE)i, JMFUtils.GM.CurrentLevel.specialJewels[i]);
            }
            countSJ++;

            if (countSJ == 2)
                break;
        }

        AlignCollectsAtCenter();

        JMFRelay.OnCollectSpecialJewel += OnCollectSpecialJewel;
    }

    void OnDisable() {
        JMFRelay.OnCollectSpecialJewel -= OnCollectSpecialJewel;
    }

    void OnCollectSpecialJewel(SJ_COMBINE_TYPE type, int remainCount) {
        if (!sjDict.ContainsKey(type))
            return;
        
        // Clamped so a count that goes past the target shows 0 and still triggers completion.
        remainCount = Mathf.Max(0, remainCount);
        tk2dTextMesh count = sjDict[type];
        count.text = remainCount.ToString();
        count.Commit();
        AnimateGain(count.gameObject);

        if (remainCount <= 0) {
            // 완료 표시
            tk2dSprite completeIcon = count.transform.parent.name.Equals("A") ? completeIconA : completeIconB;
            completeIcon.gameObject.SetActive(true);
            count.gameObject.SetActive(false);
            AnimateGain(completeIcon.gameObject);
        }
    }
    #endregion

    /// <summary>
    /// Maps the jewel type to its sprite name, writes the target count, and shows the icon's parent
    /// only for a positive count.
    /// </summary>
    void UpdateJewel(tk2dSprite icon, tk2dTextMesh textMesh, SJ_COMBINE_TYPE type, int count) {
        string name = string.Empty;
        switch (type) {
        // L
        case SJ_COMBINE_TYPE.L:     name = "icon_goal_l";       break;
        case SJ_COMBINE_TYPE.LL:    name = "icon_goal_l2";      break;
        case SJ_COMBINE_TYPE.LB:    name = "icon_goal_dia_l";   break;
        case SJ_COMBINE_TYPE.LR:    name = "icon_goal_l_rb";    break;
        // B
        case SJ_COMBINE_TYPE.B:     name = "icon_goal_dia";     break;
        case SJ_COMBINE_TYPE.BB:    name = "icon_goal_dia2";    break;
        case SJ_COMBINE_TYPE.BR:    name = "icon_goal_dia_rb";  break;
        // R
        case SJ_COMBINE_TYPE.R:     name = "rainbow";           break;
        case SJ_COMBINE_TYPE.RR:    name = "icon_goal_rb_rb";   break;
        // X
        case SJ_COMBINE_TYPE.X:     name = "icon_goal_x";       break;
        case SJ_COMBINE_TYPE.LX:    name = "icon_goal_l_x";     break;
        case SJ_COMBINE_TYPE.BX:    name = "icon_goal_dia_x";   break;
        case SJ_COMBINE_TYPE.RX:    name = "icon_goal_x_rb";    break;
        case SJ_COMBINE_TYPE.XX:    name = "icon_goal_x2";      break;
        };
        icon.SetSprite(name);

        textMesh.text = count.ToString();
        textMesh.Commit();
        icon.transform.parent.gameObject.SetActive(count > 0);
    }

    // 사용하는 Special Jewel 갯수에 따라서 정렬
    void AlignCollectsAtCenter() {
        bool activeA = goA.activeSelf;
        bool activeB = goB.activeSelf;

        // Two slots sit at x 0.6 and 2.9. With one slot, the active one is placed at x 1.8, and
        // that is goB whenever goA is inactive.
        if (activeA && activeB) {
            goA.transform.localPosition = leftCollectPos;
            goB.transform.localPosition = RightCollectPos;
        } else {
            GameObject activeGO = activeA ? goA : goB;
            activeGO.transform.localPosition = centerPos;
        }
    }

    /// <summary>
    /// Finishes any pulse under this object's instance id, then scales to 1.5x and back over 0.4s.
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
