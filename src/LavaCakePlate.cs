/*
 * Board panel that owns a LavaCake. When the cake's durability runs out, it turns up to four
 * random normal pieces elsewhere on the board into the level's lava-cake piece. Game-ready and
 * player-move events re-arm a single hit per move. DestroyPanel spends that hit and either
 * completes at once or runs PerformPower. PerformPower refills the cake, flies copies of the new
 * piece to the targets, resets them, and then calls onComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;

public class LavaCakePlate : Panel
{
    const int CONVERT_COUNT = 4;

    public LavaCake lavaCake;

    int moveCount;
    bool canDestroy;

    protected override void Init()
    {}

    void OnEnable()
    {
        JMFRelay.OnGameReady += OnGameReady;
        JMFRelay.OnPlayerMove += OnPlayerMove;
    }

    void OnDisable()
    {
        JMFRelay.OnGameReady -= OnGameReady;
        JMFRelay.OnPlayerMove -= OnPlayerMove;

        // The cake is parented to the game manager, not to this plate, so it must be pooled here
        // or it would stay on the board.
        if(lavaCake != null)
        {
            BMPool.Abandon(lavaCake.gameObject);
            lavaCake = null;
        }
    }

    void OnGameReady()
    {
        moveCount = 0;
        canDestroy = true;
    }

    void OnPlayerMove()
    {
        ++moveCount;
        canDestroy = true;
    }

    public void SetAvailableDestroy()
    {
        canDestroy = true;
    }

    public void DestroyPanel(BoardPanel bp, System.Action onComplete)
    {
        // canDestroy allows one hit per player move; any later hit in the same move just
        // completes.
        if(canDestroy)
        {
            // Example: the cake starts at 4, so the fourth accepted hit reaches 0 and triggers the
            // power, and earlier hits complete at once.
            lavaCake.Durability--;

            if(lavaCake.Durability <= 0)
            {
                // 파괴
                StartCoroutine(PerformPower(bp, onComplete));    
            }
            else
            {
                if(onComplete != null) onComplete();
            }

            canDestroy = false;
        }
        else
        {
            if(onComplete != null) onComplete();
        }
    }

    IEnumerator PerformPower(BoardPanel bp, System.Action onComplete)
    {
        yield return new WaitForSeconds(0.5f);

        // 재생성
        lavaCake.Durability = 4;

        // 파워작동
        Board board = bp.Owner;
        List<Board> targets = new List<Board>();
        List<Board> candidates = new List<Board>();

        // A board qualifies only if it is not the plate's own board, is filled with a normal
        // piece, and has a basic panel or a panel that is destroyable or fillable.
        foreach(Board bd in JMFUtils.GM.Boards)
        {
            if(bd == board) continue;
            else if(!(bd.PND is BasicPanel) && 
                    !bd.Panel.IsDestroyable() && 
                    !bd.Panel.IsFillable()) continue;
            else if(!bd.IsFilled ||
                !(bd.PD is NormalPiece)) continue;
            
            candidates.Add(bd);
        }

        if(candidates.Count > 0)
        {
            int count = 0;
            // The callback returns true until CONVERT_COUNT targets have been added, then false.
            BMTool.ExecuteForEachRandomIndex(0, candidates.Count - 1, delegate(int i)
            {
                targets.Add(candidates[i]);
                ++count;

                return count < CONVERT_COUNT;
            });
        }

        // 색깔 정하기
        PieceDefinition pd = JMFUtils.GM.PieceTypes[JMFUtils.GM.CurrentLevel.pieceNumberForLavaCake];
        int colorIndex = JMFUtils.GM.CurrentLevel.pieceColorForLavaCake;

        // 6인 경우 랜덤
        if(colorIndex == 6) colorIndex = JMFUtils.GM.GetRandomColorIndex(-1);

        Sequence seq = new Sequence();

        List<GameObject> effects = new List<GameObject>();

        BMSoundHelper.Play("candytree2");
        // Each copy starts above the cake and doubles in size over 0.55 s. From 0.1 s to 0.7 s it
        // moves to 10 units in front of its target, and over the last 0.15 s it shrinks back to
        // normal size.
        for(int i = 0; i < targets.Count; ++i)
        {
            var go = BMPool.GetItem(pd.GetMold(colorIndex).name, lavaCake.transform);
            JMFUtils.autoScalePadded(go);
            var size = go.transform.localScale;
            var targetPos = targets[i].Position;
            targetPos.z -= 10f;

            go.transform.localPosition = new Vector3(0f, size.y * 0.5f, -5f);    
            effects.Add(go);
            
            var tp = new TweenParms().Prop("localScale", size * 2f).Ease(EaseType.Linear);
            seq.Insert(0f, HOTween.To(go.transform, 0.55f, tp));
            tp = new TweenParms().Prop("position", targetPos).Ease(EaseType.Linear);
            seq.Insert(0.1f, HOTween.To(go.transform, 0.6f, tp));
            tp = new TweenParms().Prop("localScale", size).Ease(EaseType.Linear);
            seq.Insert(0.55f, HOTween.To(go.transform, 0.15f, tp));
        }

        seq.Play();
        // Waiting 0.7 s matches the end of the last tween, so pieces are reset only after the
        // copies arrive.
        yield return new WaitForSeconds(0.7f);

        for(int i = 0; i < targets.Count; ++i)
        {
            BMPool.Abandon(effects[i]);

            targets[i].ResetPiece(pd, colorIndex);
        }

        yield return new WaitForSeconds(0.5f);

        if(onComplete != null) onComplete();
    }

    public override void UpdatePanel(object _info)
    {
        if(_info == null)
        {
            return;
        }

        LavaCakePlatePanel.Info info = _info as LavaCakePlatePanel.Info;
        // Only info Index 0 spawns a cake, and any earlier cake is pooled first so a repeated
        // update never leaves two.
        if(info.Index == 0)
        {
            if(lavaCake != null)
            {
                BMPool.Abandon(lavaCake.gameObject);
            }

            lavaCake = BMPool.GetItem("LavaCake", JMFUtils.GM.transform).GetComponent<LavaCake>();
            lavaCake.Durability = 4;

            var pos = JMFUtils.GM[PT.PT].Position;
            // The cake sits half a cell right of this panel's cell, a fifth of a cell down, and
            // 0.1 lower in z.
            pos.x += JMFUtils.GM.Size * 0.5f;
            pos.y -= JMFUtils.GM.Size * 0.2f;
            pos.z -= 0.1f;
            lavaCake.transform.position = pos;
        }
    }
}
