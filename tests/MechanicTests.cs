/*
 * Checks board mechanics one at a time. Most tests call Start, which loads level 1 with colours
 * that line up nowhere except the colour 6 pieces moved by TwoMoves, and lets each test add its
 * own panels, pieces and goal. Cells are addressed as (x, y), with y counting up from the bottom
 * row, and Cell turns that pair into an index into the level's arrays, whose first row is the top
 * row. A test then swaps with PlayTests.Drag, hits cells directly, or fires a player move,
 * advances time, and checks counters, goal labels and the board through GM.
 */
using UnityEngine;
using Xunit;

public class MechanicTests
{
	/// <summary>
	/// JMFUtils.GM is read again on every use, so after a scene change or a new Game this returns
	/// whatever manager it then holds.
	/// </summary>
	static GameManager GM { get { return JMFUtils.GM; } }

	[Fact]
	public void MatchesBreakTheIceUnderThemForTheShadeGoal()
	{
		using var game = new Game();
		{
			var level = DataContainer<Data.Root>.Data.themes[0].levels[0];
			level.isGetTypesGame = false;
			level.isClearShadedGame = true;
			level.shaded = new int[81];
			PlayerPrefs.SetInt("tutorial_1", 1);
			game.Run("click 0 -2");
			game.Run("tick 2");
			// The new shaded array makes the test expect all 81 cells counted at the start, on the
			// board and on the goal label.
			Assert.Equal(81, GM.ShadedCount);
			Assert.Equal("81", game.Find<tk2dTextMesh>("PlayOverlay/Top/Mission/Target0/Count").text);
			Assert.True(PlayTests.FindSwap(out Point a, out Point b));
			PlayTests.Drag(game, a, b);
			game.Run("tick 5");
			// Any match clears at least three cells, so the count falls from 81 to 78 or fewer.
			Assert.True(GM.ShadedCount <= 78);
			Assert.Equal(GM.ShadedCount.ToString(), game.Find<tk2dTextMesh>("PlayOverlay/Top/Mission/Target0/Count").text);
		}
	}

	// Level 1 with a board no swap can match ((x + 2y) mod 5, colours 1 to 5) but the two moves
	// TwoMoves makes, changed by change.
	static Game Start( System.Action<Data.Level> change )
	{
		var game = new Game();
		var level = DataContainer<Data.Root>.Data.themes[0].levels[0];
		level.isGetTypesGame = false;
		Game.NoMoveColours(level);
		// Colour 6 goes at (6, 0) and (7, 0) for the first move and at (6, 2) and (7, 2) for the
		// second; (8, 1) and (8, 3) are the pieces swapped down into column 8.
		level.colors[Cell(6, 0)] = level.colors[Cell(7, 0)] = 6;
		level.colors[Cell(8, 1)] = level.colors[Cell(6, 2)] = level.colors[Cell(7, 2)] = level.colors[Cell(8, 3)] = 6;
		// The change callback runs before the scene starts, so whatever it writes is what the
		// board is built from.
		change(level);
		PlayerPrefs.SetInt("tutorial_1", 1);
		game.Run("click 0 -2");
		game.Run("tick 3");
		return game;
	}

	/// <summary>
	/// Example: Cell(6, 0) = 6 + 8 * 9 = 78 and Cell(0, 8) = 0. This is the same mapping as
	/// NoMoveColours and as GM[i % 9, 8 - i / 9].
	/// </summary>
	static int Cell( int x, int y ) { return x + (8 - y) * 9; }

	[Fact]
	public void CageHoldsItsPieceUntilAHitBreaksIt()
	{
		using var game = Start(level =>
		{
			level.isClearCageGame = true;
			level.panels[Cell(4, 4)] = 2;
			level.strengths[Cell(4, 4)] = 1;
		});
		Assert.Equal(1, CagePanel.TotalCount);
		GamePiece caged = GM[4, 4].Piece;
		// A caged piece cannot be swapped: it stays where it is and no move is counted.
		PlayTests.Drag(game, GM[4, 4].PT, GM[5, 4].PT);
		game.Run("tick 1");
		Assert.Same(caged, GM[4, 4].Piece);
		Assert.Equal(0, GM.Moves);
		GM[4, 4].Hit();
		game.Run("tick 1");
		Assert.Equal(0, CagePanel.TotalCount);
		Assert.Same(caged, GM[4, 4].Piece);
		// Breaking the only cage frees the piece where it stands and meets the cage goal.
		Assert.True(GM.IsClearedLevel(GM.CurrentLevel));
	}

