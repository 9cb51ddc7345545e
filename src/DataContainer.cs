using JsonFx.Json;

/*
 * Holds the data set of type T, read as JSON through the file system (ResourceFileSystem): the file
 * named after T in the folder of the data set's postfix (A or B).
 */
public static class DataContainer<T> where T : class
{
	static T	data;
	static string	postfix = "A";

	public static IJsonFileSystem FileSystem = new ResourceFileSystem();

	public static T Data
	{
		get
		{
			if( data == null )
				Reload();
			return data;
		}
	}

	public static string GetPostfix()
	{
		return postfix;
	}

	public static void SetPostfix( string value )
	{
		postfix = value;
		ResourceFileSystem.subPath = value;
	}

	public static void Reload()
	{
		ResourceFileSystem.subPath = postfix;
		data = JsonReader.Deserialize<T>(FileSystem.Read(typeof(T).Name));
	}
}
