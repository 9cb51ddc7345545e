/*
 * Turn step for a failed level: it runs the failure handling once, holds on itself while FINAL and
 * moves to idle at OVER.
 */
using UnityEngine;

public class FailPump : GamePump
{
    public FailPump()
    {
    }

    public override PUMP_STATE State { get { return PUMP_STATE.FAIL; } }

    public override GamePump Next()
    {
        if ( GM.State == JMF_GAMESTATE.FINAL )
            return this;
        if ( GM.State == JMF_GAMESTATE.OVER )
            return GM.idlePump;

        GM.State = JMF_GAMESTATE.FINAL;
        GM.ExecuteFail();

        return this;
    }
}
