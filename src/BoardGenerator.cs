/*
 * Defines per-type rules for board pieces: which piece may spawn at a column, how destroying it
 * scores and updates quest or penguin progress, and which pooled effect and sound play. The
 * spawners for glazed pieces, a blocker and penguins keep move counters that follow JMFRelay
 * events: OnGameReady resets them, each OnPlayerMove adds one while the on-board total is under
 * its cap, and spawn checks consume a per-round allowance. OnBoardStable refills that allowance
 * and, only if something spawned, restarts the move count. Several destroy handlers also wear down
 * the owning cell's ShadedDurability for extra score.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlazedPiece : PieceDefinition
{
	/// <summary>
	/// Set by a successful spawn check and read at OnBoardStable, so the move counter restarts only
	/// after a round in which a glazed piece actually appeared.
	/// </summary>
	bool spawned = false;
	/// <summary>
	/// Moves counted toward movePerGlazer; it stops growing while the board holds
	/// maxGlazerPieceCount glazed pieces.
	/// </summary>
	int moveForGlazer;
	/// <summary>
	/// Spawns still allowed before the next OnBoardStable; it is never below one after a refill,
	/// even if the level sets zero.
	/// </summary>
	int spawnableCount;

	public float effectTime = 0.15f;

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps a disabled definition from reacting to
	/// game events.
	/// </summary>
	void OnEnable()
	{
		JMFRelay.OnGameReady += OnGameReady;
		JMFRelay.OnPlayerMove += OnPlayerMove;
		JMFRelay.OnBoardStable += OnBoardStable;
	}

	void OnDisable()
	{
		JMFRelay.OnGameReady -= OnGameReady;
		JMFRelay.OnPlayerMove -= OnPlayerMove;
		JMFRelay.OnBoardStable -= OnBoardStable;
	}
	
	void OnGameReady()
	{
		spawned = false;
		moveForGlazer = 0;
		spawnableCount = Mathf.Max(1, GM.CurrentLevel.glazerSpawnCountPerMove);
	}

	void OnPlayerMove()
	{
		if (Glazed.TotalCount < JMFUtils.GM.CurrentLevel.maxGlazerPieceCount)
		{
			moveForGlazer++;
		}
	}

	void OnBoardStable()
	{
		spawnableCount = Mathf.Max(1, GM.CurrentLevel.glazerSpawnCountPerMove);
		if (spawned)
		{
			moveForGlazer = 0;
			spawned = false;
		}
	}

	protected override void OnPieceCreate(GamePiece gp)
	{
	}

	/// <summary>
	/// A piece cleared by a match gets no destroyScore here, only the shaded bonus.
	/// </summary>
	protected override int OnPieceDestroy(GamePiece gp, bool isByMatch)
	{
		int score = 0;
		if (!isByMatch)
			score += destroyScore;

		// The test is >= 0, so a cell at durability 0 drops to -1 and still pays shadedScore; at
		// -1 nothing more is added.
		if (gp.Owner.ShadedDurability >= 0)
		{
			gp.Owner.ShadedDurability--;
			score += GM.shadedScore;
		}

		return score;
	}

	/// <summary>
	/// The returned 0.2 is the effect time reported to the caller.
	/// </summary>
	public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD)
	{
		BMSoundHelper.Play("dounut_destroy");
		return 0.2f;
	}

	public override PieceDefinition GetSpawnableDefinition(Point pt)
	{
		// Glazer를 Spawn시키면 안되는 곳
		if (JMFUtils.GM.CurrentLevel.enableGlazer == false) return null;
		// A missing column list means no column may spawn glazed pieces.
		if (JMFUtils.GM.CurrentLevel.glazerSpawnColumn == null) return null;
		
		bool match = false;
		foreach (int col in JMFUtils.GM.CurrentLevel.glazerSpawnColumn)
		{
			if (col == pt.X)
			{
				match = true;
				break;
			}
		}
		if (match == false) return null;
		
		// IsChanceOfSpawn changes state, so it runs only after the column filter has passed.
		return IsChanceOfSpawn() ? this : null;
	}

	/// <summary>
	/// Example: movePerGlazer 3, glazerSpawnCountPerMove 2, min 1, max 4. After three moves with
	/// none on board, the first call spawns through the minimum branch (allowance 2 to 1); if the
	/// total has reached 1, the next call spawns from the allowance (1 to 0) and a third returns
	/// false until OnBoardStable.
	/// </summary>
	public override bool IsChanceOfSpawn()
	{
		if (moveForGlazer < JMFUtils.GM.CurrentLevel.movePerGlazer)	return false;
		// The cap is at least one, so a level with maxGlazerPieceCount 0 still allows one.
		if (Glazed.TotalCount >= Mathf.Max(1, JMFUtils.GM.CurrentLevel.maxGlazerPieceCount)) return false;
	
		// 최소한 개수만큼은 무조건 spawn
		if (Glazed.TotalCount < Mathf.Max(1, GM.CurrentLevel.minGlazerPieceCount))
		{
			// The minimum branch returns true even when the allowance is already zero, so the
			// allowance can go negative until the next refill.
			spawnableCount--;
			spawned = true;
			return true;
		}

		// level이 보유하고 있는 spawn 개수만큼 spawn
		if (spawnableCount > 0)
		{
			spawnableCount--;
			spawned = true;
			return true;
		}

		return false;
	}
}


public class IcePopPiece : TreasurePiece
{
	public float effectTime = 0.15f;

	public override TREASURE_TYPE Type
	{
		get
		{
			return TREASURE_TYPE.ICE_POP;
		}
	}

	public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD)
	{
		Debug.Log("ShowEffectCollect01");
		BlockCrash t = BMPool.GetItem<BlockCrash> ("BlockCrash", null);
		t.ShowEffectCollect01(gp.Position);
		
		return effectTime;
	}

	public override bool CanSpawn()
	{
		int ti = (int)Type;
		// Collected plus on-board ice pops must stay below the level target, so no more spawn than
		// the level needs.
		return GM.TreasureCounts [ti] + IcePop.TotalCount < JMFUtils.GM.CurrentLevel.treasures [ti];
	}
}

public class IcecreamConePiece : TreasurePiece
{
	public float effectTime = 0.15f;
	
	public override TREASURE_TYPE Type
	{
		get
		{
			return TREASURE_TYPE.ICECREAM_CONE;
		}
	}
	
	public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD)
	{
		BlockCrash t = BMPool.GetItem<BlockCrash> ("BlockCrash", null);
		t.ShowEffectCollect02(gp.Position);
		
		return effectTime;
	}
	
	public override bool CanSpawn()
	{
		int ti = (int)Type;
		// Same target rule as the ice pop, using this treasure's own slot in TreasureCounts and
		// treasures.
		return GM.TreasureCounts [ti] + IcecreamCone.TotalCount < JMFUtils.GM.CurrentLevel.treasures [ti];
	}
}

/// <summary>
/// Spawning blocker whose settings come from blockerInfos indexed by its BLOCKER_TYPE, with the
/// same counter cycle as the glazed spawner.
/// </summary>
public class Jollyfish2Piece : BlockerPiece {
	bool spawned = false;
	int interval;
	int spawnableCount;
	
	public override BLOCKER_TYPE Type
	{
		get
		{
			return BLOCKER_TYPE.JOLLYFISH;
		}
	}
	
	public override int AfterPieceIndex
	{
		get
		{
			// The value 17 is passed through unexplained as this blocker's AfterPieceIndex;
			// JollyfishPiece returns -1 here.
			return 17;
		}
	}
	
	void OnEnable()
	{
		JMFRelay.OnGameReady += OnGameReady;
		JMFRelay.OnPlayerMove += OnPlayerMove;
		JMFRelay.OnBoardStable += OnBoardStable;
	}
	
	void OnDisable()
	{
		JMFRelay.OnGameReady -= OnGameReady;
		JMFRelay.OnPlayerMove -= OnPlayerMove;
		JMFRelay.OnBoardStable -= OnBoardStable;
	}
	
	void OnGameReady()
	{
		spawned = false;
		interval = 0;
		// The allowance is at least one even when spawnCount is zero.
		spawnableCount = Mathf.Max(1, GM.CurrentLevel.blockerInfos[(int)Type].spawnCount);
	}
	
	void OnPlayerMove()
	{
		if (Jollyfish.TotalCount < JMFUtils.GM.CurrentLevel.blockerInfos[(int)Type].maxCount)
		{
			interval++;
		}
	}
	
	void OnBoardStable()
	{
		spawnableCount = Mathf.Max(1, GM.CurrentLevel.blockerInfos[(int)Type].spawnCount);
		if (spawned)
		{
			interval = 0;
			spawned = false;
		}
	}

	public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD)
	{
		BMSoundHelper.Play("spiralsnow_destroy");
		BlockCrash t = BMPool.GetItem<BlockCrash> ("BlockCrash", null);
		t.ShowEffectEgg(gp.Position, 1);
		
		return 0.2f;
	}
	
	/// <summary>
	/// Checks run in order: enabled, enough moves, column allowed, under cap, then allowance left.
	/// </summary>
	public override bool CanSpawn(Point pt)
	{
		int ti = (int)Type;
		if (JMFUtils.GM.CurrentLevel.blockerInfos [ti].enable == false) return false;
		if (interval < JMFUtils.GM.CurrentLevel.blockerInfos [ti].interval) return false;
		// A null blockerSpawnColumn is replaced with defaultSpawnColumn on the level itself, so
		// later calls see the default list.
		if (JMFUtils.GM.CurrentLevel.blockerSpawnColumn == null) {
			JMFUtils.GM.CurrentLevel.blockerSpawnColumn = JMFUtils.GM.CurrentLevel.defaultSpawnColumn;
		}
		
		bool match = false;
		foreach (int col in JMFUtils.GM.CurrentLevel.blockerSpawnColumn)
		{
			if (col == pt.X)
			{
				match = true;
				break;
			}
		}
		if (match == false) return false;
		
		// The cap is at least one, so a maxCount of 0 still allows one on the board.
		if (Jollyfish.TotalCount >= Mathf.Max (1, JMFUtils.GM.CurrentLevel.blockerInfos [ti].maxCount))
			return false;
		
		// level이 보유하고 있는 spawn 개수만큼 spawn
		if (spawnableCount > 0) {
			spawnableCount--;
			spawned = true;
			return true;
		}
		
		return false;
	}

}

public class JollyfishPiece : BlockerPiece
{
	public override BLOCKER_TYPE Type
	{
		get
		{
			return BLOCKER_TYPE.JOLLYFISH;
		}
	}
	
	public override int AfterPieceIndex
	{
		get
		{
			return -1;
		}
	}

	public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD)
	{
		BMSoundHelper.Play("spiralsnow_destroy");
		BlockCrash t = BMPool.GetItem<BlockCrash> ("BlockCrash", null);
		t.ShowEffectEgg(gp.Position, 0);

		return 0.2f;
	}
	
	/// <summary>
	/// This variant never spawns from columns; it only has a destroy effect.
	/// </summary>
	public override bool CanSpawn(Point pt)
	{
		return false;
	}
	
}

public class NormalPiece : PieceDefinition
{
	public float effectTime = 0.15f;

	public override PieceDefinition GetSpawnableDefinition(Point pt)
	{
		return this;
	}
	
	/// <summary>
	/// A horizontal run of two or more wins over a vertical one; otherwise an empty list is
	/// returned.
	/// </summary>
	public override List<Board> GetMatchedBoards(List<Board> linkX, List<Board> linkY)
	{
		List<Board> ll = new List<Board>();
		
		if (linkX.Count >= 2) { ll = linkX; }
		else if (linkY.Count >= 2) { ll = linkY; }

		return ll;
	}
	
	/// <summary>
	/// Score comes from bd.Hit(true) and the boolean says whether a match of two or more neighbours
	/// in either line existed.
	/// </summary>
	public override bool Match(ref Board bd, List<Board> linkX, List<Board> linkY, out int score)
	{
		if (linkX.Count < 2 && linkY.Count < 2)
		{
			score = 0;
			return false;
		}

		// The frog's EatingCount grows by both run lengths, e.g. linkX 3 and linkY 0 add 3.
		Board bdFrog = FindFrogBoard(bd, linkX, linkY);
		if (bdFrog != null)
		{
			Frog t = bdFrog.Piece.GO.GetComponent<Frog>();
			t.EatingCount += linkX.Count;
			t.EatingCount += linkY.Count;
		}

		score = bd.Hit(true);

		return true;
	}

	public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD)
	{
		BlockCrash t = BMPool.GetItem<BlockCrash> ("BlockCrash", null);
		// A hit from SpecialFive plays the rainbow burst; every other cause plays the plain crash
		// in the piece's colour.
		if (hitPD is SpecialFive)
		{
			t.PlayRainbow(gp.Position, gp.ColorIndex);
		}
		else
		{
			t.Play(gp.Position, gp.ColorIndex);
		}

		return effectTime;
	}

	protected override int OnPieceDestroy(GamePiece gp, bool isByMatch)
	{
		int score = 0;
		if (!isByMatch)
			score += destroyScore;

		// Each destroyed normal piece adds one quest point at its cell when QuestHelper.Collect
		// accepts its colour.
		if (QuestHelper.Collect (true, 0, gp.ColorIndex))
		{
			GM.QuestPoint (1, gp.Owner.PT);
		}

		if (gp.Owner.ShadedDurability >= 0)
		{
			gp.Owner.ShadedDurability--;
			score += GM.shadedScore;
		}

		return score;
	}
}

public class PenguinPiece : PieceDefinition
{
	/// <summary>
	/// Moves counted toward the level's movePerPenguin threshold; it stops growing while
	/// maxPenguinOnScreen penguins are on board.
	/// </summary>
	int movePerPenguin;
	int spawnableCount;
	bool spawned = false;

	void OnEnable()
	{
		JMFRelay.OnGameReady += OnGameReady;
		JMFRelay.OnPlayerMove += OnPlayerMove;
		JMFRelay.OnBoardStable += OnBoardStable;
	}

	void OnDisable()
	{
		JMFRelay.OnGameReady -= OnGameReady;
		JMFRelay.OnPlayerMove -= OnPlayerMove;
		JMFRelay.OnBoardStable -= OnBoardStable;
	}
	
	void OnGameReady()
	{
		spawned = false;
		movePerPenguin = 0;
		spawnableCount = Mathf.Max(1, JMFUtils.GM.CurrentLevel.movePerPenguin);
	}
	
	void OnPlayerMove()
	{
		if (Penguin.TotalCount < JMFUtils.GM.CurrentLevel.maxPenguinOnScreen)
		{
			movePerPenguin++;
		}
	}
	
	void OnBoardStable()
	{
		spawnableCount = Mathf.Max(1, JMFUtils.GM.CurrentLevel.movePerPenguin);
		if (spawned)
		{
			movePerPenguin = 0;
			spawned = false;
		}
	}

	/// <summary>
	/// Destroying a penguin always counts it, whether or not by a match.
	/// </summary>
	protected override int OnPieceDestroy(GamePiece gp, bool isByMatch)
	{
		JMFUtils.GM.PenguinMatchCount++;
		int remainPenguin = JMFUtils.GM.CurrentLevel.numberOfPenguin - JMFUtils.GM.PenguinMatchCount;
		// Example: numberOfPenguin 5 and a third destruction give 2 remaining, which is broadcast;
		// once the count exceeds the target the remainder is negative and nothing is fired.
		if (remainPenguin >= 0)
		{
			JMFRelay.FireOnChangeRemainPenguin(remainPenguin);
			
			if (JMFUtils.GM.CurrentLevel.isPenguinGame)
			{
				JMFUtils.GM.AnimateGainPenguin(gp, remainPenguin);
			}
		}
		
		// Penguins always add destroyScore, unlike normal pieces cleared by a match.
		int score = destroyScore;
		if (gp.Owner.ShadedDurability >= 0)
		{
			gp.Owner.ShadedDurability--;
			score += JMFUtils.GM.shadedScore;
		}
		
		BMSoundHelper.Play("penguin_destroy");
		return score;
	}

	public bool IsChanceOfSpawn()
	{
		if (movePerPenguin < JMFUtils.GM.CurrentLevel.movePerPenguin)
			return false;
		
		if (Penguin.TotalCount >= Mathf.Max(0, JMFUtils.GM.CurrentLevel.maxPenguinOnScreen))
			return false;
		
		// In a penguin game, on-board plus destroyed penguins must stay under numberOfPenguin,
		// e.g. target 5 with 2 on board and 3 destroyed blocks spawning.
		if (JMFUtils.GM.CurrentLevel.isPenguinGame && JMFUtils.GM.CurrentLevel.numberOfPenguin - (Penguin.TotalCount + JMFUtils.GM.PenguinMatchCount) <= 0)
			return false;
		
		// 허용된 maxPenguinOnScreen까지 무조건 먼저 생성
		if (Penguin.TotalCount < Mathf.Max(0, JMFUtils.GM.CurrentLevel.maxPenguinOnScreen))
		{
			spawnableCount--;
			spawned = true;
			return true;
		}
		
		// level이 보유하고 있는 spawn 개수만큼 spawn
		if (spawnableCount > 0)
		{
			spawnableCount--;
			spawned = true;
			return true;
		}
		
		return false;
	}
}
