/*
 * Pairs the game-wide key from the data set with a Record of unlock flags and counters that is
 * stored apart from it. Root.Initialize swaps record for the one loaded under key, which also sets
 * the record's own key. SaveContext writes it back under that key.
 */
using System;

namespace Data
{
	/*
	 * The game-wide record: flags and counters kept across levels.
	 */
	public class GameData
	{
		public class Record : ContextRecord
		{
			public bool		Rated;
			public bool		RainbowUnlocked;
			public bool		ExtraMoveUnlocked;
			public bool		BombLollipopUnlocked;
			public bool		HammerUnlocked;
			public bool		HoneyBrushUnlocked;
			public bool		HoneyStickUnlocked;
			public bool		MagicWandUnlocked;
			public bool		ChangeLollipopUnlocked;
			public bool		MysticPowderUnlocked;
			public int		BestCombo;
			public int		ADFreeDailyExposeCount;
			public int		ADFreeTotalExposeCount;
			public int		BestScore;
			public int		RainbowLollipopCount;
			public int		BombLollipopCount;
			public int		TotalClearedLevelCount;
		}

		public string key;

		[NonSerialized] public Record	record = new Record();

		public void SaveContext()
		{
			record.SaveContext();
		}
	}
}
