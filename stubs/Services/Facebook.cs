// Stand-in for the Facebook SDK: nobody is logged in, and every call is refused (its callback hears
// an error).
using System;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
}

public class FBResult
{
	public string Text;
	public string Error;
}

public static class FB
{
	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return ""; } }

	static void Refuse(string call, Action<FBResult> callback)
	{
		UnityEngine.Debug.Log("FB." + call + " : refused");
		if (callback != null) callback(new FBResult { Text = "", Error = "not logged in" });
	}

	public static void Login(string scope, Action<FBResult> callback) { Refuse("Login", callback); }

	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback, UnityEngine.WWWForm form)
	{
		Refuse("API " + query, callback);
	}
}
