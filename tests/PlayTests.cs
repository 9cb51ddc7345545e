/*
 * Drives the play scene through Game.Run commands (click, drag, key, tick, send) and checks the
 * board, moves, score, popups, pause, tutorial and shop that follow. The helpers copy the 9x9
 * board's colour indices into an int array. FindSwap and Line use that copy to look for a swap
 * that would make a line of three, and FindMatchOnBoard uses it to look for a line already on the
 * board. StartLevel and PlayLastMove edit level 1's data between creating the Game and sending the
 * start click, because the started level is built from that data. A Game created without them
 * shows level 1 unchanged, including its tutorial.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// Evaluated on each access. GM[x, y] and GM[point] give the board cell whose piece, colour,
	/// position and flags the helpers read.
	/// </summary>
	static GameManager GM { get { return JMFUtils.GM; } }

	// A swap of two neighbours that makes a line of three: (x, y) with (x + dx, y + dy).
	internal static bool FindSwap( out Point a, out Point b )
	{
		int[,] c = new int[9, 9];
		// Matchable cells keep their colour. Every other cell gets its own negative value, for
		// example (2, 3) becomes -1 - 2 - 27 = -30, so two such cells never compare equal and
		// never count as a run.
		for( int x = 0 ; x < 9 ; x++ ) for( int y = 0 ; y < 9 ; y++ ) c[x, y] = GM[x, y].IsMatchable ? GM[x, y].ColorIndex : -1 - x - 9 * y;
		// Each cell is paired only with its +x and +y neighbour, so every adjacent pair is tried
		// exactly once.
		for( int x = 0 ; x < 9 ; x++ )
			for( int y = 0 ; y < 9 ; y++ )
				foreach( var d in new[] { new Point(1, 0), new Point(0, 1) } )
				{
					int x2 = x + d.X, y2 = y + d.Y;
					// Skips pairs that leave the 9x9 board and pairs that include an unmatchable
					// cell.
					if( x2 > 8 || y2 > 8 || c[x, y] < 0 || c[x2, y2] < 0 ) continue;
					// Swaps only the copy and checks both moved cells, because either one can
					// complete a line. For example, the row 1,1,2,1 with (2,0) and (3,0) swapped
					// gives a run of 3 at x = 2.
					int t = c[x, y]; c[x, y] = c[x2, y2]; c[x2, y2] = t;
					bool line = Line(c, x, y) || Line(c, x2, y2);
					// Swaps back so that later candidates are tested against the real layout.
					t = c[x, y]; c[x, y] = c[x2, y2]; c[x2, y2] = t;
					if( line ) { a = new Point(x, y); b = new Point(x2, y2); return true; }
				}
		// When no swap is found, the points are set to their default values and the method returns
		// false; callers assert on the return value.
		a = b = new Point();
		return false;
	}

	/// <summary>
	/// Counts the run through (x, y) in each axis, starting at 1 for the cell itself and walking
	/// outward until a value differs or the edge is reached. It does not check whether the value is
	/// negative; callers filter that out.
	/// </summary>
	static bool Line( int[,] c, int x, int y )
	{
		int h = 1, v = 1;
		for( int i = x - 1 ; i >= 0 && c[i, y] == c[x, y] ; i-- ) h++;
		for( int i = x + 1 ; i < 9 && c[i, y] == c[x, y] ; i++ ) h++;
		for( int i = y - 1 ; i >= 0 && c[x, i] == c[x, y] ; i-- ) v++;
		for( int i = y + 1 ; i < 9 && c[x, i] == c[x, y] ; i++ ) v++;
		return h >= 3 || v >= 3;
	}

	/// <summary>
	/// Sends a drag from the centre of cell a to the centre of cell b. The world positions are
	/// formatted with the invariant culture so the decimal separator is always a dot, whatever the
	/// machine's locale.
	/// </summary>
	internal static string Drag( Game game, Point a, Point b )
	{
		Vector3 pa = GM[a].Position, pb = GM[b].Position;
		return game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", pa.x, pa.y, pb.x, pb.y));
	}

	[Fact]
	public void StartButtonOpensLevelOneWithNoMatchAndItsGoals()
	{
		using var game = new Game();
		// The start click. The asserts that follow show it loads PlayScene on level 1.
		game.Run("click 0 -2");
		Assert.Equal("PlayScene", Scene.CurrentSceneName());
		Assert.Equal(1, GM.CurrentLevel.GlobalIndex);
		for( int x = 0 ; x < 9 ; x++ ) for( int y = 0 ; y < 9 ; y++ ) Assert.True(GM[x, y].IsFilled);
		// The freshly filled board must not already contain a line of three.
		Assert.False(FindMatchOnBoard());
		Assert.Equal("LEVEL 1", game.Find<tk2dTextMesh>("PlayOverlay/Top/Level").text);
		Assert.Equal("10", game.Find<tk2dTextMesh>("PlayOverlay/Top/Mission/Target0/Count").text);
		game.Run("tick 2");
		Assert.False(Scene.IsPopupOpen("RibbonPopup"));
		Assert.Equal(JMF_GAMESTATE.PLAY, GM.State);
	}

	[Fact]
	public void FourGoalsFillTheGoalBarInARowAndAFifthIsLeftOut()
	{
		using var game = new Game();
		// Level 1's data is edited before the start click so that the started level reads these
		// values.
		var level = DataContainer<Data.Root>.Data.themes[0].levels[0];
		level.numToGet = new[] { 10, 10, 10, 10, 0, 0 };
		level.isSpecialJewelGame = true;
		level.specialJewels[0] = 2;
		game.Run("click 0 -2");
		var targets = new[] { 0, 1, 2, 3 }.Select(i => GameObject.Find("PlayOverlay/Top/Mission/Target" + i).transform.localPosition.x);
		// Rounding to three places hides float noise. The four targets sit 1.11 apart, symmetric
		// about zero.
		Assert.Equal(new[] { -1.665f, -0.555f, 0.555f, 1.665f }, targets.Select(x => (float)System.Math.Round(x, 3)));
		// The special-jewel count set above is not among the shown target modes, so only the four
		// numToGet goals take places.
		Assert.DoesNotContain("SPECIAL_JEWEL_L", game.Find<Mission>("PlayOverlay/Top/Mission").targetMode);
	}

	/// <summary>
	/// Reads every cell's raw colour and skips only negative values, so it reports any line of
	/// three already on the board.
	/// </summary>
	static bool FindMatchOnBoard()
	{
		int[,] c = new int[9, 9];
		for( int x = 0 ; x < 9 ; x++ ) for( int y = 0 ; y < 9 ; y++ ) c[x, y] = GM[x, y].ColorIndex;
		for( int x = 0 ; x < 9 ; x++ ) for( int y = 0 ; y < 9 ; y++ ) if( c[x, y] >= 0 && Line(c, x, y) ) return true;
		return false;
	}

	[Fact]
	public void SwipeThatMakesALineClearsItScoresAndRefills()
	{
		using var game = StartLevel(level => { });
		// Uses the swap FindSwap found on level 1's board.
		Assert.True(FindSwap(out Point a, out Point b));
		Drag(game, a, b);
		// Gives the clear, the scoring, the refill and any cascade time to finish, so the checks
		// below see a settled board.
		game.Run("tick 4");
		Assert.Equal(1, GM.Moves);
		Assert.True(GM.Score > 0);
		for( int x = 0 ; x < 9 ; x++ ) for( int y = 0 ; y < 9 ; y++ ) Assert.True(GM[x, y].IsFilled);
		Assert.False(FindMatchOnBoard());
	}

	// Starts level 1 with its data changed by change; the level's tutorial is dismissed with the back key.
	static Game StartLevel( System.Action<Data.Level> change )
	{
		// The order matters: the Game must exist before the level data is changed, and the data
		// must be changed before the click starts the level.
		var game = new Game();
		change(DataContainer<Data.Root>.Data.themes[0].levels[0]);
		game.Run("click 0 -2");
		game.Run("tick 2");
		// Escape is sent only when the tutorial is present, because during play the same key opens
		// the pause popup.
		if( GameObject.Find("PlayScene/TutorialOverlay") != null )
			game.Run("key escape");
		return game;
	}

	[Fact]
	public void SwipeThatMakesNoLineSwapsBackAndCostsNoMove()
	{
		using var game = StartLevel(level => { });
		Point a = new Point(), b = new Point();
		bool found = false;
		// Tries horizontal pairs until the first one whose swap, tried on a copy, makes no line in
		// either cell.
		for( int x = 0 ; x < 8 && !found ; x++ )
			for( int y = 0 ; y < 9 && !found ; y++ )
			{
				a = new Point(x, y); b = new Point(x + 1, y);
				int[,] c = new int[9, 9];
				for( int i = 0 ; i < 9 ; i++ ) for( int j = 0 ; j < 9 ; j++ ) c[i, j] = GM[i, j].ColorIndex;
				int t = c[x, y]; c[x, y] = c[x + 1, y]; c[x + 1, y] = t;
				found = !Line(c, x, y) && !Line(c, x + 1, y);
			}
		// Keeps the piece objects so the test can check that the same pieces are back in their
		// cells after the swap-back.
		GamePiece pa = GM[a].Piece, pb = GM[b].Piece;
		Drag(game, a, b);
		game.Run("tick 1");
		Assert.Equal(0, GM.Moves);
		Assert.Same(pa, GM[a].Piece);
		Assert.Same(pb, GM[b].Piece);
		// The piece has been moved back onto its own cell's position, not just reassigned.
		Assert.Equal(GM[a].Position, pa.Position);
	}

	[Fact]
	public void ReachingTheGoalGivesBonusTimeClearPopupAndSavesTheRecord()
	{
		// The reports list is cleared first so the final assertion only sees reports from this
		// run.
		PriveLio.SocialInfoReporter.reports.Clear();
		// Six zero goals mean the goal is already met when play starts.
		using var game = StartLevel(level => level.numToGet = new int[6]);
		game.Run("tick 20");
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		var level = DataContainer<Data.Root>.Data.themes[0].levels[0];
		Assert.True(level.record.Cleared);
		Assert.True(level.record.Grade >= 1);
		Assert.True(GM.Score > 0);
		game.Run("tick 5");
		Assert.True(PriveLio.Wallet.GetItemCount("coin") >= 2);
		Assert.Contains(PriveLio.SocialInfoReporter.reports, r => r.StartsWith("score"));
	}

	// Level 1 with one move and the coins given, played to its end: the continue popup is open.
	static Game PlayLastMove( int coins )
	{
		// Both changes run inside the callback, after the Game exists and before the level starts.
		var game = StartLevel(level => { level.allowedMoves = 1; PriveLio.Wallet.Gain("coin", coins, "test"); });
		Assert.True(FindSwap(out Point a, out Point b));
		Drag(game, a, b);
		game.Run("tick 6");
		Assert.True(Scene.IsPopupOpen("ContinuePopup"));
		return game;
	}

	[Fact]
	public void OutOfMovesOffersContinueThenFailThenReplay()
	{
		// With no coins, the continue cannot be paid for.
		using var game = PlayLastMove(0);
		game.Run("send ContinuePopup/Quit OnClickQuit");
		game.Run("tick 2");
		Assert.True(Scene.IsPopupOpen("FailPopup"));
		game.Run("send FailPopup/Replay OnClickReplay");
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("PlayReadyPopup"));
		game.Run("send PlayReadyPopup/Bottom/Play OnClickPlay");
		game.Run("tick 3");
		Assert.Equal(JMF_GAMESTATE.PLAY, GM.State);
		// A replay starts from zero moves.
		Assert.Equal(0, GM.Moves);
	}

	[Fact]
	public void BackDuringPlayPausesAndResumeGoesOn()
	{
		using var game = StartLevel(level => { });
		game.Run("key escape");
		Assert.True(Scene.IsPopupOpen("PausePopup"));
		Assert.Equal(JMF_GAMESTATE.PAUSE, GM.State);
		game.Run("send PausePopup/Resume OnClickResume");
		game.Run("tick 0.5");
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal(JMF_GAMESTATE.PLAY, GM.State);
	}

	[Fact]
	public void IdleBoardHintsAMoveAfterTheSuggestionTimer()
	{
		using var game = StartLevel(level => { });
		// Nothing is tweening right after the start, so the tweening checked after the wait comes
		// from the hint.
		Assert.False(AnyPieceTweening());
		// Waits one unit longer than the game manager's own suggestion timer.
		game.Run("tick " + (GM.suggestionTimer + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
		Assert.True(AnyPieceTweening());
	}

	/// <summary>
	/// Returns true if any filled cell's piece transform has a running HOTween tween.
	/// </summary>
	static bool AnyPieceTweening()
	{
		for( int x = 0 ; x < 9 ; x++ ) for( int y = 0 ; y < 9 ; y++ )
			if( GM[x, y].IsFilled && Holoville.HOTween.HOTween.IsTweening(GM[x, y].Piece.GO.transform) ) return true;
		return false;
	}

	[Fact]
	public void BoardWithNoMoveIsShuffled()
	{
		bool shuffled = false;
		using var game = StartLevel(level =>
		{
			// The other changes in this callback are applied after NoMoveColours has set the
			// colours.
			Game.NoMoveColours(level);
			level.isGetTypesGame = false;
			level.isClearTimeBombGame = true;
			// Sets two entries of the piece array; the later check for two time bombs relies on
			// them.
			level.pieces[2 + 6 * 9] = level.pieces[6 + 6 * 9] = 7;
			// The handler is added before the level starts, so a shuffle that runs during the
			// start is still caught.
			JMFRelay.OnShuffle += () => shuffled = true;
		});
		// Passes if no swap exists, or if the shuffle has already run by this point.
		Assert.False(FindSwap(out Point a, out Point b) && !shuffled);
		game.Run("tick 6");
		Assert.True(shuffled);
		// Only plain pieces take new colours: the time bombs and their goal stay.
		Assert.Equal(2, TimeBomb.TotalCount);
		Assert.Equal("2", game.Find<tk2dTextMesh>("PlayOverlay/Top/Mission/Target0/Count").text);
		Assert.Equal(JMF_GAMESTATE.PLAY, GM.State);
		// After the shuffle a swap exists, but no line has formed yet.
		Assert.True(FindSwap(out a, out b));
		Assert.False(FindMatchOnBoard());
	}

	[Fact]
	public void ContinueFor30CoinsGivesMoreMoves()
	{
		using var game = PlayLastMove(40);
		game.Run("send ContinuePopup/Continue OnClickContinue");
		game.Run("tick 3");
		Assert.False(Scene.IsPopupOpen("ContinuePopup"));
		Assert.Equal(10, PriveLio.Wallet.GetItemCount("coin"));
		Assert.Equal(JMF_GAMESTATE.PLAY, GM.State);
		Assert.True(GM.AllowedMoves > GM.Moves);
	}

	[Fact]
	public void HelpFromPauseOpensHowToPlay()
	{
		using var game = StartLevel(level => { });
		game.Run("key escape");
		game.Run("send PausePopup/Help OnClickHelp");
		Assert.True(Scene.IsPopupOpen("HowToPlayPopup"));
		Assert.Equal("1/5", game.Find<tk2dTextMesh>("HowToPlayPopup/PageNum").text);
	}

	[Fact]
	public void TimerLevelRunsOutOfTime()
	{
		// Turns level 1 into a timer level with 3 units of time and no move limit.
		using var game = StartLevel(level => { level.isTimerGame = true; level.isMaxMovesGame = false; level.givenTime = 3; });
		// On this level the Moves label holds "2" once StartLevel's setup ticks have run.
		Assert.Equal("2", game.Find<tk2dTextMesh>("PlayOverlay/Top/Moves").text);
		game.Run("tick 6");
		Assert.True(Scene.IsPopupOpen("ContinuePopup"));
		Assert.Equal(GAMEOVER_REASON.TIMER, GM.GameoverReason);
	}

	[Fact]
	public void ALongChainShowsItsComboWord()
	{
		using var game = StartLevel(level => { });
		// Fires the combo relay directly, with no play on the board, and checks that a best combo
		// of 5 is recorded.
		JMFRelay.FireOnFinishCombo(5);
		var word = Object.FindObjectOfType<WordEffect>();
		Assert.NotNull(word);
		Assert.Equal(5, DataContainer<Data.Root>.Data.gameData.record.BestCombo);
	}

	[Fact]
	public void PauseTurnsMusicOffAndRestartsTheLevel()
	{
		using var game = StartLevel(level => { });
		Assert.True(BMSoundHelper.IsPlaying("play_bgm"));
		game.Run("key escape");
		// This click, made while paused, turns the music off.
		game.Run("click 1 -3.3");
		Assert.False(BMSoundHelper.EnableBGM);
		Assert.False(BMSoundHelper.IsPlaying("play_bgm"));
		game.Run("send PausePopup/Restart OnClickRestart");
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("PlayReadyPopup"));
		// Restarting from pause counts as one straight fail for the level.
		Assert.Equal(1, GM.CurrentLevel.StraightFailCount);
	}

	[Fact]
	public void LevelOneOpensItsTutorialWhichBackCloses()
	{
		using var game = new Game();
		game.Run("click 0 -2");
		game.Run("tick 3");
		Assert.NotNull(GameObject.Find("PlayScene/TutorialOverlay"));
		Assert.NotEqual("", game.Find<TutorialOverlayHandler>("PlayScene/TutorialOverlay").msg.text);
		game.Run("key escape");
		Assert.Null(GameObject.Find("PlayScene/TutorialOverlay"));
		// Escape here only closes the tutorial; the pause popup does not open.
		Assert.False(Scene.IsPopupOpen("PausePopup"));
	}

	[Fact]
	public void LevelOnesTutorialSwipeMatchesAndItsStepsAreTappedThrough()
	{
		using var game = new Game();
		game.Run("click 0 -2");
		game.Run("tick 3");
		var tutorial = game.Find<TutorialOverlayHandler>("PlayScene/TutorialOverlay");
		// This swipe relies on level 1's fixed layout making a match at these cells.
		Drag(game, new Point(5, 7), new Point(5, 8));
		game.Run("tick 3");
		Assert.Equal(1, GM.Moves);
		Assert.StartsWith("Help me", tutorial.msg.text);
		Vector3 next = tutorial.nextBtn.transform.position;
		// Clicks the world position of the tutorial's button, formatted with the invariant
		// culture.
		game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", next.x, next.y));
		game.Run("tick 2");
		Assert.StartsWith("Keep", tutorial.msg.text);
		Vector3 done = tutorial.doneBtn.transform.position;
		game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", done.x, done.y));
		game.Run("tick 1");
		Assert.Null(GameObject.Find("PlayScene/TutorialOverlay"));
	}

	[Fact]
	public void BuyPopupSellsThreeOfAnItemForCoins()
	{
		using var game = new Game();
		PriveLio.Wallet.Gain("coin", 100, "test");
		// Opens the popup directly, without starting a level.
		Scene.ShowPopup("BuyPopup", BOOST_ITEM_TYPE.RAINBOW);
		game.Run("send BuyPopup/Buy CoOnClickBuy");
		game.Run("tick 2");
		Assert.Equal(3, PriveLio.Wallet.GetItemCount("rainbow"));
		// Starting from 100 coins, the three items cost 45.
		Assert.Equal(55, PriveLio.Wallet.GetItemCount("coin"));
		Assert.False(Scene.IsPopupOpen("BuyPopup"));
	}
}