	[Fact]
	public void ACellUnderACageIsFilledWhereItIsAndTheGameTakesTheNextMove()
	{
		using var game = Start(level =>
		{
			level.isClearCageGame = true;
			for( int x = 2 ; x <= 6 ; x++ ) { level.panels[Cell(x, 4)] = 2; level.strengths[Cell(x, 4)] = 1; }
		});
		// The first move's match at (6, 0) leaves (6, 3), under a cage, with nothing to fall into it.
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 3");
		Assert.Equal(1, GM.Moves);
		Assert.True(GM[6, 3].IsFilled);
		// A second swap is found and accepted, showing that the game still takes moves with a cell
		// under a cage.
		Assert.True(PlayTests.FindSwap(out Point a, out Point b));
		PlayTests.Drag(game, a, b);
		game.Run("tick 3");
		Assert.Equal(2, GM.Moves);
	}

	[Fact]
	public void SnowmanSpreadsAfterAMoveThatMissesItAndBreaksBesideAMatch()
	{
		using var game = Start(level =>
		{
			level.isClearChocolateGame = true;
			level.panels[Cell(0, 8)] = 4;
			level.strengths[Cell(0, 8)] = 1;
		});
		Assert.Equal(1, SnowmanPanel.TotalCount);
		// The first move after the start spreads nothing; the second, which misses the snowman, does.
		TwoMoves(game);
		Assert.Equal(2, GM.Moves);
		Assert.Equal(2, SnowmanPanel.TotalCount);
		Assert.Equal("2", game.Find<tk2dTextMesh>("PlayOverlay/Top/Mission/Target0/Count").text);
		Assert.True(GM[0, 8].PND is SnowmanPanel);
		// The snowman has strength 1, so one splash of any colour breaks it.
		GM[0, 8].SplashHit(0);
		Assert.False(GM[0, 8].PND is SnowmanPanel);
	}

	// Two moves, each lining up colour 6 at the bottom right.
	static void TwoMoves( Game game )
	{
		// The first swap puts (8, 1)'s colour 6 at (8, 0), matching x = 6 to 8 on row 0. Columns 6
		// to 8 then each fall one row, which brings the colour 6 pieces to (6, 1), (7, 1) and (8,
		// 2), ready for the second swap to line up row 1.
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 4");
		PlayTests.Drag(game, GM[8, 2].PT, GM[8, 1].PT);
		game.Run("tick 4");
	}

	[Fact]
	public void TimeBombCountsDownEachMoveAndFailsTheLevelAtZero()
	{
		using var game = Start(level =>
		{
			level.isClearTimeBombGame = true;
			// Piece kind 7 is the time bomb, and fallBackTime is its counter.
			level.pieces[Cell(0, 8)] = level.pieces[Cell(6, 0)] = 7;
			level.fallBackTime[Cell(0, 8)] = 2;
			level.fallBackTime[Cell(6, 0)] = 9;
		});
		Assert.Equal(2, TimeBomb.TotalCount);
		Assert.Equal(2, GM[0, 8].Piece.FallBackTime);
		// The first move matches the bomb at (6, 0): the goal counts it.
		TwoMoves(game);
		// With the (6, 0) bomb matched away, the goal shows one bomb left.
		Assert.Equal("1", game.Find<tk2dTextMesh>("PlayOverlay/Top/Mission/Target0/Count").text);
		game.Run("tick 3");
		// The two moves take the (0, 8) bomb's counter from 2 to 0, which ends the game with the
		// TIMEBOMB reason.
		Assert.Equal(GAMEOVER_REASON.TIMEBOMB, GM.GameoverReason);
		Assert.True(Scene.IsPopupOpen("ContinuePopup"));
	}

	[Fact]
	public void AfterEachMoveColourChangersAndChameleonsTakeANewPiece()
	{
		using var game = Start(level =>
		{
			level.isGetTypesGame = true;
			level.panels[Cell(4, 4)] = 5;
			level.pieces[Cell(0, 8)] = 9;
		});
		GameObject onChanger = GM[4, 4].Piece.GO;
		int chameleon = GM[0, 8].ColorIndex;
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 4");
		Assert.NotSame(onChanger, GM[4, 4].Piece.GO);
		Assert.NotEqual(chameleon, GM[0, 8].ColorIndex);
		Assert.True(GM[0, 8].PD is ChameleonPiece);
		// Pump is back at idlePump, so the changes happen and the board settles after a single
		// move.
		Assert.Same(GM.idlePump, GM.Pump);
	}

	[Fact]
	public void MysteryPieceTurnsIntoWhatItsChancesGive()
	{
		using var game = Start(level =>
		{
			level.isClearMysteryGame = true;
			level.pieces[Cell(6, 0)] = 10;
			// All of the weight is on the second entry, so the mystery piece at (6, 0), caught in
			// the first move's match, becomes a HorizontalPiece.
			level.mysteryPieceConvertProbability = new[] { 0, 100 };
		});
		Assert.Equal(1, Mystery.TotalCount);
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 1");
		Assert.Equal(0, Mystery.TotalCount);
		Assert.True(GM[6, 0].PD is HorizontalPiece);
		Assert.True(GM.IsClearedLevel(GM.CurrentLevel));
	}

