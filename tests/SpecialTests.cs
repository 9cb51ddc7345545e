using System.Linq;
using Xunit;

public class SpecialTests
{
	static GameManager GM { get { return JMFUtils.GM; } }

	// Level 1 with a board on which only one swap matches ((x + 2y) mod 5, colours 1 to 5) but for
	// the cells given, which take colour 6: they match at once when the level starts.
	static Game StartWith( params (int x, int y)[] cells )
	{
		return StartWith(level => { }, cells);
	}

	static Game StartWith( System.Action<Data.Level> change, params (int x, int y)[] cells )
	{
		var game = new Game();
		var level = DataContainer<Data.Root>.Data.themes[0].levels[0];
		change(level);
		Game.NoMoveColours(level);
		// One move stays possible (swap (6, 7) up), so the board is not shuffled.
		level.colors[7] = level.colors[8] = level.colors[6 + 9] = 6;
		foreach( var c in cells ) level.colors[c.x + (8 - c.y) * 9] = 6;
		UnityEngine.PlayerPrefs.SetInt("tutorial_1", 1);
		game.Run("click 0 -2");
		game.Run("tick 3");
		return game;
	}

	static int Count<T>() where T : PieceDefinition
	{
		int n = 0;
		for( int x = 0 ; x < 9 ; x++ ) for( int y = 0 ; y < 9 ; y++ ) if( GM[x, y].PD is T ) n++;
		return n;
	}

	[Fact]
	public void LineOfFourMakesALinePieceThatClearsItsRowWhenHit()
	{
		using var game = StartWith((2, 0), (3, 0), (4, 0), (5, 0));
		Assert.Equal(1, Count<HorizontalPiece>());
		Board line = Enumerable.Range(0, 9).Select(x => GM[x, 0]).First(b => b.PD is HorizontalPiece);
		var row = Enumerable.Range(0, 9).Select(x => GM[x, 0].Piece).ToArray();
		var above = GM[0, 2].Piece;
		line.Hit();
		game.Run("tick 3");
		Assert.Equal(0, Count<HorizontalPiece>());
		Assert.All(Enumerable.Range(0, 9), x => Assert.NotSame(row[x], GM[x, 0].Piece));
		Assert.Contains(above, Enumerable.Range(0, 9).Select(x => GM[0, x].Piece));
	}

	[Fact]
	public void ColumnOfFourMakesAVerticalPiece()
	{
		using var game = StartWith((0, 2), (0, 3), (0, 4), (0, 5));
		Assert.Equal(1, Count<VerticalPiece>());
	}

	[Fact]
	public void CornerMakesABombAndCrossMakesAnX()
	{
		using( StartWith((0, 0), (1, 0), (2, 0), (0, 1), (0, 2)) )
			Assert.Equal(1, Count<BombPiece>());
		using( StartWith((3, 0), (4, 0), (5, 0), (4, 1), (4, 2)) )
			Assert.Equal(1, Count<XPiece>());
	}

	[Fact]
	public void LineOfFiveMakesARainbowEvenAcrossAColumn()
	{
		using( StartWith((2, 0), (3, 0), (4, 0), (5, 0), (6, 0)) )
			Assert.Equal(1, Count<SpecialFive>());
		using( StartWith((2, 0), (3, 0), (4, 0), (5, 0), (6, 0), (4, 1), (4, 2)) )
		{
			Assert.Equal(1, Count<SpecialFive>());
			Assert.Equal(0, Count<XPiece>());
		}
	}

	static void Drag( Game game, int x1, int y1, int x2, int y2 )
	{
		UnityEngine.Vector3 a = GM[x1, y1].Position, b = GM[x2, y2].Position;
		game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", a.x, a.y, b.x, b.y));
	}

	// The pieces of the board, to tell which were replaced.
	static GamePiece[,] Pieces()
	{
		var pieces = new GamePiece[9, 9];
		for( int x = 0 ; x < 9 ; x++ ) for( int y = 0 ; y < 9 ; y++ ) pieces[x, y] = GM[x, y].Piece;
		return pieces;
	}

	[Fact]
	public void TwoLinePiecesSwipedTogetherClearARowAndAColumn()
	{
		// A chocolate caramel in the row: broken by the line, it leaves no snowman.
		using var game = StartWith(level => { level.pieces[3 + 4 * 9] = 1; level.pieces[4 + 4 * 9] = 2; level.pieces[0 + 4 * 9] = 22; });
		var before = Pieces();
		Drag(game, 3, 4, 4, 4);
		game.Run("tick 4");
		Assert.Equal(1, GM.Moves);
		Assert.False(GM[0, 4].PND is SnowmanPanel);
		for( int i = 0 ; i < 9 ; i++ )
		{
			Assert.NotSame(before[i, 4], GM[i, 4].Piece);
			Assert.NotSame(before[4, i], GM[4, i].Piece);
		}
		Assert.Same(before[0, 0], GM[0, 0].Piece);
	}

