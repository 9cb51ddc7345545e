using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/*
 * The quests, both kept in PlayerPrefs by the week they belong to.
 * Weekend: on Saturday and Sunday (device date) one of the data's weekendEvents runs, in turn by the
 * week of the year, once 23 levels are cleared (as the world map checks). It asks for blocks of a
 * kind and colour: Collect counts each one destroyed in play (GetCount), SaveCollect adds them to
 * the current quest (GetCollectCount); a quest whose quantity is met has its reward (SetRewardValue pays it and the
 * next quest follows).
 * Weekday: from Monday to Friday, once 50 levels are cleared, five cleared levels of the week (by
 * difficulty, easy to hard) make the stages; each stage is locked (0), open (1) or cleared (2); all
 * five pay the rewards once.
 */
public static class QuestHelper
{
	const int	WEEKEND_OPEN_LEVELS		= 23;
	const int	WEEKDAYS_OPEN_LEVELS	= 50;
	const int	WEEKDAYS_STAGES			= 5;

	static int	count;
	static bool	isShowWeekendQuest;
	static bool	isShowWeekdaysQuest;

	public static Action				OnResetCount;
	public static Action<string, int>	OnCollect;

	// The device's clock; the quest windows follow it.
	public static Func<DateTime> clock = () => DateTime.Now;

	static DateTime Today { get { return clock(); } }