	static string GoalCount( Game game ) { return game.Find<tk2dTextMesh>("PlayOverlay/Top/Mission/Target0/Count").text; }

	[Fact]
	public void MatchingTheGoalColourCountsItDownAndClearsTheLevel()
	{
		// Index 5 is colour 6, so the goal asks for three of the colour 6 pieces that the first
		// move matches.
		using var game = Start(level => { level.isGetTypesGame = true; level.numToGet = new[] { 0, 0, 0, 0, 0, 3 }; });
		Assert.Equal("3", GoalCount(game));
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 3");
		// One match of three colour 6 pieces fills the count; another 20 seconds lets the clear
		// sequence open ClearPopup.
		Assert.Equal(3, GM.JewelMatchCounts[5]);
		game.Run("tick 20");
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
	}

	[Fact]
	public void AChameleonShowsItsColourAndCountsWhenMatched()
	{
		using var game = Start(level => { level.isClearChameleonGame = true; level.numberOfChameleon = 1; level.pieces[Cell(6, 0)] = 9; });
		// The chameleon sits on a colour 6 cell, and its sprite name ends in 5, the same index as
		// in numToGet.
		Assert.Equal("block_chameleon_5", GM[6, 0].Piece.GO.GetComponent<SpriteRenderer>().sprite.name);
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 3");
		Assert.Equal(1, GM.ChameleonCount);
		Assert.True(GM.IsClearedLevel(GM.CurrentLevel));
	}

	[Fact]
	public void AFrogEatsTheMatchesItJoinsAndStays()
	{
		using var game = Start(level => { level.isGetTypesGame = true; level.pieces[Cell(6, 0)] = 14; });
		GamePiece frog = GM[6, 0].Piece;
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 3");
		Assert.Same(frog, GM[6, 0].Piece);
		// The frog at (6, 0) stays in its cell and takes in the other two pieces of the
		// three-piece match.
		Assert.Equal(2, frog.GO.GetComponent<Frog>().EatingCount);
	}

	[Fact]
	public void AHitThatLandsOnAFallingPieceLetsTheBoardSettle()
	{
		using var game = Start(level => { level.isGetTypesGame = true; });
		// Column 8 lines up from row 1 to row 3: the pieces above fall three cells.
		PlayTests.Drag(game, GM[8, 2].PT, GM[7, 2].PT);
		// Waits in steps of 0.02 seconds, up to 30 of them (0.6 s), until (8, 1) starts dropping.
		for( int i = 0 ; i < 30 && GM[8, 1].State != Board.STATE.DROP ; i++ ) game.Run("tick 0.02");
		GM[8, 1].Hit(0.01f);
		game.Run("tick 0.05");
		// The piece is gone mid-fall: its board waits for no fall (a pooled object's next tween ends the old one).
		Assert.True(GM[8, 1].IsFilled || GM[8, 1].State != Board.STATE.DROP);
		game.Run("tick 5");
		Assert.Same(GM.idlePump, GM.Pump);
		// After the hit, all 81 cells must end filled and stable.
		for( int x = 0 ; x < 9 ; x++ ) for( int y = 0 ; y < 9 ; y++ ) Assert.True(GM[x, y].IsFilled && GM[x, y].IsStable);
	}

	[Fact]
	public void TreasureAtAGoalCellIsCollectedForTheTreasureGoal()
	{
		using var game = Start(level =>
		{
			level.isTreasureGame = true;
			level.treasures[(int)TREASURE_TYPE.ICE_POP] = 1;
			level.treasureGoal = new[] { 4, 0 };
			level.pieces[Cell(4, 1)] = 5;
		});
		Assert.True(GM[4, 1].PD is IcePopPiece);
		// Hitting the goal cell empties it, so the ice pop from (4, 1) falls onto (4, 0) and is
		// collected.
		GM[4, 0].Hit();
		game.Run("tick 2");
		Assert.Equal(1, GM.TreasureCounts[(int)TREASURE_TYPE.ICE_POP]);
		Assert.False(GM[4, 0].PD is IcePopPiece);
		Assert.True(GM.IsClearedLevel(GM.CurrentLevel));
	}

	[Fact]
	public void SpiralSnowDropsInByItsIntervalUpToItsMaximum()
	{
		using var game = Start(level =>
		{
			level.isClearBlockerGame = true;
			level.blockers[(int)BLOCKER_TYPE.SPIRALSNOW] = 3;
			level.blockerInfos[(int)BLOCKER_TYPE.SPIRALSNOW] = new Data.ImpressionInfo { enable = true, interval = 1, minCount = 1, maxCount = 1, spawnCount = 1 };
		});
		Assert.Equal(0, SpiralSnow.TotalCount);
		TwoMoves(game);
		// Two moves at interval 1 could drop two, but maxCount 1 caps it at one.
		Assert.Equal(1, SpiralSnow.TotalCount);
	}

