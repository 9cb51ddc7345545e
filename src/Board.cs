using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * One cell of the 9x9 board: its panel, the piece on it, its shaded ice, its portal and its state
 * (stable, dropping, swapping, waiting for a destroy). Hits reach the piece through the panel, or the
 * panel itself. Empty cells take the piece above them (StealPiece): pieces fall through empty panels
 * and from the OUT side of a portal to its IN side; the top cells of each column make new pieces.
 */
public class Board
{
	public enum STATE { STABLE, DROP, SWAP, WAIT_DESTROY }

	// How fast a falling piece goes, in cells a second.
	const float DROP_SPEED = 12f;

	readonly GameManager	gm;
	GamePiece				piece;
	STATE					state = STATE.STABLE;

	public Point			PT { get; private set; }
	public Vector3			LocalPosition { get; private set; }
	public BoardPanel		Panel { get; private set; }
	public List<Board>		Neighbours { get; private set; }
	public Board			Top { get; private set; }
	public Board			Bottom { get; private set; }
	public Board			Left { get; private set; }
	public Board			Right { get; private set; }
	public bool				IsNeedMatchCheck { get; set; }
	public bool				IsNeedDropCheck { get; set; }
	public bool				IsStealed { get; set; }
	public PORTAL_TYPE		PortalType { get; private set; }
	public int				PortalIndex { get; private set; }

	int						shadedDurability;
	GameObject				portal, ice;

	// The layers of ice under the piece, less one (-1: none). A broken layer flies to the goal.
	public int ShadedDurability
	{
		get { return shadedDurability; }
		set
		{
			bool broken = value < shadedDurability && gm.State != JMF_GAMESTATE.PENDING;
			shadedDurability = value;
			ShowIce();
			if( broken )
				gm.AnimateGainShaded(this);
		}
	}

	// The ice shows under the piece while a layer is left.
	void ShowIce()
	{
		if( ice != null )
			BMPool.Abandon(ice);
		ice = null;
		if( shadedDurability < 0 )
			return;
		ice = BMPool.GetItem("Shaded1", gm.transform);
		JMFUtils.autoScale(ice);
		ice.transform.localPosition = LocalPosition + new Vector3(0f, 0f, 0.5f);
	}

	public Board( GameManager gm, Point pt, Vector3 localPosition )
	{
		this.gm			= gm;
		PT				= pt;
		LocalPosition	= localPosition;
		Panel			= new BoardPanel(this);
		Neighbours		= new List<Board>();
	}

	public int X { get { return PT.X; } }
	public int Y { get { return PT.Y; } }
	public Vector3 Position { get { return gm.transform.TransformPoint(LocalPosition); } }
	public PieceDefinition PD { get { return piece == null ? null : piece.PD; } }
	public PanelDefinition PND { get { return Panel.PND; } }
	public int ColorIndex { get { return piece == null ? -1 : piece.ColorIndex; } }
	public bool IsFilled { get { return piece != null; } }
	public bool IsStable { get { return state == STATE.STABLE; } }
	public bool IsPortal { get { return PortalType != PORTAL_TYPE.NONE; } }
	public bool IsMatchable { get { return piece != null && piece.IsMatchable() && state == STATE.STABLE; } }

	public GamePiece Piece
	{
		get { return piece; }
		set
		{
			piece = value;
			if( piece != null )
				piece.Owner = this;
		}
	}

	public STATE State
	{
		get { return state; }
		set
		{
			state = value;
			gm.OnChangeBoardState(this, value);
		}
	}

	public Board this[JMF_DIRECTION direction]
	{
		get
		{
			switch( direction )
			{
			case JMF_DIRECTION.UP:			return Top;
			case JMF_DIRECTION.DOWN:		return Bottom;
			case JMF_DIRECTION.LEFT:		return Left;
			case JMF_DIRECTION.RIGHT:		return Right;
			case JMF_DIRECTION.UPLEFT:		return gm[X - 1, Y + 1];
			case JMF_DIRECTION.UPRIGHT:		return gm[X + 1, Y + 1];
			case JMF_DIRECTION.DOWNLEFT:	return gm[X - 1, Y - 1];
			case JMF_DIRECTION.DOWNRIGHT:	return gm[X + 1, Y - 1];
			}
			return null;
		}
	}

	public void UpdateNeighbours()
	{
		Top		= gm[X, Y + 1];
		Bottom	= gm[X, Y - 1];
		Left	= gm[X - 1, Y];
		Right	= gm[X + 1, Y];
		Neighbours.Clear();
		foreach( Board bd in new[] { Top, Bottom, Left, Right } )
			if( bd != null ) Neighbours.Add(bd);
	}

