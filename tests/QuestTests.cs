/*
 * Replaces QuestHelper's clock with a fixed weekday time and marks levels cleared so that the
 * weekend or weekday quest becomes available. Tests then drive the map, play scenes and quest
 * popups through Game.Run and check quest counts, stage states, failure paths and reward payouts.
 * The clock and the level data must be set before anything opens the map or reads QuestHelper. For
 * weekday quests, LikeLevelOne copies level 1 into each stage so that the stage is either won as
 * soon as it starts or lost on a two-unit timer. GetWeekdaysLevels maps each stage's level to a
 * state: the first stage starts at 1, and a won stage moves to 2 while the next one becomes 1.
 */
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
		// Uses the real DateTime.Today, not the fixed clock. The '/' in the format is replaced by
		// the current culture's date separator.
		PlayerPrefs.SetString("dailyRewardDate", DateTime.Today.AddDays(1).ToString("yyyy/MM/dd"));
		return game;
	}

	// From the start to the map; the cleared episodes pay their coins first.
	static void OpenTheMap( Game game )
	{
		game.Run("click 0 -2");
		game.Run("tick 6");
		// Dismisses at most six popups in a row and stops as soon as none is open.
		for( int i = 0 ; i < 6 && Scene.IsPopupOpen("EpisodeClearPopup") ; i++ )
		{
			game.Run("send EpisodeClearPopup/OK OnClickOK");
			game.Run("tick 3");
		}
	}

	[Fact]
	public void OnAWeekendTheMapAnnouncesTheWeekendQuestAndPlayCountsItsPieces()
	{
		using var game = OnASaturday();
		var root = DataContainer<Data.Root>.Data;
		OpenTheMap(game);
		Assert.True(Scene.IsPopupOpen("WeekendQuestPopup"));
		Assert.Equal(QuestHelper.GetEvent().name, game.Find<tk2dTextMesh>("WeekendQuestPopup/EventName").text);
		game.Run("send WeekendQuestPopup/Close OnClickClose");
		game.Run("tick 1");
		// The overlay's button lists the three quests: the first open, the last locked, the time left running.
		game.Run("click -2.6 3.2");
		game.Run("tick 1");
		Assert.NotNull(GameObject.Find("WeekendQuestPopup/AllQuest/Quest0/Unlock"));
		Assert.NotNull(GameObject.Find("WeekendQuestPopup/AllQuest/Quest2/Locked"));
		Assert.NotEqual("", game.Find<tk2dTextMesh>("WeekendQuestPopup/TimerObj/Timer").text);
		game.Run("send WeekendQuestPopup/Close OnClickClose");
		game.Run("tick 1");
		// Opens the play scene on a level directly, without going through the map.
		Scene.ChangeTo("PlayScene", root.themes[0].levels[7]);
		game.Run("tick 3");
		var GM = JMFUtils.GM;
		var blocks = QuestHelper.GetEvent().collectBlocks[0];
		// Turns the centre cell into the first collect block's piece type, keeping its colour, and
		// hits it so exactly one block is collected.
		GM[4, 4].ResetPiece(GM.PieceTypes[blocks.blockNumber], GM[4, 4].ColorIndex);
		GM[4, 4].Hit();
		game.Run("tick 1.8");
		Assert.Equal(1, QuestHelper.GetCount());
		// The play overlay's banner has slid in with the count.
		Assert.Equal("+1", game.Find<tk2dTextMesh>("PlayOverlay/QuestBanner/QuestNotification/Count").text);
		// Checks the banner's x position to one decimal place.
		Assert.Equal(-6f, GameObject.Find("PlayOverlay/QuestBanner/QuestNotification").transform.localPosition.x, 1);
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
		// Collects exactly the number of blocks the first quest needs, one hit at a time.
		for( int i = 0 ; i < weekend.quests[0].quantity ; i++ )
		{
			// The last one ends the level with its goal reached.
			if( i == weekend.quests[0].quantity - 1 ) level.numToGet = new int[6];
			GM[4, 4].ResetPiece(GM.PieceTypes[blocks.blockNumber], 0);
			GM[4, 4].Hit();
			game.Run("tick 2");
		}
		// The remaining moves' bonus takes its time (10 to 20 seconds).
		game.Run("tick 30");
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		// The first quest is now complete, and its reward waits on the map until it is claimed.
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

	// A Wednesday, with the 50 levels the weekday quest asks for cleared and today's calendar seen.
	static Game OnAWednesday()
	{
		var game = new Game();
		QuestHelper.clock = () => new DateTime(2026, 12, 16, 10, 0, 0);
		foreach( var theme in DataContainer<Data.Root>.Data.themes )
			foreach( var level in theme.levels ) level.record.Cleared = true;
		PlayerPrefs.SetString("dailyRewardDate", DateTime.Today.AddDays(1).ToString("yyyy/MM/dd"));
		return game;
	}

	// Gives a level the board and goals of level 1 (keeping its difficulty, which picks the stages): with no jewels left to get it is won once it
	// starts; with a few seconds on its clock it is lost.
	static void LikeLevelOne( Data.Level level, bool won )
	{
		var first = DataContainer<Data.Root>.Data.themes[0].levels[0];
		// Copies every public field of Data.Level from level 1, except NonSerialized fields, the
		// key and the difficulty.
		foreach( var field in typeof(Data.Level).GetFields() )
			if( !field.IsDefined(typeof(NonSerializedAttribute), false) && field.Name != "key" && field.Name != "difficulty" ) field.SetValue(level, field.GetValue(first));
		// Six zero goals win the level on start; otherwise a 2-unit timer with no move limit makes
		// it run out.
		if( won ) level.numToGet = new int[6];
		else { level.isTimerGame = true; level.isMaxMovesGame = false; level.givenTime = 2; }
	}

	// The quest's map with its stages, the first open, each stage like level 1 (won or lost).
	static void EnterWeekdaysQuest( Game game, bool won )
	{
		// Edits the stage levels before the scene loads, so the stages are built from the copied
		// data.
		foreach( var level in QuestHelper.GetWeekdaysLevels().Keys ) LikeLevelOne(level, won);
		Scene.ChangeTo("WeekdaysQuestScene", "NONE");
		game.Run("tick 1");
	}

	static void PlayStage( Game game, int stage )
	{
		game.Run("send WeekdaysQuestScene/Contents/Stage" + stage + " OnClick");
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("WeekdaysQuestReadyPopup"));
		game.Run("send WeekdaysQuestReadyPopup/Play OnClickPlay");
		game.Run("tick 1");
		Assert.Equal("WeekdaysQuestPlayScene", Scene.CurrentSceneName());
	}

	[Fact]
	public void OnAWeekdayTheMapAnnouncesTheWeekdayQuestAndAWonStageOpensTheNext()
	{
		using var game = OnAWednesday();
		OpenTheMap(game);
		Assert.True(Scene.IsPopupOpen("WeekdaysQuestPopup"));
		Assert.True(GameObject.Find("WorldOverlay/WeekdaysQuest").activeInHierarchy);
		// Edits the stages after the map has opened but before Play, which is when they are read.
		foreach( var level in QuestHelper.GetWeekdaysLevels().Keys ) LikeLevelOne(level, true);
		game.Run("send WeekdaysQuestPopup/Notification/Play OnClickPlay");
		game.Run("tick 1");
		Assert.Equal("WeekdaysQuestScene", Scene.CurrentSceneName());
		Assert.Equal(new[] { 1, 0, 0, 0, 0 }, QuestHelper.GetWeekdaysLevels().Values);
		PlayStage(game, 0);
		game.Run("tick 25");
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		game.Run("send ClearPopup/Next OnClickNext");
		game.Run("tick 5");
		Assert.Equal("WeekdaysQuestScene", Scene.CurrentSceneName());
		// Winning stage 0 sets it to 2 and opens stage 1, and the ready popup for the next stage
		// opens by itself.
		Assert.Equal(new[] { 2, 1, 0, 0, 0 }, QuestHelper.GetWeekdaysLevels().Values);
		Assert.True(Scene.IsPopupOpen("WeekdaysQuestReadyPopup"));
	}

	[Fact]
	public void ALostStageOffersContinueThenTheAlertThenTheFailPopupAndStaysOpen()
	{
		using var game = OnAWednesday();
		EnterWeekdaysQuest(game, false);
		PlayStage(game, 0);
		// Waits longer than the stage's 2-unit timer.
		game.Run("tick 8");
		Assert.True(Scene.IsPopupOpen("ContinuePopup"));
		game.Run("send ContinuePopup/Quit OnClickQuit");
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("WeekdaysQuestPopup"));
		Assert.True(GameObject.Find("WeekdaysQuestPopup/Alert").activeSelf);
		game.Run("send WeekdaysQuestPopup/Close OnClickClose");
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("WeekdaysQuestFailPopup"));
		Assert.Equal(1, QuestHelper.GetWeekdaysQuestFailCount());
		game.Run("send WeekdaysQuestFailPopup/Level OnClickLevel");
		game.Run("tick 3");
		Assert.Equal("WeekdaysQuestScene", Scene.CurrentSceneName());
		Assert.False(Scene.IsPopupOpen("WeekdaysQuestReadyPopup"));
		// After the loss the stage states are unchanged.
		Assert.Equal(new[] { 1, 0, 0, 0, 0 }, QuestHelper.GetWeekdaysLevels().Values);
	}

	[Fact]
	public void WinningTheLastStagePaysTheRewardsOnceAndEndsTheWeekdayQuest()
	{
		using var game = OnAWednesday();
		// Marks four stages as won and the last as open, so winning stage 4 completes the quest.
		for( int i = 0 ; i < 4 ; i++ ) QuestHelper.SaveWeekdaysQuestLevelInfo(i, 2);
		QuestHelper.SaveWeekdaysQuestLevelInfo(4, 1);
		EnterWeekdaysQuest(game, true);
		PlayStage(game, 4);
		game.Run("tick 25");
		game.Run("send ClearPopup/Level OnClickLevel");
		game.Run("tick 3");
		Assert.Equal("WeekdaysQuestScene", Scene.CurrentSceneName());
		Assert.True(Scene.IsPopupOpen("WeekdaysQuestPopup"));
		var reward = QuestHelper.GetWeekdaysReward();
		// Element 2 of the reward array is used as the item type and element 3 as the count.
		string key = CalendarPopupHandler.GetRewardKey((CALENDAR_ITEM_TYPE)reward[2]);
		int before = PriveLio.Wallet.GetItemCount(key);
		game.Run("send WeekdaysQuestPopup/Complete/Get CoOnClickGet");
		game.Run("tick 8");
		Assert.Equal(before + reward[3], PriveLio.Wallet.GetItemCount(key));
		Assert.Equal("WorldScene", Scene.CurrentSceneName());
		// Once its reward is paid, the weekday quest is no longer shown.
		Assert.False(QuestHelper.IsShowWeekdaysQuest());
	}

	[Fact]
	public void QuittingOrGivingUpAContinueOnAWeekendWarnsOfTheQuest()
	{
		using var game = OnASaturday();
		var level = DataContainer<Data.Root>.Data.themes[0].levels[13];
		// A 4-unit timer, so the ticks below run it out.
		level.isTimerGame = true; level.isMaxMovesGame = false; level.givenTime = 4;
		Scene.ChangeTo("PlayScene", level);
		game.Run("tick 2");
		var GM = JMFUtils.GM;
		GM[4, 4].ResetPiece(GM.PieceTypes[QuestHelper.GetEvent().collectBlocks[0].blockNumber], 0);
		// Collects one quest block so that leaving would lose quest progress.
		GM[4, 4].Hit();
		game.Run("tick 1");
		game.Run("key escape");
		game.Run("send PausePopup/Quit OnClickQuit");
		// Quitting from pause shows the quest alert instead of leaving the level, and Play On
		// returns to play.
		Assert.True(Scene.IsPopupOpen("WeekendQuestAlertPopup"));
		game.Run("send WeekendQuestAlertPopup/Alert/PlayOn OnClickPlayOn");
		Assert.Equal(JMF_GAMESTATE.PLAY, GM.State);
		game.Run("tick 8");
		Assert.True(Scene.IsPopupOpen("ContinuePopup"));
		game.Run("send ContinuePopup/Quit OnClickQuit");
		Assert.True(Scene.IsPopupOpen("WeekendQuestAlertPopup"));
		game.Run("send WeekendQuestAlertPopup/Alert/Close OnClickClose");
		// Closing the alert goes on to the fail popup.
		Assert.True(Scene.IsPopupOpen("FailPopup"));
	}

	[Fact]
	public void TheQuestWindowsFollowTheDayAndTheClearedLevels()
	{
		using var game = OnASaturday();
		var root = DataContainer<Data.Root>.Data;
		Assert.True(QuestHelper.IsShowWeekendQuest());
		Assert.False(QuestHelper.IsShowWeekdaysQuest());
		// The weekend quest ends two days after the clock's Saturday.
		Assert.Equal(new DateTime(2026, 12, 21), QuestHelper.GetWeekendEndDate());
		root.themes[1].levels[7].record.Cleared = false;
		// One uncleared level from the required set hides the weekend quest.
		Assert.False(QuestHelper.IsShowWeekendQuest());

		// A second Game, created inside this test, with the clock moved to a Wednesday.
		using var weekday = OnAWednesday();
		root = DataContainer<Data.Root>.Data;
		// On a weekday there is no weekend event.
		Assert.Null(QuestHelper.GetEvent());
		Assert.True(QuestHelper.IsShowWeekdaysQuest());
		// The weekday quest ends three days after the clock's Wednesday.
		Assert.Equal(new DateTime(2026, 12, 19), QuestHelper.GetWeekdaysEndDate());
		// Five levels of the week, easiest first.
		var levels = new System.Collections.Generic.List<Data.Level>(QuestHelper.GetWeekdaysLevels().Keys);
		Assert.Equal(5, levels.Count);
		for( int i = 1 ; i < 5 ; i++ ) Assert.True(levels[i - 1].difficulty <= levels[i].difficulty);
		root.themes[2].levels[19].record.Cleared = false;
		// One uncleared level hides the weekday quest.
		Assert.False(QuestHelper.IsShowWeekdaysQuest());
	}
}
