using System.Collections.Generic;

// The items the store popup lists; an item's id is its name without underscores, in lower case.
public enum STOREITEM { COIN_100, COIN_550, COIN_1200, ADS_FREE }

namespace PriveLio
{
	// An item of the shop: what the store sells it as (its price id) and what a purchase gives.
	public class ShopItem
	{
		public class Package
		{
			public string	itemId;
			public int		count;
		}

		public string		id;
		public string		priceId;
		public string		price;		// the price the store quotes; the billing stand-in quotes none
		public bool			consumable;
		public Package[]	rewards;

		public string GetPriceID()
		{
			return priceId;
		}
	}

	/*
	 * The shop's catalogue: coin packs, which may be bought again, and the ad-free pass, bought once.
	 */
	public class Shop
	{
		public readonly ShopItem[] shopItems =
		{
			Item("coin100", "coin", 100, true),
			Item("coin550", "coin", 550, true),
			Item("coin1200", "coin", 1200, true),
			Item("adsfree", "adsfree", 1, false),
		};

		static ShopItem Item( string id, string itemId, int count, bool consumable )
		{
			return new ShopItem { id = id, priceId = "item." + id, consumable = consumable,
				rewards = new[] { new ShopItem.Package { itemId = itemId, count = count } } };
		}

		public ShopItem GetShopItemByID( string id )
		{
			return System.Array.Find(shopItems, item => item.id == id);
		}

		public ShopItem GetShopItemByPriceID( string priceId )
		{
			return System.Array.Find(shopItems, item => item.priceId == priceId);
		}
	}
}
