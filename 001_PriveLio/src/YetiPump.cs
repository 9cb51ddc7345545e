/*
 * The last phase after a move: the yeti's turn, then the end of the turn (clear, fail or idle).
 */
public class YetiPump : GamePump
{
	public override PUMP_STATE State
	{
		get { return PUMP_STATE.YETI; }
	}

	public override GamePump Next()
	{
		return GetNextPhaseOfEnd();
	}
}
