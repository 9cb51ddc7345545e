/*
 * Scans every board still flagged for a match check, once for each piece type that has a match
 * condition, from the last type down to the first, and hits the matched lines. Any match raises
 * the combo and sends the turn back to dropping; no match moves on to the jam jars. Match scores
 * one match, hits both the row and the column lists, splashes the group and plays a sound.
 */
using System.Collections.Generic;

public class MatchPump : GamePump
{
    public MatchPump() : base()
    {
    }

    public override PUMP_STATE State
    {
        get { return PUMP_STATE.MATCH; }
    }

    public override GamePump Next()
    {
        bool success = false;

        if (GM.IsAllBoardStable == false)
        {
            return this;
        }
        // 다음 펌프 결정
        for (int i = GM.PieceTypes.Length - 1; i >= 0; i--)
        {
            // 피스 타입의 조건이 match가 아니라면 패스
            if (GM.PieceTypes[i].hasMatchCondition == false)
            {
                continue;
            }

            foreach (Board current in GM.Boards)
            {
                // 해당 Piece에 대한 matchingCheck가 필요없다면 패스.
                if (current.IsNeedMatchCheck == false)
                {
                    continue;
                }

                // 해당 Piece에 매칭이 가능한가?
                if (current.IsMatchable == true)
                {
                    // 매치가능하면
                    List<Board> bdListX = GM.GetRowMatchableBoards(current, current.ColorIndex, JMF_DIRECTION.NONE);
                    List<Board> bdListY = GM.GetColMatchableBoards(current, current.ColorIndex, JMF_DIRECTION.NONE);

                    if (Match(GM.PieceTypes[i], current, bdListX, bdListY) == true)
                    {
                        success = true;
                    }

                    if (i == 0)
                    {
                        current.IsNeedMatchCheck = false;
                    }
                }
                else
                {
                    // A board that cannot match at all is cleared at once and skipped by every
                    // later type.
                    current.IsNeedMatchCheck = false;
                }
            }
        }

        if (success == true)
        {
            GM.IncreaseCombo();
            return GM.dropPump;
        }

        return GM.jamJarPump;
    }

    /// <summary>
    /// Piece의 정보를 바탕으로 구슬을 맞처줌.
    /// </summary>
    /// <returns>
    /// 매치되면 true
    /// </returns>
    private bool Match(PieceDefinition pd, Board bd, List<Board> linkedCubesX, List<Board> linkedCubesY)
    {
        PriveLio.Diagnostics.Debugger.Assert(linkedCubesX != null, "GameManager.Match : X List is null.");
        PriveLio.Diagnostics.Debugger.Assert(linkedCubesY != null, "GameManager.Match : Y List is null.");

        int score = 0;

        // Captured before pd.Match, which receives bd by ref and so may replace it.
        int colorIndex = bd.Piece.ColorIndex;
        bool isShowEffect = false;

        PieceDefinition targetPD = bd.Piece.PD;

        // pd.Match decides the match and gives its base score; normal pieces add matchScore times
        // ComboCount, so matchScore 50 on a third combo adds 150.
        if (pd.Match(ref bd, linkedCubesX, linkedCubesY, out score) == true)
        {
            if(pd is NormalPiece)
            {
                score += GM.matchScore * GM.ComboCount;
            }
            else if(IsShowEffectPiece(targetPD))
            {
                isShowEffect = true;
            }
            // bd itself is not hit here; it heads matchedCubes so SplashHit receives the whole
            // group.
            List<Board> matchedCubes = new List<Board>();
            matchedCubes.Add(bd);

            foreach (Board current in linkedCubesX)
            {
                // Linked boards are cleared so later boards and piece types skip them in this
                // pass.
                current.IsNeedMatchCheck = false;
                score += current.Hit(true, isShowEffect);
                matchedCubes.Add(current);
            }

            foreach (Board current in linkedCubesY)
            {
                current.IsNeedMatchCheck = false;
                score += current.Hit(true, isShowEffect);
                matchedCubes.Add(current);
            }

            GM.IncreaseScore(score, bd.PT, colorIndex);
			
            linkedCubesX.Clear();
            linkedCubesY.Clear();

            GM.SplashHit(matchedCubes, colorIndex);

            BMSoundHelper.Play("3m", false, 1.0f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// True for NormalPiece and PenguinPiece definitions only.
    /// </summary>
    private bool IsShowEffectPiece(PieceDefinition pd)
    {
        if(pd is NormalPiece)
        {
            return true;
        }
        else if(pd is PenguinPiece)
        {
            return true;
        }

        return false;
    }
}
