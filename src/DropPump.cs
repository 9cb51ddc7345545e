/*
 * Runs the falling phase until every board is stable, then regenerates pieces and goes to
 * matching. Each call invokes StealPiece on the nine boards GM[0..8,0] and above each OUT portal,
 * then clears IsStealed on all boards. retryCount counts calls within one drop: at 30 it turns on
 * isCreatePieceInEmpty, and once past targetRetryCount while still unstable it restarts the
 * dropping boards.
 */
using System.Collections.Generic;

public class DropPump : GamePump
{
	private int retryCount;
	private int targetRetryCount;	// 재시도 목표
	private List<Board> spawnableTopBoards = new List<Board>();
	private int emptyPieceCount;
	private bool isCreatePieceInEmpty;

    public DropPump() : base()
    {
    }

    public override PUMP_STATE State
    {
        get { return PUMP_STATE.DROP; }
    }

    public override GamePump Next()
	{
		// 재시도 횟수 증가
		retryCount++;

		// 재시도 횟수가 1이면, 상태를 초기화한다.
		if ( retryCount == 1 )
		{
			isCreatePieceInEmpty = false;

			targetRetryCount = 30;
			emptyPieceCount = 0;
		}
		else if ( retryCount == 30 )
		{
            GM[0,0].InitDroppingBoards();

			emptyPieceCount = GM.GetEmptyPieceCount();
			// Example: 6 empty pieces give a target of 86 calls before the first restart.
			targetRetryCount = emptyPieceCount + 80;
			isCreatePieceInEmpty = true;

			for ( int x = 0; x < GameManager.WIDTH; ++x )
			{
				GM[x,0].StealPiece(isCreatePieceInEmpty);
			}
		}

		// 재시도 횟수가 목표 보다 크면
		if ( retryCount > targetRetryCount )
		{
            int floatingCount = GM[0, 0].GetFloatingColumnCount(spawnableTopBoards);
			// The target grows with empty pieces and shrinks as floating columns increase: 6 empty
			// and 3 floating give 6 * 7 + 80 = 122.
			targetRetryCount = (emptyPieceCount * (10 - floatingCount)) + 80;
		}

		for ( int x = 0 ; x < GameManager.WIDTH ; ++x )
		{
			GM[x,0].StealPiece(isCreatePieceInEmpty);
		}

		foreach ( Board bd in GM.Boards )
		{
			if (bd.PortalType == PORTAL_TYPE.OUT && bd.Top != null )
				bd.Top.StealPiece( isCreatePieceInEmpty );
		}

		foreach ( Board bd in GM.Boards )
		{
			bd.IsStealed = false;
		}

		GM.GetEmptyPieceCount();

		// 모든 Board들이 안정화되지 않았으면, 함수 종료
		if ( GM.IsAllBoardStable == false )
		{	
			if ( retryCount > targetRetryCount )
			{
				// Zeroing retryCount makes the next call take the first-call branch, which turns
				// isCreatePieceInEmpty back off and restores the target of 30.
				retryCount = 0;
                GM[0, 0].RegenDroppingBoards();
			}

			return this;
		}

		// 모든 Board에 대한 Piece 재생성
		foreach ( Board bd in GM.Boards )
		{
			bd.RegenPiece();
		}

		// Collected treasure keeps this pump running for another drop pass before matching.
		if( GM.CollectTreasure() )
		{
			retryCount = 0;
			return this;
		}

		retryCount = 0;
        JMFUtils.GM.SetAvailableDestroyForPancakeFountain();
		return GM.matchPump;
	}

	/// <summary>
	/// 펌프를 초기 상태로 되돌림
	/// </summary>
	public override void ResetPump()
	{
		retryCount = 0;
        spawnableTopBoards = GM[0, 0].GetSpawnableTopBoards();
        PriveLio.Diagnostics.Debugger.Assert(spawnableTopBoards.Count > 0, "LevelNumber : GM.CurrentLevel.GlobalIndexspawnableTopBoards count error");
	}
}
