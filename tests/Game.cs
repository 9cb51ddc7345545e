using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program through the host, with PlayerPrefs in a fresh folder.
public class Game : IDisposable
{
	public readonly string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	public readonly List<string> log = new List<string>();
	public Host host;

	public static string DataPath
	{
		get
		{
			var dir = new DirectoryInfo(AppContext.BaseDirectory);
			while( !File.Exists(Path.Combine(dir.FullName, "Game.csproj")) ) dir = dir.Parent;
			return Path.Combine(dir.FullName, "Assets");
		}
	}

	public Game()
	{
		Debug.verbose = false;
		Debug.logged += OnLog;
		Restart();
	}

	void OnLog( string message, LogType type ) { log.Add(message); }

	// A new start of the program: the game's static event lists start empty, as in a new process.
	// Colours a level's board (1 to 5) in a pattern no swap can line up: (x + 2y) mod 5.
	public static void NoMoveColours( Data.Level level )
	{
		for( int i = 0 ; i < 81 ; i++ ) level.colors[i] = (i % 9 + 2 * (8 - i / 9)) % 5 + 1;
	}

	public void Restart()
	{
		foreach( var type in typeof(GameManager).Assembly.GetTypes() )
			foreach( var field in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) )
				if( typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !type.ContainsGenericParameters )
					field.SetValue(null, null);
		Holoville.HOTween.HOTween.Kill();
		WorldSceneHandler.isMove = false;
		QuestHelper.clock = () => DateTime.Now;
		host = new Host(DataPath, prefs);
	}

	public string Run( string line ) { return host.Run(line); }

	public T Find<T>( string path ) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

	public void Dispose()
	{
		Debug.logged -= OnLog;
		if( Directory.Exists(prefs) ) Directory.Delete(prefs, true);
	}
}
