/*
 * Defines a piece whose power hits its own board, then hits the boards returned in four diagonal
 * directions at range 2, all after startDelay. It plays an X-shaped crash effect and records an X
 * special jewel. Destroying it scores like the other rainbow pieces: destroyScore, plus
 * GM.shadedScore while the owner board still has shaded durability.
 */
using System.Collections.Generic;

public class RainbowXPiece : PieceDefinition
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
		PerformXPower(gp);
	}
	
	void PerformXPower (GamePiece gp)
	{
		gp.Owner.Hit(startDelay);
		
		BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash");
		bc.ShowEffectRainbowX(gp.Owner.Position);
		
		var boardsRU = gp.Owner.GetBoardsInDirection(JMF_DIRECTION.UPRIGHT, 2);
		var boardsLU = gp.Owner.GetBoardsInDirection(JMF_DIRECTION.UPLEFT, 2);
		var boardsRD = gp.Owner.GetBoardsInDirection(JMF_DIRECTION.DOWNLEFT, 2);
		var boardsLD = gp.Owner.GetBoardsInDirection(JMF_DIRECTION.DOWNRIGHT, 2);

		DestroyBySequencial (boardsRU, startDelay, 0, false, 0);
		DestroyBySequencial (boardsLU, startDelay, 0, false, 0);
		DestroyBySequencial (boardsRD, startDelay, 0, false, 0);
		DestroyBySequencial (boardsLD, startDelay, 0, false, 0);


		GM.CollectSpecialJewel(gp.Owner, gp.PD, SJ_COMBINE_TYPE.X);

		BMSoundHelper.Play("line");
	}
	
	private void DestroyBySequencial (List<Board> boards, float _startDelay, float _sequenceDelay, bool isLiner, int ignoreCount)
	{
		// Board i is hit at _startDelay + _sequenceDelay * i once the first ignoreCount boards are
		// skipped. Every caller here passes 0 for both, so all boards are hit together at
		// startDelay. With the field value 0.05, index 3 would be hit at 0.15 + 0.15 = 0.30.
		for( int i = 0; i < boards.Count; i++ ){
			if(i< ignoreCount)continue;

			boards[i].Hit(_startDelay+ _sequenceDelay*i);
		}
	}
}