	[Fact]
	public void PenguinsCountWhenMatchedForThePenguinGoal()
	{
		using var game = Start(level =>
		{
			level.isPenguinGame = true;
			level.numberOfPenguin = 1;
			level.pieces[Cell(4, 4)] = 11;
		});
		Assert.Equal(1, Penguin.TotalCount);
		Assert.False(GM.IsClearedLevel(GM.CurrentLevel));
		// A hit on the only penguin counts it and meets the goal of 1.
		GM[4, 4].Hit(true);
		game.Run("tick 2");
		Assert.Equal(1, GM.PenguinMatchCount);
		Assert.True(GM.IsClearedLevel(GM.CurrentLevel));
	}

	[Fact]
	public void PenguinsJumpUpAfterEachMoveAndEscapeAtTheTop()
	{
		using var game = Start(level => { level.isPenguinGame = true; level.numberOfPenguin = 5; level.pieces[Cell(4, 7)] = 11; });
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 4");
		// After one move the penguin has jumped from row 7 to row 8, the top row.
		Assert.True(GM[4, 8].PD is PenguinPiece);
		PlayTests.Drag(game, GM[8, 2].PT, GM[8, 1].PT);
		game.Run("tick 4");
		// The next move takes it off the top, so none is left.
		Assert.Equal(0, Penguin.TotalCount);
	}

	[Fact]
	public void GlazerGlazesThePieceOnItAfterAMove()
	{
		using var game = Start(level => { level.isGetTypesGame = true; level.panels[Cell(4, 4)] = 6; });
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 4");
		// Panel kind 6 glazes the piece standing on it once a move ends.
		Assert.True(GM[4, 4].PD is GlazedPiece);
		Assert.Equal(1, Glazed.TotalCount);
	}

	[Fact]
	public void ColourIcingBreaksOnlyBesideMatchesOfItsColour()
	{
		using var game = Start(level =>
		{
			level.isClearIcingGame = true;
			level.panels[Cell(4, 4)] = 24;
			// The icing's colour is 3, and SplashHit(2) breaks it while SplashHit(0) does not, so
			// splash colours count from 0.
			level.colors[Cell(4, 4)] = 3;
			level.strengths[Cell(4, 4)] = 1;
		});
		Assert.Equal(1, ColorIcingPanel.TotalCount);
		GM[4, 4].SplashHit(0);
		Assert.True(GM[4, 4].PND is ColorIcingPanel);
		GM[4, 4].SplashHit(2);
		game.Run("tick 2");
		Assert.Equal(0, ColorIcingPanel.TotalCount);
		Assert.True(GM.IsClearedLevel(GM.CurrentLevel));
	}

	[Fact]
	public void CakeQuartersLoseALayerPerHitForTheCakeGoal()
	{
		using var game = Start(level =>
		{
			level.isClearCakeGame = true;
			int[] quarters = { Cell(4, 5), Cell(5, 5), Cell(4, 4), Cell(5, 4) };
			// Kinds 18 to 21 are the four quarters in the order top-left, top-right, bottom-left,
			// bottom-right, each with two layers.
			for( int i = 0 ; i < 4 ; i++ ) { level.panels[quarters[i]] = 18 + i; level.strengths[quarters[i]] = 2; }
		});
		Assert.True(GM[4, 5].PND is CakePanelA);
		Assert.Equal(3, GM.GetPanelType<CakePanel>().GetOtherCakes(GM[4, 5].Panel).Count);
		Assert.False(GM.IsClearedLevel(GM.CurrentLevel));
		foreach( Board bd in new[] { GM[4, 5], GM[5, 5], GM[4, 4], GM[5, 4] } )
		{
			bd.SplashHit(0);
			Assert.True(bd.PND is CakePanel);
			// With strength 2, the first splash leaves the cake and the second removes that
			// quarter.
			bd.SplashHit(0);
		}
		game.Run("tick 2");
		Assert.Equal(0, GM.CakeCount);
		Assert.True(GM.IsClearedLevel(GM.CurrentLevel));
	}

