/*
 * Sends the player's progress to five leaderboards through PriveLio.SocialInfoReporter, reading
 * from the DataContainer<Root> save data. SyncLeaderBoard recomputes best score and cleared-stage
 * count from level records before reporting all five. The single methods can report cached or
 * newly raised values.
 */
using Data;

public class LeaderBoardReporter
{
	public static void SyncLeaderBoard()
	{
		ReportBestScore(true, -1);
		ReportBestStage(true);
		ReportTotalStarCount();
		ReportBombLollipopCount();
		ReportRainbowLollipopCount();
	}

	public static void ReportBestScore(bool isForce, int score)
	{
		int myBest;

		// The forced path walks themes, episodes and levels in order and takes the highest score
		// among cleared levels. For example, cleared levels scoring 500 and 900 followed by an
		// uncleared one give 900.
		if (isForce)
		{
			myBest = 0;

			Theme[] themes = DataContainer<Root>.Data.themes;
			foreach (Theme theme in themes)
			{
				// Each break exits only its own loop. An unopened episode ends that theme's
				// episodes, but later themes are still visited unless one of them is unopened.
				if (!theme.record.IsOpened) break;

				foreach (Episode episode in theme.episodes)
				{
					if (!episode.record.IsOpened) break;

					foreach (Level level in episode.levels)
					{
						if (!level.record.Cleared) break;

						if (myBest < level.record.Score)
							myBest = level.record.Score;
					}
				}
			}

			DataContainer<Root>.Data.gameData.record.BestScore = myBest;
			DataContainer<Root>.Data.gameData.SaveContext();
		}
		else
		{
			// Without forcing, the stored best changes only if score is higher, so the -1 that
			// Sync passes never lowers it.
			myBest = DataContainer<Root>.Data.gameData.record.BestScore;

			if (myBest < score)
			{
				myBest = score;
				DataContainer<Root>.Data.gameData.record.BestScore = myBest;
				DataContainer<Root>.Data.gameData.SaveContext();
			}
		}

		const string LB_KEY = "com.privelio.ap.lollipopmatch3.leaderboard.highscore";
		// The value is reported even when it did not change.
		PriveLio.SocialInfoReporter.ReportScore(myBest, LB_KEY, null);
	}

	public static void ReportBestStage(bool isForce)
	{
		const string LB_KEY = "com.privelio.ap.lollipopmatch3.leaderboard.beststage";

		if (isForce)
		{
			// The count is recomputed from the data and stored in the record that the non-forced
			// branch reports.
			int myBest = DataContainer<Root>.Data.TotalClearedLevelCount;
			PriveLio.SocialInfoReporter.ReportScore(myBest, LB_KEY, null);
			DataContainer<Root>.Data.gameData.record.TotalClearedLevelCount = myBest;
		}
		else
		{
			PriveLio.SocialInfoReporter.ReportScore(
				DataContainer<Root>.Data.gameData.record.TotalClearedLevelCount, LB_KEY, null
			);
		}
	}

	public static void ReportTotalStarCount()
	{
		const string LB_KEY = "com.privelio.ap.lollipopmatch3.leaderboard.starcollector";

		PriveLio.SocialInfoReporter.ReportScore(DataContainer<Root>.Data.TotalStarCount, LB_KEY, null);
	}

	public static void ReportBombLollipopCount()
	{
		const string LB_KEY = "com.privelio.ap.lollipopmatch3.leaderboard.bomblollipopmania";

		PriveLio.SocialInfoReporter.ReportScore(
			DataContainer<Root>.Data.gameData.record.BombLollipopCount, LB_KEY, null
		);
	}

	public static void ReportRainbowLollipopCount()
	{
		const string LB_KEY = "com.privelio.ap.lollipopmatch3.leaderboard.rainbowlollipopmania";

		PriveLio.SocialInfoReporter.ReportScore(
			DataContainer<Root>.Data.gameData.record.RainbowLollipopCount, LB_KEY, null
		);
	}
}
