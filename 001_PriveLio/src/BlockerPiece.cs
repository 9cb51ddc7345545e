/*
 * A blocker (spiral snow, jollyfish, chocolate caramel, sugar cookie): it does not match, breaks when
 * hit beside a match or by a power, counts toward the blocker goal, and may leave the piece of kind
 * AfterPieceIndex behind. It drops in where CanSpawn allows.
 */
public abstract class BlockerPiece : PieceDefinition
{
	public abstract BLOCKER_TYPE Type { get; }

	// The kind of piece left where the blocker broke, or -1 for none.
	public virtual int AfterPieceIndex
	{
		get { return -1; }
	}

	public override PieceDefinition GetSpawnableDefinition( Point pt )
	{
		return CanSpawn(pt) ? this : null;
	}

	protected override int OnPieceDestroy( GamePiece gp, bool isByMatch )
	{
		GM.CollectBlocker(gp.GO, this, gp.Owner.PT);
		OnPieceDestroyed(gp.Owner, gp.ColorIndex);
		return destroyScore;
	}

	// After the blocker broke on bd: the kind left behind takes its place.
	protected virtual void OnPieceDestroyed( Board bd, int prevColor )
	{
		if( AfterPieceIndex >= 0 )
			GM.StartCoroutine(LeaveAfterPiece(bd, prevColor));
	}

	System.Collections.IEnumerator LeaveAfterPiece( Board bd, int prevColor )
	{
		yield return null;
		if( !bd.IsFilled )
			bd.ResetPiece(GM.PieceTypes[AfterPieceIndex], prevColor < 0 ? GM.GetRandomColorIndex() : prevColor);
	}
}