	[Fact]
	public void ColourPieFillsByColourAndExplodesWhenFull()
	{
		using var game = Start(level =>
		{
			level.isClearPieGame = true;
			level.panels[Cell(4, 4)] = 28;
			level.strengths[Cell(4, 4)] = 5;
		});
		Assert.True(GM[4, 4].PND is ColorPie5);
		// The repeated 3 adds nothing new, so only four colours are filled and the pie is not yet
		// explodable.
		foreach( int colour in new[] { 0, 1, 2, 3, 3 } )
			GM[4, 4].SplashHit(colour);
		Assert.False(((ColorPiePanel)GM[4, 4].PND).IsExplodable(GM[4, 4].Panel));
		GM[4, 4].SplashHit(5);
		// After the splash of colour 5, the two moves give the full pie time to explode.
		TwoMoves(game);
		Assert.False(GM[4, 4].PND is ColorPiePanel);
		Assert.True(GM.IsClearedLevel(GM.CurrentLevel));
	}

	[Fact]
	public void JamJarTakesPiecesOfItsColourAndBurstsWhenFull()
	{
		using var game = Start(level =>
		{
			level.isGetTypesGame = true;
			level.panels[Cell(4, 0)] = 36;
			level.colors[Cell(4, 0)] = level.colors[Cell(4, 1)] = level.colors[Cell(4, 2)] = level.colors[Cell(4, 4)] = 6;
		});
		// The jar is read from the panel's game object before anything hits it.
		JamJar jar = GM[4, 0].Panel.GO.GetComponent<JamJar>();
		Assert.Equal(1, jar.Durability);
		// A hit, as a special's, leaves it until it is full.
		GM[4, 0].Hit();
		Assert.True(GM[4, 0].PND is JamJarPanel);
		// A match in the row above drops the last piece of its colour into it: it bursts and its cell is filled.
		PlayTests.Drag(game, GM[5, 0].PT, GM[5, 1].PT);
		game.Run("tick 3");
		Assert.True(GM[4, 0].PND is BasicPanel);
		Assert.NotNull(GM[4, 0].Piece);
	}

	[Fact]
	public void SwitchesTurnTheirGroupsPiecesRoundAfterAMove()
	{
		using var game = Start(level =>
		{
			level.isGetTypesGame = true;
			for( int i = 0 ; i < 3 ; i++ )
			{
				level.panels[Cell(2 + i, 4)] = 31;
				level.panelInfos[Cell(2 + i, 4)] = "{\"GroupIndex\":1,\"Index\":" + i + "}";
			}
		});
		// The switch group covers (2, 4) to (4, 4), with indices 0 to 2.
		GamePiece first = GM[2, 4].Piece, last = GM[4, 4].Piece;
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 4");
		Assert.Same(first, GM[3, 4].Piece);
		// One move turns the group one step: the first piece moves to the next cell and the last
		// one comes back to the first cell.
		Assert.Same(last, GM[2, 4].Piece);
	}

	[Fact]
	public void ConveyorCarriesItsPiecesOneCellAfterEachMove()
	{
		using var game = Start(level =>
		{
			level.isGetTypesGame = true;
			string[] types = { "BEGIN", "MIDDLE", "END" };
			for( int i = 0 ; i < 3 ; i++ )
			{
				level.panels[Cell(2 + i, 4)] = 22;
				level.panelInfos[Cell(2 + i, 4)] = "{\"Type\":\"" + types[i] + "\",\"In\":\"LEFT\",\"Out\":\"RIGHT\"}";
			}
		});
		int[] colours = { GM[2, 4].ColorIndex, GM[3, 4].ColorIndex, GM[4, 4].ColorIndex };
		TwoMoves(game);
		// Each move carries the pieces one cell right and brings the END piece back to BEGIN.
		// After two moves, (2, 4), (3, 4) and (4, 4) hold the old colours of (3, 4), (4, 4) and
		// (2, 4).
		Assert.Equal(new[] { colours[1], colours[2], colours[0] }, new[] { GM[2, 4].ColorIndex, GM[3, 4].ColorIndex, GM[4, 4].ColorIndex });
		Assert.Equal(2, GM[2, 4].Panel[BoardPanel.TYPE.BACK].GetComponent<Conveyor>().Steps);
		Assert.Same(GM.idlePump, GM.Pump);
	}

	// A 2x2 plate of panel kind number at (4, 5) to (5, 4).
	static void Plate( Data.Level level, int number )
	{
		// The quarters are top-left, top-right, bottom-left, bottom-right, written with Index 0 to
		// 3 in that order.
		int[] quarters = { Cell(4, 5), Cell(5, 5), Cell(4, 4), Cell(5, 4) };
		for( int i = 0 ; i < 4 ; i++ ) { level.panels[quarters[i]] = number; level.strengths[quarters[i]] = 1; level.panelInfos[quarters[i]] = "{\"Index\":" + i + "}"; }
	}

