using System.Linq;
using Xunit;

public class SpecialTests
{
	static GameManager GM { get { return JMFUtils.GM; } }

	// Level 1 with a board no swap can match ((x + 2y) mod 5, colours 1 to 5) but for the cells
	// given, which take colour 6: they match at once when the level starts.
	static Game StartWith( params (int x, int y)[] cells )
	{
		var game = new Game();
		var level = DataContainer<Data.Root>.Data.themes[0].levels[0];
		for( int i = 0 ; i < 81 ; i++ ) level.colors[i] = (i % 9 + 2 * (8 - i / 9)) % 5 + 1;
		foreach( var c in cells ) level.colors[c.x + (8 - c.y) * 9] = 6;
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
	public void LineOfFiveMakesARainbow()
	{
		using var game = StartWith((2, 0), (3, 0), (4, 0), (5, 0), (6, 0));
		Assert.Equal(1, Count<SpecialFive>());
	}
}
