/*
 * Drives the store, booster, tool and tutorial flows through the game's own handlers. Each test
 * builds a Game, which clears static delegate fields and keeps PlayerPrefs in a new temporary
 * folder, then sends button messages and advances time with Run lines before checking the wallet,
 * the open popups and the board. Purchases read a private static flag that SetPaid writes; Restart
 * clears only delegate fields, so the flag outlives a Game and has to be put back. Taps and drags
 * use world units of 1.47 per cell, counted from the centre cell (4, 4).
 */
using UnityEngine;
using Xunit;

public class ItemTests
{
	// The billing stand-in's answer: only a test says that a purchase was paid.
	static void SetPaid( bool paid )
	{
		// Reflection writes the private static bool named paid on UncleBill; the target is null
		// because the field is static.
		typeof(PriveLio.Store.UncleBill).GetField("paid", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, paid);
	}

	[Fact]
	public void ShortOfCoinsBuyPopupOpensTheStoreWhereAnUnpaidPurchaseGrantsNothing()
	{
		using var game = new Game();
		// The prefs folder is new, so the wallet holds no coins and Buy opens StorePopup instead
		// of buying, as its coin label of 0 shows.
		Scene.ShowPopup("BuyPopup", BOOST_ITEM_TYPE.RAINBOW);
		game.Run("send BuyPopup/Buy CoOnClickBuy");
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("StorePopup"));
		Assert.Equal("0", game.Find<tk2dTextMesh>("StorePopup/Coin").text);
		Assert.NotNull(GameObject.Find("StorePopup/Scroll/Items/AdsFree"));
		// With paid false, buying the 550 coin pack adds nothing, and the scene must not stay
		// locked, or the next sends would not reach their buttons.
		game.Run("send StorePopup/Scroll/Items/Coin550/Buy OnClickStoreItem");
		game.Run("tick 1");
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("coin"));
		Assert.False(Scene.IsLocked);
		// A restore with nothing paid grants no ad-free pass.
		game.Run("send StorePopup/Restore OnClickRestore");
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("adsfree"));
		Assert.False(Scene.IsLocked);
		game.Run("send StorePopup/Close OnClickClose");
		game.Run("tick 1");
		Assert.False(Scene.IsPopupOpen("StorePopup"));
		// Closing the store leaves the booster unbought.
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("rainbow"));
	}

	[Fact]
	public void APaidPurchaseGrantsItsItemAndTheAdFreePassLeavesTheList()
	{
		using var game = new Game();
		// The finally block sets the flag back, because the next test's Game would otherwise still
		// read it as true.
		SetPaid(true);
		try
		{
			Scene.ShowPopup("StorePopup", null);
			game.Run("send StorePopup/Scroll/Items/Coin550/Buy OnClickStoreItem");
			game.Run("send StorePopup/Scroll/Items/AdsFree/Buy OnClickStoreItem");
			// Two seconds let both purchases finish before the wallet and the list are checked.
			game.Run("tick 2");
			Assert.Equal(550, PriveLio.Wallet.GetItemCount("coin"));
			Assert.Equal("550", game.Find<tk2dTextMesh>("StorePopup/Coin").text);
			Assert.Equal(1, PriveLio.Wallet.GetItemCount("adsfree"));
			// Once the pass is owned its entry leaves the list, while the coin pack stays buyable.
			Assert.Null(GameObject.Find("StorePopup/Scroll/Items/AdsFree"));
			Assert.NotNull(GameObject.Find("StorePopup/Scroll/Items/Coin550"));
		}
		finally { SetPaid(false); }
	}
}

public class BoosterTests
{
	// Starts the map with the levels before number cleared with three stars, and taps that level.
	static Game ReadyFor( int number )
	{
		var game = new Game();
		var levels = DataContainer<Data.Root>.Data.themes[0].levels;
		// For ReadyFor(10) this clears indices 0 to 8 with grade 3, so index 9 is the next level
		// to play.
		for( int i = 0 ; i < number - 1 ; i++ ) { levels[i].record.Cleared = true; levels[i].record.Grade = 3; }
		PlayerPrefs.SetString("dailyRewardDate", System.DateTime.Today.AddDays(1).ToString("yyyy/MM/dd"));
		game.Run("click 0 -2");
		game.Run("tick 6");
		// Taps the map item whose level is levels[number - 1]; First throws if the map shows no
		// such item.
		System.Linq.Enumerable.First(Object.FindObjectsOfType<LevelItem>(), item => item.level == levels[number - 1]).GetComponent<tk2dUIItem>().SimulateClick();
		game.Run("tick 2");
		return game;
	}

