using PriveLio;
using UnityEngine;

/*
 * The world map's overlay: the coins and items held, the time to the next daily reward, the quest
 * buttons, the button back to the last level (ME), and the buttons that open the inventory, the
 * settings, the store and the game service.
 */
public class WorldOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{
	public tk2dTextMesh	coinText;
	public tk2dTextMesh	itemCountText;
	public tk2dTextMesh	rewardTimeText;
	public GameObject	weekendQuestButton;
	public GameObject	weekdaysQuestButton;
	public GameObject	meButton;

	public void DoDataExchange() {}

	public void OnEnterUIOveray( object param )
	{
		UpdateCoinCountInfo();
		SetItemInventory();
		SetRewardTime();
		SetWeekendQuest();
		SetWeekdaysQuest();
		ShowME(false);
		Wallet.itemChangedCallback += OnChangedItem;
	}

	public void OnLeaveUIOveray()
	{
		Wallet.itemChangedCallback -= OnChangedItem;
	}

	// The coins and items shown follow the wallet.
	void OnChangedItem( InventoryItem item, int count )
	{
		UpdateCoinCountInfo();
		SetItemInventory();
	}

	void SetText( tk2dTextMesh text, string value )
	{
		text.text = value;
		text.Commit();
	}

	public void UpdateCoinCountInfo()
	{
		SetText(coinText, string.Format("{0:#,###0}", Wallet.GetItemCount("coin")));
	}

	// The number of items held, tools and boosters together.
	public void SetItemInventory()
	{
		int count = 0;
		foreach( string item in new[] { "hammer", "honey_brush", "honey_stick", "magic_wand", "change_lollipop", "mystic_powder", "rainbow", "extra_move", "bomb_lollipop" } )
			count += Wallet.GetItemCount(item);
		SetText(itemCountText, count.ToString());
	}

	// The time left to the next daily reward, from the date the calendar saved.
	public void SetRewardTime()
	{
		System.DateTime next;
		bool waiting = System.DateTime.TryParse(PlayerPrefs.GetString("dailyRewardDate"), out next) && next > System.DateTime.Now;
		SetText(rewardTimeText, waiting ? (next - System.DateTime.Now).ToString(@"hh\:mm\:ss") : "READY");
	}

	public void SetWeekendQuest()
	{
		weekendQuestButton.SetActive(QuestHelper.GetIsShowWeekendQuest());
	}

	public void SetWeekdaysQuest()
	{
		weekdaysQuestButton.SetActive(QuestHelper.GetIsShowWeekdaysQuest());
	}

	public void ShowME( bool show )
	{
		meButton.SetActive(show);
	}

	void OnClickME( tk2dUIItem item )
	{
		BMSoundHelper.Play("button_click");
		Scene.SendMessage<WorldSceneHandler>("GoToLastLevel");
	}

	void OnClickWeekendQuest( tk2dUIItem item ) { BMSoundHelper.Play("button_click"); Scene.ShowPopup("WeekendQuestPopup", WEEKEND_QUEST_TYPE.ALL); }
	void OnClickWeekdaysQuest( tk2dUIItem item ) { BMSoundHelper.Play("button_click"); Scene.ChangeTo("WeekdaysQuestScene", "NONE"); }
	void OnClickItemInventory( tk2dUIItem item ) { Open("ItemInventoryPopup"); }
	void OnClickSetting( tk2dUIItem item ) { Open("SettingPopup"); }
	void OnClickStore( tk2dUIItem item ) { Open("StorePopup"); }
	void OnClickGameService( tk2dUIItem item ) { Open("GameServicePopup"); }

	void Open( string popup )
	{
		BMSoundHelper.Play("button_click");
		Scene.ShowPopup(popup);
	}
}
