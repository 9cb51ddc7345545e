using System;
using UnityEngine;

/*
 * The rules of one kind of panel (the cell under a piece), a component of the play scene's panel
 * manager (the level data numbers the kinds by their order there). It gives the objects of its back
 * and front layers by durability, whether a piece may stand, fall, swap or be hit through it, and
 * what a hit on it does. A panel whose durability falls below zero turns into a basic panel.
 */
public class PanelDefinition : MonoBehaviour
{
	// The objects of the back and front layers, by durability (the last serves the higher ones).
	public GameObject[]	backMolds;
	public GameObject[]	frontMolds;
	public int			destroyScore;

	protected GameManager GM
	{
		get { return JMFUtils.GM; }
	}

	// The level's text for the panel, read into the kind's own info; null when it has none.
	public virtual object ConvertToPanelInfo( string panelInfo )
	{
		return null;
	}

	public virtual bool IsFillable( BoardPanel bp ) { return true; }
	public virtual bool IsSwitchable( BoardPanel bp ) { return true; }
	public virtual bool IsStealable( BoardPanel bp ) { return true; }
	public virtual bool IsDestroyablePiece( BoardPanel bp ) { return true; }
	public virtual bool IsDestroyable( BoardPanel bp ) { return false; }
	public virtual bool IsSplashHitable( BoardPanel bp ) { return false; }

	internal GameObject GetMold( GameObject[] molds, int durability )
	{
		if( molds == null || molds.Length == 0 )
			return null;
		return molds[Mathf.Clamp(durability, 0, molds.Length - 1)];
	}

	// Called when a board takes this panel.
	public virtual void OnPanelCreate( BoardPanel bp )
	{
	}

	// A hit takes one durability; below zero the panel is gone. Returns the score.
	public virtual int OnPanelHit( BoardPanel bp, bool isByMatch, int colorIndex )
	{
		bp.Durability--;
		return destroyScore;
	}
}

/*
 * The kind of panel most cells have: it holds a piece and lets everything through.
 */
public class BasicPanel : PanelDefinition
{
}

/*
 * No cell: nothing stands on it, pieces fall through it.
 */
public class EmptyPanel : PanelDefinition
{
	public override bool IsFillable( BoardPanel bp ) { return false; }
	public override bool IsSwitchable( BoardPanel bp ) { return false; }
	public override bool IsDestroyablePiece( BoardPanel bp ) { return false; }
}