	[Fact]
	public void PancakeFountainGivesASnowForTheFirstHitOfEachMove()
	{
		using var game = Start(level => { level.isClearSnowGame = true; level.numberOfSnow = 2; Plate(level, 34); });
		GM[5, 4].SplashHit(0);
		GM[4, 4].SplashHit(0);
		game.Run("tick 2");
		// Two hits in the same move give only one snow.
		Assert.Equal(1, GM.SnowCount);
		Assert.True(GM[5, 4].PND is PancakeFountainPlatePanel);
		TwoMoves(game);
		GM[4, 5].SplashHit(0);
		game.Run("tick 3");
		// After the two moves a fresh hit gives the second snow, reaching numberOfSnow.
		Assert.Equal(2, GM.SnowCount);
		Assert.True(GM.IsClearedLevel(GM.CurrentLevel));
	}

	[Fact]
	public void LavaCakeTurnsFourPiecesAfterFourMovesThatHitIt()
	{
		using var game = Start(level => { level.isGetTypesGame = true; Plate(level, 30); level.pieceNumberForLavaCake = 1; level.pieceColorForLavaCake = 6; });
		// One hit counts each move: the second hit of a move does nothing.
		for( int move = 0 ; move < 4 ; move++ )
		{
			GM[4, 4].SplashHit(0);
			GM[5, 5].SplashHit(0);
			// FireOnPlayerMove closes each round as a move without a swap, so each round of hits
			// counts once.
			JMFRelay.FireOnPlayerMove();
		}
		game.Run("tick 3");
		int lines = 0;
		foreach( Board bd in GM.Boards ) if( bd.PD is HorizontalPiece ) lines++;
		// After four such moves the test expects four HorizontalPiece cells on the board.
		Assert.Equal(4, lines);
	}

	[Fact]
	public void CreatorsReleaseTheirPiecesIntoTheCellBelow()
	{
		using var game = Start(level =>
		{
			level.isClearBlockerGame = true;
			level.blockers[(int)BLOCKER_TYPE.SPIRALSNOW] = 3;
			level.blockerInfos[(int)BLOCKER_TYPE.SPIRALSNOW] = new Data.ImpressionInfo { enable = true, minCount = 1, maxCount = 1, spawnCount = 1 };
			level.panels[Cell(2, 8)] = 17;
			level.panels[Cell(4, 8)] = 32;
			level.stealPieceConvertProbability = new[] { 0, 100 };
		});
		GM[4, 7].Hit();
		game.Run("tick 2");
		// Kind 32 at (4, 8) releases a piece that the weights {0, 100} make horizontal into (4, 7)
		// once that cell is hit empty.
		Assert.True(GM[4, 7].PD is HorizontalPiece);
		GM[2, 7].Hit();
		game.Run("tick 2");
		// Kind 17 at (2, 8) releases a spiral snow piece into the emptied (2, 7).
		Assert.True(GM[2, 7].PD is SpiralSnowPiece);
	}

	[Fact]
	public void DropsGoThroughAPortalToItsOtherSide()
	{
		using var game = Start(level =>
		{
			level.isGetTypesGame = true;
			level.portalTypes = new int[81];
			level.portalIndices = new int[81];
			level.portalTypes[Cell(2, 5)] = (int)PORTAL_TYPE.IN;
			level.portalTypes[Cell(5, 3)] = (int)PORTAL_TYPE.OUT;
			// Index 1 pairs the IN portal at (2, 5) with the OUT portal at (5, 3).
			level.portalIndices[Cell(2, 5)] = level.portalIndices[Cell(5, 3)] = 1;
		});
		GamePiece entering = GM[2, 5].Piece, stays = GM[5, 4].Piece;
		GM[5, 3].Hit();
		game.Run("tick 3");
		Assert.Same(entering, GM[5, 3].Piece);
		// The cell emptied at (5, 3) is filled through the portal, while (5, 4) above it keeps its
		// piece.
		Assert.Same(stays, GM[5, 4].Piece);
	}

	[Fact]
	public void AFullFrogIsReadiedByATapAndJumpsToTheTappedCell()
	{
		using var game = Start(level => { level.isGetTypesGame = true; level.pieces[Cell(4, 4)] = 14; });
		GamePiece frog = GM[4, 4].Piece;
		game.Run("click 0 0");
		// The frog is not full, so tapping it readies nothing.
		Assert.Null(GM.ReadiedFrog);
		frog.GO.GetComponent<Frog>().EatingCount = GM.GetPieceType<FrogPiece>().fillingCount;
		game.Run("click 0 0");
		Assert.Same(frog, GM.ReadiedFrog);
		// (-2.94, -2.94) is cell (2, 2), the landing cell.
		game.Run("click -2.94 -2.94");
		game.Run("tick 2");
		// It lands on (2, 2), breaks the cells round it and falls into the one below.
		Assert.True(GM[2, 1].PD is FrogPiece);
		Assert.False(GM[4, 4].PD is FrogPiece);
		Assert.Null(GM.ReadiedFrog);
	}

