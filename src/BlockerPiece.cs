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

	// A blocker that leaves another behind (the big jollyfish its small one) counts when that one
	// breaks, as the goal shows only the last.
	protected override int OnPieceDestroy( GamePiece gp, bool isByMatch )
	{
		if( AfterPieceIndex < 0 || !(GM.PieceTypes[AfterPieceIndex] is BlockerPiece) )
			GM.CollectBlocker(gp.GO, this, gp.Owner.PT);
		OnPieceDestroyed(gp.Owner, gp.ColorIndex);
		return destroyScore;
	}

	// After the blocker broke on bd: the kind left behind takes its place at once.
	protected virtual void OnPieceDestroyed( Board bd, int prevColor )
	{
		if( AfterPieceIndex >= 0 )
			bd.ReplacePiece(GM.PieceTypes[AfterPieceIndex], prevColor < 0 ? GM.GetRandomColorIndex() : prevColor);
	}
}
