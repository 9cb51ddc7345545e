/*
 * What the play scene hands to its popups: the ribbon to show, the clear and the fail of a level.
 */
public class RibbonInfo
{
	public RIBBON_TYPE	type;
	public Data.Level	level;
}

public class ClearInfo
{
	public Data.Level	level;
	public int			levelNumber;
	public string		fromScene;
	public int			prevGrade;
	public int			currGrade;
	public int			score;
}

public class FailInfo
{
	public Data.Level	level;
	public int			score;
}
