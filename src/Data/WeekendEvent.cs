namespace Data
{
	/*
	 * A weekend event: the blocks to collect and its quests with their rewards.
	 */
	public class WeekendEvent
	{
		public int				index;
		public string			name;
		public string			description;
		public bool				isPiece;
		public CollectBlock[]	collectBlocks;
		public WeekendQuest[]	quests;
	}

	public class CollectBlock
	{
		public int	blockNumber;
		public int	color;
	}

	public class WeekendQuest
	{
		public int					index;
		public int					quantity;
		public QuestRewardItem[]	rewardItems;
	}

	public class QuestRewardItem
	{
		public int	rewardCount;
		public int	typeNumber;
	}

	// The spawn rule of a blocker kind in a level.
	public class ImpressionInfo
	{
		public bool	enable;
		public int	interval;
		public int	minCount;
		public int	maxCount;
		public int	spawnCount;
	}
}
