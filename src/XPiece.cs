/*
 * Defines a special candy that forms when a horizontal and a vertical run of two or three pieces
 * cross, and that clears all four diagonals when it goes off. Match checks the cross shape, runs
 * frog and mystery handling, scores the hit and turns the focus board into this piece in the hit's
 * callback, while ShowCreateEffect flies pooled copies of the linked pieces into it. Triggered
 * alone, PerformPower clears the diagonals. Combined with a line, bomb or another X piece, a
 * coroutine removes both pieces and clears all eight directions from the target board. Board hits
 * are timed from startDelay, with sequenceDelay staggering the straight lines.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;

public class XPiece : PieceDefinition {	
	public float effectTime = 0.15f;
	/// <summary>
	/// Delay before the first board hit of any power; it is also the removal delay for both
	/// combined pieces and the wait before combo scoring.
	/// </summary>
	public float startDelay = 0.15f;
	/// <summary>
	/// Extra delay per step along a straight line, so the i-th board is hit at startDelay +
	/// sequenceDelay * i; with the defaults the third board (i = 2) is hit at 0.25 seconds.
	/// </summary>
	public float sequenceDelay = 0.05f;

	protected override void OnPieceCreate(GamePiece gp)
	{
		BMSoundHelper.Play("4m");
	}
	
	protected override int OnPieceDestroy(GamePiece gp, bool isByMatch)
	{
		int score = destroyScore;

		// Shaded boards pay a bonus while durability is zero or more, and each destroy lowers it
		// by one, so a board at 0 pays once, drops to -1 and pays nothing after that.
		if (gp.Owner.ShadedDurability >= 0) {
			gp.Owner.ShadedDurability--;
			score += GM.shadedScore;
		}

		return score;
	}

	public override List<Board> GetMatchedBoards(List<Board> linkX, List<Board> linkY)
	{		
		List<Board> result = new List<Board>();

		// Both runs must hold two or three boards, otherwise nothing counts as matched; counts of
		// 2 and 3 give five boards, while a count of 4 gives an empty list.
		if (2 <= linkX.Count && linkX.Count < 4 && 2 <= linkY.Count && linkY.Count < 4) {
			result.AddRange(linkX);
			result.AddRange(linkY);
		}

		return result;
    }

	public override bool Match(ref Board bd, List<Board> linkX, List<Board> linkY, out int score)
	{
		// 가로로 2개 이상이고 세로로 2개 이상이어야 한다.
		if (linkX.Count < 2 || linkY.Count < 2 || linkX.Count >= 4 || linkY.Count >= 4) {
			score = 0;
			return false;
		}
		
		// The row of the horizontal run and the column of the vertical run locate the crossing
		// point.
		int focusY = linkX[0].Y;
		int focusX = linkY[0].X;
		bool isDownOK = false;
		bool isUpOK = false;
		// Tests whether the horizontal run has boards on both sides of the vertical run's column,
		// for example X values 3 and 5 around column 4.
		for (int i = 0, cnt = linkX.Count; i < cnt; i++) {
			if (linkX[i].X < focusX) {
				isDownOK = true;
			}
			
			if (linkX[i].X > focusX) {
				isUpOK = true;
			}
		}
		// If not, the vertical run gets the same test against the horizontal run's row. A corner
		// where both runs end at the crossing fails both tests, for example X values 5 and 6 with
		// column 4, and Y values 8 and 9 with row 7.
		if (isDownOK == false || isUpOK == false) {
			isDownOK = false;
			isUpOK = false;
			for (int i = 0, cnt = linkY.Count; i < cnt; i++) {
				if (linkY[i].Y < focusY) {
					isDownOK = true;
				}
				
				if (linkY[i].Y > focusY) {
					isUpOK = true;
				}
			}
		}
		
		// 어느 한 쪽에 위턱 괴어있으면 Matching not OK.
		if (isDownOK == false || isUpOK == false) {
			score = 0;
			return false;
		}

		// These swaps take bd by reference, so focusBd and its color are read only after the swaps
		// may have replaced it.
		SwapFrogPiece(ref bd, linkX, linkY);
		Board frogBd = FindFrogBoard(bd, linkX, linkY);
		if (frogBd != null) {
			Frog frog = frogBd.Piece.GO.GetComponent<Frog>();
			// The frog's eating count grows by the total number of linked boards, for example 2 +
			// 3 = 5.
			frog.EatingCount += linkX.Count;
			frog.EatingCount += linkY.Count;
		}
		
		// Mystery Candy
		SwapMysteryPiece(ref bd, linkX, linkY);
		Board focusBd = bd;
		// The color is captured now, so the callback, which runs after the hit, rebuilds the piece
		// with the color the board had when matched.
		int focusColorIndex = bd.ColorIndex;
		
		score = createScore;
		ShowCreateEffect(focusBd, linkX, linkY);
		// The score is createScore plus whatever the hit returns. The piece becomes an X piece
		// only inside the hit's callback, followed by its grow animation.
		score += bd.Hit(true, true, () => {
			// bd의 보드피스를 스페셜하게 바꾸어놓는다.
			focusBd.ResetPiece(this, focusColorIndex);
			
			// 일반 -> 스페셜 애니메이션 효과 주기
			AnimationNormalToSpecial(focusBd);
		});
		
		return true;
    }
	
	private void ShowCreateEffect(Board bd, List<Board> linkX, List<Board> linkY)
	{
		// 타겟을 중심으로 1.5배로 튀어나오는 효과 후, 주변 보드에 날아가는 효과를 준다.
		Vector3 orgScale = bd.Piece.GO.transform.localScale;
		// Every flying copy heads to this position and is scaled relative to the focus piece's
		// scale, not its own.
		Vector3 target = bd.Piece.GO.transform.position;
		
		// Effects use pooled copies fetched by the piece object's name, and each copy goes back to
		// the pool when its sequence completes.
		GameObject effectObj = BMPool.GetItem(bd.Piece.GO.name);
		effectObj.transform.parent = GM.gameObject.transform;
		effectObj.transform.position = target;
		
		Sequence mySeq = new Sequence(new SequenceParms().OnComplete(()=>{
			BMPool.Abandon(effectObj);
		}));
		// The center copy grows to 1.5x over 0.15 s, holds, then returns to its original scale
		// over 0.05 s starting at 0.3 s.
		TweenParms myParams = new TweenParms().Prop ("localScale", orgScale * 1.5f).Ease (EaseType.Linear);
		mySeq.Insert (0, HOTween.To (effectObj.transform, 0.15f, myParams));
		
		myParams = new TweenParms().Prop ("localScale", orgScale).Ease (EaseType.Linear);
		mySeq.Insert (0.3f, HOTween.To (effectObj.transform, 0.05f, myParams));
		
		mySeq.Play();
		
		foreach (Board lbd in linkX) {
			// Boards for which IsMergeEffect is true get no flying copy.
			if (IsMergeEffect(lbd) == true) {
			} else {
				GameObject linkEffectObj = BMPool.GetItem(lbd.Piece.GO.name);
				// 틴틀 사탕이면 색을 바꾸어줘야 한다.
				if (lbd.Piece.PD is ChameleonPiece) {
					Chameleon chameleon = linkEffectObj.GetComponent<Chameleon>();
					chameleon.ChangeColor(lbd.Piece.ColorIndex);
				}
				
				linkEffectObj.transform.parent = GM.gameObject.transform;
				linkEffectObj.transform.position = lbd.Piece.GO.transform.position;
				
				mySeq = new Sequence(new SequenceParms().OnComplete(()=>{
					BMPool.Abandon(linkEffectObj);
				}));
				myParams = new TweenParms().Prop ("localScale", orgScale * 1.5f).Ease (EaseType.Linear);
				mySeq.Insert (0, HOTween.To (linkEffectObj.transform, 0.15f, myParams));
				
				// At 0.3 s each copy flies to the focus position over 0.2 s while shrinking back
				// over 0.05 s.
				myParams = new TweenParms().Prop ("position", target).Ease (EaseType.Linear);
				mySeq.Insert (0.3f, HOTween.To (linkEffectObj.transform, 0.2f, myParams));

				myParams = new TweenParms().Prop ("localScale", orgScale).Ease (EaseType.Linear);
				mySeq.Insert (0.3f, HOTween.To (linkEffectObj.transform, 0.05f, myParams));

				mySeq.Play();
			}
		}
		
		foreach (Board lbd in linkY) {
			if (IsMergeEffect(lbd) == true) {
			} else {
				GameObject linkEffectObj = BMPool.GetItem(lbd.Piece.GO.name);
				// 틴틀 사탕이면 색을 바꾸어줘야 한다.
				if (lbd.Piece.PD is ChameleonPiece) {
					Chameleon chameleon = linkEffectObj.GetComponent<Chameleon>();
					chameleon.ChangeColor(lbd.Piece.ColorIndex);
				}
				
				linkEffectObj.transform.parent = GM.gameObject.transform;
				linkEffectObj.transform.position = lbd.Piece.GO.transform.position;
				
				mySeq = new Sequence(new SequenceParms().OnComplete(()=>{
					BMPool.Abandon(linkEffectObj);
				}));
				myParams = new TweenParms().Prop ("localScale", orgScale * 1.5f).Ease (EaseType.Linear);
				mySeq.Insert (0, HOTween.To (linkEffectObj.transform, 0.15f, myParams));
				
				myParams = new TweenParms().Prop ("position", target).Ease (EaseType.Linear);
				mySeq.Insert (0.3f, HOTween.To (linkEffectObj.transform, 0.2f, myParams));
				
				myParams = new TweenParms().Prop ("localScale", orgScale).Ease (EaseType.Linear);
				mySeq.Insert (0.3f, HOTween.To (linkEffectObj.transform, 0.05f, myParams));
				
				mySeq.Play();
			}
		}
	}
	
	private void AnimationNormalToSpecial(Board bd)
	{
		Vector3 orgScale = bd.Piece.GO.transform.localScale;
		
		// Appended tweens run one after another: 0.2 s growing to 1.5x, then 0.2 s back, 0.4 s in
		// total.
		Sequence mySeq = new Sequence();
		TweenParms myParams = new TweenParms().Prop ("localScale", orgScale * 1.5f).Ease (EaseType.Linear);
		mySeq.Append(HOTween.To (bd.Piece.GO.transform, 0.2f, myParams));
		
		myParams = new TweenParms().Prop ("localScale", orgScale).Ease (EaseType.Linear);
		mySeq.Append(HOTween.To(bd.Piece.GO.transform, 0.2f, myParams));
		
		mySeq.Play();  
	}
	
	public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD)
	{
		return effectTime;
	}
	
	public override void PerformPower(GamePiece gp)
	{
		BMSoundHelper.Play("line");
		
		// Clears the diagonals from the piece's own board, with the X crash effect shown.
		PerformXPower(gp.Owner, true);
		
		// 스페셜 조각 수급 처리
		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.X);		
	}
	
	public override bool IsCombinable(GamePiece gp, GamePiece other)
	{
		if (other.PD is HorizontalPiece) {
			return true;
		} else if (other.PD is VerticalPiece) {
			return true;
		} else if (other.PD is BombPiece) {
			return true;
		} else if (other.PD is XPiece) {
			return true;
		}
		
		return false;
	}
	
	public override float PerformCombinationPower(Board from, Board to, GamePiece gp, GamePiece other)
	{
		// Every branch starts the same cross-line power and differs only in the special jewel
		// types collected for each board.
		if (other.PD is HorizontalPiece || other.PD is VerticalPiece) {
			StartCoroutine(CoPerformLineXPower(from, to, gp, other));
			
			// 스페셜 조각 수급 처리
			GM.CollectSpecialJewel(from, gp.PD, SJ_COMBINE_TYPE.X);
			GM.CollectSpecialJewel(to, other.PD, SJ_COMBINE_TYPE.L);
			GM.CollectSpecialJewel(to, gp.PD, SJ_COMBINE_TYPE.LX);
		} else if (other.PD is BombPiece) {
			StartCoroutine(CoPerformLineXPower(from, to, gp, other));
			
			// 스페셜 조각 수급 처리
			GM.CollectSpecialJewel(from, gp.PD, SJ_COMBINE_TYPE.X);
			GM.CollectSpecialJewel(to, other.PD, SJ_COMBINE_TYPE.B);
			GM.CollectSpecialJewel(to, gp.PD, SJ_COMBINE_TYPE.BX);
		} else if (other.PD is XPiece) {
			StartCoroutine(CoPerformLineXPower(from, to, gp, other));

			// 스페셜 조각 수급 처리
			GM.CollectSpecialJewel(from, gp.PD, SJ_COMBINE_TYPE.X);
			GM.CollectSpecialJewel(to, other.PD, SJ_COMBINE_TYPE.X);
			GM.CollectSpecialJewel(to, gp.PD, SJ_COMBINE_TYPE.XX);
		}

		// The caller gets startDelay for any other piece, even when no branch ran.
		return startDelay;
	}
	private IEnumerator CoPerformLineXPower(Board from, Board to, GamePiece gp, GamePiece other)
	{
		// The score is the sum of both pieces' destroy scores, added once when the coroutine
		// finishes.
		int score = gp.PD.destroyScore + other.PD.destroyScore;
		
		from.RemovePiece(startDelay);
		to.RemovePiece(startDelay);

		PerformLineXPower(to);
		
		// The shaded bonus and the score are applied only after the delay, on the target board and
		// with the other piece's color.
		yield return new WaitForSeconds(startDelay);
		
		if (to.ShadedDurability >= 0) {
			to.ShadedDurability--;
			score += GM.shadedScore;
		}
		
		GM.IncreaseScore(score, to.PT, other.ColorIndex);
	}

	private void PerformXPower(Board bd, bool showEffect)
	{
		if (showEffect) {
			BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash");
			bc.ShowEffectX(bd.Position, bd.ColorIndex);
		}
		
		// All four diagonal lists are hit at once after startDelay, because the step delay passed
		// is zero.
		List<Board> boards_ur = bd.GetBoardsInDirection(JMF_DIRECTION.UPRIGHT);
		List<Board> boards_ul = bd.GetBoardsInDirection(JMF_DIRECTION.UPLEFT);
		List<Board> boards_dl = bd.GetBoardsInDirection(JMF_DIRECTION.DOWNLEFT);
		List<Board> boards_dr = bd.GetBoardsInDirection(JMF_DIRECTION.DOWNRIGHT);
		
		DestroyBySequencial(boards_ur, startDelay, 0, false, 0);
		DestroyBySequencial(boards_ul, startDelay, 0, false, 0);
		DestroyBySequencial(boards_dl, startDelay, 0, false, 0);
		DestroyBySequencial(boards_dr, startDelay, 0, false, 0);
	}
	
	private void PerformHorizontalPower(Board bd)
	{
		List<Board> boards_left = bd.GetBoardsInDirection(JMF_DIRECTION.LEFT);
		List<Board> boards_right = bd.GetBoardsInDirection(JMF_DIRECTION.RIGHT);
		
		// Straight lines are staggered outward from bd by sequenceDelay per board.
		DestroyBySequencial(boards_left, startDelay, sequenceDelay, true, 0);
		DestroyBySequencial(boards_right, startDelay, sequenceDelay, true, 0);
	}
	
	private void PerformVerticalPower(Board bd)
	{
		List<Board> boards_up = bd.GetBoardsInDirection(JMF_DIRECTION.UP);
		List<Board> boards_down = bd.GetBoardsInDirection(JMF_DIRECTION.DOWN);
		
		DestroyBySequencial(boards_up, startDelay, sequenceDelay, true, 0);
		DestroyBySequencial(boards_down, startDelay, sequenceDelay, true, 0);
	}
		
	private void PerformLineXPower(Board bd)
	{
		BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash");
		// The cross-line effect stands in for the X effect, so PerformXPower runs with its own
		// effect off; all eight directions are then cleared from bd.
		bc.ShowEffectCrossLineX(bd.Position, bd.ColorIndex);
		PerformXPower(bd, false);
		PerformHorizontalPower(bd);
		PerformVerticalPower(bd);
		
		BMSoundHelper.Play("line");
	}
	
	private void DestroyBySequencial(List<Board> boards, float _startDelay, float _sequenceDelay, bool isLiner, int ignoreCount)
	{
		for (int i = 0; i < boards.Count; i++) {
			// Boards before ignoreCount are skipped; every caller here passes 0, so whole lists
			// are hit.
			if (i < ignoreCount) {
				continue;
			}
			boards[i].Hit(_startDelay + _sequenceDelay * i, this);
		}
	}
}
