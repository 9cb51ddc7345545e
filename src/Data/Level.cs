/*
 * Holds one level's layout and rules as read with the data set, plus the links and saved record
 * that Root.Initialize sets afterwards. The count properties scan the board arrays for fixed kind
 * numbers each time they are read. Type turns the goal flags into one kind by a fixed priority,
 * and Opened follows from the previous level's record.
 */
using System;

namespace Data
{
	/*
	 * A level: the board (9x9 panels, pieces, colours...), its goals and spawn rules, as the data set
	 * gives them (the fields DataBuilder writes), and at run time its place in the map and its record.
	 */
	public class Level
	{
		/// <summary>
		/// Saved per level under the level's key. Cleared opens the next level through Opened, and
		/// Root sums Grade into the total stars and counts Cleared for the cleared total.
		/// </summary>
		public class Record : ContextRecord
		{
			public bool		Cleared;
			public int		Grade;
			public int		Score;
		}

		public string key;
		/// <summary>
		/// The count properties treat panels and pieces as one kind number per cell, and shaded as
		/// -1 for a cell without shade.
		/// </summary>
		public int[] panels;
		public int[] strengths;
		public int[] shaded;
		public int[] pieces;
		public int[] colors;
		public string[] panelInfos;
		public bool[] startPieces;
		public bool isTimerGame;
		public bool isMaxMovesGame;
		public bool isClearShadedGame;
		public bool isClearChocolateGame;
		public bool isGetTypesGame;
		public bool isTreasureGame;
		public bool isSpecialJewelGame;
		public bool isPenguinGame;
		public bool isYetiGame;
		public float givenTime;
		public int allowedMoves;
		public bool scoreRequiredWin;
		public bool scoreEndsGame;
		public int[] scoreToReach;
		public bool shadesRequiredWin;
		public bool shadesEndsGame;
		public bool chocolateRequiredWin;
		public bool chocolateEndsGame;
		public bool typesRequiredWin;
		public bool typesEndsGame;
		public int[] numToGet;
		public bool treasureRequiredWin;
		public bool treasureEndsGame;
		public bool enableTreasure;
		public int icePop;
		public int icecreamCone;
		public int maxOnScreen;
		public int chanceToSpawn;
		public int[] treasureGoal;
		public int[] easyProbability;
		public int[] normalProbability;
		public bool enableTimeBomb;
		public int movePerTimeBomb;
		public int minTimeBombCount;
		public int maxTimeBombCount;
		public int defaultFallBackTime;
		public int[] fallBackTime;
		public bool enableSpiralSnow;
		public int movePerSpiralSnow;
		public int minSpiralSnowCount;
		public int maxSpiralSnowCount;
		public int[] specialJewels;
		public int maxPenguinOnScreen;
		public int numberOfPenguin;
		public int[] penguinSpawn;
		public int movePerPenguin;
		public bool enableMysteryPiece;
		public int movePerMysteryPiece;
		public int minMysteryPieceCount;
		public int maxMysteryPieceCount;
		public int[] mysteryPieceConvertProbability;
		public bool enableChameleon;
		public int movePerChameleon;
		public int minChameleonPieceCount;
		public int maxChameleonPieceCount;
		public int[] chameleonSpawnColumn;
		public int yetiHealth;
		public int attackPerMove;
		public int yetiBallDropProbability;
		public int minYetiBallPieceCount;
		public int maxYetiBallPieceCount;
		public int minYetiAttackCount;
		public int maxYetiAttackCount;
		public int[] attackConvertProbability;
		public int[] yetiBallSpawnColumn;
		public int episodeIdx;
		public int[] portalTypes;
		public int[] portalIndices;
		public int[] defaultSpawnColumn;
		public int movePerTreasure;
		public int treasureSpawnCountPerMove;
		public int spiralSnowSpawnCountPerMove;
		public int timeBombSpawnCountPerMove;
		public int mysteryPieceSpawnCountPerMove;
		public int chameleonSpawnCountPerMove;
		public bool isClearBlockerGame;
		public bool isClearCageGame;
		public bool isClearSnowGame;
		public bool isClearIcingGame;
		public bool isClearTimeBombGame;
		public bool isClearMysteryGame;
		public int[] treasures;
		public int[] blockers;
		public ImpressionInfo[] blockerInfos;
		public int[] treasureSpawnColumn;
		public bool isClearCakeGame;
		public bool isClearChameleonGame;
		public int numberOfChameleon;
		public bool isClearPieGame;
		public int numberOfPie;
		public int pieceNumberForLavaCake;
		public int pieceColorForLavaCake;
		public int[] blockerSpawnColumn;
		public int difficulty;
		public int[] stealPieceConvertProbability;
		public int numberOfSnow;
		public bool enableGlazer;
		public int movePerGlazer;
		public int minGlazerPieceCount;
		public int maxGlazerPieceCount;
		public int glazerSpawnCountPerMove;
		public int[] glazerSpawnColumn;

