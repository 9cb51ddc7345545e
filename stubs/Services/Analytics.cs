// Stand-in for the analytics service: events are written to the log and kept in memory, nothing is
// sent.
using System.Collections.Generic;
using UnityEngine;

public static class DWATTHelper
{
	/// <summary>The events logged, newest last.</summary>
	public static readonly List<string> events = new List<string>();

	static void Add(string e) { events.Add(e); Debug.Log("DWATT " + e); }
	public static void logEvent(string name, params object[] values) { Add(name + " " + string.Join(",", values)); }
	public static void startStageEvent(string stage) { Add("start " + stage); }
	public static void endStageEvent(bool cleared, int grade = 0) { Add("end " + cleared + " " + grade); }
}

/// <summary>Stand-in for the second analytics service: events are logged like DWATTHelper's.</summary>
public static class FlurryHelper
{
	public static void logEvent(string name, Dictionary<string, string> values, bool timed = false)
	{
		DWATTHelper.logEvent(name, values == null ? new object[0] : new object[] { string.Join(",", values) });
	}
	public static void logError(string errorId, string message) { DWATTHelper.logEvent("error " + errorId, message); }
}
