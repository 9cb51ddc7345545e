using System;

namespace Data
{
	/*
	 * A level: the board (9x9 panels, pieces, colours...), its goals and spawn rules, as the data set
	 * gives them (the fields DataBuilder writes), and at run time its place in the map and its record.
	 */
	public class Level
	{
		public class Record
		{
			public bool		Cleared;
			public int		Grade;
			public int		Score;
		}

		public string key;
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

		[NonSerialized] public int		Index;
		[NonSerialized] public int		GlobalIndex;
		[NonSerialized] public Level	Next;
		[NonSerialized] internal Level	Prev;
		[NonSerialized] public int		StraightFailCount;
		[NonSerialized] public Record	record = new Record();

		public bool Opened
		{
			get { return Prev == null || Prev.record.Cleared; }
		}

		public void SaveContext()
		{
			Records.Save(key, record);
		}
	}
}
