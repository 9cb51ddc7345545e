// Stand-in for the device's local notifications: alarms are kept in a list by id (nothing is ever
// shown), so what the game scheduled can be seen.
using System;
using System.Collections.Generic;

namespace PriveLio
{
	public static class Alarm
	{
		/// <summary>The pending alarms by id: title, message and when.</summary>
		public static readonly Dictionary<string, (string title, string message, DateTime when)> pending = new Dictionary<string, (string, string, DateTime)>();

		public static void Register(string id, string title, string message, DateTime when, bool sound) { pending[id] = (title, message, when); }
		public static void Unregister(string id) { pending.Remove(id); }
		public static void AllUnregister() { pending.Clear(); }

		// The same service as the other notification code calls it: alarms by a number it hands out.
		static int lastId;
		public static void Init() { }
		public static int Register(string title, string message, DateTime when, bool sound) { Register((++lastId).ToString(), title, message, when, sound); return lastId; }
		public static void UnRegister(int id) { Unregister(id.ToString()); }
		public static void AllUnRegister() { AllUnregister(); }
	}
}
