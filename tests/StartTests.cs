/*
 * Each test builds a Game, drives it with text commands through Run (keys, clicks at positions,
 * named messages) and checks the scene, sound, data and wallet state it leaves. The tests cover
 * the start screen and its quit popup, switching between data sets A and B, and progress reloaded
 * after Restart.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartsInMainSceneWithIntroMusicAndDataSetA()
	{
		using var game = new Game();
		Assert.Equal("MainScene", Scene.CurrentSceneName());
		Assert.True(BMSoundHelper.IsPlaying("intro_bgm"));
		Assert.Equal("Data Set : A", game.Find<MainSceneHandler>("MainScene").dataSelector.text);
	}

	[Fact]
	public void BackOpensQuitPopupWhoseCloseButtonClosesIt()
	{
		using var game = new Game();
		game.Run("key escape");
		Assert.True(Scene.IsPopupOpen("QuitPopup"));
		game.Run("click 2.2 2.2");
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal("MainScene", Scene.CurrentSceneName());
		Assert.False(game.host.Quit);
		// Escape toggles the popup: the first press opens it again and the second closes it.
		game.Run("key escape");
		game.Run("key escape");
		Assert.False(Scene.IsPopupOpen());
	}

	[Fact]
	public void QuitButtonEndsTheProgram()
	{
		using var game = new Game();
		game.Run("key escape");
		game.Run("click 0 -1.2");
		Assert.True(game.host.Quit);
	}

	[Fact]
	public void HiddenSwitchTogglesTheDataSet()
	{
		using var game = new Game();
		game.Run("click 2.9 4.5");
		Assert.Equal("B", DataContainer<Data.Root>.GetPostfix());
		Assert.Equal("Data Set : B", game.Find<MainSceneHandler>("MainScene").dataSelector.text);
		// Data set B loads different level data. The first level allows 25 moves here, against 20
		// in set A.
		Assert.Equal(25, DataContainer<Data.Root>.Data.themes[0].levels[0].allowedMoves);
		Assert.Equal(1, DataContainer<Data.Root>.Data.themes[0].episodes[0].levels[0].GlobalIndex);
		game.Run("send MainScene/DataSwitch OnClickDataSelector");
		Assert.Equal("A", DataContainer<Data.Root>.GetPostfix());
		Assert.Equal(20, DataContainer<Data.Root>.Data.themes[0].levels[0].allowedMoves);
	}

	[Fact]
	public void ProgressAndWalletSurviveARestart()
	{
		using var game = new Game();
		var level = DataContainer<Data.Root>.Data.themes[0].levels[0];
		level.record.Cleared = true;
		level.record.Grade = 2;
		// The record and the wallet are each saved before Restart, so the asserts below read
		// values loaded again.
		level.SaveContext();
		PriveLio.Wallet.Gain("coin", 30, "test");
		PriveLio.Wallet.Save();
		game.Restart();
		var root = DataContainer<Data.Root>.Data;
		Assert.True(root.themes[0].levels[0].record.Cleared);
		// One cleared level at grade 2 gives a star total of 2.
		Assert.Equal(2, root.TotalStarCount);
		// Clearing the first level opens the one after it but not the third.
		Assert.True(root.themes[0].levels[1].Opened);
		Assert.False(root.themes[0].levels[2].Opened);
		Assert.Equal(30, PriveLio.Wallet.GetItemCount("coin"));
	}
}
