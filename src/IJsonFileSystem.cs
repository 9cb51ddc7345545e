/*
 * Where the data set is read from (Read) and where the records are kept by key (LoadContext,
 * SaveContext).
 */
public interface IJsonFileSystem
{
	string LoadContext( string key );
	void SaveContext( string key, string content );
	string Read( string path );
	void Write( string path, string content );
}
