using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/*
 * The level editor's board: the 81 cells (LECell) under it, numbered row by row from the top and
 * readied when it wakes, the current palette item, and the conveyor being drawn. Dragging with the
 * conveyor lists the cells passed over; letting go joins them into one belt, from its BEGIN through
 * MIDDLE cells to its END, each taking in from the cell before and giving out to the next. A turning
 * plate's cells keep the plate's info.
 */
public class LEHelper : MonoBehaviour
{
	public static LEItem			CurrentItem;
	public static List<LECell>		Cells			= new List<LECell>();
	public static List<LECell>		conveyorList	= new List<LECell>();

	// The step to the next cell, by ConveyorPanel.DIRECTION (UP, RIGHT, DOWN, LEFT); rows count down.
	public static readonly Point[]	direction		= { new Point(0, -1), new Point(1, 0), new Point(0, 1), new Point(-1, 0) };

	void Awake()
	{
		// The cells expect an item current: the palette's first (the normal piece) to begin with.
		CurrentItem = transform.parent.GetComponentInChildren<LEItem>(true);
		conveyorList.Clear();
		Cells = new List<LECell>(GetComponentsInChildren<LECell>(true));
		for( int i = 0 ; i < Cells.Count ; i++ )
			Cells[i].Init(i);
	}

	static int DirectionOf( LECell from, LECell to )
	{
		for( int i = 0 ; i < direction.Length ; i++ )
			if( from.X + direction[i].x == to.X && from.Y + direction[i].y == to.Y ) return i;
		return -1;
	}

	static bool IsPlate( LECell cell )
	{
		return !string.IsNullOrEmpty(cell.panelInfo) && JsonReader.Deserialize<ConveyorPanel.Info>(cell.panelInfo).ImageType != ConveyorPanel.IMAGE_TYPE.DEFAULT;
	}

	public static void EndConveyorDrawing()
	{
		var belt = new List<LECell>();
		foreach( LECell cell in conveyorList )
			if( cell.panelIndex == 22 && !IsPlate(cell) && (belt.Count == 0 || DirectionOf(belt[belt.Count - 1], cell) >= 0) && !belt.Contains(cell) )
				belt.Add(cell);
		conveyorList.Clear();
		for( int i = 0 ; i < belt.Count ; i++ )
		{
			int forward = i + 1 < belt.Count ? DirectionOf(belt[i], belt[i + 1]) : (i > 0 ? DirectionOf(belt[i - 1], belt[i]) : (int)ConveyorPanel.DIRECTION.RIGHT);
			int backward = i > 0 ? DirectionOf(belt[i], belt[i - 1]) : (forward + 2) % 4;
			var info = new ConveyorPanel.Info();
			info.Type = i == 0 ? ConveyorPanel.TYPE.BEGIN : i == belt.Count - 1 ? ConveyorPanel.TYPE.END : ConveyorPanel.TYPE.MIDDLE;
			info.In = (ConveyorPanel.DIRECTION)backward;
			info.Out = (ConveyorPanel.DIRECTION)forward;
			belt[i].DrawConveyor(info, 22);
		}
	}
}
