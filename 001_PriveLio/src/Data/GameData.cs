using System;

namespace Data
{
	/*
	 * The game-wide record: flags and counters kept across levels.
	 */
	public class GameData
	{
		public class Record
		{
		}

		public string key;

		[NonSerialized] public Record	record = new Record();

		public void SaveContext()
		{
			Records.Save(key, record);
		}
	}
}
