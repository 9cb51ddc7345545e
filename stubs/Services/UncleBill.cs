// Stand-in for the billing service: nothing is ever paid for, and no purchase is found to restore;
// its promotion planner plans no promotion.
namespace PriveLio.Store
{
	public static class UncleBill
	{
		// Whether the store answers that a purchase was paid; nothing in the game sets it.
		static bool paid;

		public static bool IsRich { get { return false; } }

		public static void OpenStore(string url, bool review) { UnityEngine.Debug.Log("UncleBill.OpenStore " + (review ? "review" : url)); }

		public static void AskForBuy(string priceId, bool consumable, System.Action<bool> callback)
		{
			UnityEngine.Debug.Log("UncleBill.AskForBuy " + priceId + " : " + (paid ? "paid" : "not paid"));
			callback(paid);
		}

		public static void RestoreAllPurchases(System.Action<string[]> callback) { callback(new string[0]); }
	}

	/// <summary>The store service's promotion planner: only the plan the gift popup reads.</summary>
	public static class PromotionPlanner
	{
		public class Plan
		{
			public class Item
			{
				public string	item;	// a shop item's id
			}

			public string	name;
			public string	text;
			public Item[]	items;
		}
	}
}
