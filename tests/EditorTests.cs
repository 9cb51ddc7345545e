/*
 * Drives a whole Game through text commands ("click", "drag", "wheel", "tick", "send") to open the
 * level editor, paint cells with palette items, and check the fields of LEHelper.Cells. Each test
 * opens its own game with OpenEditor and disposes it through using. Choose clicks a palette item
 * at its world position. At turns grid coordinates into the command's point. Cell and Belt read a
 * cell, or its conveyor data, back from the grid.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests
{
	// The level editor, opened from a level as the play scene opens it.
	static Game OpenEditor()
	{
		var game = new Game();
		// Clicks world point (0, -2) and lets two frames pass, then sends CallEditScene to
		// PlayScene; the scene-name assert stops the test there if the editor did not open.
		game.Run("click 0 -2");
		game.Run("tick 2");
		game.Run("send PlayScene CallEditScene");
		game.Run("tick 1");
		Assert.Equal("LevelEditorScene", Scene.CurrentSceneName());
		return game;
	}

	// A palette item, clicked where it lies.
	static void Choose( Game game, string item )
	{
		var p = GameObject.Find("LevelEditorScene/Palette/" + item).transform.position;
		// InvariantCulture keeps a fractional coordinate written with a dot whatever the machine's
		// culture, so the command text has one fixed form.
		game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", p.x, p.y));
		Assert.Equal(item, LEHelper.CurrentItem.name);
	}

	// Cell (x, y), y counting rows from the top, lies at (x - 4, 4 - y).
	static string At( int x, int y ) { return (x - 4) + " " + (4 - y); }
	/// <summary>
	/// Cells are stored row by row, nine to a row, so cell (2, 3) is index 2 + 3 * 9 = 29.
	/// </summary>
	static LECell Cell( int x, int y ) { return LEHelper.Cells[x + y * 9]; }
	/// <summary>
	/// A conveyor cell keeps its belt data as JSON in panelInfo, which is parsed here into
	/// ConveyorPanel.Info.
	/// </summary>
	static ConveyorPanel.Info Belt( int x, int y ) { return JsonFx.Json.JsonReader.Deserialize<ConveyorPanel.Info>(Cell(x, y).panelInfo); }

	[Fact]
	public void DraggingWithTheButtonHeldPaintsTheCellsAndTheRightButtonErases()
	{
		using var game = OpenEditor();
		Choose(game, "Panel_2");
		game.Run("drag " + At(0, 4) + " " + At(8, 4));
		// All nine cells of row 4 get panel 2 with strength 1 and no info, while row 3 stays at
		// panel 0.
		for( int x = 0 ; x < 9 ; x++ ) Assert.Equal((2, 1, ""), (Cell(x, 4).panelIndex, Cell(x, 4).pStrength, Cell(x, 4).panelInfo));
		Assert.Equal(0, Cell(0, 3).panelIndex);
		game.Run("drag " + At(2, 4) + " " + At(4, 4) + " right");
		// The right-button drag from x = 2 to x = 4 clears exactly those three cells, so cells 0,
		// 1 and 5 keep panel 2.
		Assert.Equal(new[] { 2, 2, 0, 0, 0, 2 }, new[] { 0, 1, 2, 3, 4, 5 }.Select(x => Cell(x, 4).panelIndex));
		Choose(game, "Shade");
		game.Run("drag " + At(0, 5) + " " + At(2, 5));
		// Shade painted over x = 0 to 2 sets shaded to 0, while cell 3, outside the drag, keeps
		// -1.
		Assert.Equal(new[] { 0, 0, 0, -1 }, new[] { 0, 1, 2, 3 }.Select(x => Cell(x, 5).shaded));
	}

	[Fact]
	public void ADragRightAfterOpeningPaintsTheNormalPiece()
	{
		using var game = OpenEditor();
		Cell(1, 0).pieceIndex = 3;
		game.Run("drag " + At(0, 0) + " " + At(2, 0));
		// No palette item was chosen, yet the drag overwrites the pieceIndex of 3 set by hand with
		// 0.
		Assert.Equal(0, Cell(1, 0).pieceIndex);
	}

	[Fact]
	public void TheWheelEditsTimeBombPortalAndSwitchValues()
	{
		using var game = OpenEditor();
		Choose(game, "Piece_7");
		game.Run("click " + At(1, 1));
		game.Run("wheel " + At(1, 1) + " -1 LeftAlt");
		game.Run("wheel " + At(1, 1) + " -1 LeftAlt");
		// Two wheel steps down with LeftAlt held leave the time bomb a FallbackTime of 2.
		Assert.Equal((7, 2), (Cell(1, 1).pieceIndex, Cell(1, 1).FallbackTime));
		Choose(game, "Portal_0");
		game.Run("click " + At(2, 1));
		game.Run("wheel " + At(2, 1) + " -1");
		Assert.Equal((1, 1), (Cell(2, 1).portalType, Cell(2, 1).PortalIndex));
		// A portal erased from the time bomb's cell leaves the bomb its time.
		game.Run("click " + At(1, 1));
		// A right-button drag that starts and ends on the same cell erases just that cell's
		// portal.
		game.Run("drag " + At(1, 1) + " " + At(1, 1) + " right");
		Assert.Equal((0, 2), (Cell(1, 1).portalType, Cell(1, 1).FallbackTime));
		Choose(game, "Panel_31");
		game.Run("click " + At(3, 1));
		game.Run("wheel " + At(3, 1) + " -1 LeftAlt S");
		// The compare is on the exact JSON text, so both the values and the field order GroupIndex
		// then Index must match.
		Assert.Equal("{\"GroupIndex\":1,\"Index\":1}", Cell(3, 1).panelInfo);
	}

	[Fact]
	public void ADrawnConveyorRunsFromBeginToEndAndTurningAnEndToTheNextBeltJoinsThem()
	{
		using var game = OpenEditor();
		Choose(game, "Panel_22");
		game.Run("drag " + At(0, 6) + " " + At(2, 6));
		var info = Belt(0, 6);
		Assert.Equal((ConveyorPanel.TYPE.BEGIN, ConveyorPanel.DIRECTION.LEFT, ConveyorPanel.DIRECTION.RIGHT), (info.Type, info.In, info.Out));
		Assert.Equal(ConveyorPanel.TYPE.MIDDLE, Belt(1, 6).Type);
		Assert.Equal(ConveyorPanel.TYPE.END, Belt(2, 6).Type);
		game.Run("drag " + At(3, 6) + " " + At(5, 6));
		// The wheel turns the second belt's way in round to the first belt's end.
		for( int i = 0 ; i < 4 ; i++ ) game.Run("wheel " + At(3, 6) + " -1");
		Assert.Equal(ConveyorPanel.TYPE.MIDDLE, Belt(2, 6).Type);
		Assert.Equal(ConveyorPanel.TYPE.MIDDLE, Belt(3, 6).Type);
	}

	[Fact]
	public void APaintedTurningPlateKeepsItsFourQuarters()
	{
		using var game = OpenEditor();
		Choose(game, "Panel_Plate_Clockwise");
		game.Run("click " + At(4, 4));
		// The plate clicked at (4, 4) fills that cell, the cell to its left, and the two cells
		// above them, since y counts from the top.
		foreach( var (x, y) in new[] { (4, 4), (3, 4), (3, 3), (4, 3) } )
			Assert.Equal(ConveyorPanel.IMAGE_TYPE.PLATE_CLOCKWISE, Belt(x, y).ImageType);
		// The clicked cell, the plate's bottom-right quarter, takes belts in from UP and out to
		// RIGHT.
		Assert.Equal((ConveyorPanel.TYPE.MIDDLE, ConveyorPanel.DIRECTION.UP, ConveyorPanel.DIRECTION.RIGHT), (Belt(4, 4).Type, Belt(4, 4).In, Belt(4, 4).Out));
	}

	[Fact]
	public void A2x2PanelTakesFourCellsAndNoneAtTheLastColumn()
	{
		using var game = OpenEditor();
		Choose(game, "Panel_10");
		game.Run("click " + At(2, 2));
		// The 2x2 panel placed at (2, 2) fills (2, 2), (3, 2), (2, 3) and (3, 3); the next two
		// asserts show its quarter Index running from 0 at the top-left cell to 3 at the
		// bottom-right.
		Assert.Equal(new[] { 10, 10, 10, 10 }, new[] { Cell(2, 2), Cell(3, 2), Cell(2, 3), Cell(3, 3) }.Select(c => c.panelIndex));
		Assert.Contains("\"Index\":3", Cell(3, 3).panelInfo);
		Assert.Contains("\"Index\":0", Cell(2, 2).panelInfo);
		game.Run("click " + At(8, 2));
		// Column 8 is the last of nine, so the panel's second column would fall off the grid and
		// nothing is placed.
		Assert.Equal(0, Cell(8, 2).panelIndex);
	}
}
