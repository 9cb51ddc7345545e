using System;
using System.Collections.Generic;

namespace Data
{
	/*
	 * A run of levels in a theme: count is how many of the theme's levels it holds, in order.
	 */
	public class Episode
	{
		public class Record : ContextRecord
		{
			public bool		IsOpened;
			public bool		GainedReward;
		}

		public string	key;
		public int		Index;
		public string	count;
		public int		requireStarCount;
		public int		rewardCoin;

		[NonSerialized] public List<Level>	levels = new List<Level>();
		[NonSerialized] public Record		record = new Record();

		public void SaveContext()
		{
			record.SaveContext();
		}
	}
}
