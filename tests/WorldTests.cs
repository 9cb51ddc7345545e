/*
 * Tests of the world map. Game is driven by Run commands such as click, tick, send and drag, and
 * state is read through static helpers like Scene, DataContainer and PriveLio. Most tests first
 * set level records, then click the start button and tick so the scene changes. With the first
 * level uncleared, the same click leads straight into play. OnTheMap wraps the usual setup for
 * tests that only need to be on the map.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
	[Fact]
	public void WithLevelOneClearedStartOpensTheMapWhereAnOpenedLevelStartsPlay()
	{
		using var game = new Game();
		var levels = DataContainer<Data.Root>.Data.themes[0].levels;
		levels[0].record.Cleared = true;
		levels[0].record.Grade = 2;
		game.Run("click 0 -2");
		game.Run("tick 2");
		Assert.Equal("WorldScene", Scene.CurrentSceneName());
		var items = Object.FindObjectsOfType<LevelItem>();
		// Grade 2 on the first level shows as two active star objects on its map item.
		Assert.Equal(2, items.First(i => i.level == levels[0]).stars.Count(s => s.gameObject.activeSelf));
		// The third level is two steps past the last clear, so its item's collider is off and it
		// can't be tapped.
		Assert.False(items.First(i => i.level == levels[2]).boxCollider.enabled);
		items.First(i => i.level == levels[1]).GetComponent<tk2dUIItem>().SimulateClick();
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("PlayReadyPopup"));
		game.Run("send PlayReadyPopup/Bottom/Play OnClickPlay");
		game.Run("tick 1");
		Assert.Equal("PlayScene", Scene.CurrentSceneName());
		// GlobalIndex counts from 1, so the second level of the theme reports 2.
		Assert.Equal(2, JMFUtils.GM.CurrentLevel.GlobalIndex);
	}

	[Fact]
	public void NextAfterAClearWalksToTheNextLevelAndOffersIt()
	{
		using var game = new Game();
		// An all-zero goal array of six entries lets the level clear on its own during the ticks.
		// With no level cleared yet, the start click leads straight into play.
		DataContainer<Data.Root>.Data.themes[0].levels[0].numToGet = new int[6];
		game.Run("click 0 -2");
		game.Run("tick 25");
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		// This click hits Next on ClearPopup, which returns to the map and opens the ready popup
		// for the following level.
		game.Run("click 1.5 -2");
		game.Run("tick 5");
		Assert.Equal("WorldScene", Scene.CurrentSceneName());
		Assert.True(Scene.IsPopupOpen("PlayReadyPopup"));
		Assert.Equal("LEVEL 2", game.Find<tk2dTextMesh>("PlayReadyPopup/Title").text);
	}

	/// <summary>
	/// Returns a game already on the map with the first level cleared. The caller owns it and
	/// disposes it through using.
	/// </summary>
	static Game OnTheMap()
	{
		var game = new Game();
		DataContainer<Data.Root>.Data.themes[0].levels[0].record.Cleared = true;
		game.Run("click 0 -2");
		game.Run("tick 2");
		return game;
	}

	[Fact]
	public void RatingPromptLeadsToTheStorePageAndThirtyCoins()
	{
		using var game = OnTheMap();
		// The prompt is shown directly instead of waiting for whatever would bring it up during
		// play.
		Scene.ShowPopup("HavingFunPopup");
		game.Run("send HavingFunPopup/Yes OnClickYes");
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("RatePopup"));
		game.Run("send RatePopup/Rate OnClickRate");
		game.Run("tick 2");
		Assert.True(DataContainer<Data.Root>.Data.gameData.record.Rated);
		Assert.True(Scene.IsPopupOpen("ThankyouPopup"));
		game.Run("send ThankyouPopup/OK OnClickOK");
		game.Run("tick 1");
		// The thirty coins are checked after OK on the thank-you popup and a tick.
		Assert.Equal(30, PriveLio.Wallet.GetItemCount("coin"));
	}

	[Fact]
	public void MapButtonsOpenSettingsWithTheDailyReminderAndTheGameServiceWhoseSignInIsRefused()
	{
		using var game = OnTheMap();
		game.Run("send WorldOverlay/Setting OnClickSetting");
		Assert.True(Scene.IsPopupOpen("SettingPopup"));
		// In SettingPopup this click turns sound effects off.
		game.Run("click 0 1");
		Assert.False(BMSoundHelper.EnableSFX);
		// This click turns the daily reminder off and drops its pending alarm. The second click
		// below turns it back on and schedules the alarm again.
		game.Run("click -1.5 1");
		Assert.False(JPMAlarm.HasReceiveDaily);
		Assert.False(PriveLio.Alarm.pending.ContainsKey("DailyAlarm"));
		game.Run("click -1.5 1");
		Assert.True(PriveLio.Alarm.pending.ContainsKey("DailyAlarm"));
		game.Run("send SettingPopup/Close OnClickClose");
		game.Run("send WorldOverlay/GameService OnClickGameService");
		game.Run("send GameServicePopup/Leaderboard OnClickLeaderboard");
		game.Run("tick 1");
		// Sign-in is refused, so opening the leaderboard leaves the player unauthenticated.
		Assert.False(PriveLio.Context.SocialPlatformBase.Authenticated);
		// Two escapes are sent, and the test only requires QuitPopup to be open after the last
		// one.
		game.Run("key escape");
		game.Run("key escape");
		Assert.True(Scene.IsPopupOpen("QuitPopup"));
	}

	[Fact]
	public void AnEpisodeOpensByStarsAndTellsHowManyAreMissing()
	{
		using var game = new Game();
		var levels = DataContainer<Data.Root>.Data.themes[0].levels;
		// Three cleared levels at grade 1 give 3 stars, which is short of what the episode behind
		// the fourth level needs.
		for( int i = 0 ; i < 3 ; i++ ) { levels[i].record.Cleared = true; levels[i].record.Grade = 1; }
		game.Run("click 0 -2");
		game.Run("tick 2");
		Object.FindObjectsOfType<LevelItem>().First(i => i.level == levels[3]).GetComponent<tk2dUIItem>().SimulateClick();
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("EpisodePurchasePopup"));
		// Going by the test's name, this is the shortfall: 3 stars held and 3 missing means the
		// episode asks for 6.
		Assert.Equal("3", game.Find<tk2dTextMesh>("EpisodePurchasePopup/RequireStars").text);
		game.Run("send EpisodePurchasePopup/Close OnClickClose");
		// Grades of 1, 3 and 3 make 7 stars, which meets the 6, so the same tap opens the episode
		// and the ready popup.
		levels[1].record.Grade = levels[2].record.Grade = 3;
		Object.FindObjectsOfType<LevelItem>().First(i => i.level == levels[3]).GetComponent<tk2dUIItem>().SimulateClick();
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("PlayReadyPopup"));
		Assert.True(DataContainer<Data.Root>.Data.themes[0].episodes[1].record.IsOpened);
	}

	[Fact]
	public void ClearingAnEpisodesLastLevelPaysItsCoinsOnce()
	{
		using var game = new Game();
		var root = DataContainer<Data.Root>.Data;
		root.themes[0].levels[0].record.Cleared = root.themes[0].levels[1].record.Cleared = true;
		// Zero goals and no special-jewel mode let the third level clear on its own while ticking.
		// It is the last level of the first episode, so Next leads to EpisodeClearPopup.
		root.themes[0].levels[2].numToGet = new int[6];
		root.themes[0].levels[2].isSpecialJewelGame = false;
		game.Run("click 0 -2");
		game.Run("tick 2");
		Object.FindObjectsOfType<LevelItem>().First(i => i.level == root.themes[0].levels[2]).GetComponent<tk2dUIItem>().SimulateClick();
		game.Run("tick 1");
		game.Run("send PlayReadyPopup/Bottom/Play OnClickPlay");
		game.Run("tick 25");
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		// Coins are read after ClearPopup appears, so the check below measures only the episode
		// reward of 50.
		int coins = PriveLio.Wallet.GetItemCount("coin");
		game.Run("send ClearPopup/Next OnClickNext");
		game.Run("tick 6");
		Assert.True(Scene.IsPopupOpen("EpisodeClearPopup"));
		game.Run("send EpisodeClearPopup/OK OnClickOK");
		game.Run("tick 3");
		Assert.Equal(coins + 50, PriveLio.Wallet.GetItemCount("coin"));
		// GainedReward is set once the 50 coins are paid.
		Assert.True(root.themes[0].episodes[0].record.GainedReward);
		// The overlay's coins follow the wallet.
		Assert.Equal((coins + 50).ToString(), game.Find<tk2dTextMesh>("WorldOverlay/Coin").text);
	}

	[Fact]
	public void ItemInventoryShowsTheItemsHeld()
	{
		using var game = OnTheMap();
		PriveLio.Wallet.Gain("hammer", 3, "test");
		game.Run("send WorldOverlay/Items OnClickItemInventory");
		Assert.True(Scene.IsPopupOpen("ItemInventoryPopup"));
		// The hammer count appears in the first cell of the inventory.
		Assert.Equal("3", game.Find<ItemInventoryPopupHandler>("ItemInventoryPopup").cells[0].text.text);
	}

	[Fact]
	public void CalendarGivesTodaysRewardOnceAndSavesTheNextDate()
	{
		using var game = new Game();
		var levels = DataContainer<Data.Root>.Data.themes[0].levels;
		// With four levels cleared, the calendar popup appears when the map opens.
		for( int i = 0 ; i < 4 ; i++ ) levels[i].record.Cleared = true;
		game.Run("click 0 -2");
		game.Run("tick 2");
		Assert.True(Scene.IsPopupOpen("CalendarPopup"));
		game.Run("send CalendarPopup/Get OnClickGet");
		game.Run("tick 5");
		Assert.False(Scene.IsPopupOpen("CalendarPopup"));
		// Today's reward may be extra moves or coins, so the check accepts either.
		Assert.True(PriveLio.Wallet.GetItemCount("extra_move") + PriveLio.Wallet.GetItemCount("coin") > 0);
		// The next claim date is stored as tomorrow, in yyyy/MM/dd form, under dailyRewardDate.
		Assert.Equal(System.DateTime.Today.AddDays(1).ToString("yyyy/MM/dd"), PlayerPrefs.GetString("dailyRewardDate"));
		// After the restart only the first level is cleared again. With the saved date still set
		// to tomorrow, the calendar stays closed.
		game.Restart();
		DataContainer<Data.Root>.Data.themes[0].levels[0].record.Cleared = true;
		game.Run("click 0 -2");
		game.Run("tick 2");
		Assert.False(Scene.IsPopupOpen("CalendarPopup"));
	}

	[Fact]
	public void APauseSchedulesTheReminderAlarmsAndAResumeCancelsThem()
	{
		using var game = new Game();
		// Alarm counts are taken relative to the ones already pending.
		int before = PriveLio.Alarm.pending.Count;
		PlayerLoop.Pause(true);
		Assert.Equal(before + 5, PriveLio.Alarm.pending.Count);
		// The five scheduled alarm ids are kept as one comma-separated preference, which resume
		// clears to an empty string.
		string[] ids = PlayerPrefs.GetString("BMLocalNotification").Split(',');
		Assert.Equal(5, ids.Length);
		PlayerLoop.Pause(false);
		Assert.Equal(before, PriveLio.Alarm.pending.Count);
		Assert.Equal("", PlayerPrefs.GetString("BMLocalNotification"));
	}

	[Fact]
	public void ClearingTheFirstThemeWithEnoughStarsOpensTheNextAndReportsIt()
	{
		using var game = new Game();
		var root = DataContainer<Data.Root>.Data;
		foreach( var level in root.themes[0].levels ) { level.record.Cleared = true; level.record.Grade = 3; }
		// Setting the reward date to tomorrow keeps the calendar popup from opening over the map.
		PlayerPrefs.SetString("dailyRewardDate", System.DateTime.Today.AddDays(1).ToString("yyyy/MM/dd"));
		// Only reports sent after this count are searched, through Skip below.
		int reports = PriveLio.SocialInfoReporter.reports.Count;
		game.Run("click 0 -2");
		game.Run("tick 6");
		// With every level of the first theme at grade 3, the second theme opens on entering the
		// map.
		Assert.True(root.themes[1].record.IsOpened);
		Assert.Contains(PriveLio.SocialInfoReporter.reports.Skip(reports), r => r.StartsWith("progress") && r.Contains("theme1"));
		Object.FindObjectsOfType<LevelItem>().First(i => i.level == root.themes[1].levels[0]).GetComponent<tk2dUIItem>().SimulateClick();
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("PlayReadyPopup"));
	}
}

public class MapTests
{
	[Fact]
	public void WithFiftyLevelsClearedTheMapShowsTheThirdThemeScrolledToTheCurrentLevelAndDragsReachTheFirst()
	{
		using var game = new Game();
		// On a weekday: no weekend quest window opens over the map.
		QuestHelper.clock = () => new System.DateTime(2026, 12, 16, 10, 0, 0);
		var root = DataContainer<Data.Root>.Data;
		foreach( var theme in root.themes )
		{
			theme.record.IsOpened = true;
			foreach( var episode in theme.episodes ) { episode.record.IsOpened = true; episode.record.GainedReward = true; }
			foreach( var level in theme.levels ) { level.record.Cleared = true; level.record.Grade = 3; }
		}
		// The last level of the third theme is left uncleared, which makes it the current level
		// the map scrolls to.
		var last = root.themes[2].levels[19];
		last.record.Cleared = false;
		UnityEngine.PlayerPrefs.SetString("dailyRewardDate", System.DateTime.Today.AddDays(1).ToString("yyyy/MM/dd"));
		game.Run("click 0 -2");
		game.Run("tick 4");
		Assert.Equal("WorldScene", Scene.CurrentSceneName());
		var item = Object.FindObjectsOfType<LevelItem>().First(i => i.level == last);
		// The map is scrolled to the current level: it lies on the screen.
		float y = item.transform.position.y;
		Assert.InRange(y, -4.8f, 4.8f);
		// The drag covers 6 units toward the centre: from y 3 to -3 when the item is above the
		// middle, and the other way when it is below, so the item stays on screen.
		game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag 0 {0} 0 {1}", y > 0 ? 3 : -3, y > 0 ? -3 : 3));
		// The item follows the drag by the same 6 units, compared to one decimal place.
		Assert.Equal(y + (y > 0 ? -6 : 6), item.transform.position.y, 1);
		Object.FindObjectsOfType<LevelItem>().First(i => i.level == root.themes[2].levels[18]).GetComponent<tk2dUIItem>().SimulateClick();
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("PlayReadyPopup"));
		// Escape closes the ready popup before the map is dragged again.
		game.Run("key escape");
		// Dragging down the map places the first theme, which was not placed on entry, and brings level 1 onto the screen.
		Assert.DoesNotContain(Object.FindObjectsOfType<LevelItem>(), i => i.level == root.themes[0].levels[0]);
		// Each of the 30 drags runs from y -3 to 4, cycling x through -2, 0 and 2 (for i = 4, 4 %
		// 3 * 2 - 2 = 0), with a 0.3 tick after each.
		for( int i = 0 ; i < 30 ; i++ ) { game.Run(string.Format("drag {0} -3 {0} 4", i % 3 * 2 - 2)); game.Run("tick 0.3"); }
		game.Run("tick 1");
		Assert.InRange(Object.FindObjectsOfType<LevelItem>().First(i => i.level == root.themes[0].levels[0]).transform.position.y, -4.8f, 4.8f);
	}
}