	public JMF_DIRECTION GetNeighborDirection( Board other )
	{
		foreach( JMF_DIRECTION d in Enum.GetValues(typeof(JMF_DIRECTION)) )
			if( d != JMF_DIRECTION.NONE && this[d] == other ) return d;
		return JMF_DIRECTION.NONE;
	}

	#region Setup

	public void ResetBoard()
	{
		RemovePiece();
		Panel.Clear();
		if( portal != null )
			BMPool.Abandon(portal);
		portal				= null;
		shadedDurability	= -1;
		ShowIce();
		PortalType			= PORTAL_TYPE.NONE;
		PortalIndex			= 0;
		IsNeedMatchCheck	= false;
		IsNeedDropCheck		= false;
		IsStealed			= false;
		state				= STATE.STABLE;
	}

	// The portal shows at the edge the pieces pass: the bottom of its IN side, the top of its OUT side.
	public void SetupPortal( PORTAL_TYPE type, int index )
	{
		PortalType	= type;
		PortalIndex	= index;
		portal		= BMPool.GetItem("Portal", gm.transform);
		JMFUtils.autoScale(portal);
		portal.transform.localPosition = LocalPosition + new Vector3(0f, (type == PORTAL_TYPE.IN ? -0.5f : 0.5f) * gm.Size, -3f);
		portal.GetComponent<Portal>().SetSpriteRenderer(index);
	}

	public void ResetPanel( PanelDefinition pnd )
	{
		ResetPanel(pnd, 0, null, -1);
	}

	public void ResetPanel( PanelDefinition pnd, int durability, object info, int colorIndex )
	{
		Panel.Reset(pnd, durability, info, colorIndex);
	}

	// The piece here, or a new one, becomes one of the kind and colour: whoever holds the piece holds what it becomes.
	public GamePiece ResetPiece( PieceDefinition pd, int colorIndex )
	{
		if( piece == null ) Piece = new GamePiece(this, pd, colorIndex);
		else piece.Reset(pd, colorIndex);
		IsNeedMatchCheck = true;
		return piece;
	}

	// Takes the piece off the board with no score, with or without its destroy effect.
	public void RemovePiece( bool showEffect = false )
	{
		if( piece == null )
			return;
		if( showEffect )
			piece.PD.ShowDestroyEffect(piece, null);
		piece.Release();
		piece = null;
	}

	// A new piece of the kind and colour in place of the one here.
	public void ChangeColorPiece( PieceDefinition pd, int colorIndex )
	{
		ResetPiece(pd, colorIndex);
		State = STATE.STABLE;
	}

	// The piece turns into a glazed piece of its colour; onComplete hears the board.
	public void ChangeGlazedPiece( Action<Board> onComplete )
	{
		ResetPiece(gm.GetPieceType<GlazedPiece>(), ColorIndex);
		State = STATE.STABLE;
		if( onComplete != null )
			onComplete(this);
	}

	// A snowman of the durability grows here.
	public void CreateSnowMan( int durability )
	{
		ResetPanel(gm.GetPanelType<SnowmanPanel>(), durability, null, -1);
	}

	// A new piece takes the place of the one being destroyed here, before anything can drop in.
	public void ReplacePiece( PieceDefinition pd, int colorIndex )
	{
		Piece = new GamePiece(this, pd, colorIndex);
		IsNeedMatchCheck = true;
	}

	// The same, after delay seconds.
	public void RemovePiece( float delay )
	{
		GamePiece gp = piece;
		piece = null;
		if( gp != null )
			gp.Release(delay);
		IsNeedDropCheck = true;
	}

	#endregion

	#region Around

	// The boards from this one along the direction, nearest first, at most count of them.
	public List<Board> GetBoardsInDirection( JMF_DIRECTION direction, int count = GameManager.WIDTH )
	{
		var boards = new List<Board>();
		for( Board bd = this[direction] ; bd != null && boards.Count < count ; bd = bd[direction] )
			boards.Add(bd);
		return boards;
	}

	// The boards on the square ring at the distance around this one.
	public List<Board> GetBoardsFromDistance( int distance )
	{
		return GetBoardsFromArea(distance, distance);
	}

	// The boards whose square distance from this one lies from min to max.
	public List<Board> GetBoardsFromArea( int min, int max )
	{
		var boards = new List<Board>();
		foreach( Board bd in gm.Boards )
		{
			int d = Mathf.Max(Mathf.Abs(bd.X - X), Mathf.Abs(bd.Y - Y));
			if( d >= min && d <= max ) boards.Add(bd);
		}
		return boards;
	}

