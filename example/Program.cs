using System;

// Starts the game and reads the host's commands from standard input, one a line.
// Options: --data DIR (the game's folder, Assets) --prefs DIR (where PlayerPrefs is kept).
public static class Program
{
	public static int Main( string[] args )
	{
		string data = "Assets", prefs = "prefs";
		for( int i = 0 ; i + 1 < args.Length ; i += 2 )
		{
			if( args[i] == "--data" ) data = args[i + 1];
			else if( args[i] == "--prefs" ) prefs = args[i + 1];
		}
		var host = new Host(data, prefs);
		string line;
		while( !host.Quit && (line = Console.ReadLine()) != null )
			Console.WriteLine(host.Run(line));
		return 0;
	}
}
