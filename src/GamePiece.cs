using System;
using UnityEngine;

/*
 * A piece on the board: its definition, colour and object. It belongs to one board at a time
 * (Owner); destroying it lets the definition score it and show its effect, then returns its object
 * to the pool.
 */
public class GamePiece
{
	public PieceDefinition	PD { get; private set; }
	public GameObject		GO { get; private set; }
	public int				ColorIndex { get; private set; }
	public int				FallBackTime { get; set; }

	Board owner;

	public Board Owner
	{
		get { return owner; }
		set
		{
			owner = value;
			if( GO != null && owner != null )
			{
				var tracker = GO.GetComponent<PieceTracker>();
				if( tracker != null )
					tracker.PT = owner.PT;
			}
		}
	}

	public Vector3 Position
	{
		get { return GO.transform.position; }
		set { GO.transform.position = value; }
	}

	public GamePiece( Board owner, PieceDefinition pd, int colorIndex )
	{
		this.owner	= owner;
		Reset(pd, colorIndex);
	}

	// Makes the piece one of another kind and colour, with a new object in place of its own.
	public void Reset( PieceDefinition pd, int colorIndex )
	{
		GameObject old = GO;
		PD			= pd;
		ColorIndex	= colorIndex;
		GO			= BMPool.GetItem(pd.GetMold(colorIndex).name, JMFUtils.GM.transform);
		if( GO.GetComponent<PieceTracker>() == null )
			GO.AddComponent<PieceTracker>();
		var block = GO.GetComponent<Block>();
		if( block != null )
			block.Owner = this;
		JMFUtils.autoScalePadded(GO);
		Owner = owner;
		GO.transform.localPosition = owner.LocalPosition + new Vector3(0f, 0f, -1f);
		pd.CreatePiece(this);
		BMPool.Abandon(old);
	}

	public bool IsMatchable()
	{
		return PD.isMatchable;
	}

	public bool IsDestroyable()
	{
		return PD.IsDestroyable(this);
	}

	// Takes the piece off the board: a special piece fires its power, a piece of a colour counts for
	// the level's jewels, the definition scores it and plays its effect, then the object goes back to
	// the pool. Returns the score.
	public int Destroy( bool isByMatch, bool showEffect, bool isSplash, int colorIndex, PieceDefinition hitPD = null )
	{
		PD.PerformPower(this);
		if( Owner != null && PD.isMatchable && colorIndex >= 0 )
			JMFUtils.GM.CollectJewel(Owner, PD, colorIndex);
		int score = PD.DestroyPiece(this, isByMatch);
		float effectTime = showEffect ? PD.ShowDestroyEffect(this, hitPD) : 0f;
		if( Owner != null && Owner.Piece == this )
			Owner.Piece = null;
		Release(effectTime * 0.5f);
		return score;
	}

	// Returns the object to the pool, after delay seconds.
	public void Release( float delay = 0f )
	{
		if( GO == null )
			return;
		GameObject go = GO;
		GO = null;
		if( delay <= 0f )
			BMPool.Abandon(go);
		else
			JMFUtils.GM.StartCoroutine(AbandonLater(go, delay));
	}

	static System.Collections.IEnumerator AbandonLater( GameObject go, float delay )
	{
		yield return new WaitForSeconds(delay);
		BMPool.Abandon(go);
	}
}
