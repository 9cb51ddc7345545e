using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * Pieces with a mechanic of their own: the time bomb counts down a move at a time (at zero the level
 * fails), the chameleon changes colour after each move, the mystery piece turns, when hit, into what
 * the level's probabilities give.
 */
public class TimeBombPiece : PieceDefinition
{
	void OnEnable()
	{
		JMFRelay.OnPlayerMove += OnPlayerMove;
	}

	void OnDisable()
	{
		JMFRelay.OnPlayerMove -= OnPlayerMove;
	}

	void OnPlayerMove()
	{
		foreach( Board bd in GM.Boards )
			if( bd.IsFilled && bd.PD == this && bd.Piece.FallBackTime > 0 )
				bd.Piece.FallBackTime--;
	}

	protected override void OnPieceCreate( GamePiece gp )
	{
		gp.FallBackTime = GM.CurrentLevel.defaultFallBackTime;
		JMFRelay.FireOnChangeRemainTimeBomb(TimeBomb.TotalCount);
	}
}

public class ChameleonPiece : PieceDefinition
{
	// The piece takes another colour; onComplete hears its board.
	public void Change( GamePiece gp, Action<Board> onComplete )
	{
		Board bd = gp.Owner;
		int color = GM.GetRandomColorIndex(gp.ColorIndex);
		bd.ResetPiece(this, color);
		onComplete(bd);
	}

	// A chameleon shows its colour.
	protected override void OnPieceCreate( GamePiece gp )
	{
		var chameleon = gp.GO.GetComponent<Chameleon>();
		if( chameleon != null )
			chameleon.ChangeColor(Mathf.Clamp(gp.ColorIndex, 0, chameleon.sprites.Length - 1));
	}

	// A chameleon taken off the board counts for the chameleon goal.
	protected override int OnPieceDestroy( GamePiece gp, bool isByMatch )
	{
		GM.CollectChameleon(gp.Owner);
		return destroyScore;
	}
}

public class MysteryPiece : PieceDefinition
{
	protected override int OnPieceDestroy( GamePiece gp, bool isByMatch )
	{
		int[] chances = GM.CurrentLevel.mysteryPieceConvertProbability;
		if( chances != null && chances.Length > 0 )
		{
			PieceDefinition pd = GM.PieceTypes[Pick(chances)];
			gp.Owner.ReplacePiece(pd, pd.isMatchable ? gp.ColorIndex : 0);
		}
		return destroyScore;
	}

	// A piece kind drawn by chances (a weight for each kind's number).
	public static int Pick( int[] chances )
	{
		int roll = UnityEngine.Random.Range(0, Math.Max(1, Sum(chances))), index = 0;
		for( int sum = chances[0] ; roll >= sum && index + 1 < chances.Length ; sum += chances[++index] ) { }
		return index;
	}

	static int Sum( int[] values )
	{
		int sum = 0;
		foreach( int v in values ) sum += v;
		return sum;
	}
}

/*
 * The frog on a frog piece: it eats the pieces matched with it, and once full it can be readied by a
 * tap to jump.
 */
public class Frog : MonoBehaviour
{
	public int	EatingCount { get; set; }

	public bool IsReadyToJump
	{
		get { return EatingCount >= JMFUtils.GM.GetPieceType<FrogPiece>().fillingCount; }
	}
}

/*
 * The time bomb on a time bomb piece: it shows the moves left (its piece's FallBackTime) and
 * explodes at zero. TotalCount is how many are on the board.
 */
public class TimeBomb : Block
{
	public tk2dTextMesh	countText;

	public static int TotalCount { get; private set; }

	public int FallBackTime
	{
		get { return Owner == null ? 0 : Owner.FallBackTime; }
		set { if( Owner != null ) Owner.FallBackTime = value; }
	}

	public bool Exploded { get; private set; }

	void OnEnable()
	{
		TotalCount++;
		Exploded = false;
	}

	void OnDisable()
	{
		TotalCount--;
		JMFRelay.FireOnChangeRemainTimeBomb(TotalCount);
	}

	void Update()
	{
		if( countText != null && countText.text != FallBackTime.ToString() )
		{
			countText.text = FallBackTime.ToString();
			countText.Commit();
		}
	}

	public void LargeExplosion()
	{
		Exploded = true;
		BMSoundHelper.Play("bomb");
	}

	public void SmallExplosion()
	{
		Exploded = true;
	}
}

/*
 * The spiral snow blocker's object; TotalCount is how many are on the board.
 */
public class SpiralSnow : Block
{
	public static int TotalCount { get; private set; }

	void OnEnable()
	{
		TotalCount++;
	}

	void OnDisable()
	{
		TotalCount--;
	}
}

// A yeti ball drops in on a yeti level in its columns, by its chance, while there are fewer than the
// level's maximum (always below the minimum); broken, it flies at the yeti and takes a point of health.
public class YetiBallPiece : PieceDefinition
{
	public override PieceDefinition GetSpawnableDefinition( Point pt )
	{
		Data.Level level = GM.CurrentLevel;
		if( !level.isYetiGame || level.yetiBallSpawnColumn == null || Array.IndexOf(level.yetiBallSpawnColumn, pt.X) < 0
			|| YetiBall.TotalCount >= level.maxYetiBallPieceCount )
			return null;
		return YetiBall.TotalCount < level.minYetiBallPieceCount || UnityEngine.Random.Range(0, 100) < level.yetiBallDropProbability ? this : null;
	}

	protected override int OnPieceDestroy( GamePiece gp, bool isByMatch )
	{
		var ball = BMPool.GetItem<YetiAttackBall>("YetiAttackBall", GM.transform);
		ball.transform.position = gp.GO.transform.position;
		ball.Play(gp.GO.transform.localScale, Mathf.Max(0, gp.ColorIndex));
		return destroyScore;
	}
}