	[Fact]
	public void RainbowSwipedWithAPieceClearsItsColour()
	{
		using var game = StartWith(level => { level.pieces[3 + 4 * 9] = 4; });
		int color = GM[4, 4].ColorIndex;
		var before = Pieces();
		Drag(game, 3, 4, 4, 4);
		game.Run("tick 5");
		for( int x = 0 ; x < 9 ; x++ ) for( int y = 0 ; y < 9 ; y++ )
			if( before[x, y] != null && before[x, y].ColorIndex == color && before[x, y].PD is NormalPiece )
				Assert.NotSame(before[x, y], GM[x, y].Piece);
		Assert.Equal(0, Count<SpecialFive>());
	}

	[Fact]
	public void RainbowSwipedWithALinePieceFiresALineFromEachPieceOfItsColour()
	{
		using var game = StartWith(level => { level.pieces[3 + 4 * 9] = 4; level.pieces[4 + 4 * 9] = 1; });
		int color = GM[4, 4].ColorIndex;
		var before = Pieces();
		Drag(game, 3, 4, 4, 4);
		game.Run("tick 8");
		for( int x = 0 ; x < 9 ; x++ ) for( int y = 0 ; y < 9 ; y++ )
			if( before[x, y] != null && before[x, y].ColorIndex == color && before[x, y].PD is NormalPiece )
				Assert.True(Enumerable.Range(0, 9).All(i => before[i, y] != GM[i, y].Piece) || Enumerable.Range(0, 9).All(i => before[x, i] != GM[x, i].Piece));
	}

	// A rainbow swiped with a bomb or an X turns the pieces of its colour into rainbow specials; all of them,
	// the merge's own cell too, go off.
	[Theory]
	[InlineData(3)]
	[InlineData(15)]
	public void RainbowSwipedWithABombOrAnXLeavesNoSpecialOnTheBoard( int piece )
	{
		using var game = StartWith(level => { level.pieces[3 + 4 * 9] = 4; level.pieces[4 + 4 * 9] = piece; level.numToGet = new[] { 99, 99, 0, 0, 0, 0 }; });
		Drag(game, 3, 4, 4, 4);
		game.Run("tick 12");
		Assert.Equal(0, Count<RainbowBombPiece>() + Count<RainbowXPiece>());
	}

	[Fact]
	public void SpecialJewelGoalCountsEachFiredSpecialAndClearsTheLevel()
	{
		using var game = StartWith(level =>
		{
			level.isGetTypesGame = false;
			level.isSpecialJewelGame = true;
			level.specialJewels[(int)SJ_COMBINE_TYPE.L] = 1;
		}, (2, 0), (3, 0), (4, 0), (5, 0));
		Assert.False(GM.IsClearedLevel(GM.CurrentLevel));
		Enumerable.Range(0, 9).Select(x => GM[x, 0]).First(b => b.PD is HorizontalPiece).Hit();
		game.Run("tick 1");
		Assert.Equal(1, GM.SpecialMatchCounts[(int)SJ_COMBINE_TYPE.L]);
		game.Run("tick 20");
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
	}

	// Two specials swiped together (from (3, 4) onto (4, 4)): the cells each merge reaches are
	// replaced; a piece out of reach stays on the board (it may fall). Reach: "cross" a row and a column, "wide" three of each,
	// "rhombus" four steps, "star" the eight directions.
	[Theory]
	[InlineData(1, 3, "wide")]
	[InlineData(3, 3, "rhombus")]
	[InlineData(15, 1, "star")]
	[InlineData(15, 15, "star")]
	public void EachMergeReachesItsCells( int pieceA, int pieceB, string reach )
	{
		using var game = StartWith(level => { level.pieces[3 + 4 * 9] = pieceA; level.pieces[4 + 4 * 9] = pieceB; });
		var before = Pieces();
		Drag(game, 3, 4, 4, 4);
		game.Run("tick 5");
		for( int x = 0 ; x < 9 ; x++ )
			for( int y = 0 ; y < 9 ; y++ )
			{
				int dx = System.Math.Abs(x - 4), dy = System.Math.Abs(y - 4);
				bool reached = reach == "wide" ? dx <= 1 || dy <= 1
					: reach == "rhombus" ? dx + dy <= 4
					: dx == 0 || dy == 0 || dx == dy;
				if( reached )
					Assert.NotSame(before[x, y], GM[x, y].Piece);
			}
		Assert.Contains(before[1, 8], Pieces().Cast<GamePiece>());
	}
}
