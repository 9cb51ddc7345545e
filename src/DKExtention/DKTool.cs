using System;

namespace DKExtention
{
	/*
	 * Date helpers.
	 */
	public static class DKTool
	{
		// The next time the clock shows hour:minute:second, today or tomorrow.
		public static DateTime GetNextTime( int hour, int minute, int second )
		{
			DateTime next = DateTime.Today.AddHours(hour).AddMinutes(minute).AddSeconds(second);
			return next > DateTime.Now ? next : next.AddDays(1);
		}
	}
}
