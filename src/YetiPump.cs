using System.Collections.Generic;

/*
 * The last phase after a move: on a yeti level the yeti in its cave attacks every attackPerMove moves,
 * turning from minYetiAttackCount to maxYetiAttackCount normal pieces into the kinds its chances
 * (attackConvertProbability) give; then the end of the turn (clear, fail or idle).
 */
public class YetiPump : GamePump
{
	int attackedMove;

	public override PUMP_STATE State
	{
		get { return PUMP_STATE.YETI; }
	}

	public override GamePump Next()
	{
		Data.Level level = GM.CurrentLevel;
		if( level.isYetiGame && Yeti.Current != null && GM.YetiHealth > 0 && level.attackPerMove > 0
			&& GM.Moves > attackedMove && GM.Moves % level.attackPerMove == 0 )
		{
			attackedMove = GM.Moves;
			Attack(level);
		}
		return GetNextPhaseOfEnd();
	}

	public override void ResetPump()
	{
		attackedMove = 0;
	}

	void Attack( Data.Level level )
	{
		var targets = new List<Board>();
		foreach( Board bd in GM.Boards )
			if( bd.IsFilled && bd.PD is NormalPiece ) targets.Add(bd);
		int count = UnityEngine.Random.Range(level.minYetiAttackCount, level.maxYetiAttackCount + 1);
		for( int i = 0 ; i < count && targets.Count > 0 ; i++ )
		{
			Board bd = targets[UnityEngine.Random.Range(0, targets.Count)];
			targets.Remove(bd);
			PieceDefinition pd = GM.PieceTypes[MysteryPiece.Pick(level.attackConvertProbability)];
			bd.ResetPiece(pd, pd.isMatchable ? bd.ColorIndex : pd.GetColorIndex());
		}
	}
}
