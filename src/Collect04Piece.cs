/*
 * COLLECT04 treasure piece: plays its break through a pooled BlockCrash and limits spawning
 * against the level target.
 */
using UnityEngine;

//======================================================================================================================
public class Collect04Piece : TreasurePiece
{
	public float effectTime = 0.15f;
	public override TREASURE_TYPE Type
	{
		get
		{
			return TREASURE_TYPE.COLLECT04;
		}
	}

	#region Collect04Piece
	public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD)
	{
		BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash", null);
		bc.ShowEffectCollect04(gp.Position);

		return effectTime;
	}

	public override bool CanSpawn()
	{
		int idx = (int)Type;

		// Example: GM.TreasureCounts 2 plus 1 live Collect04 against a target of 4 gives 3 < 4, so
		// spawning is allowed; 2 plus 2 is not allowed.
		return (GM.TreasureCounts[idx] + Collect04.TotalCount < JMFUtils.GM.CurrentLevel.treasures[idx]);
	}
	#endregion
}
