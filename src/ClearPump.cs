/*
 * Turn step for a cleared level: it starts bonus time once, then keeps passing to the drop step,
 * or to idle once the game is over.
 */
using UnityEngine;

public class ClearPump : GamePump
{
    public ClearPump()
    {
    }

    public override PUMP_STATE State { get { return PUMP_STATE.CLEAR; } }

    public override GamePump Next()
    {
        if ( GM.State == JMF_GAMESTATE.BONUS )
            return GM.dropPump;
        if ( GM.State == JMF_GAMESTATE.OVER )
            return GM.idlePump;

        GM.State = JMF_GAMESTATE.FINAL;
        GM.ExecuteBonusTime();
        return GM.dropPump;
    }
}
