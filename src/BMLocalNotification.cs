/*
 * Schedules reminder alarms when the app is paused or quits, and cancels them when it resumes.
 * Regist asks Register for one alarm per entry in notificationDays, each with a randomly chosen
 * localized message, and saves the returned alarm ids as a comma-separated PlayerPrefs string.
 * UnRegist reads that string back, cancels each id and clears the string. isRegist keeps a pause
 * followed by a quit from scheduling twice.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio;

public class BMLocalNotification : MonoBehaviour {
	const int ALARM_HOUR = 12;
	public bool enableSound;

	public string alertAction = "localnoti_title";
	public string[] alertBody = new string[]{
		"localnoti_msg1", 
		"localnoti_msg2", 
		"localnoti_msg3", 
		"localnoti_msg4", 
		"localnoti_msg5", 
		"localnoti_msg6", 
	};
	public int[] notificationDays = new int[]{3, 7, 14, 21, 28};

	private bool isRegist = false;

	private void Awake() {
		Alarm.Init();
	}

	private void OnApplicationPause(bool pause) {
		Debug.Log("OnApplicationPause : " + pause);

		if (pause) {
			// No alarms are scheduled on pause while Store.UncleBill.IsRich is true, though a
			// resume still cancels any stored ids.
			if (PriveLio.Store.UncleBill.IsRich) return;

			Regist();
		} else {
			UnRegist();
		}
	}

	private void OnApplicationQuit() {
		Regist();
	}
	
	
	#region LOCAL NOTIFICATION
	private void Regist() {		
		if (!isRegist) {
			List<int> indices = Register(alertAction, alertBody, notificationDays, enableSound);
			string strIndices = string.Join(",", indices.ConvertAll<string>(delegate(int x) { return x.ToString(); }).ToArray());

			// Regist Prefs
			PlayerPrefs.SetString("BMLocalNotification", strIndices);
			
			isRegist = true;
		}
	}

	private void UnRegist() {
		// Get Previous Registered Info
		string[] strIndices = PlayerPrefs.GetString("BMLocalNotification").Split(',');
		foreach (string str in strIndices) {
			// An empty saved string splits into one empty entry, which this check skips.
			if (!string.IsNullOrEmpty(str)) {
				UnRegister(System.Convert.ToInt32(str));
			}
		}
		
		// Cancel Indices
		PlayerPrefs.SetString("BMLocalNotification", string.Empty);
		isRegist = false;
	}

	static System.Converter<int, string> wk;

	// Get Fire time after days setted from now
	private static System.DateTime GetFireTickAfterDays(int days) {
		System.DateTime fireTime = System.DateTime.Now;
		
		// Counts hours until ALARM_HOUR and wraps past midnight: at 15:30, waitH is -3+24 = 21,
		// giving 12:30 the next day. Minutes and seconds are kept, so alarms fire at noon plus the
		// current minutes.
		int waitH = ALARM_HOUR - fireTime.Hour;
		if (waitH < 0) waitH += 24;
		
		fireTime = fireTime.AddHours(waitH);
		
		// from NOW
		fireTime = fireTime.AddDays(days);
		
		return fireTime;
	}

	public static List<int> Register(string title, string[] messages, int[] days, bool enableSound = false) {
		PriveLio.Diagnostics.Debugger.Assert((title.Length > 0) && (messages.Length > 0) && (days.Length > 0));
		List<int> indies = new List<int>();
		
		for (int i = 0; i < days.Length; ++i) {
			// Random.Range with ints excludes the upper bound, so any message index from 0 to
			// Length-1 can be picked.
			indies.Add(RegisterDate(title, Locale.GetString(messages[Random.Range(0, messages.Length)]), GetFireTickAfterDays(days[i]), enableSound));
		}
		
		return indies;
	}
	
	public static int RegisterDate (string title, string message, System.DateTime fireTime, bool enableSound = false, int index = 0) {
		PriveLio.Diagnostics.Debugger.Assert((title.Length > 0) && (message.Length > 0));
		
		string msg = Locale.GetString(message);
		string action = Locale.GetString(title);
		
		return Alarm.Register(action, msg, fireTime, enableSound);
	}
	
	public static void UnRegister(int index) {
		Alarm.UnRegister(index);
	}
	
	public static void AllUnRegister() {
		Alarm.AllUnRegister();
	}
	#endregion // LOCAL NOTIFICATION
}
