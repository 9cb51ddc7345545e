/*
 * Schedules and cancels local notifications through PriveLio.Alarm: one daily-reward reminder, plus
 * one sale reminder for each hour in SALE_HOURS. Each alarm has a fixed ID and is unregistered
 * before it is registered, so calling a Register method again replaces the pending alarm. The two
 * PlayerPrefs flags store on/off choices and read as true when they were never set.
 */
using System;
using DKExtention;
using UnityEngine;

public static class JPMAlarm
{
	static int[] SALE_HOURS = new int[] { 20 };
	static string[] SALE_MESSAGES = new string[]{
		string.Format("Hurry! Don't Miss Out on {0:0%} Off for a hour.", 0.670f),
		"Check out our SALE before it's gone! Play now!",
		"LIMITED TIME OFFER! Hurry up to get a chance for saving your money!",
		"Play now! Check out our SALE before it's over!",
		"Hurry up to get more coins! Check out our SALE!",
	};
	static string[] DAILY_MESSAGES = new string[]{
		"⏰It's a delicious time to get daily reward stamp❗",
		"✨Play and get your daily reward stamp!✨",
		"Log in now for sweet daily reward stamp!",
	};

	public static bool HasReceiveDaily
	{
		get { return PlayerPrefs.GetInt("ReceiveDaily", 1) == 1; }
		set { PlayerPrefs.SetInt("ReceiveDaily", value ? 1 : 0); PlayerPrefs.Save(); }
	}
	
	public static bool HasReceiveSale
	{
		get { return PlayerPrefs.GetInt("ReceiveSale", 1) == 1; }
		set { PlayerPrefs.SetInt("ReceiveSale", value ? 1 : 0); PlayerPrefs.Save(); }
	}

	public static void RegisterDaily()
	{
		UnregisterDaily();

		// The default fire time is 19:00 local time tomorrow.
		DateTime localDeadline = DateTime.Today.AddDays(1).AddHours(19);
		DateTime downloadDate;
		// If a saved dailyRewardDate parses and is still in the future, the alarm moves to 19:00
		// on that date. For example, a saved date three days ahead fires at 19:00 three days
		// ahead.
		if (DateTime.TryParse(PlayerPrefs.GetString("dailyRewardDate"),
		                      out downloadDate) && downloadDate > DateTime.Now) {
			localDeadline = downloadDate.Date.AddHours(19);
		}
		
		string title = "LOLLIPOP MATCH3";
		// Integer Random.Range excludes its upper bound, so this picks index 0, 1 or 2 of the
		// three messages.
		string message = DAILY_MESSAGES[UnityEngine.Random.Range(0, 3)];
		
		PriveLio.Alarm.Register("DailyAlarm", title, message, localDeadline, false);
	}

	public static void UnregisterDaily()
	{
		PriveLio.Alarm.Unregister("DailyAlarm");
	}

	public static void RegisterSale()
	{
		string title = "LOLLIPOP MATCH3";
		// The message starts at a random index and advances by one for each hour. The modulo wraps
		// it, so several sale hours get different messages.
		int idx = UnityEngine.Random.Range(0, SALE_MESSAGES.Length);
		for (int i = 0; i < SALE_HOURS.Length; ++i)
		{
			PriveLio.Alarm.Unregister("SaleAlarm" + i);

			// DKTool.GetNextTime gives the next occurrence of that hour, for example 20:00 for the
			// single entry.
			var triggerTimeDT = DKTool.GetNextTime(SALE_HOURS[i], 0, 0);

			PriveLio.Alarm.Register("SaleAlarm" + i, title, SALE_MESSAGES[idx % SALE_MESSAGES.Length],
									triggerTimeDT, false);

			idx++;
		}
	}

	public static void UnregisterAll()
	{
		PriveLio.Alarm.AllUnregister();
	}
}
