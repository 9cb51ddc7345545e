using System;
using System.Globalization;
using UnityEngine;

/*
 * The quests. A weekend event (the level data's weekendEvents, one a week in turn, on Saturday and
 * Sunday by the device date) asks for blocks of a kind and colour: Collect counts each one destroyed
 * in play. The weekday quest's fail count is kept in PlayerPrefs.
 */
public static class QuestHelper
{
	static int	collectCount;

	// The weekend event running now, or null.
	public static Data.WeekendEvent GetEvent()
	{
		Data.WeekendEvent[] events = DataContainer<Data.Root>.Data.weekendEvents;
		DateTime today = DateTime.Now;
		if( events == null || events.Length == 0 || (today.DayOfWeek != DayOfWeek.Saturday && today.DayOfWeek != DayOfWeek.Sunday) )
			return null;
		int week = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(today, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
		return events[week % events.Length];
	}

	// Counts a destroyed block when the running event asks for it (a colour of -1 or 6 is any).
	public static bool Collect( bool isPiece, int blockNumber, int colorIndex )
	{
		Data.WeekendEvent current = GetEvent();
		if( current == null || current.isPiece != isPiece || current.collectBlocks == null )
			return false;
		foreach( Data.CollectBlock block in current.collectBlocks )
		{
			if( block.blockNumber == blockNumber && (block.color < 0 || block.color == 6 || block.color == colorIndex) )
			{
				collectCount++;
				return true;
			}
		}
		return false;
	}

	public static int GetWeekdaysQuestFailCount()
	{
		return PlayerPrefs.GetInt("WeekdaysQuestFailCount", 0);
	}
}

// The piece kinds a weekend quest may ask for, by their number in the piece manager.
public static class QuestType
{
	public const int	horizontalPeppermint	= 1;
	public const int	rainbowLollipop			= 4;
	public const int	blaster					= 12;
}
