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

// An item given to the player (a tutorial's tools, a quest's coins), shown by RewardPopup.
public class RewardItem
{
	public REWARD_ITEM_TYPE	Type;
	public int				Count;
	public string			From;
	public string			Title;
	public string			Description;
}
