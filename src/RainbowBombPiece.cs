/*
 * Defines a piece whose power plays a rainbow-bomb effect and hits every board that
 * GetRhombusBoardsFromDistance(1) returns around its owner, all at the same delay. Destroying it
 * scores destroyScore plus a shaded bonus. Its power also records a B special jewel and a blaster
 * quest point.
 */
using System.Collections.Generic;

public class RainbowBombPiece : PieceDefinition
{
	public float effectTime = 0.15f;
	public float startDelay = 0.15f;
	public float sequenceDelay = 0.05f;

	protected override void OnPieceCreate (GamePiece gp)
	{
		if( JMFUtils.GM.State == JMF_GAMESTATE.PLAY )
			BMSoundHelper.Play("tm");
	}
	
	protected override int OnPieceDestroy (GamePiece gp, bool isByMatch)
	{
		int score = destroyScore;
		
		// A ShadedDurability of 0 or more earns GM.shadedScore and drops by one, so 0 becomes -1
		// and a later destroy there adds no bonus.
		if( gp.Owner.ShadedDurability >= 0 ){
			gp.Owner.ShadedDurability--;
			score += GM.shadedScore;
		}
		
		return score;
	}
	
	public override float ShowDestroyEffect (GamePiece gp, PieceDefinition hitPD)
	{
		return effectTime;
	}

	public override void PerformPower (GamePiece gp)
	{
		PerformBombPower(gp.Owner, 1);

		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.B);

		if( QuestHelper.Collect(true, QuestType.blaster, gp.ColorIndex) ) GM.QuestPoint(1, gp.Owner.PT);
	}

	private void PerformBombPower (Board bd, int radius)
	{
		BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash");
		bc.ShowEffectRainbowBomb(bd.Position);

		List<Board>boards = bd.GetRhombusBoardsFromDistance(radius);
		DestroyBySequencial(boards, startDelay, 0, false, 0);

		BMSoundHelper.Play("bomb");
	}
	
	private void DestroyBySequencial (List<Board> boards, float _startDelay, float _sequenceDelay, bool isLiner, int ignoreCount)
	{
		for( int i = 0; i < boards.Count; i++ ){
			if(i< ignoreCount)continue;

			boards[i].Hit(_startDelay+ _sequenceDelay*i);
		}
	}
}