	[Fact]
	public void TheExtraMoveUnlocksAtLevelTenWithFourFreeAndPlaySpendsOne()
	{
		using var game = ReadyFor(10);
		Assert.True(Scene.IsPopupOpen("PlayReadyPopup"));
		// A fresh wallet starting level 10 holds the four free extra moves.
		Assert.Equal(4, PriveLio.Wallet.GetItemCount("extra_move"));
		var boosters = game.Find<PlayReadyPopupHandler>("PlayReadyPopup").items;
		Assert.Equal(BOOST_ITEM_TYPE.EXTRA_MOVE, boosters[0].type);
		// The second booster is still locked at this level: its button is hidden and its lock
		// shown.
		Assert.False(boosters[1].button.activeSelf);
		Assert.True(boosters[1].locked.activeSelf);
		// The mask tap switches the first booster on.
		game.Run("send PlayReadyPopup/ItemMask OnClickMask");
		Assert.True(boosters[0].isOn);
		game.Run("send PlayReadyPopup/Bottom/Play OnClickPlay");
		game.Run("tick 3");
		Assert.Equal(3, PriveLio.Wallet.GetItemCount("extra_move"));
		// Starting with the booster on adds 5 moves to the level's own allowance and spends one of
		// the four, leaving 3.
		Assert.Equal(DataContainer<Data.Root>.Data.themes[0].levels[9].allowedMoves + 5, JMFUtils.GM.AllowedMoves);
	}

	[Fact]
	public void ABoosterNoneOfIsOwnedIsBoughtThroughBuyPopupAndSwitchedOn()
	{
		using var game = ReadyFor(11);
		// At level 11 no free extra moves are given, so 100 coins are added to pay for them in
		// BuyPopup.
		PriveLio.Wallet.Gain("coin", 100, "test");
		var booster = game.Find<PlayReadyPopupHandler>("PlayReadyPopup").items[0];
		booster.GetComponent<tk2dUIItem>().SimulateClick();
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("BuyPopup"));
		game.Run("send BuyPopup/Buy CoOnClickBuy");
		game.Run("tick 2");
		// The purchase adds 3 and switches the booster on without a second tap.
		Assert.Equal(3, PriveLio.Wallet.GetItemCount("extra_move"));
		Assert.True(booster.isOn);
	}
}

