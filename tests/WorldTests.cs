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
		Assert.Equal(2, items.First(i => i.level == levels[0]).stars.Count(s => s.gameObject.activeSelf));
		Assert.False(items.First(i => i.level == levels[2]).boxCollider.enabled);
		items.First(i => i.level == levels[1]).GetComponent<tk2dUIItem>().SimulateClick();
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("PlayReadyPopup"));
		game.Run("send PlayReadyPopup/Play OnClickPlay");
		game.Run("tick 1");
		Assert.Equal("PlayScene", Scene.CurrentSceneName());
		Assert.Equal(2, JMFUtils.GM.CurrentLevel.GlobalIndex);
	}

	[Fact]
	public void NextAfterAClearWalksToTheNextLevelAndOffersIt()
	{
		using var game = new Game();
		DataContainer<Data.Root>.Data.themes[0].levels[0].numToGet = new int[6];
		game.Run("click 0 -2");
		game.Run("tick 25");
		Assert.True(Scene.IsPopupOpen("ClearPopup"));
		game.Run("send ClearPopup/Next OnClickNext");
		game.Run("tick 5");
		Assert.Equal("WorldScene", Scene.CurrentSceneName());
		Assert.True(Scene.IsPopupOpen("PlayReadyPopup"));
		Assert.Equal("LEVEL 2", game.Find<tk2dTextMesh>("PlayReadyPopup/Title").text);
	}
}
