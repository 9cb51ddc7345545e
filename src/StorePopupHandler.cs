/*
 * Coin store popup. Each StoreItem turns its enum value into a shop id, and Invalidate lays out
 * only the entries that can still be bought. Purchases and restores go through UncleBill with the
 * scene locked until the callback arrives. After a purchase the reward is credited, the list is
 * rebuilt and currentCoin is refreshed, and Update then rolls the shown coin count toward that
 * target.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Diagnostics;

using PriveLio.Store;

public class StoreItem : MonoBehaviour {
	public STOREITEM storeItem;
	
	/// <summary>
	/// Drops underscores and lowercases the enum name, so a value named A_B_1 looks up the id ab1.
	/// </summary>
	public string GetStoreName() {
		return storeItem.ToString().Replace("_", string.Empty).ToLower();
	}
}

public class StorePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	#region public instance method

	void Awake() {
		Director.InspectPublicField (this);

		txCurrentCoin = new tk2dTextWrap<int>(coin, currentCoin);
		txCurrentCoin.SetCustomConverter((int val)=>{
			return string.Format("{0:#,###0}", val);
		});
	}
	
	void Update() {
		UpdateCoin();
	}
	
	public void DoDataExchange() {
	}
	
	public void OnEnterPopup(object param) {
		// Target and shown value start equal, so the counter does not roll when the popup opens.
		currentCoin = PriveLio.Wallet.GetItemCount("coin");
		txCurrentCoin.Value = PriveLio.Wallet.GetItemCount("coin");

		Invalidate();
        BMSoundHelper.Play("popup", false, 1f);
    }
	
	public void OnLeavePopup() {

	}

	#endregion

	#region private instance method

	void OnEscape() {
		Scene.ClosePopup("StorePopup", null);
    }

	void SetCurrentCoin () {
		currentCoin = PriveLio.Wallet.GetItemCount ("coin");
	}

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click", false, 1f);
		Scene.ClosePopup ("StorePopup", null);
    }

	void OnClickStoreItem(tk2dUIItem _item)
	{

		Debugger.Assert (_item != null, "StorePopupHandler.OnClickStoreItem : item is null");
		StoreItem storeItem = _item.transform.parent.GetComponent<StoreItem>();
		string id = storeItem.GetStoreName ();

		PriveLio.ShopItem shopItem = Context.UncleBill.GetShopItemByID (id);

		Debugger.Assert (storeItem != null, "shopitem not found : " + _item.transform.parent.name);

		Scene.Lock (true, "Loading...");
		// The lock is lifted in the callback whether or not the purchase succeeded. Only on
		// success is the first reward granted and saved and the list rebuilt, which hides
		// non-consumables now owned. If BannerAnchor.BannerActive was set, it is cleared and the
		// ad manager stopped.
		PriveLio.Store.UncleBill.AskForBuy (shopItem.GetPriceID (), shopItem.consumable, (bool success) => {
						Scene.Unlock ();
						if (success) {
								PriveLio.Wallet.Gain (shopItem.rewards [0].itemId, shopItem.rewards [0].count, "iap");
								PriveLio.Wallet.Save ();
								Invalidate ();

								SetCurrentCoin ();
				if(BannerAnchor.BannerActive) {
					BannerAnchor.BannerActive = false;
					PriveLio.Context.AdManager.Stop();
				}
						}
				});

		BMSoundHelper.Play("button_click", false, 1f);
	}
	
	void OnClickRestore(tk2dUIItem _item)
	{
		Scene.Lock (true, "Loading...");
		PriveLio.Store.UncleBill.RestoreAllPurchases ((items)=>{
			Scene.Unlock();
			
			if( items != null )
			{
				foreach( string id in items )					
				{
					ShopItem shopItem = Context.UncleBill.GetShopItemByPriceID(id);
					
					// Only non-consumable items are restored, and only when the wallet holds none
					// of their first reward, so items already held are skipped. Null or consumable
					// ids are only logged.
					if(shopItem != null && shopItem.consumable == false)
					{
						ShopItem.Package item = shopItem.rewards[0];
						InventoryItem currentItem = Wallet.Get(item.itemId);
						if(currentItem == null || currentItem.count == 0)
						{
							Wallet.Gain(shopItem, "restore");
							Wallet.Save();
						}
					}
					else
					{
						Debug.Log("UncleBill.UpdateInventory Skipping Item : " + id);
					}
					
				}
			}
			
			// The restored flag is written even when the callback gets no items.
			PlayerPrefs.SetInt("PriveLioPlatform.UncleBill.Restored", 1);
		});
	}

	private void Invalidate() {
		int enableCount = 0;
		Vector3 anchorPoint = new Vector3 (0, 0.15f, 0);
		// Visible entries are stacked downward from y = 0.15 in steps of 1.7. For example, three
		// shown entries sit at 0.15, -1.55 and -3.25, and the content length becomes 3 * 1.7 + 0.2
		// = 5.3.
		for (int i = 0; i < storeItems.Length; i++) {
			ShopItem item = PriveLio.Context.UncleBill.GetShopItemByID (storeItems [i].GetStoreName ());
			if (item.consumable == true || (item.consumable == false && PriveLio.Wallet.GetItemCount (item.rewards [0].itemId) <= 0)) {
				storeItems [i].transform.localPosition = anchorPoint;
				enableCount++;
				anchorPoint.y -= 1.7f;
				storeItems [i].gameObject.SetActive (true);
			} else {
				storeItems [i].gameObject.SetActive (false);	
			}
		}
		scroll.ContentLength = (enableCount * 1.7f) + 0.2f;
	}

	private void UpdateCoin() {
		if (txCurrentCoin.Value != currentCoin) {
			// Each frame the shown value moves a tenth of the remaining gap, at least one unit.
			// From 900 toward 1000 the step is 10; with a gap of 5 the step 0.5 is raised to 1, so
			// the count still reaches the target.
			float term = (currentCoin - txCurrentCoin.Value)*0.1f;
			if( Mathf.Abs(term) < 1f ) term = Mathf.Sign (term);
			txCurrentCoin.Value += (int)term;
		}
	} 
	#endregion
	#region private instance variable
	public Camera cam;
	public tk2dTextMesh coin;
	public tk2dUIScrollableArea scroll;
        public StoreItem[] storeItems;
        private tk2dTextWrap<int> txCurrentCoin;
        private int currentCoin = 0;
    #endregion
}
