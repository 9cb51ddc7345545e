/*
 * Stand-in for the device's native side: quitting ends the program through the engine; mail is only logged.
 */
namespace PriveLio
{
	public static class NativeInterface
	{
		/// <summary>Opens the device's mail to the address: only logged here.</summary>
		public static void SendFeedback(string address, string body)
		{
			UnityEngine.Debug.Log("NativeInterface.SendFeedback " + address);
		}

		public static void ApplicationQuit()
		{
			UnityEngine.Application.Quit();
		}
	}
}
