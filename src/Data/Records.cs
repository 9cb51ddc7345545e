using JsonFx.Json;

namespace Data
{
	/*
	 * Keeps each record of the data (level, episode, theme, game) as JSON under its key, through the
	 * data container's file system (PlayerPrefs).
	 */
	static class Records
	{
		public static T Load<T>( string key ) where T : ContextRecord, new()
		{
			string context = DataContainer<Root>.FileSystem.LoadContext(key);
			T record = string.IsNullOrEmpty(context) ? new T() : JsonReader.Deserialize<T>(context);
			record.key = key;
			return record;
		}

		public static void Save( string key, object record )
		{
			DataContainer<Root>.FileSystem.SaveContext(key, JsonWriter.Serialize(record));
		}
	}
}

namespace Data
{
	// A record kept under its key; SaveContext writes it.
	public class ContextRecord
	{
		[System.NonSerialized] internal string key;

		public void SaveContext()
		{
			Records.Save(key, this);
		}
	}
}
