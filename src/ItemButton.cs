/*
 * Shows one booster-item button. Reset names the object after the item, picks the sprite pair and
 * locks or unlocks the button. UpdateItem reads the item's count from Wallet and shows either the
 * number or a plus icon. Awake must run before Reset, because Reset uses the collider cached
 * there.
 */
using UnityEngine;
using PriveLio;

public class ItemButton : MonoBehaviour
{
	public GAME_ITEM itemType;
	
	public GameObject contents;
	public tk2dTextMesh itemCount;
	public GameObject lockIcon;
	public GameObject plusIcon;
	public GameObject countRoot;
	
	public tk2dSprite onSprite;
	public tk2dSprite offSprite;
	
	/// <summary>
	/// Cached in Awake. Calling Reset before Awake would dereference null here.
	/// </summary>
	private BoxCollider boxCollider;
	
	void Awake()
	{
		boxCollider = GetComponent<BoxCollider>();
	}

	public void Reset(bool isLocked)
	{
		// An itemType not listed keeps the current object name and sprites, but the lock state
		// below is still applied.
		switch(itemType)
		{
		case GAME_ITEM.HAMMER:
			gameObject.name = "item_hammer";
			// Both sprites get the same name, so the on and off states look alike until something
			// else changes them.
			onSprite.spriteName = "item_hammer";
			offSprite.spriteName = "item_hammer";
			break;
		case GAME_ITEM.HONEY_BRUSH:
			gameObject.name = "item_honey_brush";
			onSprite.spriteName = "item_honey_w";
			offSprite.spriteName = "item_honey_w";
			break;
		case GAME_ITEM.HONEY_STICK:
			gameObject.name = "item_honey_stick";
			onSprite.spriteName = "item_honey_h";
			offSprite.spriteName = "item_honey_h";
			break;
		case GAME_ITEM.MAGIC_WAND:
			gameObject.name = "item_magic_wand";
			onSprite.spriteName = "item_magic";
			offSprite.spriteName = "item_magic";
			break;
		case GAME_ITEM.CHANGE_LOLLIPOP:
			gameObject.name = "item_change_lollipop";
			onSprite.spriteName = "item_transform";
			offSprite.spriteName = "item_transform";
			break;
		case GAME_ITEM.MYSTIC_POWDER:
			gameObject.name = "item_mystic_powder";
			onSprite.spriteName = "item_shovel";
			offSprite.spriteName = "item_shovel";
			break;
		}
		// A locked button hides its contents, turns off its collider so it can't be clicked, and
		// shows the lock icon.
		contents.SetActive(!isLocked);
		boxCollider.enabled = !isLocked;
		lockIcon.SetActive(isLocked);
	}

	public void UpdateItem()
	{
		// Stays 0 for an itemType with no case, which shows the plus icon.
		int itemValue = 0;
		
		switch(itemType)
		{
		case GAME_ITEM.HAMMER:
			itemValue = Wallet.GetItemCount("hammer");
			break;
		case GAME_ITEM.HONEY_BRUSH:
			itemValue = Wallet.GetItemCount("honey_brush");
			break;
		case GAME_ITEM.HONEY_STICK:
			itemValue = Wallet.GetItemCount("honey_stick");
			break;
		case GAME_ITEM.MAGIC_WAND:
			itemValue = Wallet.GetItemCount("magic_wand");
			break;
		case GAME_ITEM.CHANGE_LOLLIPOP:
			itemValue = Wallet.GetItemCount("change_lollipop");
			break;
		case GAME_ITEM.MYSTIC_POWDER:
			itemValue = Wallet.GetItemCount("mystic_powder");
			break;
		}

		// Zero or a negative count shows the plus icon. For example, a count of 3 shows "3" and
		// hides the plus.
		if(itemValue > 0)
		{
			itemCount.text = itemValue.ToString();
			
			plusIcon.SetActive(false);
			countRoot.SetActive(true);
		}
		else
		{
			plusIcon.SetActive(true);
			countRoot.SetActive(false);
		}
	}
}
