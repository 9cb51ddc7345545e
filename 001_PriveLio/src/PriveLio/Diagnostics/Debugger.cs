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
	}
}
