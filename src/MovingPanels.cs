using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/*
 * Panels that act on the pieces standing on them after a move (colour changers, switches, conveyors,
 * plates, glazers, jam jars) and the creators that pieces come out of. Those with settings read them
 * from the level's panel info (JSON).
 */
public class InfoPanel<T> : PanelDefinition where T : class
{
	public override object ConvertToPanelInfo( string panelInfo )
	{
		return string.IsNullOrEmpty(panelInfo) ? null : JsonReader.Deserialize<T>(panelInfo);
	}
}

public class ColorChangerPanel : PanelDefinition
{
}

public class GlazerPanel : PanelDefinition
{
}

// Switches of one group turn their pieces round in the order of their index.
public class SwitchPanel : InfoPanel<SwitchPanel.Info>
{
	public class Info
	{
		public int	GroupIndex;
		public int	Index;
	}

	public int GetGroupIndex( BoardPanel bp )
	{
		var info = bp.info as Info;
		return info == null ? 0 : info.GroupIndex;
	}

	public int GetIndex( BoardPanel bp )
	{
		var info = bp.info as Info;
		return info == null ? 0 : info.Index;
	}
}

// A belt cell: the piece on it comes in from one side (In) and goes out the other (Out); the ends of a
// belt with the same PortalIndex join. A belt's BEGIN, where pieces come in, is what the conveyor
// pump calls INOUT.
public class ConveyorPanel : InfoPanel<ConveyorPanel.Info>
{
	public enum TYPE { BEGIN, MIDDLE, END, START, INOUT = BEGIN }
	public enum DIRECTION { UP, RIGHT, DOWN, LEFT }
	public enum IMAGE_TYPE { DEFAULT, PLATE_CLOCKWISE, PLATE_COUNTERCLOCKWISE }

	public class Info
	{
		public TYPE			Type;
		public DIRECTION	In;
		public DIRECTION	Out;
		public int			PortalIndex;
		public IMAGE_TYPE	ImageType;
	}

	static Point Step( DIRECTION d )
	{
		switch( d )
		{
		case DIRECTION.UP:		return new Point(0, 1);
		case DIRECTION.RIGHT:	return new Point(1, 0);
		case DIRECTION.DOWN:	return new Point(0, -1);
		default:				return new Point(-1, 0);
		}
	}

	Board Beside( Board bd, DIRECTION d )
	{
		Point s = Step(d);
		Board next = GM[bd.X + s.X, bd.Y + s.Y];
		return next != null && next.PND is ConveyorPanel ? next : null;
	}

	// The first cell of a belt is its START, whatever the level calls it.
	public TYPE GetType( BoardPanel bp )
	{
		var info = (Info)bp.info;
		return GetPrev(bp.Owner) == null ? TYPE.START : info.Type;
	}

	public Board GetNext( Board bd )
	{
		var info = (Info)bd.Panel.info;
		return info.Type == TYPE.END ? null : Beside(bd, info.Out);
	}

	public Board GetPrev( Board bd )
	{
		var info = (Info)bd.Panel.info;
		return info.Type == TYPE.BEGIN ? null : Beside(bd, info.In);
	}

	Vector3 Edge( Board bd, DIRECTION d )
	{
		Point s = Step(d);
		return bd.Position + new Vector3(s.X, s.Y, 0f) * GM.Size * 0.5f;
	}

	public Vector3 GetInPosition( Board bd ) { return Edge(bd, ((Info)bd.Panel.info).In); }
	public Vector3 GetOutPosition( Board bd ) { return Edge(bd, ((Info)bd.Panel.info).Out); }
}

// A quarter of a 2x2 plate, numbered by Index (0 top left, 1 top right, 2 bottom left, 3 bottom
// right); the object of quarter 0 holds what stands on the plate. Nothing drops onto it, and a match
// beside any quarter hits the plate there.
public class PlateInfo
{
	public int	Index;
}

public abstract class PlatePanel<T, TPlate> : CoveringPanel where T : PlateInfo where TPlate : Component
{
	public override object ConvertToPanelInfo( string panelInfo )
	{
		return string.IsNullOrEmpty(panelInfo) ? null : JsonReader.Deserialize<T>(panelInfo);
	}

	// The object of quarter 0.
	protected TPlate Plate( BoardPanel bp )
	{
		int index = ((PlateInfo)bp.info).Index;
		GameObject go = GM[bp.Owner.X - index % 2, bp.Owner.Y + index / 2].Panel.GO;
		return go == null ? null : go.GetComponent<TPlate>();
	}

	public override int OnPanelHit( BoardPanel bp, bool isByMatch, int colorIndex )
	{
		Hit(Plate(bp), bp);
		return 0;
	}

	protected abstract void Hit( TPlate plate, BoardPanel bp );
}