		/// <summary>
		/// Set by Root.Initialize, not read from the data. Index is the place within the theme and
		/// GlobalIndex counts from 1 across all themes, so the second level of a theme with
		/// baseIndex 20 gets 22.
		/// </summary>
		[NonSerialized] public int		Index;
		[NonSerialized] public int		GlobalIndex;
		/// <summary>
		/// Next is null at the end of each theme, while Prev runs back across themes. So the first
		/// level of a theme opens once the last level of the theme before it is cleared.
		/// </summary>
		[NonSerialized] public Level	Next;
		[NonSerialized] internal Level	Prev;
		[NonSerialized] public int		StraightFailCount;
		[NonSerialized] public Record	record = new Record();

		// The kinds of level, by the goal that makes each (the map colours its button by it).
		public enum TYPE { SCORE, TIMER, SHADE, CHOCOLATE, JEWEL, TREASURE, PENGUIN, SPECIAL, YETI }

		// The numbers of the panel and piece kinds the goal counts look for in the level's arrays.
		const int PANEL_CAGE = 2, PANEL_SNOWMAN = 4, PANEL_CAKE_A = 18, PANEL_ICING = 24;
		const int PIECE_TIME_BOMB = 7, PIECE_SPIRAL_SNOW = 8, PIECE_MYSTERY = 10;

		/// <summary>
		/// Counts the entries equal to value; a null array gives 0 instead of failing.
		/// </summary>
		static int Count( int[] values, int value )
		{
			int count = 0;
			if( values != null )
				foreach( int v in values ) if( v == value ) count++;
			return count;
		}

		/// <summary>
		/// Every entry other than -1 is a shaded cell: 81 entries with 70 of them -1 give 11. The
		/// other counts take only exact matches of their constant and rescan the array on each
		/// read.
		/// </summary>
		public int ShadeCount { get { return shaded == null ? 0 : shaded.Length - Count(shaded, -1); } }
		public int CageCount { get { return Count(panels, PANEL_CAGE); } }
		public int SnowmanCount { get { return Count(panels, PANEL_SNOWMAN); } }
		public int CakeCount { get { return Count(panels, PANEL_CAKE_A); } }
		public int IcingCount { get { return Count(panels, PANEL_ICING); } }
		public int TimeBombCount { get { return Count(pieces, PIECE_TIME_BOMB); } }
		public int SpiralSnowCount { get { return Count(pieces, PIECE_SPIRAL_SNOW); } }
		public int MysteryCount { get { return Count(pieces, PIECE_MYSTERY); } }

		public TYPE Type
		{
			get
			{
				// Several flags may be set, and the first in this order wins, so a level flagged
				// both yeti and timer reads YETI. Flags not checked here, such as isMaxMovesGame
				// or isClearCageGame, do not change the result, and no flag at all gives SCORE.
				if( isYetiGame ) return TYPE.YETI;
				if( isPenguinGame ) return TYPE.PENGUIN;
				if( isSpecialJewelGame ) return TYPE.SPECIAL;
				if( isTreasureGame ) return TYPE.TREASURE;
				if( isGetTypesGame ) return TYPE.JEWEL;
				if( isClearChocolateGame ) return TYPE.CHOCOLATE;
				if( isClearShadedGame ) return TYPE.SHADE;
				if( isTimerGame ) return TYPE.TIMER;
				return TYPE.SCORE;
			}
		}

		public bool Opened
		{
			// The very first level has no Prev and is always open. The level's own record is not
			// read here.
			get { return Prev == null || Prev.record.Cleared; }
		}

		public void SaveContext()
		{
			// Writes under the key that Records.Load gave the record, so it needs Root.Initialize
			// to have run.
			record.SaveContext();
		}
	}
}
