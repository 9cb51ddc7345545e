/*
 * Defines the five-match rainbow piece. Match turns the matched board into this piece when a row
 * or column link reaches four boards, playing merge animations and feeding frog and mystery
 * handling. Its own power hits every matchable piece of one color. A swap picks a combination:
 * line, bomb or X partners convert same-colored normal pieces into specials and chain-destroy them
 * through CoChainDestroy, two rainbows clear the board in rings, and a plain piece clears its
 * color. Most paths also record jewels, quest points and, outside BONUS state, a saved lollipop
 * count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using PriveLio;
using PriveLio.Diagnostics;

public class SpecialFive : PieceDefinition
{
	public float effectTime = 0.15f;
	public float startDelay = 0.5f;
	public float sequenceDelay = 0.05f;

	/// <summary>
	/// Always reports color 0 for this piece, whatever the board color is.
	/// </summary>
	public override int GetColorIndex ()
	{
		return 0;
	}
	
	protected override void OnPieceCreate (GamePiece gp)
	{
		if( JMFUtils.GM.State == JMF_GAMESTATE.PLAY )
			BMSoundHelper.Play("5m");
	}
	
	protected override int OnPieceDestroy (GamePiece gp, bool isByMatch)
	{
		int score = destroyScore;
		
		if( gp.Owner.ShadedDurability >= 0 ){
			gp.Owner.ShadedDurability--;
			score += GM.shadedScore;
		}
		
		return score;
	}
	
	public override List<Board> GetMatchedBoards (List<Board> linkX, List<Board> linkY)
	{
		List<Board>retList = new List<Board>();
		
		// linkX wins when both links qualify. The chosen list itself is returned, not a copy, and
		// an empty list means neither link reached four.
		if(linkX.Count >= 4) retList = linkX;
		else if( linkY.Count >= 4) retList = linkY;
		
		return retList;
	}
	
	public override bool Match (ref Board bd, List<Board> linkX, List<Board> linkY, out int score)
	{
		if( linkX.Count < 4 && linkY.Count < 4){
			score = 0;
			return false;
		}

		// SwapFrogPiece and SwapMysteryPiece take bd by ref and may move it to another board, so
		// _bd and _pd are captured only after both swaps.
		SwapFrogPiece (ref bd, linkX, linkY);
		Board bdFrog = FindFrogBoard (bd, linkX, linkY);
		if( bdFrog != null ){
			Frog frog = bdFrog.Piece.GO.GetComponent<Frog>();
			// A frog on the match is fed the size of both links added together; for example, links
			// of 4 and 2 boards add 6.
			frog.EatingCount += linkX.Count;
			frog.EatingCount += linkY.Count;
		}
		
		SwapMysteryPiece (ref bd, linkX, linkY);

		Board _bd = bd;
		PieceDefinition _pd = bd.PD;
		
		// The score is createScore plus whatever bd.Hit returns. The board becomes a SpecialFive
		// only in the Hit completion callback, and only when the captured piece was not a
		// MysteryPiece.
		score = createScore;
		ShowCreateEffect(_bd, linkX, linkY);
		score += bd.Hit(true, true, ()=>{
			if( _pd is MysteryPiece ){	// 머시기 수되면 무지개캔 안생김
			}
			else{
				_bd.ResetPiece(this, 0);
				AnimationNormalToSpecial(_bd);
			}
		});
		return true;
	}
	
	/// <summary>
	/// Pooled copies of the center piece and of each linked piece are animated on their own
	/// sequences and returned to the pool on completion; the live pieces are not tweened in this
	/// method.
	/// </summary>
	private void ShowCreateEffect (Board bd, List<Board> linkX, List<Board> linkY)
	{
		Vector3 orgScale = bd.Piece.GO.transform.localScale;
		Vector3 createdPos = bd.Piece.GO.transform.position;
		
		GameObject effectObj = BMPool.GetItem(bd.Piece.GO.name);
		effectObj.transform.parent = GM.gameObject.transform;
		effectObj.transform.position = createdPos;
		
		var seq = new Sequence(new SequenceParms()
		                       .OnComplete(()=>{
			BMPool.Abandon(effectObj);
		}));

		// The center copy grows to 1.5 times its scale over 0.15 s, then shrinks back over 0.05 s
		// starting at 0.3 s, ending at 0.35 s.
		var parms = new TweenParms()
				.Prop("localScale", orgScale * 1.5f)
				.Ease(EaseType.Linear);
		seq.Insert (0.0f, HOTween.To(effectObj.transform, 0.15f, parms));
		parms = new TweenParms()
				.Prop("localScale", orgScale)
				.Ease(EaseType.Linear);
		seq.Insert (0.3f, HOTween.To(effectObj.transform, 0.05f, parms));
		seq.Play ();
		
		foreach( Board _bd in linkX ){
			if( IsMergeEffect(_bd) ) continue;
			
			GameObject mergeObj = BMPool.GetItem(_bd.Piece.GO.name);
			if( _bd.Piece.PD is ChameleonPiece ){
				Chameleon cham = mergeObj.GetComponent<Chameleon>();
				cham.ChangeColor(_bd.Piece.ColorIndex);
			}			
			mergeObj.transform.parent = GM.gameObject.transform;
			mergeObj.transform.position = _bd.Piece.GO.transform.position;

			seq = new Sequence(new SequenceParms()
			                       .OnComplete(()=>{
				BMPool.Abandon(mergeObj);
			}));
			
			// Each linked copy uses the center piece's scale. It grows to 1.5 times over 0.15 s,
			// then from 0.3 s flies to the center over 0.2 s while shrinking back over 0.05 s, so
			// its sequence ends at 0.5 s.
			parms = new TweenParms()
					.Prop("localScale", orgScale * 1.5f)
					.Ease(EaseType.Linear);
			seq.Insert (0.0f, HOTween.To(mergeObj.transform, 0.15f, parms));
			parms = new TweenParms()
					.Prop("position", createdPos)
					.Ease(EaseType.Linear);
			seq.Insert (0.3f, HOTween.To(mergeObj.transform, 0.2f, parms));
			parms = new TweenParms()
					.Prop("localScale", orgScale)
					.Ease(EaseType.Linear);
			seq.Insert (0.3f, HOTween.To(mergeObj.transform, 0.05f, parms));
			seq.Play ();
		}
		
		foreach( Board _bd in linkY ){
			if( IsMergeEffect(_bd) ) continue;
			
			GameObject mergeObj = BMPool.GetItem(_bd.Piece.GO.name);
			if( _bd.Piece.PD is ChameleonPiece ){
				Chameleon cham = mergeObj.GetComponent<Chameleon>();
				cham.ChangeColor(_bd.Piece.ColorIndex);
			}			
			mergeObj.transform.parent = GM.gameObject.transform;
			mergeObj.transform.position = _bd.Piece.GO.transform.position;
			
			seq = new Sequence(new SequenceParms()
			                       .OnComplete(()=>{
				BMPool.Abandon(mergeObj);
			}));
			
			parms = new TweenParms()
					.Prop("localScale", orgScale * 1.5f)
					.Ease(EaseType.Linear);
			seq.Insert (0.0f, HOTween.To(mergeObj.transform, 0.15f, parms));
			parms = new TweenParms()
					.Prop("position", createdPos)
					.Ease(EaseType.Linear);
			seq.Insert (0.3f, HOTween.To(mergeObj.transform, 0.2f, parms));
			parms = new TweenParms()
					.Prop("localScale", orgScale)
					.Ease(EaseType.Linear);
			seq.Insert (0.3f, HOTween.To(mergeObj.transform, 0.05f, parms));
			seq.Play ();
		}
	}

	/// <summary>
	/// Pulses the newly created piece to 1.5 times its scale and back, 0.2 s each way, 0.4 s in
	/// total.
	/// </summary>
	void AnimationNormalToSpecial(Board bd)
	{
		Vector3 orgScale = bd.Piece.GO.transform.localScale;
		var seq = new Sequence();
		var parms = new TweenParms()
				.Prop("localScale", orgScale * 1.5f)
				.Ease(EaseType.Linear);
		seq.Append(HOTween.To(bd.Piece.GO.transform, 0.2f, parms));
		parms = new TweenParms()
				.Prop("localScale", orgScale)
				.Ease(EaseType.Linear);
		seq.Append(HOTween.To(bd.Piece.GO.transform, 0.2f, parms));
		seq.Play ();
	}
	
	public override float ShowDestroyEffect (GamePiece gp, PieceDefinition hitPD)
	{
		return effectTime;
	}
	
	public override void PerformPower (GamePiece gp)
	{
		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.R);
		
		if( QuestHelper.Collect(true, QuestType.rainbowLollipop, gp.ColorIndex) ) GM.QuestPoint(1, gp.Owner.PT);
		
		// The lollipop count is stored and saved at once, but never during BONUS state.
		if( GM.State != JMF_GAMESTATE.BONUS ){
			DataContainer<Data.Root>.Data.gameData.record.RainbowLollipopCount++;
			DataContainer<Data.Root>.Data.gameData.SaveContext();
		}
		
		// No color is passed here, so PerformRainbowPower clears a color chosen by
		// GM.GetExistColorIndex.
		PerformRainbowPower(gp.Owner);
	}
	
	public override bool IsCombinable (GamePiece gp, GamePiece other)
	{
		if( other.IsMatchable() ) return true;
		if( other.PD is SpecialFive ) return true;
		
		return false;
	}
	
	/// <summary>
	/// Branches are tested in order and the first match wins, so the generic matchable branch is
	/// reached only when the partner is none of the listed special types. Specials return 2, the
	/// plain combination returns startDelay, and no combination returns 0.
	/// </summary>
	public override float PerformCombinationPower (Board from, Board to, GamePiece gp, GamePiece other)
	{
		// 줄 조합
		if( other.PD is VerticalPiece || other.PD is HorizontalPiece ){
			// These assignments put this piece on from and the partner on to before from's piece
			// is removed after startDelay.
			from.Piece = gp;
			to.Piece = other;
			from.RemovePiece(startDelay);
			
			PerformRainbowHV (other, other.ColorIndex);
			return 2f;
		}
		
		// 폭탄 조합
		if( other.PD is BombPiece ){
			from.Piece = gp;
			to.Piece = other;
			from.RemovePiece(startDelay);

			PerformRainbowBombPower(to, other.ColorIndex);
			return 2f;
		}
		
		// 무지개 조합
		if( other.PD is SpecialFive ){
			StartCoroutine(CoPerformRainbowRainbowPower(from, to, gp, other));
			return 2f;
		}

		// 특수 x조합
		if( other.PD is XPiece ){
			from.Piece = gp;
			to.Piece = other;
			from.RemovePiece(startDelay);
			
			PerformRainbowXPower (to, other.ColorIndex);
			return 2f;
		}
		
		// 무지개 일반 조합
		if( other.IsMatchable() ){
			StartCoroutine(CoPerformRainbowPower(from, to, gp, other));
			return startDelay;
		}
		
		// 조합 안됨
		return 0;
	}
	
	/// <summary>
	/// Both pieces are removed. Rings at distance 1 to 8 around the partner's board are then hit
	/// outward, stopping at the first empty ring. The wait after ring i is sequenceDelay * i, so
	/// eight full rings wait 0.05 * 36 = 1.8 s before the final startDelay.
	/// </summary>
	IEnumerator CoPerformRainbowRainbowPower (Board from, Board to, GamePiece gp, GamePiece other)
	{
		int score = other.PD.destroyScore;
		
		from.RemovePiece(startDelay);
		to.RemovePiece(startDelay);
		
		for( int i = 1; i < 9; i++ ){
			List<Board> bds = other.Owner.GetBoardsFromDistance(i);
			
			if( bds.Count > 0 ){
				foreach( Board _bd in bds )
					_bd.Hit();
			}
			else break;
			
			yield return new WaitForSeconds(sequenceDelay*i);
		}
		BMSoundHelper.Play ("snow_attack");
		BMSoundHelper.Play ("combo1");
		
		yield return new WaitForSeconds(startDelay);
		
		// The shaded bonus is applied once, to the to board only.
		if( to.ShadedDurability >= 0 ){
			to.ShadedDurability--;
			score += GM.shadedScore;
		}
		
		GM.IncreaseScore(score, to.PT, other.ColorIndex);
		
		// One R jewel is recorded per rainbow, plus an RR jewel, and the saved lollipop count
		// rises by two.
		GM.CollectSpecialJewel(to, gp.PD, SJ_COMBINE_TYPE.R);
		GM.CollectSpecialJewel(from, other.PD, SJ_COMBINE_TYPE.R);
		GM.CollectSpecialJewel(to, gp.PD, SJ_COMBINE_TYPE.RR);
		
		if( QuestHelper.Collect(true, QuestType.rainbowLollipop, gp.ColorIndex) ) GM.QuestPoint(1, to.PT);
		if( QuestHelper.Collect(true, QuestType.rainbowLollipop, gp.ColorIndex) ) GM.QuestPoint(1, from.PT);
		
		if( GM.State != JMF_GAMESTATE.BONUS ){
			DataContainer<Data.Root>.Data.gameData.record.RainbowLollipopCount+=2;
			DataContainer<Data.Root>.Data.gameData.SaveContext();
		}
	}
	
	/// <summary>
	/// Every matchable piece of the partner's color is hit, and the board holding the SpecialFive
	/// is cleared after startDelay. Scoring and records wait for that delay.
	/// </summary>
	IEnumerator CoPerformRainbowPower (Board from, Board to, GamePiece gp, GamePiece other)
	{
		int score = gp.PD.destroyScore;
		
		PerformRainbowPower(to, other.ColorIndex);
		
		// If from does not hold the SpecialFive, the piece on to is the one removed.
		if( from.Piece.PD is SpecialFive ) from.RemovePiece(startDelay);
		else to.RemovePiece(startDelay);
		
		yield return new WaitForSeconds(startDelay);
		
		if( to.ShadedDurability >= 0 ){
			to.ShadedDurability--;
			score += GM.shadedScore;
		}
		
		GM.IncreaseScore(score, to.PT, other.ColorIndex);
		
		GM.CollectSpecialJewel(to, gp.PD, SJ_COMBINE_TYPE.R);
		
		if( QuestHelper.Collect(true, QuestType.rainbowLollipop, gp.ColorIndex) ) GM.QuestPoint(1, to.PT);
		
		if( GM.State != JMF_GAMESTATE.BONUS ){
			DataContainer<Data.Root>.Data.gameData.record.RainbowLollipopCount++;
			DataContainer<Data.Root>.Data.gameData.SaveContext();
		}
	}
	
	/// <summary>
	/// deathNote starts with the partner piece, then collects every filled normal piece of
	/// colorIndex. Pieces outside cage and locked panels first become a horizontal line (when Rand
	/// returns 0) or a vertical line of the same color, with effects. Caged or locked pieces keep
	/// their type but are still listed for destruction.
	/// </summary>
	void PerformRainbowHV (GamePiece gp, int colorIndex)
	{
		List<GamePiece> deathNote = new List<GamePiece>();
		deathNote.Add(gp);
		
		foreach( Board bd in GM.Boards ){
			if( !bd.IsFilled ) continue;
			
			if( !(bd.PD is NormalPiece) ) continue;
			
			if( bd.ColorIndex !=colorIndex ) continue;
			
			if( bd.PND is CagePanel == false && bd.PND is LockedPanel == false ){
				if( BMTool.Rand(0, 2) == 0 )
					bd.ResetPiece(GM.GetPieceType<HorizontalPiece>(), bd.ColorIndex);
				else
					bd.ResetPiece(GM.GetPieceType<VerticalPiece>(), bd.ColorIndex);
				
				BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash");
				bc.PlayRainbow(bd.Position, bd.ColorIndex);
				
				ParticlePlayer pp = BMPool.GetItem<ParticlePlayer>("ConvertToSpecial", GM.transform);
				pp.transform.localPosition = bd.LocalPosition;
				pp.Play();
			}

			deathNote.Add(bd.Piece);
		}
		
		// CoChainDestroy runs later, after a wait and after the board is stable, so the
		// conversions and their effects play first.
		StartCoroutine(CoChainDestroy (deathNote));
		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.L);
		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.R);
		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.LR);
		
		if( QuestHelper.Collect(true, QuestType.horizontalPeppermint, gp.ColorIndex) ) 
			GM.QuestPoint(1, gp.Owner.PT);
		if( QuestHelper.Collect(true, QuestType.rainbowLollipop, gp.ColorIndex) ) GM.QuestPoint(1, gp.Owner.PT);
		
		if( GM.State != JMF_GAMESTATE.BONUS ){
			DataContainer<Data.Root>.Data.gameData.record.RainbowLollipopCount++;
			DataContainer<Data.Root>.Data.gameData.SaveContext();
		}
		
		BMSoundHelper.Play("snow_attack");
		BMSoundHelper.Play("combo1");
	}

	/// <summary>
	/// gp is read before the partner's board is reset to a RainbowBombPiece, so deathNote and the
	/// jewel and quest records use the piece that was there. Matching normal pieces are converted
	/// the same way the line combination converts them.
	/// </summary>
	void PerformRainbowBombPower (Board _bd, int colorIndex = -1)
	{
		GamePiece gp = _bd.Piece;
		List<GamePiece> deathNote = new List<GamePiece>();
		deathNote.Add(gp);
		
		_bd.ResetPiece(GM.GetPieceType<RainbowBombPiece>(), 0);
		
		foreach( Board bd in GM.Boards ){
			if( !bd.IsFilled ) continue;
			
			if( !(bd.PD is NormalPiece) ) continue;
			
			if( bd.ColorIndex !=colorIndex ) continue;
			
			if( bd.PND is CagePanel == false && bd.PND is LockedPanel == false ){
				bd.ResetPiece(GM.GetPieceType<RainbowBombPiece>(), 0);
				
				BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash");
				bc.PlayRainbow(bd.Position, bd.ColorIndex);
				
				ParticlePlayer pp = BMPool.GetItem<ParticlePlayer>("ConvertToSpecial", GM.transform);
				pp.transform.localPosition = bd.LocalPosition;
				pp.Play();
			}
			
			deathNote.Add(bd.Piece);
		}
		
		StartCoroutine(CoChainDestroy (deathNote));
		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.B);
		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.R);
		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.BR);
		
		if( QuestHelper.Collect(true, QuestType.blaster, gp.ColorIndex) ) 
			GM.QuestPoint(1, gp.Owner.PT);
		if( QuestHelper.Collect(true, QuestType.rainbowLollipop, gp.ColorIndex) ) GM.QuestPoint(1, gp.Owner.PT);
		
		if( GM.State != JMF_GAMESTATE.BONUS ){
			DataContainer<Data.Root>.Data.gameData.record.BombLollipopCount++;
			DataContainer<Data.Root>.Data.gameData.record.RainbowLollipopCount++;
			DataContainer<Data.Root>.Data.gameData.SaveContext();
		}
		
		BMSoundHelper.Play("snow_attack");
		BMSoundHelper.Play("combo1");
	}

	/// <summary>
	/// Same flow as the bomb combination, except that pieces convert into RainbowXPiece, the X, R
	/// and RX jewels are recorded, and only the rainbow quest is checked.
	/// </summary>
	void PerformRainbowXPower (Board _bd, int colorIndex = -1)
	{
		GamePiece gp = _bd.Piece;
		List<GamePiece> deathNote = new List<GamePiece>();
		deathNote.Add(gp);
		
		_bd.ResetPiece(GM.GetPieceType<RainbowXPiece>(), 0);
		
		foreach( Board bd in GM.Boards ){
			if( !bd.IsFilled ) continue;
			
			if( !(bd.PD is NormalPiece) ) continue;
			
			if( bd.ColorIndex !=colorIndex ) continue;
			
			if( bd.PND is CagePanel == false && bd.PND is LockedPanel == false ){
				bd.ResetPiece(GM.GetPieceType<RainbowXPiece>(), 0);
				
				BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash");
				bc.PlayRainbow(bd.Position, bd.ColorIndex);
				
				ParticlePlayer pp = BMPool.GetItem<ParticlePlayer>("ConvertToSpecial", GM.transform);
				pp.transform.localPosition = bd.LocalPosition;
				pp.Play();
			}
			
			deathNote.Add(bd.Piece);
		}
		
		StartCoroutine(CoChainDestroy (deathNote));
		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.X);
		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.R);
		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.RX);
		
		
		if( QuestHelper.Collect(true, QuestType.rainbowLollipop, gp.ColorIndex) ) GM.QuestPoint(1, gp.Owner.PT);
		
		if( GM.State != JMF_GAMESTATE.BONUS ){
			DataContainer<Data.Root>.Data.gameData.record.RainbowLollipopCount++;
			DataContainer<Data.Root>.Data.gameData.SaveContext();
		}
		
		BMSoundHelper.Play("snow_attack");
		BMSoundHelper.Play("combo1");
	}

	void PerformRainbowPower (Board bd, int colorIndex = -1)
	{
		// A negative colorIndex, the default, lets GM.GetExistColorIndex pick the color; a partner
		// of color 2 targets color 2 directly.
		int targetIndex = (colorIndex>-1? colorIndex : GM.GetExistColorIndex());
		
		foreach( Board _bd in GM.Boards ){
			if( !_bd.IsFilled ) continue;
			if( !_bd.Piece.IsMatchable() ) continue;
			if( _bd.Piece.ColorIndex != targetIndex ) continue;
			
			_bd.Hit(0.3f, this);
		}
		
		BMSoundHelper.Play ("snow_attack");
		BMSoundHelper.Play ("combo1");
	}
	
	/// <summary>
	/// Waits one second, then until GM.IsStable, before destroying the listed pieces. Entries whose
	/// piece, definition or object is gone by then are skipped. Otherwise the piece is destroyed
	/// when its panel allows it, and the panel is destroyed when it does not.
	/// </summary>
	IEnumerator CoChainDestroy (List<GamePiece> deathNote)
	{
		Debugger.Assert(deathNote != null, "SpecialFive.CoChainDestroy : GamePiece list is null.");
		
		yield return new WaitForSeconds (1.0f);
		
		while( !GM.IsStable ) yield return null;

		for( int i = 0; i < deathNote.Count; i++ ) {
			GamePiece gp = deathNote[i];
			
			if( gp == null || gp.PD == null || gp.GO == null ) continue;
			
			if( gp.Owner.Panel.IsDestroyablePiece() ) gp.Destroy(false, true, false, gp.ColorIndex);
			else gp.Owner.Panel.Destroy(false,false);
		}
	}
}