// A plate with a lava cake: each move's first hit fills the cake; full, it turns pieces.
public class LavaCakePlatePanel : PlatePanel<LavaCakePlatePanel.Info, LavaCakePlate>
{
	public class Info : PlateInfo
	{
	}

	public void SetAvailableDestroy( BoardPanel bp )
	{
		var plate = bp.GO == null ? null : bp.GO.GetComponent<LavaCakePlate>();
		if( plate != null ) plate.SetAvailableDestroy();
	}

	protected override void Hit( LavaCakePlate plate, BoardPanel bp ) { plate.DestroyPanel(bp, null); }
}

// A plate with a pancake fountain: each move's first hit gives a snow for the snow goal.
public class PancakeFountainPlatePanel : PlatePanel<PancakeFountainPlatePanel.Info, PancakeFountainPlate>
{
	public class Info : PlateInfo
	{
	}

	public void SetAvailableDestroy( BoardPanel bp )
	{
		var plate = bp.GO == null ? null : bp.GO.GetComponent<PancakeFountainPlate>();
		if( plate != null ) plate.SetAvailableDestroy();
	}

	protected override void Hit( PancakeFountainPlate plate, BoardPanel bp ) { plate.DestroyPanel(bp, null); }
}

// The yeti's cave: a 2x2 block of cells numbered by Index (the yeti stands at 0); nothing stands on it.
public class CavePanel : InfoPanel<CavePanel.Info>
{
	public class Info
	{
		public int	Index;
	}

	public override bool IsFillable( BoardPanel bp ) { return false; }
	public override bool IsSwitchable( BoardPanel bp ) { return false; }
	public override bool IsDestroyablePiece( BoardPanel bp ) { return false; }
}

// A jar takes the colour of the matches beside it and bursts when it is full.
public class JamJarPanel : PanelDefinition
{
	public override bool IsFillable( BoardPanel bp ) { return false; }
	public override bool IsSwitchable( BoardPanel bp ) { return false; }
	public override bool IsStealable( BoardPanel bp ) { return false; }
	public override bool IsDestroyablePiece( BoardPanel bp ) { return false; }

	public override void OnPanelCreate( BoardPanel bp )
	{
		bp.GO.GetComponent<JamJar>().Reset(bp.ColorIndex);
	}

	// A hit leaves the jar: it bursts only once filled, when the jam-jar pump breaks it.
	public override int OnPanelHit( BoardPanel bp, bool isByMatch, int colorIndex )
	{
		return bp.Durability < 0 ? destroyScore : 0;
	}

	// Shows the jar bursting, then calls onComplete.
	public void DestroyPanel( BoardPanel bp, Action onComplete )
	{
		var jar = bp.GO == null ? null : bp.GO.GetComponent<JamJar>();
		if( jar != null ) jar.ShowBlast();
		GM.StartCoroutine(Later(onComplete));
	}

	System.Collections.IEnumerator Later( Action onComplete )
	{
		yield return new WaitForSeconds(0.3f);
		onComplete();
	}
}

// A creator sits above the board's top: new pieces come out of it into the cell below.
public class CreatorPanel : PanelDefinition
{
	public override bool IsFillable( BoardPanel bp ) { return false; }
	public override bool IsSwitchable( BoardPanel bp ) { return false; }
	public override bool IsDestroyablePiece( BoardPanel bp ) { return false; }
}

public class CreatorSpiralPanel : CreatorPanel
{
}

public class CreatorPiecePanel : CreatorPanel
{
}

// A glass cell that makes, at the start, the piece its info's probabilities give.
public class CreatorPieceGlassPanel : InfoPanel<CreatorPieceGlassPanel.Info>
{
	public class Info
	{
		// Pairs of piece index and percent chance, then the colour (6: the piece's own).
		public int[]	PieceInfo;
	}

	public Dictionary<string, int> GetPieceInfo( Board bd )
	{
		var result = new Dictionary<string, int> { { "pieceIndex", 0 }, { "pieceColor", 6 } };
		var info = bd.Panel.info as Info;
		if( info == null || info.PieceInfo == null )
			return result;
		int roll = UnityEngine.Random.Range(0, 100), sum = 0;
		for( int i = 0 ; i + 1 < info.PieceInfo.Length ; i += 2 )
		{
			sum += info.PieceInfo[i + 1];
			if( roll < sum )
			{
				result["pieceIndex"] = info.PieceInfo[i];
				break;
			}
		}
		if( info.PieceInfo.Length % 2 == 1 )
			result["pieceColor"] = info.PieceInfo[info.PieceInfo.Length - 1];
		return result;
	}
}

/*
 * The belt component of a conveyor cell's object: its light shows a piece passing; Move turns the
 * belt by steps.
 */
public class Conveyor : MonoBehaviour
{
	public bool	IsLightIsOn { get; set; }
	public int	Steps { get; private set; }

	public void Move( int steps )
	{
		Steps += steps;
	}
}
