/*
 * Holds the turn until a minimum delay has passed and every board is STABLE, then hands off to
 * idle. elapsedTime accumulates across calls and is cleared only on success or by ResetPump, so
 * MinWaitTime counts from the last reset.
 */
using UnityEngine;

public class WaitStablePump : GamePump
{
    /// <summary>
    /// 최소한 기다려야 하는 시간을 설정함.
    /// </summary>
    public float MinWaitTime { get; set; }
    private float elapsedTime;

    public WaitStablePump() : base()
    {
    }

    public override PUMP_STATE State
    {
        get { return PUMP_STATE.WAIT; }
    }

    public override GamePump Next()
    {
        elapsedTime += Time.deltaTime;
        if ( elapsedTime <= MinWaitTime )
        {
            return this;
        }
        foreach ( Board bd in GM.Boards )
        {
            if ( bd.State != Board.STATE.STABLE )
            {
                return this;
            }
        }
        elapsedTime = 0.0f;
        return GM.idlePump;
    }

    /// <summary>
    /// 펌프를 초기 상태로 되돌림
    /// </summary>
    public override void ResetPump()
    {
        elapsedTime = 0.0f;
    }
}
