/*
 * Turn step that, once the board is stable, turns every plain piece on a glazing square into a
 * glazed one. It waits for all of those changes to finish before handing over to the yeti step.
 * The glazing squares are collected by ResetPump, so it must run after the board is built.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlazerPump : GamePump
{
    public GlazerPump()
    {
        glazers = new List<Board>();
    }

    int transformCount;
    bool transformed;
    /// <summary>
    /// Squares whose panel is a GlazerPanel, cached by InitGlazer.
    /// </summary>
    List<Board> glazers;

    public override PUMP_STATE State
    {
        get { return PUMP_STATE.GLAZER; }
    }

    public override GamePump Next()
    {
        if (transformCount > 0)
            return this;
        if (transformed)
        {
            transformed = false;
            return GM.yetiPump;
        }
        if (!GM.IsAllBoardStable)
            return this;

        foreach (Board bd in glazers)
        {
            if (!bd.IsFilled)
                continue;
            if ( bd.PD == null || !(bd.PD is NormalPiece) )
                continue;
            if (bd.Piece == null)
                continue;

            // Each square stays in SWAP until its change callback restores STABLE and requests a
            // match check.
            bd.State = Board.STATE.SWAP;

            ++transformCount;
            bd.ChangeGlazedPiece(delegate (Board _bd) {
                --transformCount;
                _bd.IsNeedMatchCheck = true;
                _bd.State = Board.STATE.STABLE;
            });
        }

        if (transformCount > 0)
        {
            transformed = true;
            return this;
        }

        return GM.yetiPump;
    }

    public override void ResetPump()
    {
        transformCount = 0;
        transformed = false;
        InitGlazer();
    }

    void InitGlazer()
    {
        glazers.Clear();
        foreach (Board _bd in GM.Boards)
        {
            if (_bd.PND is GlazerPanel)
                glazers.Add(_bd);
        }
    }
}
