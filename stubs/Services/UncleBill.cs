// Stand-in for the billing service (the app store): opening the store page is only logged.
namespace PriveLio.Store
{
	public static class UncleBill
	{
		public static void OpenStore(string url, bool review) { UnityEngine.Debug.Log("UncleBill.OpenStore " + (review ? "review" : url)); }
	}
}
