/*
 * Is the deserialized data set. Initialize links it and must run before the totals, the lookups or
 * any SaveContext on its parts. It walks the themes in order, numbering and chaining the levels,
 * slicing each theme's levels into episodes by their count strings, and loading every record by
 * key.
 */
using System;

namespace Data
{
	/*
	 * The whole data set. Initialize links themes, episodes and levels (indices, next, the levels of
	 * each episode) and loads every record from its saved context.
	 */
	public class Root
	{
		public GameData			gameData;
		public Theme[]			themes;
		public WeekendEvent[]	weekendEvents;

		[NonSerialized] public Theme	currentTheme;
		[NonSerialized] public int		StraightWinCount;

		public int TotalStarCount
		{
			get
			{
				// Both totals rescan every level of every theme on each read.
				int stars = 0;
				foreach( Theme theme in themes )
					foreach( Level level in theme.levels )
						stars += level.record.Grade;
				return stars;
			}
		}

		public int TotalClearedLevelCount
		{
			get
			{
				int cleared = 0;
				foreach( Theme theme in themes )
					foreach( Level level in theme.levels )
						if( level.record.Cleared ) cleared++;
				return cleared;
			}
		}

		public Episode GetEpisode( Theme theme, Level level )
		{
			foreach( Episode episode in theme.episodes )
				if( episode.levels.Contains(level) ) return episode;
			// Null when no episode of the theme holds the level, as happens before Initialize
			// fills the episode lists.
			return null;
		}

		// The theme that holds the level numbered globalIndex (from 1).
		public Theme GetThemeFromIndex( int globalIndex )
		{
			foreach( Theme theme in themes )
				if( globalIndex > theme.baseIndex && globalIndex <= theme.baseIndex + theme.levels.Length ) return theme;
			return null;
		}

		public void Initialize()
		{
			int		baseIndex	= 0;
			Level	prev		= null;
			for( int i = 0 ; i < themes.Length ; ++i )
			{
				Theme theme		= themes[i];
				theme.Index		= i;
				theme.baseIndex	= baseIndex;
				theme.Next		= i + 1 < themes.Length ? themes[i + 1] : null;
				theme.record	= Records.Load<Theme.Record>(theme.key);
				// The first theme, and the first episode of the first theme, are opened even
				// without a saved record; |= keeps a saved true.
				theme.record.IsOpened |= i == 0;

				for( int j = 0 ; j < theme.levels.Length ; ++j )
				{
					Level level			= theme.levels[j];
					level.Index			= j;
					level.GlobalIndex	= baseIndex + j + 1;
					level.Prev			= prev;
					level.Next			= j + 1 < theme.levels.Length ? theme.levels[j + 1] : null;
					level.record		= Records.Load<Level.Record>(level.key);
					prev = level;
				}

				int first = 0;
				foreach( Episode episode in theme.episodes )
				{
					// int.Parse throws on a count that is not a number, and GetRange throws when
					// the counts run past the theme's levels. Levels after the last episode belong
					// to none.
					int count = int.Parse(episode.count);
					episode.levels = new System.Collections.Generic.List<Level>(theme.levels).GetRange(first, count);
					episode.record = Records.Load<Episode.Record>(episode.key);
					episode.record.IsOpened |= i == 0 && first == 0;
					first += count;
				}
				baseIndex += theme.levels.Length;
			}
			gameData.record	= Records.Load<GameData.Record>(gameData.key);
		}
	}
}
