using System;
using UnityEngine;
using Xunit;

public class QuestTests
{
	[Fact]
	public void OnAWeekendTheMapAnnouncesTheWeekendQuestAndPlayCountsItsPieces()
	{
		using var game = new Game();
		QuestHelper.clock = () => new DateTime(2026, 12, 19, 10, 0, 0);
		var root = DataContainer<Data.Root>.Data;
		for( int i = 0 ; i < 23 ; i++ ) root.themes[i / 15].levels[i % 15].record.Cleared = true;
		PlayerPrefs.SetString("dailyRewardDate", DateTime.Today.AddDays(1).ToString("yyyy/MM/dd"));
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
}
