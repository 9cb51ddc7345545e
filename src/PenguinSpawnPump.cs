/*
 * Turn step that, once the board is stable and the level's chance allows, replaces one piece on a
 * listed square with a penguin and pops it in with a scale tween. Next is polled repeatedly: it
 * returns itself while the tween runs, then hands control to the glazer step. ResetPump clears
 * both counters so a new round starts fresh.
 */
using UnityEngine;
using PriveLio;
using System.Collections.Generic;
using Holoville.HOTween;

public class PenguinSpawnPump : GamePump
{
    public PenguinSpawnPump()
    {
    }

    /// <summary>
    /// Number of spawn tweens still running; Next keeps returning this step until the tween
    /// callback brings it back to zero.
    /// </summary>
    int spawnCount;
    /// <summary>
    /// Set once a spawn has started, so the call after the tween finishes moves on to the glazer
    /// step instead of spawning a second penguin.
    /// </summary>
    bool spawned;

    public override PUMP_STATE State
    {
        get { return PUMP_STATE.PENGUIN_SPAWN; }
    }

    public override GamePump Next()
    {
        if (spawnCount > 0)
            return this;
        if (spawned)
        {
            spawned = false;
            return GM.glazerPump;
        }

        if (!GM.IsAllBoardStable)
            return this;

        if (GM.CurrentLevel.penguinSpawn == null)
            return GM.glazerPump;

        if (!GM.GetPieceType<PenguinPiece>().IsChanceOfSpawn())
            return GM.glazerPump;

        List<Board> lstBoard = new List<Board>();
        // penguinSpawn is read as flat x,y pairs: {2,3,5,1} yields the squares (2,3) and (5,1).
        for (int i = 0; i < GM.CurrentLevel.penguinSpawn.Length; i += 2)
        {
            Point pt = new Point(GM.CurrentLevel.penguinSpawn[i], GM.CurrentLevel.penguinSpawn[i + 1]);
            lstBoard.Add(GM[pt]);
        }

        if ( lstBoard.Count <= 0 )
            return GM.glazerPump;

        // Candidates are drawn at random without replacement until one qualifies; the break below
        // means at most one penguin appears per call.
        while ( lstBoard.Count > 0 )
        {
            int rand = BMTool.Rand(0, lstBoard.Count);
            Board bd = lstBoard[rand];
            lstBoard.RemoveAt(rand);

            if ( !(bd.PND is BasicPanel) && !(bd.PND is ConveyorPanel) )
                continue;

            if ( bd.IsFilled )
            {
                if ( bd.PD is PenguinPiece )
                    continue;
                else if ( lstBoard.Count > 0 )
                {
                    if (bd.PD is HorizontalPiece || bd.PD is VerticalPiece || bd.PD is BombPiece || bd.PD is SpecialFive)
                        continue;
                }
            }
            else
                continue;

            if ( ! bd.IsStable )
                continue;
                
            // SWAP keeps the square out of the stable set until the tween callback sets it back to
            // STABLE and asks for a match check.
            bd.State = Board.STATE.SWAP;

            // A stored escaped-penguin color is used once and then cleared to -1; otherwise the
            // penguin keeps the replaced piece's color.
            if ( GM.EscapedPenguinColor > -1 )
            {
                bd.ResetPiece(GM.GetPieceType<PenguinPiece>(), GM.EscapedPenguinColor);
                GM.EscapedPenguinColor = -1;
            }
            else
                bd.ResetPiece(GM.GetPieceType<PenguinPiece>(), bd.PD.GetColorIndex());

            ++spawnCount;
            ShowPenguinSpawnEffect(bd, (Board _bd)=>{
                --spawnCount;
                _bd.State = Board.STATE.STABLE;
                _bd.IsNeedMatchCheck = true;
            });

            BMSoundHelper.Play("penguin_jump");
            break;
        }

        if ( spawnCount > 0 )
        {
            spawned = true;
            return this;
        }

        return GM.glazerPump;
    }

    public override void ResetPump()
    {
        spawnCount = 0;
        spawned = false;
    }

    void ShowPenguinSpawnEffect(Board bd, System.Action<Board> onComplete)
    {
        // Shrinks the piece to zero, then tweens it back to its original scale over 0.5 seconds,
        // overshooting slightly with EaseOutBack.
        Vector3 scale = bd.Piece.GO.transform.localScale;
        bd.Piece.GO.transform.localScale = Vector3.zero;
        TweenParms parms = new TweenParms().Prop ("localScale", scale).Ease(EaseType.EaseOutBack).OnComplete (() =>{
                if (onComplete != null)
                    onComplete(bd);
            }
        );
        HOTween.To(bd.Piece.GO.transform, 0.5f, parms);
    }
}
