using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/*
 * Panels that cover a cell until hits break them: cages and locks hold their piece (it cannot swap
 * or fall, and hits break the cage first); snowmen, colour icing, cakes and pies fill the cell and
 * break by matches beside them (icing only by its colour's); factories make snowmen; the invisible
 * obstruction holds nothing and lets nothing through. Each counts what is left for its goal.
 */
public class HoldingPanel : PanelDefinition
{
	public override bool IsSwitchable( BoardPanel bp ) { return false; }
	public override bool IsStealable( BoardPanel bp ) { return false; }
	public override bool IsDestroyablePiece( BoardPanel bp ) { return false; }

	// How many boards hold a panel of kind T.
	public static int Count<T>() where T : PanelDefinition
	{
		int count = 0;
		if( JMFUtils.GM != null )
			foreach( Board bd in JMFUtils.GM.Boards )
				if( bd.PND is T ) count++;
		return count;
	}
}

public class CagePanel : HoldingPanel
{
	public static int TotalCount { get { return Count<CagePanel>(); } }

	public override int OnPanelHit( BoardPanel bp, bool isByMatch, int colorIndex )
	{
		int score = base.OnPanelHit(bp, isByMatch, colorIndex);
		if( bp.Durability < 0 )
			GM.StartCoroutine(Notify());
		return score;
	}

	System.Collections.IEnumerator Notify()
	{
		yield return null;
		JMFRelay.FireOnChangeRemainCage(TotalCount);
	}
}

public class LockedPanel : HoldingPanel
{
}

// A panel that fills its cell and breaks by matches beside it.
public class CoveringPanel : PanelDefinition
{
	public override bool IsFillable( BoardPanel bp ) { return false; }
	public override bool IsSwitchable( BoardPanel bp ) { return false; }
	public override bool IsStealable( BoardPanel bp ) { return false; }
	public override bool IsDestroyablePiece( BoardPanel bp ) { return false; }
	public override bool IsDestroyable( BoardPanel bp ) { return true; }
	public override bool IsSplashHitable( BoardPanel bp ) { return true; }
}

public class SnowmanPanel : CoveringPanel
{
	public static int TotalCount { get { return HoldingPanel.Count<SnowmanPanel>(); } }
	public static int DestroyedCount { get; private set; }
	public static bool IsCreatedThisTurn { get; set; }

	public static void ResetDestroyedCount()
	{
		DestroyedCount = 0;
	}

	// A snowman that grows (spread, made by a factory or left by a chocolate caramel) counts for the goal.
	public override void OnPanelCreate( BoardPanel bp )
	{
		JMFRelay.FireOnChangeRemainSnowman(TotalCount);
	}

	public override int OnPanelHit( BoardPanel bp, bool isByMatch, int colorIndex )
	{
		int score = base.OnPanelHit(bp, isByMatch, colorIndex);
		if( bp.Durability < 0 )
		{
			DestroyedCount++;
			JMFRelay.FireOnChangeRemainSnowman(TotalCount - 1);
		}
		return score;
	}
}

// Makes snowmen; it is not broken.
public class FactoryPanel : CoveringPanel
{
	public override bool IsDestroyable( BoardPanel bp ) { return false; }
	public override bool IsSplashHitable( BoardPanel bp ) { return false; }
	public override int OnPanelHit( BoardPanel bp, bool isByMatch, int colorIndex ) { return 0; }
}

public class ColorIcingPanel : CoveringPanel
{
	public static int TotalCount { get { return HoldingPanel.Count<ColorIcingPanel>(); } }

	public override int OnPanelHit( BoardPanel bp, bool isByMatch, int colorIndex )
	{
		if( colorIndex >= 0 && colorIndex != bp.ColorIndex )
			return 0;
		int score = base.OnPanelHit(bp, isByMatch, colorIndex);
		if( bp.Durability < 0 )
			JMFRelay.FireOnChangeRemainIcing(TotalCount - 1);
		return score;
	}
}

// A quarter of a 2x2 cake; the top-left quarter is a CakePanelA. Each hit on any quarter takes a
// layer of that quarter.
public class CakePanel : CoveringPanel
{
	// The other quarters of the cake whose top-left quarter is bp's board.
	public List<Board> GetOtherCakes( BoardPanel bp )
	{
		var cakes = new List<Board>();
		foreach( Board bd in new[] { GM[bp.Owner.X + 1, bp.Owner.Y], GM[bp.Owner.X, bp.Owner.Y - 1], GM[bp.Owner.X + 1, bp.Owner.Y - 1] } )
			if( bd != null && bd.PND is CakePanel && !(bd.PND is CakePanelA) ) cakes.Add(bd);
		return cakes;
	}

	public override int OnPanelHit( BoardPanel bp, bool isByMatch, int colorIndex )
	{
		int score = base.OnPanelHit(bp, isByMatch, colorIndex);
		GM.StartCoroutine(Notify());
		return score;
	}

	System.Collections.IEnumerator Notify()
	{
		yield return null;
		JMFRelay.FireOnChangeRemainCake(GM.CakeCount);
	}
}

public class CakePanelA : CakePanel
{
}

// A pie collects the colours of matches beside it (its info); with all of them it explodes.
public abstract class ColorPiePanel : CoveringPanel
{
	public abstract COLORPIE_TYPE Type { get; }

	int[] Colors { get { return Type == COLORPIE_TYPE.FIVE ? new[] { 0, 1, 2, 3, 5 } : new[] { 0, 1, 2, 3, 4, 5 }; } }

	public override void OnPanelCreate( BoardPanel bp )
	{
		if( !(bp.info is List<int>) )
			bp.info = new List<int>();
	}

	public bool IsExplodable( BoardPanel bp )
	{
		var got = bp.info as List<int>;
		foreach( int c in Colors )
			if( got == null || !got.Contains(c) ) return false;
		return true;
	}

	public override int OnPanelHit( BoardPanel bp, bool isByMatch, int colorIndex )
	{
		var got = bp.info as List<int>;
		if( colorIndex >= 0 && got != null && !got.Contains(colorIndex) )
		{
			got.Add(colorIndex);
			var pie = bp.GO == null ? null : bp.GO.GetComponent<ColorPie>();
			if( pie != null ) pie.SetColor(colorIndex);
		}
		return 0;
	}
}

public class InvisibleObstructionPanel : PanelDefinition
{
	public override bool IsFillable( BoardPanel bp ) { return false; }
	public override bool IsSwitchable( BoardPanel bp ) { return false; }
	public override bool IsStealable( BoardPanel bp ) { return false; }
	public override bool IsDestroyablePiece( BoardPanel bp ) { return false; }
}
