/*
 * COLLECT05 treasure piece: plays its break through a pooled BlockCrash and limits spawning
 * against the level target.
 */
using UnityEngine;

//======================================================================================================================
public class Collect05Piece : TreasurePiece
{
	public float effectTime = 0.15f;
	
	public override TREASURE_TYPE Type
	{
		get
		{
			return TREASURE_TYPE.COLLECT05;
		}
	}

	#region Collect05Piece
	public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD)
	{
		BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash", null);
		bc.ShowEffectCollect05(gp.Position);

		return effectTime;
	}

	public override bool CanSpawn()
	{
		int idx = (int)Type;

		// Example: GM.TreasureCounts 1 plus 2 live Collect05 against a target of 3 gives 3 < 3,
		// which is false, so no more spawn.
		return (GM.TreasureCounts[idx] + Collect05.TotalCount < JMFUtils.GM.CurrentLevel.treasures[idx]);
	}
	#endregion
}
