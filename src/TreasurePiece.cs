using UnityEngine;

/*
 * A treasure (ice pop, ice-cream cone, collectables): it does not match and is not destroyed by
 * hits; it drops in at the level's treasure columns while the level wants more of its kind
 * (CanSpawn), and is collected at the goal cells.
 */
public abstract class TreasurePiece : PieceDefinition
{
	public abstract TREASURE_TYPE Type { get; }

	public override bool IsDestroyable( GamePiece gp )
	{
		return false;
	}

	public override PieceDefinition GetSpawnableDefinition( Point pt )
	{
		Data.Level level = GM.CurrentLevel;
		if( !level.isTreasureGame || level.treasures == null || (int)Type >= level.treasures.Length )
			return null;
		int[] columns = level.treasureSpawnColumn ?? level.defaultSpawnColumn;
		if( columns != null && System.Array.IndexOf(columns, pt.X) < 0 )
			return null;
		if( !CanSpawn() )
			return null;
		return Random.Range(0, 100) < Mathf.Max(1, level.chanceToSpawn) ? this : null;
	}
}
