using System.Collections.Generic;
using UnityEngine;

/*
 * The rules of one kind of piece, a component of the play scene's piece manager (the level data
 * numbers the kinds by their order there). It gives the object of each colour (molds), its scores,
 * whether it matches by colour, its match rule, its power when hit, its merges with other pieces and
 * when it may drop in. Subclasses override what differs.
 */
public class PieceDefinition : MonoBehaviour
{
	// The piece object of each colour; one mold serves every colour when only one is given.
	public GameObject[]	molds;
	public int			createScore;
	public int			destroyScore;
	public bool			isMatchable = true;
	public bool			hasMatchCondition;
	public bool			ignoreShuffle;

	protected GameManager GM
	{
		get { return JMFUtils.GM; }
	}

	public GameObject GetMold( int colorIndex )
	{
		return molds[Mathf.Clamp(colorIndex, 0, molds.Length - 1)];
	}

	// The colour a new piece of this kind takes.
	public virtual int GetColorIndex()
	{
		return GM.GetRandomColorIndex();
	}

	internal void CreatePiece( GamePiece gp )
	{
		OnPieceCreate(gp);
	}

	internal int DestroyPiece( GamePiece gp, bool isByMatch )
	{
		return OnPieceDestroy(gp, isByMatch);
	}

	internal void ClickPiece( GamePiece gp )
	{
		OnPieceClick(gp);
	}

	protected virtual void OnPieceCreate( GamePiece gp )
	{
	}

	protected virtual int OnPieceDestroy( GamePiece gp, bool isByMatch )
	{
		return destroyScore;
	}

	protected virtual void OnPieceClick( GamePiece gp )
	{
	}

	public virtual bool IsDestroyable( GamePiece gp )
	{
		return true;
	}

	// Plays the piece's destroy effect; returns how long it lasts.
	public virtual float ShowDestroyEffect( GamePiece gp, PieceDefinition hitPD )
	{
		return 0f;
	}

	// The power of a special piece when it is hit.
	public virtual void PerformPower( GamePiece gp )
	{
	}

	public virtual bool IsCombinable( GamePiece gp, GamePiece other )
	{
		return false;
	}

	// The power of two pieces swiped together; returns how long the board needs to settle.
	public virtual float PerformCombinationPower( Board from, Board to, GamePiece gp, GamePiece other )
	{
		return 0f;
	}

	// The boards a match of this kind takes from the row and column runs.
	public virtual List<Board> GetMatchedBoards( List<Board> linkX, List<Board> linkY )
	{
		return new List<Board>();
	}

	// Whether the runs through bd make this kind's match; the match's score comes out.
	public virtual bool Match( ref Board bd, List<Board> linkX, List<Board> linkY, out int score )
	{
		score = 0;
		return false;
	}

	// The kind that drops in at the point instead of a normal piece, or null.
	public virtual PieceDefinition GetSpawnableDefinition( Point pt )
	{
		return null;
	}

	public virtual bool CanSpawn()
	{
		return false;
	}

	public virtual bool CanSpawn( Point pt )
	{
		return CanSpawn();
	}

	public virtual bool IsChanceOfSpawn()
	{
		return false;
	}

	// Whether the board's piece shows no copy flying into a new special: it is a special itself.
	protected bool IsMergeEffect( Board bd )
	{
		return !(bd.PD is NormalPiece || bd.PD is ChameleonPiece);
	}

	// The board of the runs that holds a frog.
	protected Board FindFrogBoard( Board bd, List<Board> linkX, List<Board> linkY )
	{
		if( bd.PD is FrogPiece ) return bd;
		foreach( Board b in linkX ) if( b.PD is FrogPiece ) return b;
		foreach( Board b in linkY ) if( b.PD is FrogPiece ) return b;
		return null;
	}

	// A special piece is not made where the frog sits: the focus moves to another board of the runs.
	protected void SwapFrogPiece( ref Board bd, List<Board> linkX, List<Board> linkY )
	{
		SwapFocus(ref bd, linkX, linkY, b => b.PD is FrogPiece);
	}

	// Nor where a mystery piece sits.
	protected void SwapMysteryPiece( ref Board bd, List<Board> linkX, List<Board> linkY )
	{
		SwapFocus(ref bd, linkX, linkY, b => b.PD is MysteryPiece);
	}

	static void SwapFocus( ref Board bd, List<Board> linkX, List<Board> linkY, System.Predicate<Board> avoid )
	{
		if( !avoid(bd) )
			return;
		foreach( List<Board> link in new[] { linkX, linkY } )
		{
			int i = link.FindIndex(b => !avoid(b));
			if( i < 0 )
				continue;
			Board other = link[i];
			link[i] = bd;
			bd = other;
			return;
		}
	}
}
