/*
 * Decides the next phase once the board is at rest, and otherwise counts down to a move hint. It
 * waits while the game is over or any board is unstable, routes pending drops before pending
 * matches, and hands off to shuffling when no move can be suggested.
 */
using UnityEngine;

public class IdlePump : GamePump
{
    /// <summary>
    /// Seconds left before the next hint; refilled from GM.suggestionTimer whenever any board still
    /// has work, so the countdown only runs on a quiet board.
    /// </summary>
    private float idleTime;

    public IdlePump() : base()
    {
    }

    public override PUMP_STATE State
    {
        get { return PUMP_STATE.IDLE; }
    }

    public override GamePump Next()
    {
        if ( GM.State == JMF_GAMESTATE.OVER )
        {
            return this;
        }

        if ( GM.IsAllBoardStable == false )
            return this;
  
        bool hasSwapSuccessPiece = false;
        bool hasNeedDropCheck = false;
        bool hasNeedMatchCheck = false;
        foreach ( Board bd in GM.Boards )
        {
			// 움직이는 블록이 있음.
            if ( bd.State == Board.STATE.SWAP )
            {
                hasSwapSuccessPiece = true;
            }

            // 드롭이 필요한 게 있음.
            if (bd.IsNeedDropCheck == true)
            {
                hasNeedDropCheck = true;
            }

            // 매치가능한 블럭이 있음.
            if (bd.IsNeedMatchCheck == true)
            {
                hasNeedMatchCheck = true;
            }
        }


        if ( hasSwapSuccessPiece || hasNeedDropCheck || hasNeedMatchCheck )
        {
            idleTime = GM.suggestionTimer;
        }

        // A swap in progress outranks drops, and drops outrank matches, so pieces settle before
        // they are matched.
        if ( hasSwapSuccessPiece )
        {
            return this;
        }
        else if ( hasNeedDropCheck )
        {
            return GM.dropPump;
        }
        else if ( hasNeedMatchCheck )
        {
            return GM.matchPump;
        }
        else
        {
            // Nothing is pending, so the chain of matches is over and the combo restarts at 1.
            GM.ComboCount = 1;

            if ( GM.State != JMF_GAMESTATE.PLAY )
            {
                return this;
            }

            // Time runs out on a quiet board too.
            if ( GM.IsFailLevel() )
            {
                return GM.failPump;
            }

            if ( GM.IsSuggestablePieces() == false )
            {
                return GM.shufflePump;
            }
            else
            {
                idleTime -= Time.deltaTime;

                // Example: with suggestionTimer 5 at 60 fps, idleTime loses about 0.0167 per frame
                // and the hint fires after roughly 300 quiet frames; a hint that cannot be placed
                // also triggers a shuffle.
                if ( idleTime < 0.0f )
                {
                    idleTime = GM.suggestionTimer;
                    if ( GM.SuggestPiece() == false )
                    {
                        return GM.shufflePump;
                    }
                }
            }
        }
        return this;
    }
}
