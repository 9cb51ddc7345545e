using JsonFx.Json;

namespace Data
{
	/*
	 * Keeps each record of the data (level, episode, theme, game) as JSON under its key, through the
	 * data container's file system (PlayerPrefs).
	 */
	static class Records
	{
		public static T Load<T>( string key ) where T : new()
		{
			string context = DataContainer<Root>.FileSystem.LoadContext(key);
			return string.IsNullOrEmpty(context) ? new T() : JsonReader.Deserialize<T>(context);
		}

		public static void Save( string key, object record )
		{
			DataContainer<Root>.FileSystem.SaveContext(key, JsonWriter.Serialize(record));
		}
	}
}
