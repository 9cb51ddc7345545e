/*
 * Runs the 21-day daily reward calendar popup. On entry it lays out 21 pooled cells in a 7-by-3
 * grid, reads the saved day index and unlock date from PlayerPrefs, and decides whether a new
 * day's reward is due. When a reward is due, the popup shows it with a Get or Open button and
 * hides Close. Otherwise it shows the next non-empty day with a days-left count. Box rewards must
 * be opened first: CoAnimateOpenBox rolls random contents into the matching CalendarRewardItem,
 * and only then does Get appear, so CoAnimateGain grants those contents instead of the box.
 * Claiming and closing both save the index together with tomorrow's date, which gates the next
 * reward.
 */

using PriveLio.Diagnostics;
using PriveLio;

using Holoville.HOTween;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



public class CalendarPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	#region UI
	public tk2dTextMesh title;
	public tk2dTextMesh remainTime;
	public CalendarRewardItem[] rewardItems;
	public GameObject		cellRoot;
	public GameObject		getButton;
	public GameObject		openButton;	//box
	public GameObject		closeButton;
	#endregion
	private int				rewardIndex;
	private DateTime		today = new DateTime();
	private bool			isGainedReward;
	private List<CalendarCell> cells = new List<CalendarCell>();
	/// <summary>
	/// Reward table keyed by zero-based day, holding one or two items per day, which is the most
	/// SetRewardItem can show. Whether a day has a reward is decided only by its first item's type
	/// being NONE or not.
	/// </summary>
	public static Dictionary<int, List<CalendarItem>> callendaritems = new Dictionary<int, List<CalendarItem>>()
	{
		{0, new List<CalendarItem>{new CalendarItem(15, CALENDAR_ITEM_TYPE.COIN1)}},
		{1, new List<CalendarItem>{new CalendarItem(1, CALENDAR_ITEM_TYPE.HAMMER)}},
		{2, new List<CalendarItem>{new CalendarItem(1, CALENDAR_ITEM_TYPE.HONEY_BRUSH)}},
		{3, new List<CalendarItem>{new CalendarItem(1, CALENDAR_ITEM_TYPE.EXTRA_MOVE)}},
		{4, new List<CalendarItem>{new CalendarItem(1, CALENDAR_ITEM_TYPE.BOMB_LOLLIPOP)}},
		{5, new List<CalendarItem>{new CalendarItem()}},
		{6, new List<CalendarItem>	{new CalendarItem(15, CALENDAR_ITEM_TYPE.COIN1),
									new CalendarItem(1, CALENDAR_ITEM_TYPE.SILVER_BOX)}},
		{7, new List<CalendarItem>{new CalendarItem(15, CALENDAR_ITEM_TYPE.COIN1)}},
		{8, new List<CalendarItem>{new CalendarItem()}},
		{9, new List<CalendarItem>	{new CalendarItem(1, CALENDAR_ITEM_TYPE.EXTRA_MOVE),
									new CalendarItem(1, CALENDAR_ITEM_TYPE.HAMMER)}},
		{10, new List<CalendarItem>{new CalendarItem()}},
		{11, new List<CalendarItem>	{new CalendarItem(1, CALENDAR_ITEM_TYPE.BOMB_LOLLIPOP),
									new CalendarItem(1, CALENDAR_ITEM_TYPE.RAINBOW)}},
		{12, new List<CalendarItem>{new CalendarItem()}},
		{13, new List<CalendarItem>	{new CalendarItem(25, CALENDAR_ITEM_TYPE.COIN2),
									new CalendarItem(1, CALENDAR_ITEM_TYPE.GOLD_BOX)}},
		{14, new List<CalendarItem>	{new CalendarItem(20, CALENDAR_ITEM_TYPE.COIN2)}},
		{15, new List<CalendarItem>{new CalendarItem()}},
		{16, new List<CalendarItem>	{new CalendarItem(1, CALENDAR_ITEM_TYPE.RAINBOW),
									new CalendarItem(1, CALENDAR_ITEM_TYPE.EXTRA_MOVE)}},
		{17, new List<CalendarItem>{new CalendarItem()}},
		{18, new List<CalendarItem>{new CalendarItem(1, CALENDAR_ITEM_TYPE.MAGIC_WAND)}},
		{19, new List<CalendarItem>{new CalendarItem()}},
		{20, new List<CalendarItem>{new CalendarItem(40, CALENDAR_ITEM_TYPE.COIN3),
									new CalendarItem(1, CALENDAR_ITEM_TYPE.PLATINUM_BOX)}}
	};
	/// <summary>
	/// Pool for silver and platinum boxes, picked with Random.Range(0, 3). The upper bound is
	/// exclusive, so each of the three entries can be drawn, and the list must keep at least three.
	/// </summary>
	public List<CalendarItem> readyItems = new List<CalendarItem>()
	{
		new CalendarItem(3, CALENDAR_ITEM_TYPE.RAINBOW),
		new CalendarItem(3, CALENDAR_ITEM_TYPE.EXTRA_MOVE),
		new CalendarItem(3, CALENDAR_ITEM_TYPE.BOMB_LOLLIPOP)
	};
	/// <summary>
	/// Pool for gold and platinum boxes, indexed with Random.Range(0, 6). Fewer than six entries
	/// would let the roll go out of range.
	/// </summary>
	public List<CalendarItem> ingameItems = new List<CalendarItem>()
	{
		new CalendarItem(3, CALENDAR_ITEM_TYPE.HAMMER),
		new CalendarItem(3, CALENDAR_ITEM_TYPE.HONEY_BRUSH),
		new CalendarItem(3, CALENDAR_ITEM_TYPE.HONEY_STICK),
		new CalendarItem(3, CALENDAR_ITEM_TYPE.MAGIC_WAND),
		new CalendarItem(3, CALENDAR_ITEM_TYPE.CHANGE_LOLLIPOP),
		new CalendarItem(3, CALENDAR_ITEM_TYPE.MYSTIC_POWDER)
	};



	#region framework callback
	void Awake()
	{
		Director.InspectPublicField(this);
	}

	void OnEscape()
	{
		// Close is hidden while a reward waits to be claimed, so the escape key cannot dismiss the
		// popup and skip saving the claim.
		if(closeButton.activeSelf)
			OnClickClose(null);
	}
	#endregion

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		// Captured once per opening. The unlock date saved on claim or close is this date plus one
		// day, not the moment of the click.
		today = DateTime.Today;

        SetUI();
	}

	public void OnLeavePopup()
	{
	}

	/// <summary>
	/// Maps a reward type to the wallet key used by Wallet.Gain, and all three coin tiers share
	/// "coin". Boxes and NONE have no key, so they return an empty string and trip the assert; the
	/// granting code passes box contents, not the box.
	/// </summary>
	public static string GetRewardKey(CALENDAR_ITEM_TYPE type)
	{
		var key = string.Empty;
		switch(type)
		{
		case CALENDAR_ITEM_TYPE.COIN1:
		case CALENDAR_ITEM_TYPE.COIN2:
		case CALENDAR_ITEM_TYPE.COIN3:
			key = "coin";
			break;
		case CALENDAR_ITEM_TYPE.RAINBOW:
			key = "rainbow";
			break;
		case CALENDAR_ITEM_TYPE.EXTRA_MOVE:
			key = "extra_move";
			break;
		case CALENDAR_ITEM_TYPE.BOMB_LOLLIPOP:
			key = "bomb_lollipop";
			break;
		case CALENDAR_ITEM_TYPE.HAMMER:
			key = "hammer";
			break;
		case CALENDAR_ITEM_TYPE.HONEY_BRUSH:
			key = "honey_brush";
			break;
		case CALENDAR_ITEM_TYPE.HONEY_STICK:
			key = "honey_stick";
			break;
		case CALENDAR_ITEM_TYPE.MAGIC_WAND:
			key = "magic_wand";
			break;
		case CALENDAR_ITEM_TYPE.CHANGE_LOLLIPOP:
			key = "change_lollipop";
			break;
		case CALENDAR_ITEM_TYPE.MYSTIC_POWDER:
			key = "mystic_powder";
			break;
		}
		if(key == string.Empty) Debugger.Assert(false, "CalendarPopup.GetRewardKey - type is invalid" + type);

		return key;
	}

	private void SetUI()
	{
		MakeCells();
		SetPositionCells();

        DateTime resetDate = new DateTime();

		// Is -1 when nothing is saved, so the first due reward becomes (-1 + 1) % 21 = 0, shown as
		// day 1.
		rewardIndex = PlayerPrefs.GetInt("dailyRewardIndex", -1);
		// If the date is missing or unparsable, resetDate stays DateTime.MinValue, which is
		// earlier than now, so a reward counts as due.
		DateTime.TryParse(PlayerPrefs.GetString("dailyRewardDate"), out resetDate);
		
		var tempIndex = rewardIndex; //rewardIndex 는 오늘 보상, tempIndex는 받은 보상 인덱스
		// The saved date is midnight of the day after the last claim, so a new reward becomes due
		// once the clock passes it.
		if(resetDate < DateTime.Now)
		{
            // Advances and wraps, so after index 20 (day 21) comes index 0.
            rewardIndex = (rewardIndex + 1) % 21;
            // Cells before today count as claimed; on wrap this is -1, so a new cycle starts with
            // none claimed. In the else branch tempIndex equals rewardIndex, so the
            // already-claimed day is drawn as rewarded and no cell gets the REWARD state.
            tempIndex = rewardIndex - 1;
			isGainedReward = true;
		}
		else
		{
			isGainedReward = false;
		}
		
		//오늘까지 받은 보상
		for(int i=0;i<21;++i)
		{
			if(i <= tempIndex)
			{
				// Passes the cell's one-based day number and the one-based current day.
				cells[i].Reset(CALENDAR_STATE.REWARDED, callendaritems[i], i+1, rewardIndex+1);
				continue;
			}

			//오늘 보상
			if(i == rewardIndex)
			{
				cells[i].Reset(CALENDAR_STATE.REWARD, callendaritems[i], i+1, rewardIndex+1);
				continue;
			}
			
			//받지 않은 보상
			cells[i].Reset(CALENDAR_STATE.LOCKED, callendaritems[i], i+1, rewardIndex+1);
		}//end for
		
		
		// A reward is due and today's day is not empty.
		if(isGainedReward && callendaritems[rewardIndex][0].type != CALENDAR_ITEM_TYPE.NONE)//오늘 보상
		{
			title.text = "Today's Reward";
			// A box day shows Open instead of Get; Get appears only after CoAnimateOpenBox has
			// rolled the contents.
			if (HasRewardBox())
			{
				getButton.SetActive(false);
				openButton.SetActive(true);
			}
			else
			{
				getButton.SetActive(true);
				openButton.SetActive(false);
			}
			closeButton.SetActive(false);
			remainTime.gameObject.SetActive(false);
			SetRewardItem(rewardIndex, true);
		}
		else//오늘 보상 아님
		{
			// A newly reached empty day is drawn as claimed at once, but its progress is stored
			// only when Close is pressed.
			if(isGainedReward && callendaritems[rewardIndex][0].type == CALENDAR_ITEM_TYPE.NONE)//오늘 box 다 땄을 때
			{
				cells[rewardIndex].AnimateRewarded();
			}
				
			int count = 1;
			// Counts days forward to the next non-empty day. Example: rewardIndex 7 checks index 8
			// (empty, count becomes 2), then index 9 has items, giving "2 days left". From index
			// 20 the loop starts at 0, which holds coins, giving "1 day left".
			for (int i = (rewardIndex + 1) % 21; i < 21; i++)
			{
				if (callendaritems[i][0].type != CALENDAR_ITEM_TYPE.NONE)
				{
					remainTime.text = count > 1 ? count + " days left" : count + " day left";
					remainTime.Commit();
					SetRewardItem(i, false);
					break;
				}
				count++;
			}
			
			title.text = "Next Reward";
			getButton.SetActive(false);
			closeButton.SetActive(true);
			remainTime.gameObject.SetActive(true);
		}
		
		title.Commit();

		BMSoundHelper.Play("popup", false);
    }

	/// <summary>
	/// True if any item on today's day is a silver, gold or platinum box.
	/// </summary>
	private bool HasRewardBox()
	{
		for (int i = 0; i < callendaritems[rewardIndex].Count; i++)
		{
			switch (callendaritems[rewardIndex][i].type)
			{
			case CALENDAR_ITEM_TYPE.SILVER_BOX:
			case CALENDAR_ITEM_TYPE.GOLD_BOX:
			case CALENDAR_ITEM_TYPE.PLATINUM_BOX:
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Cells are taken from the pool only on the first opening; later openings reuse the same 21
    /// cells kept in the field.
    /// </summary>
    private void MakeCells()
    {
        if (cells == null || cells.Count == 0)
        {
            for (int i = 0; i < 21; ++i)
            {
                var cell = BMPool.GetItem<CalendarCell>("CalendarCell", cellRoot.transform);
                cell.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                cells.Add(cell);
            }
        }
    }

	private void SetPositionCells()
	{
		// Starts one row above the grid because the first iteration already lowers y by 1.8.
		Vector3 cellPos = new Vector3(-4.8f, 1.8f, 0);
		
		for (int i = 0; i < 21; i++)
		{
			// Every seventh cell starts a new row, so rows sit at y 0, -1.8 and -3.6 and columns
			// run from x -4.8 to 4.8 in steps of 1.6.
			if(i%7 == 0)
			{
				cellPos.x = -4.8f;
				cellPos.y -= 1.8f;
			}
            cells[i].transform.localPosition = cellPos;
			cellPos.x += 1.6f;
		}
	}
	
	/// <summary>
	/// Fills the two reward slots from the day's list. One item is centred at x -2.5, while two
	/// items sit at -3.7 and -1, with the second at z -2 so it is drawn in front. An empty day sets
	/// count to 0, which hides both slots.
	/// </summary>
	private void SetRewardItem(int index, bool todayReward)
	{
		int count = callendaritems[index].Count;
		if(count == 1)
		{
			if(callendaritems[index][0].type == CALENDAR_ITEM_TYPE.NONE)
			{
				count = 0;
			}
			else
			{
				rewardItems[0].transform.localPosition = new Vector3(-2.5f, -0.4f, -1f);
			}
		}
		else
		{
			rewardItems[0].transform.localPosition = new Vector3(-3.7f, -0.4f, -1f);
			rewardItems[1].transform.localPosition = new Vector3(-1f, -0.4f, -2f);
		}
		
		for (int i = 0; i < 2; i++)
		{
			rewardItems[i].gameObject.SetActive(i < count);
		}

		for(int i = 0; i < count; ++i)
		{
			rewardItems[i].Reset(callendaritems[index][i].type, callendaritems[index][i].rewardCount, todayReward);
		}
	}
	
	#region click callbacks
	private void OnClickOpen(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click", false);
		// Hidden first so a second click cannot start another roll while the box animates.
		openButton.SetActive(false);
		StartCoroutine(CoAnimateOpenBox());
	}

	private void OnClickGet(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click", false);
		// Hidden before granting so the reward cannot be claimed twice.
		getButton.SetActive(false);
        StartCoroutine(CoAnimateGain());
	}
	
	private void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click", false);
		Scene.ClosePopup("CalendarPopup");
		// Saves the day even without a claim, which is how an empty day counts as passed.
		PlayerPrefs.SetInt("dailyRewardIndex", rewardIndex);
		PlayerPrefs.SetString("dailyRewardDate", today.AddDays(1).ToString("yyyy/MM/dd"));
		PlayerPrefs.Save();
		if(JPMAlarm.HasReceiveDaily)
			JPMAlarm.RegisterDaily();
	}
    #endregion
	#region Animations

	/// <summary>
	/// Grants each item of today's reward. A slot holding box contents from CoAnimateOpenBox grants
	/// those instead of the box, which has no wallet key. After a two-second wait for the cell
	/// animation, it saves the wallet, refreshes the overlay, stores the index with tomorrow's date
	/// and closes the popup.
	/// </summary>
	private IEnumerator CoAnimateGain()
	{
		List<CalendarItem> callendaritem = callendaritems[rewardIndex];
		for (int i = 0, cnt = callendaritem.Count; i < cnt; i++)
		{
			List<CalendarItem> boxItems = rewardItems[i].GetBoxItems();
			if (boxItems.Count == 0)
			{
				Wallet.Gain(GetRewardKey(callendaritem[i].type), callendaritem[i].rewardCount, "daily");
				ItemInventoryPopupHandler.AddRewardItem(callendaritem[i].type, callendaritem[i].rewardCount);
			}
			else
			{
				for (int j = 0, cnt2 = boxItems.Count; j < cnt2; j++)
				{
					Wallet.Gain(GetRewardKey(boxItems[j].type), boxItems[j].rewardCount, "daily");
					ItemInventoryPopupHandler.AddRewardItem(boxItems[j].type, boxItems[j].rewardCount);
				}
			}
		}

		cells[rewardIndex].AnimateRewarded();
		yield return new WaitForSeconds(2f);
		
		Wallet.Save();
		Scene.SendMessage<WorldOverlayHandler>("SetItemInventory", null);

		PlayerPrefs.SetInt("dailyRewardIndex", rewardIndex);
		PlayerPrefs.SetString("dailyRewardDate",today.AddDays(1).ToString("yyyy/MM/dd"));
		PlayerPrefs.Save();
		if(JPMAlarm.HasReceiveDaily)
			JPMAlarm.RegisterDaily();
		Scene.SendMessage<WorldOverlayHandler>("UpdateCoinCountInfo", null);
		Scene.ClosePopup("CalendarPopup");
	}
	
	IEnumerator CoAnimateOpenBox()
	{
		// Copies the day's list so that removing opened boxes leaves the shared static table
		// unchanged.
		List<CalendarItem> callendaritem = new List<CalendarItem>(callendaritems[rewardIndex]);
		List<CalendarItem> boxItems = new List<CalendarItem>();
		// The list index also picks the rewardItems slot. Example for index 6, [COIN1,
		// SILVER_BOX]: index 1 is removed and opened in slot 1, then i drops to 0 and rises to 1,
		// which now equals Count, so the loop ends.
		for (int i = 0; i < callendaritem.Count; i++)
		{
			if (callendaritem[i].type == CALENDAR_ITEM_TYPE.SILVER_BOX)
			{
				callendaritem.RemoveAt(i);
				// Silver box gives one random ready item plus 10 coins.
				int index = UnityEngine.Random.Range(0, 3);
				boxItems.Add(readyItems[index]);
				boxItems.Add(new CalendarItem(10, CALENDAR_ITEM_TYPE.COIN1));
				// Waits for this box's opening animation before checking the next item.
				yield return StartCoroutine(rewardItems[i].OpenJewelBox(boxItems));
				i--; // 뽑았으니 다시 i 번째 item 검색한다.
			}
			else if (callendaritem[i].type == CALENDAR_ITEM_TYPE.GOLD_BOX)
			{
				callendaritem.RemoveAt(i);
				// Gold box gives one random in-game item plus 15 coins.
				int index = UnityEngine.Random.Range(0, 6);
				boxItems.Add(ingameItems[index]);
				boxItems.Add(new CalendarItem(15, CALENDAR_ITEM_TYPE.COIN2));
				yield return StartCoroutine(rewardItems[i].OpenJewelBox(boxItems));
				i--;
			}
			else if (callendaritem[i].type == CALENDAR_ITEM_TYPE.PLATINUM_BOX)
			{
				callendaritem.RemoveAt(i);
				// Platinum box gives one ready item, one in-game item and 25 coins, three contents
				// in all.
				int index = UnityEngine.Random.Range(0, 3);
				boxItems.Add(readyItems[index]);
				index = UnityEngine.Random.Range(0, 6);
				boxItems.Add(ingameItems[index]);
				boxItems.Add(new CalendarItem(25, CALENDAR_ITEM_TYPE.COIN3));
				yield return StartCoroutine(rewardItems[i].OpenJewelBox(boxItems));
				i--;
			}
		}
		// Claiming becomes possible only after every box has been opened.
		getButton.SetActive(true);
	}
	#endregion
}