	[Fact]
	public void YetiBallsHurtTheYetiAndTheYetiAttacksAfterItsMoves()
	{
		using var game = Start(level =>
		{
			level.isYetiGame = true;
			level.yetiHealth = 2;
			level.attackPerMove = 1;
			level.minYetiAttackCount = level.maxYetiAttackCount = 1;
			level.attackConvertProbability = new int[8];
			level.attackConvertProbability[7] = 100;
			int[] cave = { Cell(4, 8), Cell(5, 8), Cell(4, 7), Cell(5, 7) };
			// Panel kind 10 forms the 2 by 2 cave at the top, with one index per quarter.
			for( int i = 0 ; i < 4 ; i++ ) { level.panels[cave[i]] = 10; level.strengths[cave[i]] = 1; level.panelInfos[cave[i]] = "{\"Index\":" + i + "}"; }
			level.pieces[Cell(2, 2)] = 24;
		});
		Assert.NotNull(Yeti.Current);
		// Piece kind 24 at (2, 2) is hit, which takes the yeti's health from 2 to 1, as the goal
		// label shows.
		GM[2, 2].Hit();
		game.Run("tick 1");
		Assert.Equal(1, GM.YetiHealth);
		Assert.Equal("1", game.Find<tk2dTextMesh>("PlayOverlay/Top/Mission/Target0/Count").text);
		Assert.Equal(0, TimeBomb.TotalCount);
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 4");
		// All the attack weight is at index 7, the piece kind that made a time bomb in the time
		// bomb test, so the attack after the move leaves exactly one.
		Assert.Equal(1, TimeBomb.TotalCount);
	}

	[Fact]
	public void FactoryMakesASnowmanBesideItAndIsNotBroken()
	{
		using var game = Start(level => { level.isGetTypesGame = true; level.panels[Cell(0, 8)] = 7; });
		TwoMoves(game);
		Assert.Equal(1, SnowmanPanel.TotalCount);
		// The snowman goes in either cell beside the corner factory.
		Assert.True(GM[1, 8].PND is SnowmanPanel || GM[0, 7].PND is SnowmanPanel);
		GM[0, 8].SplashHit(0);
		// The splash leaves the factory where it is.
		Assert.True(GM[0, 8].PND is FactoryPanel);
	}

	// Every level of both data sets starts with each mechanic it places and a goal still to reach.
	[Theory]
	[InlineData("A")]
	[InlineData("B")]
	public void EveryLevelOfTheDataStartsWithItsGoalOpen( string set )
	{
		using var game = new Game();
		// Selects data set A or B, reloads it and initialises it before the levels are walked.
		DataContainer<Data.Root>.SetPostfix(set);
		DataContainer<Data.Root>.Reload();
		DataContainer<Data.Root>.Data.Initialize();
		foreach( Data.Theme theme in DataContainer<Data.Root>.Data.themes )
			foreach( Data.Level level in theme.levels )
			{
				Scene.ChangeTo("PlayScene", level);
				game.Run("tick 3");
				Assert.Same(level, GM.CurrentLevel);
				Assert.False(GM.IsClearedLevel(level), level.key);
				for( int i = 0 ; i < 81 ; i++ )
				{
					Board bd = GM[i % 9, 8 - i / 9];
					// Any panel kind above 1 must build something other than a basic panel, and
					// any piece kind above 0 must build exactly its type from GM.PieceTypes.
					Assert.False(level.panels[i] > 1 && bd.PND is BasicPanel, level.key + " panel " + i);
					if( level.pieces[i] > 0 ) Assert.Same(GM.PieceTypes[level.pieces[i]], bd.PD);
				}
			}
		// Game adds every Debug message to its log, so an exception logged during any level start
		// fails the test here.
		Assert.DoesNotContain(game.log, line => line.Contains("Exception"));
	}

	// A match beside blockers breaks them: the chocolate caramel leaves a snowman, the big jollyfish a
	// small one, which is what the goal counts.
	[Fact]
	public void AMatchBreaksTheBlockersBesideItAndABigJollyfishLeavesASmallOne()
	{
		using var game = Start(level =>
		{
			level.isClearBlockerGame = true;
			level.blockers[(int)BLOCKER_TYPE.CHOCOLATE_CARAMEL] = level.blockers[(int)BLOCKER_TYPE.JOLLYFISH] = 1;
			// Piece kind 22 at (5, 0) is beside the first move's match, and kind 19 at (7, 1) is
			// above (7, 0).
			level.pieces[Cell(5, 0)] = 22;
			level.pieces[Cell(7, 1)] = 19;
		});
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 3");
		Assert.True(GM[5, 0].PND is SnowmanPanel);
		Assert.Equal(1, GM.BlockerCounts[(int)BLOCKER_TYPE.CHOCOLATE_CARAMEL]);
		Assert.Single(System.Linq.Enumerable.Where(System.Linq.Enumerable.Cast<Board>(GM.Boards), bd => bd.PD is JollyfishPiece));
		// The big jollyfish leaves one small one, so the goal keeps counting and the level stays
		// open.
		Assert.Equal(0, GM.BlockerCounts[(int)BLOCKER_TYPE.JOLLYFISH]);
		Assert.False(GM.IsClearedLevel(GM.CurrentLevel));
	}

