using UnityEngine;
using Xunit;

public class ItemTests
{
	// The billing stand-in's answer: only a test says that a purchase was paid.
	static void SetPaid( bool paid )
	{
		typeof(PriveLio.Store.UncleBill).GetField("paid", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, paid);
	}

	[Fact]
	public void ShortOfCoinsBuyPopupOpensTheStoreWhereAnUnpaidPurchaseGrantsNothing()
	{
		using var game = new Game();
		Scene.ShowPopup("BuyPopup", BOOST_ITEM_TYPE.RAINBOW);
		game.Run("send BuyPopup/Buy CoOnClickBuy");
		game.Run("tick 1");
		Assert.True(Scene.IsPopupOpen("StorePopup"));
		Assert.Equal("0", game.Find<tk2dTextMesh>("StorePopup/Coin").text);
		Assert.NotNull(GameObject.Find("StorePopup/Scroll/Items/AdsFree"));
		game.Run("send StorePopup/Scroll/Items/Coin550/Buy OnClickStoreItem");
		game.Run("tick 1");
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("coin"));
		Assert.False(Scene.IsLocked);
		game.Run("send StorePopup/Restore OnClickRestore");
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("adsfree"));
		Assert.False(Scene.IsLocked);
		game.Run("send StorePopup/Close OnClickClose");
		game.Run("tick 1");
		Assert.False(Scene.IsPopupOpen("StorePopup"));
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("rainbow"));
	}

	[Fact]
	public void APaidPurchaseGrantsItsItemAndTheAdFreePassLeavesTheList()
	{
		using var game = new Game();
		SetPaid(true);
		try
		{
			Scene.ShowPopup("StorePopup", null);
			game.Run("send StorePopup/Scroll/Items/Coin550/Buy OnClickStoreItem");
			game.Run("send StorePopup/Scroll/Items/AdsFree/Buy OnClickStoreItem");
			game.Run("tick 2");
			Assert.Equal(550, PriveLio.Wallet.GetItemCount("coin"));
			Assert.Equal("550", game.Find<tk2dTextMesh>("StorePopup/Coin").text);
			Assert.Equal(1, PriveLio.Wallet.GetItemCount("adsfree"));
			Assert.Null(GameObject.Find("StorePopup/Scroll/Items/AdsFree"));
			Assert.NotNull(GameObject.Find("StorePopup/Scroll/Items/Coin550"));
		}
		finally { SetPaid(false); }
	}
}
