using System;

namespace Data
{
	/*
	 * A theme of the world map: its levels and the episodes that group them. baseIndex is how many
	 * levels the themes before it hold.
	 */
	public class Theme
	{
		public class Record : ContextRecord
		{
			public bool		IsOpened;
		}

		public string		key;
		public string		id;
		public string		name;
		public Level[]		levels;
		public Episode[]	episodes;

		[NonSerialized] public int		Index;
		[NonSerialized] public int		baseIndex;
		[NonSerialized] public Theme	Next;
		[NonSerialized] public Record	record = new Record();

		public void SaveContext()
		{
			record.SaveContext();
		}
	}
}