	// The boards within the distance counted in steps along rows and columns, this one left out.
	public List<Board> GetRhombusBoardsFromDistance( int distance )
	{
		var boards = new List<Board>();
		foreach( Board bd in gm.Boards )
		{
			int d = Mathf.Abs(bd.X - X) + Mathf.Abs(bd.Y - Y);
			if( d > 0 && d <= distance ) boards.Add(bd);
		}
		return boards;
	}

	#endregion

	#region Hit

	public int Hit()
	{
		return Hit(false, true, null, null);
	}

	public int Hit( bool isByMatch )
	{
		return Hit(isByMatch, true, null, null);
	}

	public int Hit( bool isByMatch, bool showEffect )
	{
		return Hit(isByMatch, showEffect, null, null);
	}

	public int Hit( bool isByMatch, bool showEffect, Action onComplete )
	{
		return Hit(isByMatch, showEffect, onComplete, null);
	}

	// The hit reaches the piece when the panel lets it through, else the panel. A special piece fires
	// its power. onComplete runs once the piece is gone. Returns the score.
	public int Hit( bool isByMatch, bool showEffect, Action onComplete, PieceDefinition hitPD )
	{
		int score = 0;
		if( !Panel.IsDestroyablePiece() || Panel.IsDestroyable() )
			score += Panel.Destroy(isByMatch, showEffect);
		else if( piece != null && state != STATE.WAIT_DESTROY && piece.IsDestroyable() )
		{
			GamePiece gp = piece;
			if( state == STATE.DROP )
			{
				// A piece hit on its way down ends its fall here.
				Holoville.HOTween.HOTween.Kill(gp.GO.transform);
				State = STATE.STABLE;
			}
			score += gp.Destroy(isByMatch, showEffect, false, gp.ColorIndex, hitPD);
			IsNeedDropCheck = true;
		}
		if( onComplete != null )
			onComplete();
		return score;
	}

	// The hit after delay seconds; the board waits for it.
	public void Hit( float delay )
	{
		Hit(delay, null, null);
	}

	public void Hit( float delay, PieceDefinition hitPD )
	{
		Hit(delay, null, hitPD);
	}

	public void Hit( float delay, Action onComplete )
	{
		Hit(delay, onComplete, null);
	}

	void Hit( float delay, Action onComplete, PieceDefinition hitPD )
	{
		if( state == STATE.STABLE )
			State = STATE.WAIT_DESTROY;
		gm.StartCoroutine(CoHit(delay, onComplete, hitPD));
	}

	IEnumerator CoHit( float delay, Action onComplete, PieceDefinition hitPD )
	{
		yield return new WaitForSeconds(delay);
		if( state == STATE.WAIT_DESTROY )
			State = STATE.STABLE;
		int color = ColorIndex;
		int score = Hit(false, true, onComplete, hitPD);
		if( score > 0 )
			gm.IncreaseScore(score, PT, color < 0 ? 6 : color);
	}

	// A match beside this board: panels that break by a neighbour's match take the hit.
	// A blocker standing there breaks too.
	public void SplashHit( int matchColorIndex )
	{
		int score = 0;
		if( Panel.PND.IsSplashHitable(Panel) )
			score = Panel.Destroy(true, true, matchColorIndex);
		else if( PD is BlockerPiece && IsStable )
			score = Hit(true);
		if( score > 0 )
			gm.IncreaseScore(score, PT, matchColorIndex);
	}

	#endregion

	#region Drop

	// The board a piece falls from into this one: the one above, through empty panels, or the IN
	// side of the portal whose OUT side this is.
	Board Source
	{
		get
		{
			Board from = PortalType == PORTAL_TYPE.OUT ? gm.GetPortalOfTheOtherSide(this) : Top;
			while( from != null && from.PND is EmptyPanel )
				from = from.Top;
			return from;
		}
	}

	// Fills this board, then the ones above it, from the boards above (or makes a new piece at the top
	// of the column).
	public void StealPiece( bool isCreatePieceInEmpty )
	{
		if( IsStealed )
			return;
		IsStealed = true;
		if( IsFilled || !Panel.IsFillable() )
			IsNeedDropCheck = false;
		else if( state == STATE.STABLE )
		{
			Board from = Source;
			if( from == null || from.PND is CreatorPanel )
				Spawn(from);
			else if( from.IsFilled && from.state == STATE.STABLE && from.Panel.IsStealable() && from.Panel.IsSwitchable() )
				Fall(from);
			else if( isCreatePieceInEmpty && !from.Panel.IsFillable() && !from.IsFilled )
				Spawn(null);
		}
		Board up = PortalType == PORTAL_TYPE.OUT ? gm.GetPortalOfTheOtherSide(this) : Top;
		if( up != null )
			up.StealPiece(isCreatePieceInEmpty);
	}

