/// <summary>
/// Calls GM.Shuffle once, then waits while the game state reads SHUFFLE; the next call outside that
/// state clears the shuffled flag and returns idle, ready for another shuffle.
/// </summary>
public class ShufflePump : GamePump
{
    private bool shuffled;

    public ShufflePump() : base()
    {
    }

    public override PUMP_STATE State
    {
        get { return PUMP_STATE.SHUFFLE; }
    }

    public override GamePump Next()
    {
        if ( GM.State == JMF_GAMESTATE.SHUFFLE )
        {
            return this;
        }
        else if ( shuffled )
        {
            shuffled = false;
            return GM.idlePump;
        }

        GM.Shuffle();
        shuffled = true;
        return this;
    }

    public override void ResetPump()
    {
        shuffled = false;
    }
}
