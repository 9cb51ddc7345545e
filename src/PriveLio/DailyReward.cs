/*
 * Tracks daily login rewards in PlayerPrefs: one flag per reward day from 1 to limit under keys
 * PriveLioDailyReward1 and up, plus the time of the last claim. IsRewardDay decides from that time
 * whether a claim is due, MarkTodayReward records a claim, and the two day-finding helpers choose
 * which slot the next claim fills, wrapping back to day 1 or returning -1 once all slots are used.
 */
using System;
using UnityEngine;

namespace PriveLio
{
	public static partial class DailyReward 
	{
		public enum TIME_TYPE
		{
			HOUR_24,
			DAY_1
		}

        public static bool isRepeatDailyReward = false;
        public static bool isProgressive = false;
        public static int limit = 7;
        /// <summary>
        /// Defaults to HOUR_24, the enum's first value.
        /// </summary>
        public static TIME_TYPE timeType;

        public static bool IsRewardDay()
        {
            DateTime prevRewardDate = new DateTime();
            // No stored or parseable time, as on a first launch, counts as a reward day.
            if (!DateTime.TryParse(PlayerPrefs.GetString("PriveLioDailyRewardDateTime"), out prevRewardDate))
            {
                return true;
            }

            DateTime nextRewardDate = prevRewardDate.AddDays(1);
            // HOUR_24 needs a full day since the last claim; DAY_1 only needs the calendar date to
            // differ, so a claim at 23:50 allows another at 00:10.
            if (timeType == TIME_TYPE.HOUR_24)
            {
                if (nextRewardDate < DateTime.Now)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (prevRewardDate.ToString("yyyy-MM-dd").Equals(DateTime.Now.ToString("yyyy-MM-dd")))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public static void ResetRewardDays()
        {
            // Clears only the day flags; the last claim time stays.
            for (int i = 1; i <= limit; i++)
            {
                PlayerPrefs.SetInt("PriveLioDailyReward" + i, 0);
                PlayerPrefs.Save();
            }
        }

		
		public static bool HasRecivedReward(int rewardDay)
		{
			int value = PlayerPrefs.GetInt("PriveLioDailyReward" + rewardDay, 0);
			if (value > 0) {
				return true;
			} else 
			{
				return false;
			}

		}

        public static void MarkTodayReward()
        {
            int reawardDay = GetRewardDay();
            PlayerPrefs.SetInt("PriveLioDailyReward" + reawardDay, 1);
            DateTime today = DateTime.Now;
            // Stored in a form that IsRewardDay reads back with DateTime.TryParse.
            PlayerPrefs.SetString("PriveLioDailyRewardDateTime", today.ToString("yyyy/MM/dd HH:mm:ss"));
            PlayerPrefs.Save();
        }

        // The slot the next claim fills, by the kind of reward run.
        private static int GetRewardDay()
        {
            return isProgressive ? GetProgressiveTypeRewardDay() : GetNotProgressiveTypeRewardDay();
        }

        private static int GetProgressiveTypeRewardDay()
        {
            int rewardDay = -1;

            // Example: days 1 to 3 flagged gives 4; all limit days flagged gives 1 after a reset
            // when isRepeatDailyReward is set, otherwise -1.
            for (int i = 1; i <= limit; i++)
            {
                int value = PlayerPrefs.GetInt("PriveLioDailyReward" + i, 0);
                if (value == 0)
                {
                    rewardDay = i;
                    break;
                }
            }


            if (rewardDay == -1 && isRepeatDailyReward)
            {
                rewardDay = 1;
                ResetRewardDays();
            }

            return rewardDay;
        }

        private static int GetNotProgressiveTypeRewardDay()
        {
            int rewardDay = -1;

            DateTime lastRcvDate = new DateTime();
            DateTime currentDate = DateTime.Now;

            if (!DateTime.TryParse(PlayerPrefs.GetString("PriveLioDailyRewardDateTime"), out lastRcvDate))
            {
                rewardDay = 1;
            }

            else
            {
                for (int i = 1; i <= limit; i++)
                {
                    int value = PlayerPrefs.GetInt("PriveLioDailyReward" + i, 0);
                    if (value > 0)
                    {
                        rewardDay = i;
                    }
                }

                // Example: highest flagged day 3 and a last claim 2 days 5 hours ago gives 3 + 2 =
                // 5; only whole days count, calendar days in DAY_1 (a claim at 23:50 and one at
                // 00:10 are a day apart).
                TimeSpan elapsedDate = timeType == TIME_TYPE.DAY_1 ? currentDate.Date - lastRcvDate.Date : currentDate - lastRcvDate;
                rewardDay += elapsedDate.Days;

                if (rewardDay > limit)
                {
                    if (isRepeatDailyReward)
                    {
                        rewardDay = 1;
                        ResetRewardDays();
                    }
                    else
                    {
                        rewardDay = -1;
                    }
                }
            }

            return rewardDay;
        }
    }
}
