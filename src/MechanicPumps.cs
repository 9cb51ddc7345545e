/*
 * Runs a chain of board-mechanic phases: pies, time bombs, snowmen, colour changers, switches,
 * conveyors, chameleons and jumping penguins. Each pump's Next() returns the pump to run next, and
 * returning this asks the caller to call it again. Most pumps count animations they start in a
 * counter that completion callbacks decrement, and set a flag so the call after the counter
 * reaches zero moves on. ResetPump clears that state, and for pies, switches and conveyors it
 * rebuilds the boards cached from GM.Boards, so it must run before Next when the board layout
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;

using PriveLio.Diagnostics;
using Holoville.HOTween;

/// <summary>
/// Explodes at most one pie per call and sends the turn through GM.dropPump after each explosion.
/// </summary>
public class PiePump : GamePump
{
	/// <summary>
	/// Number of destroy and hit callbacks still pending from PerformPower; while above zero, Next
	/// returns this.
	/// </summary>
	private int explodeCount;
	/// <summary>
	/// Set when a pie was chosen, so the first call after its animations finish goes to GM.dropPump
	/// instead of rechecking pies.
	/// </summary>
	private bool exploded;
	/// <summary>
	/// Boards with a ColorPiePanel, gathered by ResetPump; a pie is removed from here once it
	/// explodes so it is never collected twice.
	/// </summary>
	private List<Board> pies = new List<Board>();
	/// <summary>
	/// Pies chosen in the current call; holds zero or one board because the search stops at the
	/// first match.
	/// </summary>
	private List<Board> explodePies = new List<Board>();

	public override PUMP_STATE State { get { return PUMP_STATE.PIE; } }

	public override GamePump Next()
	{
		if (explodeCount > 0)
		{
			return this;
		}
		else if (exploded)
		{
			exploded = false;
			return GM.dropPump;
		}

		// Only the first explodable pie is taken; any others stay in pies and are rechecked on a
		// later call.
		explodePies.Clear();
		for (int i = 0; i < pies.Count; i++)
		{
			if ((pies[i].PND as ColorPiePanel).IsExplodable(pies[i].Panel))
			{
				explodePies.Add(pies[i]);
				exploded = true;
				GM.CollectPie(pies[i]);
				GM.IncreaseScore(pies[i].PND.destroyScore, pies[i].PT, 6);
				pies.RemoveAt(i);
				--i;
				break;
			}
		}

		if (exploded)
		{
			// PerformPower raises explodeCount, so returning this makes the next calls wait at the
			// top of Next until every callback has fired.
			this.PerformPower();
			return this;
		}
		else if (GM.PlayMoved)
		{
			GM.PlayMoved = false;
			return GM.timebombPump;
		}

		return GetNextPhaseOfEnd();
	}

	/// <summary>
	/// Clears the counters and rebuilds the pie list from every board whose panel definition is a
	/// ColorPiePanel.
	/// </summary>
	public override void ResetPump()
	{
		explodeCount = 0;
		exploded = false;

		pies.Clear();
		explodePies.Clear();
		foreach (Board board in GM.Boards)
		{
			if (board.PND is ColorPiePanel)
			{
				pies.Add(board);
			}
		}
	}

	/// <summary>
	/// Destroys the chosen pies, then hits the boards around them ring by ring for distances 1
	/// through 8. The value passed to Hit grows with distance, 0.05 at ring 1 and 0.4 at ring 8.
	/// boards records every board already handled, so each board is hit at most once, and pie
	/// boards are never hit.
	/// </summary>
	private void PerformPower()
	{
		List<Board> boards = new List<Board>();

		boards.AddRange(explodePies);
		for (int i = 0; i < explodePies.Count; ++i)
		{
			++explodeCount;
			// Durability is set to -1 before Destroy; each destroy adds one to explodeCount and
			// its callback removes it.
			explodePies[i].Panel.Durability = -1;
			explodePies[i].Panel.Destroy(false, true, -1, (success) =>
			{
				--explodeCount;
			});
		}
		
		for (int distance = 1; distance < 9; ++distance)
		{
			for (int i = 0; i < explodePies.Count; ++i)
			{
				List<Board> tmpBoards = new List<Board>();
				
				List<Board> boardsByDistance = explodePies[i].GetBoardsFromDistance(distance);
				for (int j = 0; j < boardsByDistance.Count; j++)
				{
					if (boards.Contains(boardsByDistance[j]))
					{
						continue;
					}
					
					if (boardsByDistance[j].PND is ColorPiePanel)
					{
						continue;
					}
					
					tmpBoards.Add(boardsByDistance[j]);
				}
				
				for (int j = 0; j < tmpBoards.Count; j++)
				{
					++explodeCount;
					tmpBoards[j].Hit(0.05f * distance, () =>
					{
						--explodeCount;
					});
				}
				
				// The whole ring is marked, pies included, so nearer rings of one pie shield those
				// boards from a farther ring of another.
				boards.AddRange(boardsByDistance);
			}
		}
	}
}

/// <summary>
/// Sets GM.ExplodedBomb to whether any filled board holds a TimeBombPiece whose FallBackTime has
/// reached zero or below, then always moves on to the snowman phase.
/// </summary>
public class TimebombPump : GamePump
{
	public override PUMP_STATE State { get { return PUMP_STATE.TIMEBOMB; } }

	public override GamePump Next()
	{
		// Cleared first so the flag reflects only this pass; the loop stops at the first expired
		// bomb.
		GM.ExplodedBomb = false;
		foreach (Board bd in GM.Boards)
		{
			if (!bd.IsFilled)
			{
				continue;
			}
			
			if (!(bd.PD is TimeBombPiece))
			{
				continue;
			}
			
			if (bd.Piece.FallBackTime > 0)
			{
				continue;
			}
			
			GM.ExplodedBomb = true;
			break;
		}

		return GM.snowmanPump;
	}
}

/// <summary>
/// Grows one new snowman per turn, but only when no snowman was created this turn and none was
/// destroyed. Candidates are the plain neighbours of snowmen and factories, and one is picked with
/// BMTool.Rand.
/// </summary>
public class SnowmanPump : GamePump
{
	public override PUMP_STATE State { get { return PUMP_STATE.SNOWMAN; } }

	public override GamePump Next()
	{
		// Either condition skips growth; both counters are reset so the next turn can grow again.
		if (SnowmanPanel.IsCreatedThisTurn || SnowmanPanel.DestroyedCount > 0)
		{
			SnowmanPanel.ResetDestroyedCount();
			SnowmanPanel.IsCreatedThisTurn = false;
			return GM.colorChangerPump;
		}

		List<Board> boardSnowmen = GM.GetBoards<SnowmanPanel>();
		List<Board> boardFactories = GM.GetBoards<FactoryPanel>();
		Dictionary<Board, int> boardDurability = new Dictionary<Board, int>();

		for (int i = 0; i < boardSnowmen.Count; ++i)
		{
			List<Board> boards = GetProliferatableBoards(boardSnowmen[i]);
			for (int j = 0; j < boards.Count; ++j)
			{
				// The first source to claim a board keeps it. Snowmen are scanned before
				// factories, so a board beside both takes the snowman's durability rather than 0.
				if (boardDurability.ContainsKey(boards[j]))
				{
					continue;
				}
				boardDurability.Add(boards[j], boardSnowmen[i].Panel.Durability);
			}
		}

		for (int i = 0; i < boardFactories.Count; ++i)
		{
			List<Board> boards = GetProliferatableBoards(boardFactories[i]);
			for (int j = 0; j < boards.Count; ++j)
			{
				if (boardDurability.ContainsKey(boards[j]))
				{
					continue;
				}
				// Boards next to a factory get a durability of 0 for the new snowman.
				boardDurability.Add(boards[j], 0);
			}
		}

		if (boardDurability.Keys.Count > 0)
		{
			List<Board> boards = new List<Board>(boardDurability.Keys);
			int r = PriveLio.BMTool.Rand(0, boards.Count);
			// The chosen board's piece is removed before the snowman is created on it, with the
			// durability recorded for that board.
			boards[r].RemovePiece();
			boards[r].CreateSnowMan(boardDurability[boards[r]]);
            BMSoundHelper.Play("snowbaby");
		}
		SnowmanPanel.ResetDestroyedCount();

		return GM.colorChangerPump;
	}

	/// <summary>
	/// Returns the orthogonal neighbours, in the order top, bottom, left, right, that
	/// IsProliferatableBoard accepts.
	/// </summary>
	private List<Board> GetProliferatableBoards(Board bd)
	{
		Debugger.Assert(!(bd == null), "GameManager.GetProliferatableBoards : Board is null.");					
		Debugger.Assert(bd.PND is SnowmanPanel || bd.PND is FactoryPanel, "GameManager.GetProliferatableBoards : Board is not Snowman.");					

		List<Board> boards = new List<Board>();
		if (IsProliferatableBoard(bd.Top))
		{
			boards.Add(bd.Top);
		}
		if (IsProliferatableBoard(bd.Bottom))
		{
			boards.Add(bd.Bottom);
		}
		if (IsProliferatableBoard(bd.Left))
		{
			boards.Add(bd.Left);
		}
		if (IsProliferatableBoard(bd.Right))
		{
			boards.Add(bd.Right);
		}

		return boards;
	}

	/// <summary>
	/// A neighbour qualifies only if it exists, has a BasicPanel and holds a NormalPiece; a null
	/// neighbour lies beyond the board edge.
	/// </summary>
	private bool IsProliferatableBoard(Board bd)
	{
		if (bd == null)
		{
			return false;
		}
		
		if (!(bd.PND is BasicPanel))
		{
			return false;
		}
		
		if (!(bd.PD is NormalPiece))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// IsCreatedThisTurn is set to true, so the first Next after a reset skips growth.
	/// </summary>
	public override void ResetPump()
	{
		SnowmanPanel.ResetDestroyedCount();
		SnowmanPanel.IsCreatedThisTurn = true;
	}
}

/// <summary>
/// Once all boards are stable, gives every filled colour changer board a random piece colour and
/// then moves on to the switch phase.
/// </summary>
public class ColorChangerPump : GamePump
{
	private int transformCount;
	private bool transformed;

	public override PUMP_STATE State { get { return PUMP_STATE.COLORCHANGER; } }

	public override GamePump Next()
	{
		if (transformCount > 0)
		{
			return this;
		}
		else if (transformed)
		{
			transformed = false;
			return GM.switchPump;
		}
		else if (!GM.IsAllBoardStable)
		{
			return this;
		}

		foreach (Board bd in GM.Boards)
		{
			if (!(bd.PND is ColorChangerPanel))
			{
				continue;
			}

			if (!bd.IsFilled)
			{
				continue;
			}
			
			if (bd.PD == null)
			{
				continue;
			}
			
			// Pieces with a negative colour index are left unchanged.
			if (bd.Piece.ColorIndex < 0)
			{
				continue;
			}

			// The board is put in SWAP state while its piece gets the colour from
			// GM.GetRandomColorIndex, and IsNeedMatchCheck is set so the new colour is checked for
			// matches.
			bd.State = Board.STATE.SWAP;
			transformCount++;
			int color = GM.GetRandomColorIndex();
			bd.ChangeColorPiece(bd.PD, color);
			transformCount--;
			bd.IsNeedMatchCheck = true;
		}

		if (transformCount > 0)
		{
			transformed = true;
			return this;
		}

		return GM.switchPump;
	}

	public override void ResetPump()
	{
		transformCount = 0;
		transformed = false;
	}
}

/// <summary>
/// Rotates pieces one step along each group of switch panels, waits for the animations, then moves
/// on to the conveyor phase.
/// </summary>
public class SwitchPump : GamePump
{
	/// <summary>
	/// Group index mapped to that group's boards, sorted by each panel's GetIndex; filled by
	/// ResetPump.
	/// </summary>
	Dictionary<int, List<Board>> switchGroups = new Dictionary<int, List<Board>>();

	private int moveCount;
	private bool moved;

	public override PUMP_STATE State { get { return PUMP_STATE.SWITCH; } }

	public override GamePump Next()
	{
		if (moveCount > 0)
		{
			return this;
		}
		else if (moved)
		{
			moved = false;
			return GM.conveyorPump;
		}

		if (switchGroups.Count <= 0)
		{
			return GM.conveyorPump;
		}
		else if (!GM.IsAllBoardStable)
		{
			return this;
		}

		// Every group is rotated in the same call.
		List<int> keys = new List<int>(switchGroups.Keys);
		int key = keys[0];
		while (keys.Count > 0)
		{
			key = keys[0];
			keys.Remove(key);

			List<Board> boards = switchGroups[key];
			// Board i receives the piece of board i-1, and the first board receives the last
			// board's piece. With boards A, B, C holding a, b, c, the result is A=c, B=a, C=b. The
			// pieces are read here, before any move, because each assignment happens only in a
			// tween callback.
			GamePiece piece = boards[boards.Count-1].Piece;
			for (int i = 1, cnt = boards.Count; i < cnt; ++i)
			{
				moveCount++;
				MovePieceToBoardCenter(boards[i], boards[i-1].Piece);
			}
			moveCount++;
			MovePieceToBoardCenter(boards[0], piece);
		}

		if (moveCount > 0)
		{
			moved = true;
			return this;
		}

		return GM.conveyorPump;
	}

	public override void ResetPump()
	{
		moveCount = 0;
		moved = false;
		switchGroups.Clear();
		UpdateSwitchGroups();
	}

	/// <summary>
	/// Groups switch boards by GetGroupIndex, then orders each group by GetIndex with a pairwise
	/// exchange sort, ascending.
	/// </summary>
	private void UpdateSwitchGroups()
	{
		foreach (Board board in GM.Boards)
		{
			if (!(board.PND is SwitchPanel))
			{
				continue;
			}

			int group = (board.PND as SwitchPanel).GetGroupIndex(board.Panel);
			List<Board> boards = null;
			if (switchGroups.ContainsKey(group))
			{
				boards = switchGroups[group];
			}
			else
			{
				boards = new List<Board>();
				switchGroups.Add(group, boards);
			}
			boards.Add(board);
		}

		List<int> keys = new List<int>(switchGroups.Keys);
		while (keys.Count > 0)
		{
			int key = keys[0];
			keys.Remove(key);
			List<Board> boards = switchGroups[key];
			for (int i = 0, cnt = boards.Count - 1; i < cnt; ++i)
			{
				for (int j = i + 1, cnt2 = boards.Count; j < cnt2; ++j)
				{
					int a = (boards[i].PND as SwitchPanel).GetIndex(boards[i].Panel);
					int b = (boards[j].PND as SwitchPanel).GetIndex(boards[j].Panel);
					if (a > b)
					{
						Board tmp = boards[i];
						boards[i] = boards[j];
						boards[j] = tmp;
					}
				}
			}
		}
	}

	/// <summary>
	/// Shrinks the board's current piece to 0.01 scale over 0.3 seconds. A 0.3 second sequence then
	/// assigns fromPiece, places it at the board position and scales it back to its GetScaleRatio
	/// size over another 0.3 seconds. moveCount drops, and the board becomes stable with match and
	/// drop checks set, only at the end of this second sequence.
	/// </summary>
	private void MovePieceToBoardCenter(Board bd, GamePiece fromPiece)
	{
		if (bd.Piece != null && bd.Piece.GO != null)
		{
			Sequence sequence = new Sequence();
			sequence.Insert(0, bd.Piece.GO.Round());
			TweenParms parms = new TweenParms().Prop("localScale", new Vector3(0.01f, 0.01f, 0.01f)).Ease(EaseType.Linear);
			sequence.Insert(0, HOTween.To(bd.Piece.GO.transform, 0.3f, parms));
			sequence.Play();
		}

		Sequence seq = new Sequence(new SequenceParms().OnComplete(() =>
		                                                         {
			// 조각을 가져와서
			bd.Piece = fromPiece;
			// 스케일업된 조각의 모습을 보여준다
			Sequence s = new Sequence(new SequenceParms().OnComplete(() =>
				                                                   {
				bd.IsNeedMatchCheck = true;
				bd.IsNeedDropCheck = true;
				bd.State = Board.STATE.STABLE;
				moveCount--;
			}));
			if (bd.Piece != null && bd.Piece.GO != null)
			{
				bd.Piece.GO.transform.position = bd.Position;
				s.Insert(0, bd.Piece.GO.Round());
				float ratio = JMFUtils.GetScaleRatio(bd.Piece.GO);
				TweenParms parms = new TweenParms().Prop("localScale", Vector3.one * ratio).Ease(EaseType.Linear);
				s.Insert(0, HOTween.To(bd.Piece.GO.transform, 0.3f, parms));
			}
			else
			{
				s.AppendInterval(0.3f);
			}
			s.Play();
		}));
		seq.AppendInterval(0.3f);
		seq.Play();
	}
}

/// <summary>
/// Moves pieces one step along every conveyor chain, carries pieces between chains joined by
/// matching portal indices, and removes pieces that leave at END boards.
/// </summary>
public class ConveyorPump : GamePump
{
	/// <summary>
	/// First board of each chain mapped to the chain's boards in travel order; built by
	/// UpdateConveyors.
	/// </summary>
	Dictionary<Board, List<Board>> conveyors = new Dictionary<Board, List<Board>>();

	private int moveCount;
	private bool moved;

	public override PUMP_STATE State { get { return PUMP_STATE.CONVEYOR; } }

	public override GamePump Next()
	{
		if (moveCount > 0)
		{
			return this;
		}
		else if (moved)
		{
			moved = false;
			return GM.chameleonPump;
		}

		if (conveyors.Count <= 0)
		{
			return GM.chameleonPump;
		}
		else if (!GM.IsAllBoardStable)
		{
			return this;
		}

		// Start부터 위치시키자;
		List<Board> keys = new List<Board>(conveyors.Keys);
		// key is cleared after each chain is taken, so the next chain is the first remaining key
		// unless a portal search below sets key to the linked chain.
		Board key = keys[0];
		GamePiece lastPiece = null;
		// lastPiece keeps the last piece of the first chain in a run of linked chains, so a final
		// INOUT start with no remaining partner can close the loop; it is reset once used.
		bool hasFirst = false;
		while (keys.Count > 0)
		{
			GamePiece centerPiece = null;
			if (key == null)
			{
				key = keys[0];
			}
			keys.Remove(key);
			List<Board> boards = conveyors[key];
			key = null;
			// The chain is walked from its end back to its start, so each board takes its
			// predecessor's piece before that predecessor is overwritten.
			for (int i = boards.Count - 1; i >= 0; --i)
			{
				Board bd = boards[i];
				Board prev = (bd.PND as ConveyorPanel).GetPrev(bd);
				ConveyorPanel.Info info = bd.Panel.info as ConveyorPanel.Info;

				if (i == 0)
				{
					if (info.Type == ConveyorPanel.TYPE.INOUT)
					{
						// Portal index 0 feeds the chain from its own end piece, which was saved
						// in centerPiece when the last board was handled.
						if (info.PortalIndex == 0)
						{
							Vector3 inPosition = (bd.Panel.PND as ConveyorPanel).GetInPosition(bd);
							if (centerPiece != null && centerPiece.PD != null)
							{
								// A new GamePiece is built from the source's definition, colour
								// and FallBackTime. It starts at the panel's in position at z -3,
								// and the back panel's light is switched on.
								bd.Piece = new GamePiece(bd, centerPiece.PD, centerPiece.ColorIndex);
								bd.Piece.FallBackTime = centerPiece.FallBackTime;
								bd.Piece.Position = inPosition;
								var pos = bd.Piece.GO.transform.localPosition;
								pos.z = -3f;
								bd.Piece.GO.transform.localPosition = pos;
								bd.Panel[BoardPanel.TYPE.BACK].GetComponent<Conveyor>().IsLightIsOn = true;

							}
							else
							{
								bd.Piece = null;
							}
							lastPiece = null;
							hasFirst = false;
						}
						else
						{
							Board b = null;
							// Searches the remaining chains for one whose last board has the same
							// portal index. That chain becomes the next key, so its end piece is
							// copied here before that chain is itself processed.
							for (int j = 0, cnt = keys.Count; j < cnt; ++j)
							{
								List<Board> tmpBoards = conveyors[keys[j]];
								b = tmpBoards[tmpBoards.Count - 1];
								ConveyorPanel.Info tmpInfo = b.Panel.info as ConveyorPanel.Info;
								if (tmpInfo.PortalIndex == info.PortalIndex)
								{
									key = keys[j];
									break;
								}
								b = null;
							}

							if (b != null)
							{
								Vector3 inPosition = (bd.Panel.PND as ConveyorPanel).GetInPosition(bd);
								if (b.Piece != null && b.Piece.PD != null)
								{
									bd.Piece = new GamePiece(bd, b.Piece.PD, b.Piece.ColorIndex);
									bd.Piece.FallBackTime = b.Piece.FallBackTime;
									bd.Piece.Position = inPosition;
									var pos = bd.Piece.GO.transform.localPosition;
									pos.z = -3f;
									bd.Piece.GO.transform.localPosition = pos;
									bd.Panel[BoardPanel.TYPE.BACK].GetComponent<Conveyor>().IsLightIsOn = true;
								}
								else
								{
									bd.Piece = null;
								}
							}
							else
							{
								if (lastPiece != null)
								{
									Vector3 inPosition = (bd.Panel.PND as ConveyorPanel).GetInPosition(bd);
									if (lastPiece != null && lastPiece.PD != null)
									{
										bd.Piece = new GamePiece(bd, lastPiece.PD, lastPiece.ColorIndex);
										bd.Piece.FallBackTime = lastPiece.FallBackTime;
										bd.Piece.Position = inPosition;
										var pos = bd.Piece.GO.transform.localPosition;
										pos.z = -3f;
										bd.Piece.GO.transform.localPosition = pos;
										bd.Panel[BoardPanel.TYPE.BACK].GetComponent<Conveyor>().IsLightIsOn = true;
									}
									else
									{
										bd.Piece = null;
									}
									lastPiece = null;
									hasFirst = false;
								}
								else
								{
									bd.Piece = null;
								}
							}
						}
					}
					else
					{
						// A start that is not INOUT receives this chain's own end piece directly.
						bd.Piece = centerPiece;
						lastPiece = null;
						hasFirst = false;
					}

				}
				else if (i == boards.Count - 1)
				{
					centerPiece = bd.Piece;
					if (!hasFirst)
					{
						lastPiece = bd.Piece;
						hasFirst = true;
					}
					bd.Piece = prev.Piece;
					// At an END board, the piece that was there slides to the out position over
					// one second and is returned to the pool; moveCount covers that animation.
					if (info.Type == ConveyorPanel.TYPE.END)
					{
						if (centerPiece != null && centerPiece.GO != null)
						{
							Vector3 pos = centerPiece.GO.transform.localPosition;
							pos.z = -3f;
							centerPiece.GO.transform.localPosition = pos;

							Vector3 outPosition = (bd.Panel.PND as ConveyorPanel).GetOutPosition(bd);
							outPosition.z = centerPiece.GO.transform.position.z;
							moveCount++;
							MovePieceAndRemove(centerPiece.GO, outPosition, () =>
							                   {
								moveCount--;
							});
						}
					}
				}
				else
				{
					bd.Piece = prev.Piece;
				}

				// An emptied board is flagged so the drop phase can refill it.
				if (bd.Piece == null)
				{
					bd.IsNeedDropCheck = true;
				}
				
				if (bd.IsFilled)
				{
					Vector3 boardPosition = bd.Position;
					boardPosition.z = bd.Piece.GO.transform.position.z;
					bd.State = Board.STATE.SWAP;
					moveCount++;
					// Any tween running under the piece's instance ID plus 1 is completed and any
					// under plus 2 is killed, before the one second move to the board centre
					// starts.
					if (HOTween.IsTweening(bd.Piece.GO.GetInstanceID() + 1))
					{
						HOTween.Complete(bd.Piece.GO.GetInstanceID() + 1);
					}
					if (HOTween.IsTweening(bd.Piece.GO.GetInstanceID() + 2))
					{
						HOTween.Kill(bd.Piece.GO.GetInstanceID() + 2);
					}
					MovePieceToBoardCenter(bd, boardPosition, (_bd) =>
					{
						if (_bd.IsFilled)
						{
							_bd.Piece.GO.transform.position = _bd.Position;
							_bd.IsNeedMatchCheck = true;
						}
						_bd.State = Board.STATE.STABLE;
						_bd.Panel[BoardPanel.TYPE.BACK].GetComponent<Conveyor>().IsLightIsOn = false;
						moveCount--;
					});
				}

				// The back panel's conveyor visual advances one step on every board, filled or
				// not.
				bd.Panel[BoardPanel.TYPE.BACK].GetComponent<Conveyor>().Move(1);
			}
		}

		if (moveCount > 0)
		{
			moved = true;
			return this;
		}
		
		return GM.chameleonPump;
	}

	public override void ResetPump()
	{
		moveCount = 0;
		moved = false;
		conveyors.Clear();
		UpdateConveyors();
	}

	/// <summary>
	/// Builds chains in two passes. Chains first start at START boards and follow GetNext to its
	/// end. Any conveyor board still unclaimed then starts a chain that follows GetNext until it
	/// reaches a board already claimed, which also ends loops with no START.
	/// </summary>
	private void UpdateConveyors()
	{
		conveyors.Clear();
		List<Board> temps = new List<Board>();
		foreach (Board bd in GM.Boards)
		{
			if (!(bd.PND is ConveyorPanel))
			{
				continue;
			}

			if ((bd.PND as ConveyorPanel).GetType(bd.Panel) != ConveyorPanel.TYPE.START)
			{
				continue;
			}
			List<Board> boards = new List<Board>();
			boards.Add(bd);
			temps.Add(bd);
			conveyors.Add(bd, boards);
		}

		foreach (Board bd in conveyors.Keys)
		{
			var boards = conveyors[bd];
			for (Board next = (boards[0].PND as ConveyorPanel).GetNext(boards[0]);
			     next != null;
			     next = (next.Panel.PND as ConveyorPanel).GetNext(next))
			{
				boards.Add(next);
				temps.Add(next);
			}
		}

		foreach (Board bd in GM.Boards)
		{
			if (temps.Contains(bd))
			{
				continue;
			}

			if (!(bd.Panel.PND is ConveyorPanel))
			{
				continue;
			}
			
			List<Board> boards = new List<Board>();
			boards.Add(bd);
			temps.Add(bd);
			conveyors.Add(bd, boards);
			
			// 벽까지 가보자
			for (Board next = (bd.Panel.PND as ConveyorPanel).GetNext(bd);
			     next != null;
			     next = (next.Panel.PND as ConveyorPanel).GetNext(next))
			{
				if (temps.Contains(next))
				{
					break;
				}
				boards.Add(next);
				temps.Add(next);
			}
		}
	}

	/// <summary>
	/// Tweens the object to pos over one second, linearly, then abandons it to BMPool before
	/// calling onComplete.
	/// </summary>
	private void MovePieceAndRemove(GameObject go, Vector3 pos, System.Action onComplete)
	{
		TweenParms param = new TweenParms().Prop("position", pos).Ease(EaseType.Linear).OnComplete(() =>
		                                                            {
			BMPool.Abandon(go);
			if (onComplete != null)
			{
				onComplete();
			}
		});
		HOTween.To(go.transform, 1, param);
	}

	/// <summary>
	/// Tweens the board's piece to pos over one second and passes the board to onComplete.
	/// </summary>
	private void MovePieceToBoardCenter(Board bd, Vector3 pos, System.Action<Board> onComplete)
	{
		TweenParms param = new TweenParms().Prop("position", pos).Ease(EaseType.Linear).OnComplete(() =>
		                                                                                            {
			if (onComplete != null)
			{
				onComplete(bd);
			}
		});
		HOTween.To(bd.Piece.GO.transform, 1, param);
	}
}

/// <summary>
/// Once all boards are stable, calls Change on every filled ChameleonPiece. It waits for all change
/// callbacks, which also set IsNeedMatchCheck, then moves on to the penguin jump phase.
/// </summary>
public class ChameleonPump : GamePump
{
	private int transformCount;
	private bool transformed;

	public override PUMP_STATE State { get { return PUMP_STATE.CHAMELEON; } }

	public override GamePump Next()
	{
		if (transformCount > 0)
		{
			return this;
		}
		else if (transformed)
		{
			transformed = false;
			return GM.penguinJumpPump;
		}
		else if (!GM.IsAllBoardStable)
		{
			return this;
		}

		foreach (Board bd in GM.Boards)
		{
			if (!bd.IsFilled)
			{
				continue;
			}

			if (!(bd.PD is ChameleonPiece))
			{
				continue;
			}

			transformCount++;
			(bd.PD as ChameleonPiece).Change(bd.Piece, (_bd) => 
			                                 {
				transformCount--;
				_bd.IsNeedMatchCheck = true;
			});
		}

		if (transformCount > 0)
		{
			transformed = true;
			return this;
		}

		return GM.penguinJumpPump;
	}

	public override void ResetPump()
	{
		transformCount = 0;
		transformed = false;
	}
}

/// <summary>
/// Moves penguins upward one board per jump by swapping them with the piece above. A penguin with
/// no board above it escapes and becomes a normal piece of the same colour.
/// </summary>
public class PenguinJumpPump : GamePump
{
	private int jumpCount;
	private bool jumped;

	public override PUMP_STATE State { get { return PUMP_STATE.PENGUIN_JUMP; } }

	public override GamePump Next()
	{
		if (jumpCount > 0)
		{
			return this;
		}
		else if (jumped)
		{
			jumped = false;
			return GM.penguinSpawnPump;
		}
		else if (!GM.IsAllBoardStable)
		{
			return this;
		}

		// from bottom to up
		for (int c = GameManager.HEIGHT - 1; c >= 0; --c)
		{
			for (int r = 0; r < GameManager.WIDTH; ++r)
			{
				// GM is indexed [column, row] here: r runs across WIDTH and c counts down from
				// HEIGHT - 1.
				Board bd = GM[r, c];
				if (!bd.IsFilled)
				{
					continue;
				}
				
				if (!(bd.PD is PenguinPiece))
				{
					continue;
				}

				if (!bd.Panel.IsStealable())
				{
					continue;
				}

				// The board above is found by skipping EmptyPanel boards; null means the penguin
				// is already at the top.
				Board top = GetTopBoard(bd);
				if (top == null)
				{
					int colorIndex = bd.Piece.ColorIndex;
					bd.ResetPiece(GM.GetPieceType<NormalPiece>(), colorIndex);
					// The escaped colour is recorded in GM.EscapedPenguinColor; if several
					// penguins escape in one pass, only the last colour remains.
					GM.EscapedPenguinColor = colorIndex;
					continue;
				}

				if (!top.IsFilled)
				{
					continue;
				}

				// A penguin never swaps with another penguin, and both panels must report
				// IsStealable.
				if (top.PD is PenguinPiece)
				{
					continue;
				}
				
				if (!top.Panel.IsStealable())
				{
					continue;
				}

				jumpCount++;
				JumpPenguin(bd, top, () =>
				            {
					jumpCount--;
				});
			}
		}

		if (jumpCount > 0)
		{
			jumped = true;
			return this;
		}

		return GM.penguinSpawnPump;
	}

	public override void ResetPump()
	{
		jumpCount = 0;
		jumped = false;
	}

	/// <summary>
	/// Walks upward through EmptyPanel boards and returns the first other board, or null past the
	/// top edge.
	/// </summary>
	private Board GetTopBoard(Board bd)
	{
		Board top = bd.Top;
		while (top != null && top.PND is EmptyPanel)
		{
			top = top.Top;
		}
		return top;
	}

	/// <summary>
	/// Swaps the two boards' pieces and tracker positions right away, then plays a 0.5 second
	/// animation. The completion callback marks both boards stable and needing a match check, then
	/// calls onComplete.
	/// </summary>
	private void JumpPenguin(Board bd, Board top, System.Action onComplete)
	{
		Debugger.Assert(!(bd == null), "GameManager.GetProliferatableBoards : Board is null.");					

		Transform bdTransform = bd.Piece.GO.transform;
		PieceTracker bdTracker = bd.Piece.GO.GetComponent<PieceTracker>();
		Transform topTransform = top.Piece.GO.transform;
		PieceTracker topTracker = top.Piece.GO.GetComponent<PieceTracker>();
		
		Vector3 bdScale = bdTransform.localScale;
		
		bd.State = Board.STATE.SWAP;
		top.State = Board.STATE.SWAP;
		
		bdTracker.PT = top.PT;
		topTracker.PT = bd.PT;
		GamePiece curPiece = bd.Piece;
		bd.Piece = top.Piece;
		top.Piece = curPiece;
		
		Sequence seq = new Sequence(new SequenceParms().OnComplete(() => 
		                                                           {
			bd.IsNeedMatchCheck = true;
			top.IsNeedMatchCheck = true;
			bd.State = Board.STATE.STABLE;
			top.State = Board.STATE.STABLE;
			if (onComplete != null)
			{
				onComplete();
			}
		}));
		
		// Scale steps for a start scale of (1,1,1): (1,0.8,1) by 0.1 s, (0.9,0.9,1) by 0.2 s,
		// (0.9,1.1,1) by 0.4 s, and back to (1,1,1) by 0.5 s.
		Vector3 newScale = bdScale;
		newScale.y *= 0.8f;
		TweenParms tp = new TweenParms().Prop("localScale", newScale).Ease(EaseType.EaseInQuart);
		seq.Insert(0, HOTween.To(bdTransform, 0.1f, tp));
		
		newScale = bdScale;
		newScale.x *= 0.9f;
		newScale.y *= 0.9f;
		tp = new TweenParms().Prop("localScale", newScale).Ease(EaseType.EaseOutQuart);
		seq.Insert(0.1f, HOTween.To(bdTransform, 0.1f, tp));
		
		newScale = bdScale;
		newScale.x *= 0.9f;
		newScale.y *= 1.1f;
		tp = new TweenParms().Prop("localScale", newScale).Ease(EaseType.EaseOutQuart);
		seq.Insert(0.2f, HOTween.To(bdTransform, 0.2f, tp));
		
		tp = new TweenParms().Prop("localScale", bdScale).Ease(EaseType.EaseInQuart);
		seq.Insert(0.4f, HOTween.To(bdTransform, 0.1f, tp));

		// Each piece keeps its own x and z and moves to the other board's y, so the two pass each
		// other vertically over 0.5 seconds.
		Vector3 posBD = topTransform.position;
		posBD.y = bd.Position.y;
		tp = new TweenParms().Prop("position", posBD).Ease(EaseType.EaseOutQuart);
		seq.Insert(0, HOTween.To(topTransform, 0.5f, tp));

		Vector3 posTop = bdTransform.position;
		posTop.y = top.Position.y;
		tp = new TweenParms().Prop("position", posTop).Ease(EaseType.EaseInOutBack);
		seq.Insert(0, HOTween.To(bdTransform, 0.5f, tp));

		seq.Play();

        BMSoundHelper.Play("penguin_jump");
	}
}