	// A new piece at the top of the column, or out of the creator above: a piece creator gives a kind
	// by the level's chances, and spiral snow comes out of spiral creators where the level has them.
	void Spawn( Board creator )
	{
		PieceDefinition pd = gm.GetPieceType<NormalPiece>();
		int[] chances = gm.CurrentLevel.stealPieceConvertProbability;
		if( creator != null )
		{
			var handle = creator.Panel.GO == null ? null : creator.Panel.GO.GetComponent<Creator>();
			if( handle != null ) handle.Spin();
		}
		bool picked = creator != null && creator.PND is CreatorPiecePanel && chances != null && chances.Length > 0;
		bool spiralCreator = creator != null && creator.PND is CreatorSpiralPanel;
		if( picked )
			pd = gm.PieceTypes[MysteryPiece.Pick(chances)];
		else foreach( PieceDefinition type in gm.PieceTypes )
		{
			if( type is SpiralSnowPiece && ((SpiralSnowPiece)type).HasCreatorSpiralPanel && !spiralCreator )
				continue;
			PieceDefinition spawnable = type.GetSpawnableDefinition(PT);
			if( spawnable != null && !(spawnable is NormalPiece) )
			{
				pd = spawnable;
				break;
			}
		}
		Piece = new GamePiece(this, pd, pd is NormalPiece || (picked && pd.isMatchable) ? gm.GetRandomColorIndex() : pd.GetColorIndex());
		piece.GO.transform.localPosition = LocalPosition + new Vector3(0f, gm.Size, -1f);
		Drop(1);
	}

	void Fall( Board from )
	{
		GamePiece gp = from.piece;
		from.piece = null;
		from.IsNeedDropCheck = false;
		Piece = gp;
		Drop(Mathf.Max(1, from.Y - Y));
	}

	void Drop( int cells )
	{
		State = STATE.DROP;
		IsNeedDropCheck = false;
		float time = cells / DROP_SPEED;
		var parms = new Holoville.HOTween.TweenParms().Prop("localPosition", LocalPosition + new Vector3(0f, 0f, -1f))
			.Ease(Holoville.HOTween.EaseType.EaseInQuad).OnComplete(() =>
		{
			State = STATE.STABLE;
			IsNeedMatchCheck = true;
		});
		Holoville.HOTween.HOTween.To(piece.GO.transform, time, parms);
	}

	// The top fillable board of each column: where new pieces come in.
	public List<Board> GetSpawnableTopBoards()
	{
		var tops = new List<Board>();
		foreach( Board bd in gm.Boards )
		{
			if( !bd.Panel.IsFillable() || bd.PortalType == PORTAL_TYPE.OUT )
				continue;
			Board from = bd.Source;
			if( from == null )
				tops.Add(bd);
		}
		return tops;
	}

	// Boards still falling are set down where they are going.
	public void InitDroppingBoards()
	{
		foreach( Board bd in gm.Boards )
			if( bd.state == STATE.DROP && bd.piece != null )
			{
				Holoville.HOTween.HOTween.Complete(bd.piece.GO.transform);
				bd.State = STATE.STABLE;
				bd.IsNeedMatchCheck = true;
			}
	}

	// The same when the drop has gone on too long.
	public void RegenDroppingBoards()
	{
		InitDroppingBoards();
	}

	// How many of the spawnable top boards are empty.
	public int GetFloatingColumnCount( List<Board> spawnableTopBoards )
	{
		int count = 0;
		foreach( Board bd in spawnableTopBoards )
			if( !bd.IsFilled ) count++;
		return count;
	}

	// An empty fillable board that nothing can fall into (the board above holds its piece or takes
	// none) gets a new piece where it is.
	public void RegenPiece()
	{
		if( IsFilled || !Panel.IsFillable() || state != STATE.STABLE )
			return;
		if( Source != null && Source.Panel.IsFillable() && Source.Panel.IsStealable() )
			return;
		ResetPiece(gm.GetPieceType<NormalPiece>(), gm.GetRandomColorIndex());
	}

	#endregion
}
