/// <summary>
/// Each pump is one phase of a turn: Next is called repeatedly and returns the pump to run next, or
/// itself to stay. GetNextPhaseOfEnd closes a turn: collected treasure returns to dropping;
/// otherwise, in play, it fires stable and combo-finished events, resets the combo, then picks
/// clear, fail or idle.
/// </summary>
public abstract class GamePump
{
    public abstract PUMP_STATE State { get; }

    public abstract GamePump Next();

    protected GamePump()
    {
    }

    protected GameManager GM 
	{ 
		get
		{
			return JMFUtils.GM;
		}
	}

    /// <summary>
    /// 펌프를 초기 상태로 되돌림
    /// </summary>
    public virtual void ResetPump()
    {
    }

    protected GamePump GetNextPhaseOfEnd()
    {
        if( GM.CollectTreasure() )
        {
            return GM.dropPump;
        }
        if ( GM.State == JMF_GAMESTATE.PLAY )
        {
            JMFRelay.FireOnBoardStable();
			JMFRelay.FireOnFinishCombo( GM.ComboCount-1 );
            GM.ComboCount = 1;
        }
        if ( GM.IsClearedLevel( GM.CurrentLevel ) )
        {
            return GM.clearPump;
        }
        else if ( GM.IsFailLevel() )
        {
            return GM.failPump;
        }
        return GM.idlePump;

    }
}
