namespace PriveLio
{
	/*
	 * The text of a localised key. The game ships no string table, so a key stands for its text.
	 */
	public static class Locale
	{
		public static string GetString( string key )
		{
			return key;
		}
	}
}
