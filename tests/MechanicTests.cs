using Xunit;

public class MechanicTests
{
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
			game.Run("click 0 -2");
			game.Run("tick 2");
			Assert.Equal(81, GM.ShadedCount);
			Assert.Equal("81", game.Find<tk2dTextMesh>("PlayOverlay/Top/Mission/Target0/Count").text);
			Assert.True(PlayTests.FindSwap(out Point a, out Point b));
			PlayTests.Drag(game, a, b);
			game.Run("tick 5");
			Assert.True(GM.ShadedCount <= 78);
			Assert.Equal(GM.ShadedCount.ToString(), game.Find<tk2dTextMesh>("PlayOverlay/Top/Mission/Target0/Count").text);
		}
	}
}
