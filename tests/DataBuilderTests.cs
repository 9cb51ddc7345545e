/*
 * Round-trips a small Data.Root through DataBuilder in memory and checks that a value from each
 * nested level (game data, theme level, episode and weekend quest reward) reads back unchanged.
 */
using System.IO;
using Xunit;

public class DataBuilderTests
{
	[Fact]
	public void WritesARootAndReadsItBack()
	{
		var root = new Data.Root
		{
			gameData = new Data.GameData { key = "game" },
			themes = new[] { new Data.Theme { key = "t0", levels = new[] { new Data.Level { key = "l1", allowedMoves = 20, scoreToReach = new[] { 10, 20, 30 } } },
				episodes = new[] { new Data.Episode { key = "e0", count = "1" } } } },
			weekendEvents = new[] { new Data.WeekendEvent { index = 1, quests = new[] { new Data.WeekendQuest { quantity = 5,
				rewardItems = new[] { new Data.QuestRewardItem { rewardCount = 3, typeNumber = 2 } } } } } },
		};
		var model = new DataBuilder();
		var stream = new MemoryStream();
		model.Serialize(stream, root);
		// Serialize's writes leave the MemoryStream's position at its end, so it must be rewound
		// before Deserialize can read anything.
		stream.Position = 0;
		var back = (Data.Root)model.Deserialize(stream, null, typeof(Data.Root));
		Assert.Equal("game", back.gameData.key);
		Assert.Equal(new[] { 10, 20, 30 }, back.themes[0].levels[0].scoreToReach);
		Assert.Equal(20, back.themes[0].levels[0].allowedMoves);
		Assert.Equal("1", back.themes[0].episodes[0].count);
		Assert.Equal(3, back.weekendEvents[0].quests[0].rewardItems[0].rewardCount);
	}
}
