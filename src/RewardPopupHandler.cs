/*
 * Shows a reward passed as a RewardItem and credits it to the wallet as soon as the popup opens,
 * not when it is dismissed. The reward type selects the icon sprite, display name and wallet key,
 * and the count is shown with an x prefix. OK and escape close the popup only after
 * OnDidEnterPopup has run, and only once per showing.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;

public class RewardPopupHandler : MonoBehaviour,
								  IHandlerBase,
								  IPopupWnd
								  
{
	public tk2dTextMesh title;
	public tk2dTextMesh description;
	public tk2dSprite icon;
	public tk2dTextMesh itemName;
	public tk2dTextMesh itemCountText;

	private bool isClickOk = false;
	private bool isDidEnterPopup = false;

	private void Awake()
	{
		Director.InspectPublicField(this);		
	}

	public void DoDataExchange() {}

	public void OnEnterPopup( object param )
	{
		Debugger.Assert( param is RewardItem , "RewardPopupHandler.OnEnterPopup : Param is wrong." );

		isClickOk = false;
		isDidEnterPopup = false;

		RewardItem reward = (RewardItem)param;
		title.text = reward.Title;
		title.Commit();
		description.text = reward.Description;
		description.Commit();

		string walletItemName = string.Empty;
		// Counts of 1 or more read like x 3; zero or negative counts are shown as the bare number,
		// e.g. 0.
		if( reward.Count >= 1 )
			itemCountText.text = "x " + reward.Count.ToString();
		else
			itemCountText.text = reward.Count.ToString();
		
		switch( reward.Type )
		{
		case REWARD_ITEM_TYPE.HAMMER:
			icon.spriteName = "item_hammer";
			itemName.text = "Hammer";
			walletItemName = "hammer";
			break;
		case REWARD_ITEM_TYPE.HONEY_BRUSH:
			icon.spriteName = "item_honey_w";
			itemName.text = "Honey Brush";
			walletItemName = "honey_brush";
			break;
		case REWARD_ITEM_TYPE.HONEY_STICK:
			icon.spriteName = "item_honey_h";
			itemName.text = "Honey Stick";
			walletItemName = "honey_stick";
			break;
		case REWARD_ITEM_TYPE.MAGIC_WAND:
			icon.spriteName = "item_magic";
			itemName.text = "Magic Wand";
			walletItemName = "magic_wand";
			break;
		case REWARD_ITEM_TYPE.CHANGE_LOLLIPOP:
			icon.spriteName = "item_transform";
			itemName.text = "Change Lollipop";
			walletItemName = "change_lollipop";
			break;
		case REWARD_ITEM_TYPE.MYSTIC_POWDER:
			icon.spriteName = "item_shovel";
			itemName.text = "Mystic Powder";
			walletItemName = "mystic_powder";
			break;
		case REWARD_ITEM_TYPE.COIN:
			icon.spriteName = "store_coin2";
			itemName.text = "Coin";
			walletItemName = "coin";
			break;

		default:
			Debugger.Assert( false, "RewardPopup rewardItemName is null" );
			break;
		}

		// The gain is recorded with the reward's From value as its source, and the wallet is saved
		// at once, so the credit does not wait for the popup to be closed.
		Wallet.Gain( walletItemName, reward.Count, reward.From );
		Wallet.Save();
		BMSoundHelper.Play("popup");
	}

	public void OnDidEnterPopup()
	{
		isDidEnterPopup = true;
	}

	public void OnLeavePopup() {}

	private void OnEscape()
	{
		if( false == isDidEnterPopup ||
			true == isClickOk )
			return;

		isClickOk = true;
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("RewardPopup");
	}

	private void OnClickOK( tk2dUIItem item )
	{
		if( false == isDidEnterPopup ||
			true == isClickOk )
			return;

		isClickOk = true;
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("RewardPopup");
	}
}
