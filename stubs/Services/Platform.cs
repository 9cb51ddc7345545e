// Stand-in for the device platform and the services the test panel reaches: the system alert is
// only logged (nobody answers it); the cloud-save server stores and loads nothing, each call
// answering failure; Kakao and the like-page call are not available and refuse; the debug streamer
// only holds its last message.
using System;

namespace PriveLio
{
	public static class Platform
	{
		public static void Init() { UnityEngine.Debug.Log("Platform.Init"); }

		public static void SystemAlert(string title, string message, string ok, string cancel, Action<bool> callback)
		{
			UnityEngine.Debug.Log("Platform.SystemAlert " + title + " : " + message);
		}
	}

	public static class SocialAPI
	{
		public static class Kakao
		{
			public static bool IsAvailable() { return false; }
			public static void SendURL(string url, string message) { UnityEngine.Debug.Log("Kakao.SendURL : not available"); }
			public static void SendAppLink(string url, string message) { UnityEngine.Debug.Log("Kakao.SendAppLink : not available"); }
		}

		public static class Boaster
		{
			public static void FacebookLikePage(string url, Action<bool> callback) { callback?.Invoke(false); }
		}
	}
}

public static class PlaytomicCloud
{
	public static void LoadGameVariable(string name, Action<object> callback) { callback?.Invoke(null); }
	public static void SaveUserDataToCloud(Action<bool> callback) { callback?.Invoke(false); }
	public static void LoadUserDataFromCloud(Action<bool> callback) { callback?.Invoke(false); }
}

public static class DebugStreamer
{
	public static string message;
}
