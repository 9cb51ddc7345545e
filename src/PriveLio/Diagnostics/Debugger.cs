using UnityEngine;

namespace PriveLio.Diagnostics
{
	/*
	 * Asserts and logs of the game's own code, through the engine's log.
	 */
	public static class Debugger
	{
		public static void Assert(bool condition)
		{
			Assert(condition, "Assertion failed");
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition) Debug.LogError("Assert : " + message);
		}

		public static void Log(object message)
		{
			Debug.Log(message);
		}

		/// <summary>The engine's log as the game listens to it.</summary>
		public static class Application
		{
			public delegate void LogCallback(string logString, string stackTrace, LogType type);

			// Every message the engine logs from now on reaches the callback (no stack trace is kept).
			public static void RegisterLogCallback(LogCallback callback, bool append)
			{
				Debug.logged += (message, type) => callback(message, "", type);
			}
		}
	}
}
