// Stand-in for the engine's immediate-mode GUI, its web form and its social API: nothing is drawn,
// so no button is ever pressed; a form holds its fields; the social screens show nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}

	public static class GUILayout
	{
		public static bool Button(string text) { return false; }
	}

	public class WWWForm
	{
		public readonly Dictionary<string, byte[]> fields = new Dictionary<string, byte[]>();

		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { fields[fieldName] = contents; }
	}

	public static class Social
	{
		public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI"); }
		public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI"); }
	}
}
