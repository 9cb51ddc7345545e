// Stand-in for the engine's platform side: Application (folders and Quit), Screen, Input (set by
// the host), Debug (to the console) and PlayerPrefs (kept in a file in Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer, WindowsEditor, OSXEditor }
	public enum SystemLanguage { English, Korean, Japanese, Unknown }

	public static class Application
	{
		/// <summary>The game's folder (Assets): Resources/ and Data/ lie under it.</summary>
		public static string dataPath = "Assets";
		/// <summary>Where PlayerPrefs keeps its file.</summary>
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-prefs");
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isEditor, isPlaying = true;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate = 30;
		public static string version = "1.0";
		public static bool isQuitting { get; private set; }
		/// <summary>Raised by Quit; the host ends on it.</summary>
		public static event Action quitting;

		/// <summary>
		/// Returns to the caller after the broadcast, the save and the event, so the code after
		/// Quit keeps running until the host stops, unlike a Unity player, where Quit ends the
		/// application.
		/// </summary>
		public static void Quit()
		{
			isQuitting = true;
			PlayerLoop.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
			quitting?.Invoke();
		}
		/// <summary>
		/// Only writes the address to the log, unlike Unity, which opens it in the device's
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		internal static void ResetQuit() { isQuitting = false; }
	}

	public static class Screen
	{
		public static int width = 640, height = 960;
		public static float dpi = 320f;
		public static bool fullScreen;
		public static int sleepTimeout;
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public enum KeyCode { None, Escape, Space, Return, Menu, Home, Mouse0, Mouse1, LeftAlt, LeftControl, LeftShift, RightShift, G, S }

	public struct Touch { public Vector2 position; public int fingerId; }

	public static class Input
	{
		static readonly bool[] buttons = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();
		/// <summary>Set by the host: the keys held down (modifiers and letters), until it lets them go.</summary>
		public static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
		static readonly bool[] pendingDown = new bool[3], pendingUp = new bool[3];
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled;
		/// <summary>
		/// Always zero, so touch input never arrives and GetTouch hands back a default Touch for
		/// any index, unlike Unity, which throws for an index out of range.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int i) { return new Touch(); }
		/// <summary>The wheel, read as the axis "Mouse ScrollWheel" for one frame.</summary>
		public static float scrollWheel;
		static float frameScroll;

		/// <summary>Set by the host: where the mouse is (screen point) and whether button 0..2 is held.</summary>
		public static void SetMouse(Vector3 screenPosition, int button, bool held)
		{
			mousePosition = screenPosition;
			if (held != buttons[button]) { if (held) pendingDown[button] = true; else pendingUp[button] = true; }
			buttons[button] = held;
		}
		/// <summary>Set by the host: the key goes down during the next frame.</summary>
		public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++) { down[i] = pendingDown[i]; up[i] = pendingUp[i]; pendingDown[i] = pendingUp[i] = false; }
			keysDown.Clear(); keysDown.UnionWith(pendingKeys); pendingKeys.Clear();
			frameScroll = scrollWheel; scrollWheel = 0;
			Physics.SendMouseEvents();
		}
		internal static void EndFrame() { }

		public static bool GetMouseButton(int b) { return buttons[b]; }
		public static bool GetMouseButtonDown(int b) { return down[b]; }
		public static bool GetMouseButtonUp(int b) { return up[b]; }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		/// <summary>
		/// Only mouse buttons 0 and 1 ever report a release; every other key gives false, unlike
		/// Unity, which reports the release of any key.
		/// </summary>
		public static bool GetKeyUp(KeyCode k) { return k == KeyCode.Mouse0 ? up[0] : k == KeyCode.Mouse1 && up[1]; }
		public static bool GetKey(KeyCode k)
		{
			return keysDown.Contains(k) || heldKeys.Contains(k) || (k == KeyCode.Mouse0 && buttons[0]) || (k == KeyCode.Mouse1 && buttons[1]);
		}
		public static float GetAxis(string name) { return name == "Mouse ScrollWheel" ? frameScroll : 0f; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>Whether Log and LogWarning reach the console (errors always do).</summary>
		public static bool verbose = true;
		public static event Action<string, LogType> logged;
		static void Write(object m, LogType type)
		{
			logged?.Invoke(m?.ToString(), type);
			if (verbose || type == LogType.Error || type == LogType.Exception) Console.Error.WriteLine("[" + type + "] " + m);
		}
		public static void Log(object m) { Write(m, LogType.Log); }
		public static void Log(object m, Object context) { Write(m, LogType.Log); }
		public static void LogWarning(object m) { Write(m, LogType.Warning); }
		public static void LogWarning(object m, Object context) { Write(m, LogType.Warning); }
		public static void LogError(object m) { Write(m, LogType.Error); }
		public static void LogError(object m, Object context) { Write(m, LogType.Error); }
		public static void LogException(Exception e) { Write(e, LogType.Exception); }
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", LogType.Assert); }
		public static void Assert(bool condition, object message) { if (!condition) Write(message, LogType.Assert); }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		/// <summary>
		/// Always false, whatever Application.isEditor holds, unlike Unity, where this is true in
		/// the editor.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
						: new Dictionary<string, object>();
				}
				return values;
			}
		}
		static void Set(string key, object v) { Values[key] = v; Save(); }

		public static void Save()
		{
			if (values == null) return;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void SetInt(string key, int v) { Set(key, (long)v); }
		public static void SetFloat(string key, float v) { Set(key, (double)v); }
		public static void SetString(string key, string v) { Set(key, v); }
		public static int GetInt(string key, int def = 0) { return Values.TryGetValue(key, out var v) && v is long l ? (int)l : def; }
		public static float GetFloat(string key, float def = 0f) { return Values.TryGetValue(key, out var v) && v is double d ? (float)d : def; }
		public static string GetString(string key, string def = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : def; }
	}
}