	// The week of the year, as a key for what the week's quests keep.
	public static int GetWeeks()
	{
		return Today.Year * 100 + CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(Today, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
	}

	static bool IsWeekend { get { return Today.DayOfWeek == DayOfWeek.Saturday || Today.DayOfWeek == DayOfWeek.Sunday; } }
	static int ClearedLevels { get { return DataContainer<Data.Root>.Data.TotalClearedLevelCount; } }
	static string Key( string name ) { return "Quest." + name + "." + GetWeeks(); }

	#region Weekend

	// The weekend event running now, or null.
	public static Data.WeekendEvent GetEvent()
	{
		Data.WeekendEvent[] events = DataContainer<Data.Root>.Data.weekendEvents;
		if( events == null || events.Length == 0 || !IsWeekend )
			return null;
		return events[GetWeeks() % events.Length];
	}

	public static bool IsShowWeekendQuest()
	{
		return GetEvent() != null && ClearedLevels >= WEEKEND_OPEN_LEVELS && (!IsGetWeekendQuestAllReward() || HasReward());
	}

	// Reads the state of the week's weekend quest.
	public static void Init()
	{
		isShowWeekendQuest = IsShowWeekendQuest();
	}

	public static bool GetIsShowWeekendQuest()
	{
		return isShowWeekendQuest;
	}

	public static DateTime GetWeekendEndDate()
	{
		return Today.Date.AddDays(Today.DayOfWeek == DayOfWeek.Saturday ? 2 : 1);
	}

	public static int GetQuestNumber()
	{
		return PlayerPrefs.GetInt(Key("WeekendQuestNumber"), 0);
	}

	public static int GetCollectCount()
	{
		return PlayerPrefs.GetInt(Key("WeekendCollect"), 0);
	}

	public static bool IsGetWeekendQuestAllReward()
	{
		Data.WeekendEvent current = GetEvent();
		return current != null && GetQuestNumber() >= current.quests.Length;
	}

	public static bool IsNewWeekendQuest()
	{
		return PlayerPrefs.GetInt(Key("WeekendShown"), 0) == 0;
	}

	public static void ShownNewWeekendQuest()
	{
		PlayerPrefs.SetInt(Key("WeekendShown"), 1);
	}

	// The blocks collected in this play.
	public static int GetCount()
	{
		return count;
	}

	public static void ResetCount()
	{
		count = 0;
		if( OnResetCount != null ) OnResetCount();
	}

	// Counts a destroyed block when the running event asks for it (a colour of 6 is any).
	public static bool Collect( bool isPiece, int blockNumber, int colorIndex )
	{
		Data.WeekendEvent current = GetEvent();
		if( !isShowWeekendQuest || current == null || current.isPiece != isPiece )
			return false;
		foreach( Data.CollectBlock block in current.collectBlocks )
		{
			if( block.blockNumber == blockNumber && (block.color == 6 || block.color == colorIndex) )
			{
				count++;
				if( OnCollect != null ) OnCollect(GetSpriteName(blockNumber, block.color), count);
				return true;
			}
		}
		return false;
	}

	// Adds this play's blocks to the current quest. Reaching its quantity completes it: its reward waits
	// (HasReward, paid by the alert popup) and the next quest follows.
	public static void SaveCollect()
	{
		if( count == 0 || !isShowWeekendQuest )
			return;
		Data.WeekendEvent current = GetEvent();
		int collected = GetCollectCount() + count;
		count = 0;
		if( current != null && GetQuestNumber() < current.quests.Length && collected >= current.quests[GetQuestNumber()].quantity )
		{
			PlayerPrefs.SetInt(Key("WeekendQuestNumber"), GetQuestNumber() + 1);
			PlayerPrefs.SetInt(Key("WeekendReward"), 1);
			collected = 0;
		}
		PlayerPrefs.SetInt(Key("WeekendCollect"), collected);
	}

	public static bool HasReward()
	{
		return GetEvent() != null && PlayerPrefs.GetInt(Key("WeekendReward"), 0) == 1;
	}

	// The completed quest's reward has been paid.
	public static void SetRewardValue()
	{
		PlayerPrefs.DeleteKey(Key("WeekendReward"));
	}

	static readonly string[] COLORS = { "red", "orange", "yellow", "green", "blue", "purple", "any" };

	public static string GetSpriteName( int blockNumber, int color )
	{
		return string.Format("quest_block_{0}_{1}", blockNumber, COLORS[Mathf.Clamp(color, 0, COLORS.Length - 1)]);
	}

	public static string GetDescription( int blockNumber, int color )
	{
		Data.WeekendEvent current = GetEvent();
		return current != null ? current.description : string.Empty;
	}

	#endregion

	#region Weekdays

	public static bool IsShowWeekdaysQuest()
	{
		return !IsWeekend && ClearedLevels >= WEEKDAYS_OPEN_LEVELS && PlayerPrefs.GetInt(Key("WeekdaysRewarded"), 0) == 0;
	}

	// Reads the week's stages; the first is open.
	public static void WeekdaysInit()
	{
		isShowWeekdaysQuest = IsShowWeekdaysQuest();
		if( isShowWeekdaysQuest && !PlayerPrefs.HasKey(Key("WeekdaysStage0")) )
			SaveWeekdaysQuestLevelInfo(0, 1);
	}

	public static bool GetIsShowWeekdaysQuest()
	{
		return isShowWeekdaysQuest;
	}

	public static DateTime GetWeekdaysEndDate()
	{
		return Today.Date.AddDays(DayOfWeek.Saturday - Today.DayOfWeek);
	}

	public static bool IsNewWeekdaysQuest()
	{
		return PlayerPrefs.GetInt(Key("WeekdaysShown"), 0) == 0;
	}

	public static void ShownNewWeekdaysQuest()
	{
		PlayerPrefs.SetInt(Key("WeekdaysShown"), 1);
	}

	// The week's five stages, easiest first, with their states: cleared levels picked by the week.
	public static Dictionary<Data.Level, int> GetWeekdaysLevels()
	{
		var cleared = new List<Data.Level>();
		foreach( Data.Theme theme in DataContainer<Data.Root>.Data.themes )
			foreach( Data.Level level in theme.levels )
				if( level.record.Cleared ) cleared.Add(level);
		cleared.Sort((a, b) => a.difficulty != b.difficulty ? a.difficulty.CompareTo(b.difficulty) : a.GlobalIndex.CompareTo(b.GlobalIndex));
		var levels = new Dictionary<Data.Level, int>();
		int n = cleared.Count;
		for( int i = 0 ; i < WEEKDAYS_STAGES && n > 0 ; i++ )
		{
			int low = i * n / WEEKDAYS_STAGES, size = Mathf.Max(1, (i + 1) * n / WEEKDAYS_STAGES - low);
			Data.Level level = cleared[Mathf.Min(n - 1, low + GetWeeks() % size)];
			if( !levels.ContainsKey(level) )
				levels.Add(level, PlayerPrefs.GetInt(Key("WeekdaysStage" + levels.Count), 0));
		}
		return levels;
	}

	public static void SaveWeekdaysQuestLevelInfo( int stage, int state )
	{
		PlayerPrefs.SetInt(Key("WeekdaysStage" + stage), state);
	}

	public static int GetWeekdaysQuestFailCount()
	{
		return PlayerPrefs.GetInt(Key("WeekdaysFail"), 0);
	}

	public static void WeekdaysQuestFail()
	{
		PlayerPrefs.SetInt(Key("WeekdaysFail"), GetWeekdaysQuestFailCount() + 1);
	}

	// The rewards of the five stages: three pairs of item kind and count.
	public static List<int> GetWeekdaysReward()
	{
		return new List<int> { (int)CALENDAR_ITEM_TYPE.COIN1, 100, 1, 2, 4, 2 };
	}

	// Pays the rewards once.
	public static void SaveWeekdaysQuestGetReward()
	{
		PlayerPrefs.SetInt(Key("WeekdaysRewarded"), 1);
	}

	public static int GetDifficultyIndex()
	{
		return GetWeekdaysQuestFailCount() > 1 ? 0 : 1;
	}

	public static string GetLevelIndices()
	{
		var indices = new List<string>();
		foreach( Data.Level level in GetWeekdaysLevels().Keys )
			indices.Add(level.GlobalIndex.ToString());
		return string.Join(",", indices.ToArray());
	}

	#endregion
}

// The piece kinds a weekend quest may ask for, by their number in the piece manager.
public static class QuestType
{
	public const int	horizontalPeppermint	= 1;
	public const int	rainbowLollipop			= 4;
	public const int	blaster					= 12;
}
