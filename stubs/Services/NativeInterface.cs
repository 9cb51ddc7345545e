/*
 * Stand-in for the device's native side: quitting ends the program through the engine.
 */
namespace PriveLio
{
	public static class NativeInterface
	{
		public static void ApplicationQuit()
		{
			UnityEngine.Application.Quit();
		}
	}
}
