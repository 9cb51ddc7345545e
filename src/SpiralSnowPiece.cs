/*
 * Decides when a spiral-snow blocker may spawn, using per-level settings from blockerInfos indexed
 * by Type. Relay events drive a counter cycle: OnGameReady resets it, each player move raises
 * interval while the blocker total is below maxCount, and OnBoardStable refills spawnableCount and
 * restarts interval after a spawn. CanSpawn reads and updates that state.
 */
using UnityEngine;

public class SpiralSnowPiece : BlockerPiece
{
	bool spawned;
	int interval, spawnableCount;

	public override BLOCKER_TYPE Type {
		get { return BLOCKER_TYPE.SPIRALSNOW; }
	}

	public override int AfterPieceIndex {
		get { return -1; }
	}

	public bool HasCreatorSpiralPanel { get; set; }

	void OnEnable ()
	{
		JMFRelay.OnGameReady += OnGameReady;
		JMFRelay.OnPlayerMove += OnPlayerMove;
		JMFRelay.OnBoardStable += OnBoardStable;
	}

	void OnDisable ()
	{
		JMFRelay.OnGameReady -= OnGameReady;
		JMFRelay.OnPlayerMove -= OnPlayerMove;
		JMFRelay.OnBoardStable -= OnBoardStable;
	}

	void OnGameReady ()
	{
		spawned = false;
		interval = 0;
		spawnableCount = Mathf.Max(1, GM.CurrentLevel.blockerInfos[(int)Type].spawnCount);
	}

	void OnPlayerMove ()
	{
		if( SpiralSnow.TotalCount < JMFUtils.GM.CurrentLevel.blockerInfos[(int)Type].maxCount )
			interval++;
	}
	
	void OnBoardStable ()
	{
		spawnableCount = Mathf.Max(1, GM.CurrentLevel.blockerInfos[(int)Type].spawnCount);
		if( spawned ){
			interval = 0;
			spawned = false;
		}
	}

	public override float ShowDestroyEffect (GamePiece gp, PieceDefinition hitPD)
	{
		BMSoundHelper.Play("dounut_destroy");
		
		BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash");
		bc.ShowEffectSpiralSnow(gp.Position);

		return 0.2f;
	}

	public override bool CanSpawn (Point pt)
	{
		int type = (int)Type;

		if( !JMFUtils.GM.CurrentLevel.blockerInfos[type].enable )
			return false;

		if( interval < JMFUtils.GM.CurrentLevel.blockerInfos[type].interval )
			return false;

		if( SpiralSnow.TotalCount >= Mathf.Max(1,JMFUtils.GM.CurrentLevel.blockerInfos[type].maxCount) )
			return false;

		// Without a creator spiral panel, only columns listed in blockerSpawnColumn may spawn. A
		// null list is replaced on the level by defaultSpawnColumn.
		if( HasCreatorSpiralPanel == false ){
			if( JMFUtils.GM.CurrentLevel.blockerSpawnColumn == null ){
				JMFUtils.GM.CurrentLevel.blockerSpawnColumn = JMFUtils.GM.CurrentLevel.defaultSpawnColumn;
			}

			bool accept = false;
			foreach( int n in JMFUtils.GM.CurrentLevel.blockerSpawnColumn ){
				if( n == pt.X ){
					accept = true;
					break;
				}
			}
			
			if( accept == false )
				return false;
		}

		// Below the minimum count a spawn is allowed even when spawnableCount is already 0, which
		// can push it negative until OnBoardStable refills it. A spawnCount of 0 still refills to
		// 1.
		if( SpiralSnow.TotalCount < Mathf.Max( 1, JMFUtils.GM.CurrentLevel.blockerInfos[type].minCount) ){
			spawnableCount--;
			spawned = true;

			return true;
		}

		if( spawnableCount > 0 ){
			spawnableCount--;
			spawned = true;

			return true;
		}

		return false;
	}
}
