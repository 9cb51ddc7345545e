/*
 * Treasure piece that plays a collect effect when destroyed and reports effectTime as its
 * duration. It may spawn only while the collected count plus the count on the board stays below
 * the level's target.
 */
using UnityEngine;

public class CollectPenguinPiece : TreasurePiece
{
    public float effectTime = 0.15f;

	public override TREASURE_TYPE Type
	{
		get { return TREASURE_TYPE.COLLECT_PENGUIN; }
	}

    public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD)
    {
        BlockCrash drop = BMPool.GetItem<BlockCrash>("BlockCrash");
        drop.ShowEffectCollect03(gp.Position);
        return effectTime;
    }

    public override bool CanSpawn()
    {
        int type = (int)Type;
        // Target 5, collected 3, on board 2 gives 5 < 5, which is false, so no spawn.
        return (GM.TreasureCounts[type] + CollectPenguin.TotalCount) < JMFUtils.GM.CurrentLevel.treasures[type];
    }
}
