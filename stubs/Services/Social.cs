// Stand-in for the sign-in service's achievements and leaderboards: nobody is signed in, so every
// report is refused (its callback hears false); what was reported is kept for inspection.
using System;
using System.Collections.Generic;

namespace PriveLio
{
	public static class SocialInfoReporter
	{
		/// <summary>The reports made, newest last.</summary>
		public static readonly List<string> reports = new List<string>();

		public static void ReportProgress(float percent, string id, Action<bool> callback)
		{
			reports.Add("progress " + id + " " + percent);
			callback?.Invoke(false);
		}
		public static void ReportScore(long score, string id, Action<bool> callback)
		{
			reports.Add("score " + id + " " + score);
			callback?.Invoke(false);
		}
		public static void SyncAchievements() { }
		public static void SyncLeaderBoard() { }
	}
}

namespace PriveLio
{
	/// <summary>Stand-in for the sign-in service: nobody is signed in and signing in is refused.</summary>
	public class SocialPlatformBase
	{
		public bool Authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
		public void UnAuthenticate() { }
		public void ShowLeaderboardUI() { }
		public void ShowAchievementsUI() { }
	}
}