	[Fact]
	public void SugarCookiesDropInOnlyInTheirColumnsAfterTheirInterval()
	{
		using var game = Start(level =>
		{
			level.isClearBlockerGame = true;
			level.blockers[(int)BLOCKER_TYPE.SUGAR_COOKIE] = 3;
			// With interval 2, the first move drops nothing and the second drops one, always in
			// column 8.
			level.blockerInfos[(int)BLOCKER_TYPE.SUGAR_COOKIE] = new Data.ImpressionInfo { enable = true, interval = 2, minCount = 1, maxCount = 2, spawnCount = 1 };
			level.blockerSpawnColumn = new[] { 8 };
		});
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 4");
		Assert.Equal(0, SugarCookie.TotalCount);
		PlayTests.Drag(game, GM[8, 2].PT, GM[8, 1].PT);
		game.Run("tick 4");
		Assert.Equal(1, SugarCookie.TotalCount);
		foreach( Board bd in GM.Boards )
			if( bd.PD is SugarCookiePiece ) Assert.Equal(8, bd.X);
	}

	[Fact]
	public void PenguinsAppearAtTheLevelsPointsAfterItsMoves()
	{
		using var game = Start(level =>
		{
			level.isPenguinGame = true;
			level.numberOfPenguin = 5;
			level.movePerPenguin = 1;
			level.maxPenguinOnScreen = 1;
			level.penguinSpawn = new[] { 2, 0 };
		});
		Assert.Equal(0, Penguin.TotalCount);
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 4");
		// movePerPenguin 1 and maxPenguinOnScreen 1 give exactly one penguin after the first move.
		Assert.Equal(1, Penguin.TotalCount);
	}

	[Fact]
	public void GlazedPiecesDropInByTheGlazerRulesAndGiveTheirScore()
	{
		using var game = Start(level =>
		{
			level.isGetTypesGame = true;
			level.enableGlazer = true;
			level.glazerSpawnColumn = new[] { 6, 7, 8 };
			level.movePerGlazer = 1;
			level.glazerSpawnCountPerMove = 1;
			level.minGlazerPieceCount = 1;
			level.maxGlazerPieceCount = 1;
		});
		PlayTests.Drag(game, GM[8, 1].PT, GM[8, 0].PT);
		game.Run("tick 4");
		Assert.Equal(1, Glazed.TotalCount);
		Board glazed = null;
		foreach( Board bd in GM.Boards ) if( bd.PD is GlazedPiece ) glazed = bd;
		long score = GM.Score;
		glazed.Hit();
		game.Run("tick 1");
		// Hitting the dropped glazed piece adds its type's destroyScore to the score.
		Assert.Equal(score + GM.GetPieceType<GlazedPiece>().destroyScore, GM.Score);
	}

	[Fact]
	public void TreasuresDropInUpToTheLevelsNumberAndCountWhenTheyReachTheGoal()
	{
		using var game = Start(level =>
		{
			level.isTreasureGame = true;
			level.treasures[(int)TREASURE_TYPE.COLLECT04] = 1;
			level.treasureGoal = new[] { 4, 0 };
			level.treasureSpawnColumn = new[] { 4 };
			level.chanceToSpawn = 100;
		});
		Assert.Equal("1", game.Find<tk2dTextMesh>("PlayOverlay/Top/Mission/Target0/Count").text);
		// Each hit empties the goal cell and lets column 4 fall one row. Nine tries cover the nine
		// rows, and at most one treasure may be on the board at a time.
		for( int hit = 0 ; hit < 9 && GM.TreasureCounts[(int)TREASURE_TYPE.COLLECT04] == 0 ; hit++ )
		{
			Assert.True(Collect04.TotalCount <= 1);
			GM[4, 0].Hit();
			game.Run("tick 1.5");
		}
		Assert.Equal(1, GM.TreasureCounts[(int)TREASURE_TYPE.COLLECT04]);
		Assert.Equal(0, Collect04.TotalCount);
		Assert.True(GM.IsClearedLevel(GM.CurrentLevel));
		// The met goal shows its complete icon on the mission target.
		Assert.NotNull(GameObject.Find("PlayOverlay/Top/Mission/Target0/CompleteIcon"));
	}
}
