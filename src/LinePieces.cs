using System.Collections.Generic;
using UnityEngine;

/*
 * The line pieces and the bomb. A run of four in a row makes a horizontal piece, in a column a
 * vertical one; an L of two runs makes a bomb (a T or a cross makes an X piece first, a run of five a
 * rainbow). Hit, a line piece clears its row or column from itself outward, a bomb the cells within
 * two steps. Two of them swiped together clear more: line with line a row and a column, line with
 * bomb three rows and three columns, bomb with bomb the cells within four steps.
 */
public abstract class SpecialPiece : PieceDefinition
{
	public float	startDelay = 0.15f;
	public float	sequenceDelay = 0.05f;

	// Whether the runs make this kind: linkX and linkY hold the other boards of the row and column runs.
	protected abstract bool IsShape( List<Board> linkX, List<Board> linkY );

	public override List<Board> GetMatchedBoards( List<Board> linkX, List<Board> linkY )
	{
		var result = new List<Board>();
		if( IsShape(linkX, linkY) )
		{
			result.AddRange(linkX);
			result.AddRange(linkY);
		}
		return result;
	}

	public override bool Match( ref Board bd, List<Board> linkX, List<Board> linkY, out int score )
	{
		score = 0;
		if( !IsShape(linkX, linkY) )
			return false;
		SwapFrogPiece(ref bd, linkX, linkY);
		Board frogBd = FindFrogBoard(bd, linkX, linkY);
		if( frogBd != null )
			frogBd.Piece.GO.GetComponent<Frog>().EatingCount += linkX.Count + linkY.Count;
		SwapMysteryPiece(ref bd, linkX, linkY);
		Board focusBd = bd;
		int focusColorIndex = bd.ColorIndex;
		score = createScore + bd.Hit(true, true, () => focusBd.ResetPiece(this, focusColorIndex));
		return true;
	}

	protected override int OnPieceDestroy( GamePiece gp, bool isByMatch )
	{
		int score = destroyScore;
		if( gp.Owner.ShadedDurability >= 0 )
		{
			gp.Owner.ShadedDurability--;
			score += GM.shadedScore;
		}
		return score;
	}

	public override bool IsCombinable( GamePiece gp, GamePiece other )
	{
		return other.PD is HorizontalPiece || other.PD is VerticalPiece || other.PD is BombPiece;
	}

	public override float PerformCombinationPower( Board from, Board to, GamePiece gp, GamePiece other )
	{
		bool lineA = !(gp.PD is BombPiece), lineB = !(other.PD is BombPiece);
		from.RemovePiece(startDelay);
		to.RemovePiece(startDelay);
		BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash");
		if( lineA && lineB )
		{
			bc.ShowEffectCrossLineX(to.Position, to.ColorIndex);
			HitLines(to, 0);
			GM.CollectSpecialJewel(to, gp.PD, SJ_COMBINE_TYPE.LL);
		}
		else if( lineA || lineB )
		{
			bc.ShowEffectLineBomb(to.Position, to.ColorIndex);
			HitLines(to, 1);
			GM.CollectSpecialJewel(to, gp.PD, SJ_COMBINE_TYPE.LB);
		}
		else
		{
			bc.ShowEffectBomb(to.Position);
			HitAll(to.GetRhombusBoardsFromDistance(4), startDelay);
			GM.CollectSpecialJewel(to, gp.PD, SJ_COMBINE_TYPE.BB);
		}
		BMSoundHelper.Play("line");
		return startDelay + sequenceDelay * GameManager.WIDTH;
	}

	// Clears the row and the column through bd, and those within width of them.
	void HitLines( Board bd, int width )
	{
		for( int d = -width ; d <= width ; d++ )
		{
			Board row = GM[bd.X, bd.Y + d], col = GM[bd.X + d, bd.Y];
			if( row != null )
				HitLine(row, JMF_DIRECTION.LEFT, JMF_DIRECTION.RIGHT);
			if( col != null )
				HitLine(col, JMF_DIRECTION.UP, JMF_DIRECTION.DOWN);
		}
	}

	// Hits bd, then the boards both ways from it, one step at a time.
	protected void HitLine( Board bd, JMF_DIRECTION a, JMF_DIRECTION b )
	{
		if( bd.IsFilled || !bd.Panel.IsDestroyablePiece() )
			bd.Hit(startDelay, this);
		List<Board> one = bd.GetBoardsInDirection(a), other = bd.GetBoardsInDirection(b);
		for( int i = 0 ; i < Mathf.Max(one.Count, other.Count) ; i++ )
		{
			if( i < one.Count ) one[i].Hit(startDelay + sequenceDelay * (i + 1), this);
			if( i < other.Count ) other[i].Hit(startDelay + sequenceDelay * (i + 1), this);
		}
	}

	// A line piece going off: the boards both ways from it, one step at a time.
	protected void FireLine( GamePiece gp, JMF_DIRECTION a, JMF_DIRECTION b )
	{
		List<Board> one = gp.Owner.GetBoardsInDirection(a), other = gp.Owner.GetBoardsInDirection(b);
		for( int i = 0 ; i < one.Count ; i++ ) one[i].Hit(startDelay + sequenceDelay * i, this);
		for( int i = 0 ; i < other.Count ; i++ ) other[i].Hit(startDelay + sequenceDelay * i, this);
		GM.CollectSpecialJewel(gp.Owner, this, SJ_COMBINE_TYPE.L);
		BMSoundHelper.Play("line");
	}

	protected void HitAll( List<Board> boards, float delay )
	{
		foreach( Board bd in boards )
			bd.Hit(delay, this);
	}
}

public class HorizontalPiece : SpecialPiece
{
	protected override bool IsShape( List<Board> linkX, List<Board> linkY )
	{
		return linkX.Count == 3 && linkY.Count < 2;
	}

	public override void PerformPower( GamePiece gp )
	{
		BMPool.GetItem<BlockCrash>("BlockCrash").ShowEffectHorizontal(gp.Position, gp.ColorIndex);
		if( QuestHelper.Collect(true, QuestType.horizontalPeppermint, gp.ColorIndex) ) GM.QuestPoint(1, gp.Owner.PT);
		FireLine(gp, JMF_DIRECTION.LEFT, JMF_DIRECTION.RIGHT);
	}
}

public class VerticalPiece : SpecialPiece
{
	protected override bool IsShape( List<Board> linkX, List<Board> linkY )
	{
		return linkY.Count == 3 && linkX.Count < 2;
	}

	public override void PerformPower( GamePiece gp )
	{
		BMPool.GetItem<BlockCrash>("BlockCrash").ShowEffectVertical(gp.Position, gp.ColorIndex);
		FireLine(gp, JMF_DIRECTION.UP, JMF_DIRECTION.DOWN);
	}
}

public class BombPiece : SpecialPiece
{
	protected override bool IsShape( List<Board> linkX, List<Board> linkY )
	{
		return linkX.Count >= 2 && linkY.Count >= 2;
	}

	public override void PerformPower( GamePiece gp )
	{
		BMPool.GetItem<BlockCrash>("BlockCrash").ShowEffectBomb(gp.Position);
		HitAll(gp.Owner.GetRhombusBoardsFromDistance(2), startDelay);
		GM.CollectSpecialJewel(gp.Owner, this, SJ_COMBINE_TYPE.B);
		BMSoundHelper.Play("bomb");
	}
}
