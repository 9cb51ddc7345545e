/*
 * Backs IJsonFileSystem with PlayerPrefs for keyed context strings and with text files under the
 * app data folder for reads, while writes only log an error.
 */
using UnityEngine;
using System.IO;
using JsonFx.Json;

public class ResourceFileSystem : IJsonFileSystem {
	public static string subPath ;
	
	public ResourceFileSystem() {
	}
	
	public string LoadContext(string key) {
		return PlayerPrefs.GetString(key);
	}
	
	public void SaveContext(string key, string content) {
		PlayerPrefs.SetString( key, content );
	}
	
	public string Read( string path ) {
		// For example, path "a" reads <dataPath>/Data/text/<subPath>/a.txt, and a null subPath
		// leaves an empty segment.
		return File.ReadAllText(Application.dataPath+"/"+"Data/text" + "/" + subPath+"/"+ path + ".txt");
	}
	
	public void Write( string path, string content ) {
		Debug.LogError( "ResourceFileSystem.Write is not implemented while writing " + path );
	}
}
