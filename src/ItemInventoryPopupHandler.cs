/*
 * Shows how many of nine item types the player holds, read from the wallet, plus "+n" badges for
 * items gained recently. The static recentlyRewardItems is shared by all instances and grows
 * through AddRewardItem, called from outside without an open popup. OnEnterPopup turns it into
 * badges, and OnLeavePopup clears it, so each batch of rewards is badged in one opening only.
 * IsRecentlyGetRewarded lets callers check whether there is anything to badge.
 */
using UnityEngine;
using System.Collections.Generic;

using Data;
using Root = DataContainer<Data.Root>;

/// <summary>
/// 아이템 보유 현황을 알려줍니다.
/// </summary>
public class ItemInventoryPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	/// <summary>
	/// The loop in OnEnterPopup indexes cells, badges and items by i up to this count, so each list
	/// needs at least nine entries.
	/// </summary>
	private const int CellCount = 9;

	public List<WeekendQuestItem> cells;
    public List<GameObject> badges;
    public List<tk2dTextMesh> badgeTexts;

    private static Dictionary<CALENDAR_ITEM_TYPE, int> recentlyRewardItems = new Dictionary<CALENDAR_ITEM_TYPE, int>();
    /// <summary>
    /// The position in this list is the cell index: items[i] shows in cells[i] and its badge in
    /// badges[i].
    /// </summary>
    private static List<CALENDAR_ITEM_TYPE> items = new List<CALENDAR_ITEM_TYPE>()
    {
        CALENDAR_ITEM_TYPE.HAMMER,
        CALENDAR_ITEM_TYPE.HONEY_BRUSH,
        CALENDAR_ITEM_TYPE.HONEY_STICK,
        CALENDAR_ITEM_TYPE.MAGIC_WAND,
        CALENDAR_ITEM_TYPE.MYSTIC_POWDER,
        CALENDAR_ITEM_TYPE.CHANGE_LOLLIPOP,
        CALENDAR_ITEM_TYPE.RAINBOW,
        CALENDAR_ITEM_TYPE.EXTRA_MOVE,
        CALENDAR_ITEM_TYPE.BOMB_LOLLIPOP
    };

#region MonoBehaviour Methods

	void Awake()
	{
		Director.InspectPublicField(this);
	}
#endregion

#region IHandlerBase Members
	public void DoDataExchange()
	{
	}
#endregion

#region IPopupWnd Members
	public void OnEnterPopup(object param)
    {
	    for (int i = 0; i < CellCount; ++i)
	    {
		    // Each cell gets the item's sprite, its wallet count looked up through the calendar
		    // reward key, a plain "{0}" format and the sprite scale.
		    cells[i].Reset(CalendarCell.GetItemSpriteName(items[i]),
		                   PriveLio.Wallet.GetItemCount(CalendarPopupHandler.GetRewardKey(items[i])),
		                   "{0}",
		                   CalendarCell.GetItemSpriteScale(items[i]));

            // Badges are hidden first so only types in recentlyRewardItems get one.
            badges[i].SetActive(false);
	    }

        List<CALENDAR_ITEM_TYPE> tmp = new List<CALENDAR_ITEM_TYPE>(recentlyRewardItems.Keys);
        for (int i = 0, iend = tmp.Count; i < iend; ++i)
        {
            int rewardItemIndex = items.IndexOf(tmp[i]);
            // Types not in the list have no cell and are skipped.
            if (rewardItemIndex == -1)
                continue;

            badges[rewardItemIndex].SetActive(true);
            // Rewards of 1 and then 2 hammers add up to "+3" on cell 0.
            badgeTexts[rewardItemIndex].text = "+" + recentlyRewardItems[tmp[i]];
            badgeTexts[rewardItemIndex].Commit();
        }

        BMSoundHelper.Play("popup");
	}

    public static void AddRewardItem(CALENDAR_ITEM_TYPE type, int rewardCount)
    {
        // Adds to an existing entry; a new type is stored only if it appears in items, otherwise
        // it is dropped.
        if (recentlyRewardItems.ContainsKey(type))
        {
            recentlyRewardItems[type] += rewardCount;
        }
        else if (items.IndexOf(type) > -1)
        {
            recentlyRewardItems.Add(type, rewardCount);
        }
    }

    public static bool IsRecentlyGetRewarded()
    {
        return recentlyRewardItems.Count > 0;
    }

    public static void ResetRecentlyGetRewarded()
    {
        recentlyRewardItems.Clear();
    }
    
    public void OnLeavePopup()
    {
        // Clearing on leave means the same rewards are not badged again the next time the popup
        // opens.
        recentlyRewardItems.Clear();
    }
#endregion

#region Event Handlers

    private void OnEscape()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("ItemInventoryPopup");
    }

    private void OnClickClose(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
		Scene.ClosePopup("ItemInventoryPopup");
    }
#endregion
}
