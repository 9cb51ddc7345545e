/*
 * Fills jam jars and breaks emptied ones after matching. ResetPump records each JamJarPanel board
 * with its JamJar component. A normal piece directly above a jar with the panel's color is shrunk
 * into it, costing one durability and sending the turn back to dropping. A jar at zero durability
 * is destroyed, and the exploded flag holds the pump until that finishes. With nothing left it
 * moves to the pie pump.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Holoville.HOTween;

public class JamJarPump : GamePump
{
    private bool exploded;

    private Dictionary<Board, JamJar> jamjars = new Dictionary<Board, JamJar>();
    private List<Board> explodBds = new List<Board>();
    private int explodedCount;

    public JamJarPump() : base()
    {
    }

    public override PUMP_STATE State
    {
        get { return PUMP_STATE.JAMJAR; }
    }

    public override GamePump Next()
    {
        if (exploded == true)
        {
            return this;
        }

        if (IsExplod() == true)
        {
            PerformPower();
            return this;
        }

        List<Board> keys = new List<Board>( jamjars.Keys);
        bool hasGoodJam = false;
        for (int i = 0, n = keys.Count; i < n; ++i)
        {
            // All checks must pass: a top board holding a live, visible normal piece whose color
            // equals the jar panel's color.
            if (keys[i].Top != null &&
                keys[i].Top.Piece != null &&
                keys[i].Top.PD is NormalPiece &&
                keys[i].Top.Piece.GO != null &&
                keys[i].Panel.ColorIndex == keys[i].Top.ColorIndex)
            {
                // Copied into locals so the delegate captures this jar and board rather than the
                // shared loop index.
                JamJar jamjar = jamjars[keys[i]];
                Board currentBd = keys[i];
                // Durability drops immediately, so the check at the start of a later visit finds
                // the emptied jar.
                jamjar.Durability--;

                hasGoodJam = true;
                Move(currentBd, currentBd.Top, delegate
                {
                    currentBd.Top.IsNeedDropCheck = true;
                    jamjar.SetSprite();
                });
            }
        }

        if (hasGoodJam == true)
        {
            return GM.dropPump;
        }

        if (IsExplod() == true)
        {
            PerformPower();
            return this;
        }

        return GM.piePump;
    }

    public override void ResetPump()
    {
        exploded = false;
        explodBds.Clear();
        jamjars.Clear();

        foreach (Board bd in GM.Boards)
        {
            if (bd.PND is JamJarPanel)
            {
                JamJar jamjar = bd.Panel.GO.GetComponent<JamJar>();
                jamjars.Add(bd, jamjar);   
            }
        }
    }

    private bool IsExplod()
    {
        // Stops at the first jar with durability at or below zero, so at most one board is queued
        // per call.
        explodBds.Clear();
        List<Board> keys = new List<Board>(jamjars.Keys);
        for (int i = 0, n = keys.Count; i < n; ++i)
        {
            JamJar jamjar = jamjars[keys[i]];
            if (jamjar.Durability <= 0)
            {
                explodBds.Add(keys[i]);
                break;
            }
        }

        return (explodBds.Count > 0);
    }

    /// <summary>
    /// Moves and shrinks the top piece onto the jar over 0.3 seconds in parallel, and calls
    /// bdTop.Hit with the same 0.3 and the callback.
    /// </summary>
    private void Move(Board bd, Board bdTop, Action onComplete)
    {
        Sequence seq = new Sequence();
        TweenParms parms = new TweenParms().Prop("position", bd.Position);
        seq.Insert(0f, HOTween.To(bdTop.Piece.GO.transform, 0.3f, parms));
        parms = new TweenParms().Prop("localScale", new Vector3(0.01f, 0.01f, 0.01f));
        seq.Insert(0f, HOTween.To(bdTop.Piece.GO.transform, 0.3f, parms));
        seq.Play();
        bdTop.Hit(0.3f, onComplete);
    }

    private void PerformPower()
    {
        exploded = true;

        // Only the first queued board is handled; removing it from jamjars keeps it from being
        // found again.
        Board explodBd = explodBds[0];
        explodBds.RemoveAt(0);
        
        jamjars.Remove(explodBd);

        GM.GetPanelType<JamJarPanel>().DestroyPanel(explodBd.Panel, delegate
        {
            exploded = false;
            explodBd.Panel.Durability = -1;
            explodBd.Panel.Destroy(false, true, -1, delegate { });
        });
    }
}
