using System;
using UnityEngine;
using Xunit;

public class QuestTests
{
	// A Saturday, with the 23 levels the weekend quest asks for cleared and today's calendar seen.
	static Game OnASaturday()
	{
		var game = new Game();
		QuestHelper.clock = () => new DateTime(2026, 12, 19, 10, 0, 0);
		var root = DataContainer<Data.Root>.Data;
		for( int i = 0 ; i < 23 ; i++ ) root.themes[i / 15].levels[i % 15].record.Cleared = true;
		PlayerPrefs.SetString("dailyRewardDate", DateTime.Today.AddDays(1).ToString("yyyy/MM/dd"));
		return game;
	}

	[Fact]
	public void OnAWeekendTheMapAnnouncesTheWeekendQuestAndPlayCountsItsPieces()
	{
		using var game = OnASaturday();
		var root = DataContainer<Data.Root>.Data;
		game.Run("click 0 -2");
		game.Run("tick 6");
		// The cleared episodes pay their coins first.
		for( int i = 0 ; i < 4 && Scene.IsPopupOpen("EpisodeClearPopup") ; i++ )
		{
			game.Run("send EpisodeClearPopup/OK OnClickOK");
			game.Run("tick 3");
		}
		Assert.True(Scene.IsPopupOpen("WeekendQuestPopup"));
		Assert.Equal(QuestHelper.GetEvent().name, game.Find<tk2dTextMesh>("WeekendQuestPopup/EventName").text);
		game.Run("send WeekendQuestPopup/Close OnClickClose");
		game.Run("tick 1");
		Assert.NotNull(GameObject.Find("WorldOverlay/WeekendQuest"));
		Scene.ChangeTo("PlayScene", root.themes[0].levels[7]);
		game.Run("tick 3");
		var GM = JMFUtils.GM;
		var blocks = QuestHelper.GetEvent().collectBlocks[0];
		GM[4, 4].ResetPiece(GM.PieceTypes[blocks.blockNumber], GM[4, 4].ColorIndex);
		GM[4, 4].Hit();
		game.Run("tick 3");
		Assert.Equal(1, QuestHelper.GetCount());
	}

	[Fact]
	public void ACompletedWeekendQuestPaysItsRewardsOnceOnTheMapAndTheNextFollows()
	{
		using var game = OnASaturday();
		var root = DataContainer<Data.Root>.Data;
		QuestHelper.ShownNewWeekendQuest();
		var weekend = QuestHelper.GetEvent();
		var level = root.themes[0].levels[13];
		Scene.ChangeTo("PlayScene", level);
		game.Run("tick 3");
		var GM = JMFUtils.GM;
		var blocks = weekend.collectBlocks[0];
		for( int i = 0 ; i < weekend.quests[0].quantity ; i++ )
		{
			// The last one ends the level with its goal reached.
			if( i == weekend.quests[0].quantity - 1 ) level.numToGet = new int[6];
			GM[4, 4].ResetPiece(GM.PieceTypes[blocks.blockNumber], 0);
			GM[4, 4].Hit();
			game.Run("tick 2");
		}
		game.Run("tick 20");
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		Assert.Equal(1, QuestHelper.GetQuestNumber());
		Assert.True(QuestHelper.HasReward());
		game.Run("send ClearPopup/Next OnClickNext");
		game.Run("tick 6");
		Assert.True(Scene.IsPopupOpen("WeekendQuestAlertPopup"));
		var reward = weekend.quests[0].rewardItems[0];
		string key = CalendarPopupHandler.GetRewardKey((CALENDAR_ITEM_TYPE)reward.typeNumber);
		int before = PriveLio.Wallet.GetItemCount(key);
		game.Run("send WeekendQuestAlertPopup/QuestComplete/Get CoOnClickGet");
		game.Run("tick 8");
		Assert.Equal(before + reward.rewardCount, PriveLio.Wallet.GetItemCount(key));
		Assert.False(QuestHelper.HasReward());
		Assert.True(Scene.IsPopupOpen("WeekendQuestPopup"));
	}
}