public class ToolTests
{
	[Fact]
	public void TheHammerIsChosenFromTheOverlayAndBreaksTheTappedPieceForOneItem()
	{
		using var game = new Game();
		// The unlock flag is needed for item_hammer to appear on the overlay.
		DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked = true;
		PriveLio.Wallet.Gain("hammer", 1, "test");
		// Level 8, with no tutorial, as a shade level: the hammer is one of its tools.
		var level = DataContainer<Data.Root>.Data.themes[0].levels[7];
		level.isClearShadedGame = true;
		level.shaded = new int[81];
		Scene.ChangeTo("PlayScene", level);
		game.Run("tick 3");
		var hammer = GameObject.Find("item_hammer");
		Assert.NotNull(hammer);
		// The piece at (4, 4) is kept, because click 0 0 lands on that centre cell.
		GamePiece piece = JMFUtils.GM[4, 4].Piece;
		hammer.GetComponent<tk2dUIItem>().SimulateClick();
		game.Run("click 0 0");
		game.Run("tick 3");
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("hammer"));
		Assert.NotSame(piece, JMFUtils.GM[4, 4].Piece);
		// A tool use counts as no move.
		Assert.Equal(0, JMFUtils.GM.Moves);
		// Using the last one opens nothing; a tap with none left opens one BuyPopup.
		Assert.False(Scene.IsPopupOpen());
		hammer.GetComponent<tk2dUIItem>().SimulateClick();
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("BuyPopup"));
		game.Run("send BuyPopup/Close OnClickClose");
		game.Run("tick 1");
		Assert.False(Scene.IsPopupOpen());
	}

	// Honey brush: the tapped row; honey stick: the tapped column; magic wand: every piece of the tapped colour.
	[Theory]
	[InlineData("honey_brush", "row")]
	[InlineData("honey_stick", "column")]
	[InlineData("magic_wand", "colour")]
	public void EachTappedToolBreaksItsCells( string tool, string reach )
	{
		using var game = PlayWith(tool);
		var GM = JMFUtils.GM;
		// The tapped cell's colour and every cell's piece are read before the tap, because
		// afterwards the pieces are breaking.
		int colour = GM[4, 4].ColorIndex;
		var before = new System.Collections.Generic.Dictionary<Board, GamePiece>();
		foreach( Board bd in GM.Boards ) before[bd] = bd.Piece;
		game.Run("click 0 0");
		Assert.Equal(0, PriveLio.Wallet.GetItemCount(tool));
		foreach( Board bd in GM.Boards )
		{
			bool reached = reach == "row" ? bd.Y == 4 : reach == "column" ? bd.X == 4 : before[bd] != null && before[bd].ColorIndex == colour;
			// The equality also requires every cell outside the reach, and every reached cell
			// whose piece is not a NormalPiece, to stay out of WAIT_DESTROY.
			Assert.Equal(reached && bd.PD is NormalPiece, bd.State == Board.STATE.WAIT_DESTROY);
		}
	}

	// Level 14 with every tool unlocked and one of tool.
	static Game PlayWith( string tool )
	{
		var game = new Game();
		var record = DataContainer<Data.Root>.Data.gameData.record;
		// The chained assignment sets all five unlock flags to true.
		record.HoneyBrushUnlocked = record.HoneyStickUnlocked = record.MagicWandUnlocked = record.ChangeLollipopUnlocked = record.MysticPowderUnlocked = true;
		PriveLio.Wallet.Gain(tool, 1, "test");
		Scene.ChangeTo("PlayScene", DataContainer<Data.Root>.Data.themes[0].levels[13]);
		game.Run("tick 3");
		// The tap selects the tool, so the caller's next click or drag applies it.
		GameObject.Find("item_" + tool).GetComponent<tk2dUIItem>().SimulateClick();
		return game;
	}

	[Fact]
	public void TheChangeLollipopSwapsTheTwoPiecesTapped()
	{
		using var game = PlayWith("change_lollipop");
		var GM = JMFUtils.GM;
		// A piece of the same colour on a plain cell: the swap makes no match that would take either away.
		Board a = GM[4, 4], b = System.Linq.Enumerable.First(System.Linq.Enumerable.Cast<Board>(GM.Boards), bd => bd != a && bd.PD is NormalPiece && bd.PND is BasicPanel && bd.ColorIndex == a.ColorIndex);
		GamePiece pa = a.Piece, pb = b.Piece;
		game.Run("click 0 0");
		// The tap is placed on b's cell; for example, b at (7, 2) gives click 4.41 -2.94.
		game.Run("click " + (b.X - 4) * 1.47f + " " + (b.Y - 4) * 1.47f);
		game.Run("tick 0.5");
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("change_lollipop"));
		Assert.Same(pa, b.Piece);
		Assert.Same(pb, a.Piece);
	}

	[Fact]
	public void TheMysticPowderBreaksTheFivePiecesDraggedOver()
	{
		using var game = PlayWith("mystic_powder");
		var GM = JMFUtils.GM;
		var dragged = new System.Collections.Generic.List<GamePiece>();
		for( int x = 2 ; x <= 6 ; x++ ) dragged.Add(GM[x, 1].Piece);
		// (-2.94, -4.41) is cell (2, 1) and (2.94, -4.41) is cell (6, 1), so the drag crosses the
		// five cells x = 2 to 6 on row 1.
		game.Run("drag -2.94 -4.41 2.94 -4.41");
		game.Run("tick 2");
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("mystic_powder"));
		for( int x = 2 ; x <= 6 ; x++ ) Assert.NotSame(dragged[x - 2], GM[x, 1].Piece);
	}
}

public class TutorialTests
{
	[Fact]
	public void LevelSixsTutorialMoveUnlocksTheHammerWithFourFree()
	{
		using var game = new Game();
		var level = DataContainer<Data.Root>.Data.themes[0].levels[5];
		int[] colours = (int[])level.colors.Clone();
		Game.NoMoveColours(level);
		// The four indices are cells (4, 0), (5, 0), (5, 1) and (5, 2); only these keep the
		// level's own colours, so the tutorial's swap of (4, 0) and (5, 0) is the board's one
		// match.
		foreach( int cell in new[] { 4 + 8 * 9, 5 + 8 * 9, 5 + 7 * 9, 5 + 6 * 9 } ) level.colors[cell] = colours[cell];
		Scene.ChangeTo("PlayScene", level);
		game.Run("tick 2");
		var GM = JMFUtils.GM;
		Assert.NotNull(GameObject.Find("PlayScene/TutorialOverlay"));
		PlayTests.Drag(game, GM[4, 0].PT, GM[5, 0].PT);
		game.Run("tick 4");
		Assert.Equal(1, GM.Moves);
		Assert.True(Scene.IsPopupOpen("RewardPopup"));
		// The count is read while RewardPopup is still open, so the four hammers are granted
		// before OK is pressed.
		int hammers = PriveLio.Wallet.GetItemCount("hammer");
		game.Run("send RewardPopup/OK OnClickOK");
		game.Run("tick 1");
		Assert.False(Scene.IsPopupOpen("RewardPopup"));
		Assert.True(DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked);
		Assert.NotNull(GameObject.Find("item_hammer"));
		Assert.Equal(4, hammers);
		// Replaying the level shows no overlay, so the tutorial appears only once.
		Scene.ChangeTo("PlayScene", level);
		game.Run("tick 2");
		Assert.Null(GameObject.Find("PlayScene/TutorialOverlay"));
	}
}
