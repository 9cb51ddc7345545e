using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

namespace PriveLio
{
	// An item of the wallet and how many of it the player holds.
	public class InventoryItem
	{
		public string	itemId;
		public int		count;
	}

	/*
	 * The player's items (coins, boosters, tools) by id, kept in PlayerPrefs. Save writes them;
	 * itemChangedCallback hears each change with the new count.
	 */
	public static class Wallet
	{
		const string KEY = "PriveLio.Wallet";

		static Dictionary<string, InventoryItem>	items;

		public static Action<InventoryItem, int>	itemChangedCallback;
		public static Action						loadingDoneCallback;

		public static void Load()
		{
			string saved = PlayerPrefs.GetString(KEY);
			items = new Dictionary<string, InventoryItem>();
			if( !string.IsNullOrEmpty(saved) )
				foreach( InventoryItem item in JsonReader.Deserialize<InventoryItem[]>(saved) )
					items[item.itemId] = item;
			if( loadingDoneCallback != null )
				loadingDoneCallback();
		}

		public static bool IsValid()
		{
			return items != null;
		}

		public static InventoryItem Get( string itemId )
		{
			InventoryItem item;
			return items != null && items.TryGetValue(itemId, out item) ? item : null;
		}

		public static int GetItemCount( string itemId )
		{
			InventoryItem item = Get(itemId);
			return item == null ? 0 : item.count;
		}

		public static void Gain( string itemId, int count, string from )
		{
			InventoryItem item = Get(itemId);
			if( item == null )
				items[itemId] = item = new InventoryItem { itemId = itemId };
			Change(item, item.count + count);
		}

		// Takes count of the item; false, and nothing taken, when there are not so many.
		// What a shop item gives.
		public static void Gain( ShopItem item, string from )
		{
			foreach( ShopItem.Package package in item.rewards )
				Gain(package.itemId, package.count, from);
		}

		public static bool Use( string itemId, int count, string from = null )
		{
			InventoryItem item = Get(itemId);
			if( item == null || item.count < count )
				return false;
			Change(item, item.count - count);
			return true;
		}

		static void Change( InventoryItem item, int count )
		{
			item.count = count;
			if( itemChangedCallback != null )
				itemChangedCallback(item, count);
		}

		public static void Save()
		{
			PlayerPrefs.SetString(KEY, JsonWriter.Serialize(new List<InventoryItem>(items.Values)));
		}
	}
}
