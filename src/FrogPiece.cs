/// <summary>
/// On a stable board, clicking a frog that is ready to jump makes it GM's readied frog if none is
/// set. If a frog is already readied, the click clears that frog and does not select the clicked
/// one.
/// </summary>
public class FrogPiece : PieceDefinition 
{
    public int fillingCount = 12;

    // The frog stays through the matches that feed it; it leaves its cell only by jumping.
    public override bool IsDestroyable(GamePiece gp)
    {
        return false;
    }

    protected override void OnPieceClick(GamePiece gp)
    {
        if (!GM.IsStable)
        {
            return;
        }

        Frog frog = gp.GO.GetComponent<Frog>();
        if (!frog.IsReadyToJump)
        {
            return;
        }

        // 뛸 준비가 됐는데 준비된 개구리가 없다면 현재 개구리를 준비상태로 만든다.
        if (GM.ReadiedFrog == null)
        {
            GM.ReadiedFrog = gp;
        }
        // 준비된 개구리가 있다면 현재 개구리를 준비된 개구리로 만들지 않고,
        // 준비된 개구리를 NULL로 바꿔준다.
        else
        {
            GM.ReadiedFrog = null;
        }
    }
}
