using UnityEngine;
using System.Collections.Generic;

using PriveLio.Diagnostics;

using Data;

using Holoville.HOTween;

#if NGUI
using ButtonEventHandler = UIButtonMessage;
#else
using ButtonEventHandler = tk2dUIItem;
#endif

public enum CALENDAR_ITEM_TYPE
{
	EXTRA_MOVE,
	BOMB_LOLLIPOP,
	MAGIC_WAND,
	HONEY_BRUSH,
	HONEY_STICK,
	CHANGE_LOLLIPOP,
	MYSTIC_POWDER,
	HAMMER,
	SILVER_BOX,
	GOLD_BOX,
	PLATINUM_BOX,
	COIN1,
	COIN2,
	COIN3,
	RAINBOW,
	NONE
}

public class CalendarItem
{
	public int rewardCount;
	public CALENDAR_ITEM_TYPE type;

	// A day with no item of its own (a box day).
	public CalendarItem () : this(0, CALENDAR_ITEM_TYPE.NONE)
	{
	}

	public CalendarItem (int _rewardCount, CALENDAR_ITEM_TYPE _type)
	{
		rewardCount = _rewardCount;
		type = _type;
	}
}

public class CalendarCell: BMRecycler
{
	public tk2dSlicedSprite bg;
	public tk2dSprite checkIcon;

	public tk2dSprite[] icons;

	public tk2dTextMesh day;

	public tk2dTextMesh badgeTitle;
	public GameObject badge;

	public List<CalendarItem> items;

	public void Reset (CALENDAR_STATE state, List<CalendarItem> _items, int _day, int today)
	{
		Debugger.Assert(0 < _items.Count && _items.Count <= 2, "CalendarPopup.Reset items.Length " + _items.Count);
		items = _items;
		SetUI(state, _day, today);
	}

	void SetUI (CALENDAR_STATE state, int _day, int today)
	{
		int itemCount = items.Count;
		// icons 레이아웃 조정
		if (itemCount == 1) {
			if (items[0].type == CALENDAR_ITEM_TYPE.NONE) {
				itemCount = 0;
			} else {
				icons[0].transform.localPosition = new Vector3(0, 0, -1);
				icons[0].transform.localScale = Vector3.one;
			}
		} else if (itemCount == 2) {
			if (IsBox(items[1].type)) {
				icons[0].transform.localPosition = new Vector3(0.53f, -0.7f, -2);
				icons[1].transform.localPosition = new Vector3(0, -1.2f, -1);
			} else {
				icons[0].transform.localPosition = new Vector3(0.35f, 0.3f, -1);
				icons[1].transform.localPosition = new Vector3(-0.35f, -0.4f, -2);
			}
			icons[0].transform.localScale = Vector3.one * 0.85f;
			icons[1].transform.localScale = Vector3.one * 0.85f;
		}

		// icons 활성화 처리
		for (int i = 0; i < 2; i++) {
			icons[i].gameObject.SetActive(i < itemCount);
		}
		
		for (int i = 0; i < itemCount; i++) {
			icons[i].spriteName = GetItemSpriteName(items[i].type);
			icons[i].scale = GetItemSpriteScale(items[i].type);
			if (_day < today) {
				// 오늘보다 전에는 알파값을 강제로 조정한다.
				icons[i].color = new Color(1, 1, 1, 0.5f);
			} else {
				icons[i].color = Color.white;
			}
		}

		switch (state) {
		case CALENDAR_STATE.REWARDED:
			checkIcon.transform.localScale = Vector3.one;
			checkIcon.color = Color.white;
			checkIcon.gameObject.SetActive(true);
			break;
		case CALENDAR_STATE.REWARD:
			checkIcon.gameObject.SetActive(false);
			break;
		case CALENDAR_STATE.LOCKED:
			checkIcon.gameObject.SetActive(false);
			break;
		}
		
		if (0 == itemCount) {
			day.text = _day.ToString();
			day.Commit();
			day.color = (_day < today) ? new Color(1, 1, 1, 0.5f) : Color.white;
			day.gameObject.SetActive(true);
		} else {
			day.gameObject.SetActive(false);
		}
		
		if (_day < today) {
			bg.spriteName = "popup_blank";
			bg.color = new Color(0, 0, 0, 0.5f);
			bg.SetBorder(0.4f, 0.4f, 0.4f, 0.4f);
		} else if (_day == today) {
			bg.spriteName = "img_rewardbox_today";
			bg.SetBorder(0, 0, 0, 0);
			bg.color = Color.white;
		} else {
			bg.spriteName = "popup_blank";
			bg.SetBorder(0.4f, 0.4f, 0.4f, 0.4f);
			bg.color = Color.white;
		}

		if (_day % 7 == 0) {
			badge.SetActive(true);
			badgeTitle.text = _day + "day";
			badgeTitle.Commit();
		} else {
			badge.SetActive(false);
		}
	}

	public static string GetItemSpriteName (CALENDAR_ITEM_TYPE type)
	{
		string spriteName = string.Empty;
		switch (type) {
		case CALENDAR_ITEM_TYPE.COIN1:
			spriteName = "store_coin1";
			break;
		case CALENDAR_ITEM_TYPE.COIN2:
			spriteName = "store_coin2";
			break;
		case CALENDAR_ITEM_TYPE.COIN3:
			spriteName = "store_coin3";
			break;
		case CALENDAR_ITEM_TYPE.RAINBOW:
			spriteName = "rainbow";
			break;
		case CALENDAR_ITEM_TYPE.EXTRA_MOVE:
			spriteName = "icon_ready_move";
			break;
		case CALENDAR_ITEM_TYPE.BOMB_LOLLIPOP:
			spriteName = "icon_ready_dia";
			break;
		case CALENDAR_ITEM_TYPE.HAMMER:
			spriteName = "item_hammer";
			break;
		case CALENDAR_ITEM_TYPE.HONEY_BRUSH:
			spriteName = "item_honey_w";
			break;
		case CALENDAR_ITEM_TYPE.HONEY_STICK:
			spriteName = "item_honey_h";
			break;
		case CALENDAR_ITEM_TYPE.MAGIC_WAND:
			spriteName = "item_magic";
			break;
		case CALENDAR_ITEM_TYPE.CHANGE_LOLLIPOP:
			spriteName = "item_transform";
			break;
		case CALENDAR_ITEM_TYPE.MYSTIC_POWDER:
			spriteName = "item_shovel";
			break;
		case CALENDAR_ITEM_TYPE.SILVER_BOX:
			spriteName = "object_chest_silver";
			break;
		case CALENDAR_ITEM_TYPE.GOLD_BOX:
			spriteName = "object_chest_gold";
			break;
		case CALENDAR_ITEM_TYPE.PLATINUM_BOX:
			spriteName = "object_chest_platinum";
			break;
		default:
			Debugger.Assert(false, "CalendarCell.GetItemSpriteScale type error : " + type);
			break;
		}
		
		return spriteName;
	}

	public static Vector3 GetItemSpriteScale (CALENDAR_ITEM_TYPE type)
	{
		Vector3 scale = Vector3.one;
		switch (type) {
		case CALENDAR_ITEM_TYPE.COIN1:
			scale = Vector3.one * 1.7f;
			break;
		case CALENDAR_ITEM_TYPE.COIN2:
			scale = Vector3.one * 1.7f;
			break;
		case CALENDAR_ITEM_TYPE.COIN3:
			scale = Vector3.one * 1.5f;
			break;
		case CALENDAR_ITEM_TYPE.RAINBOW:
			scale = Vector3.one * 1.4f;
			break;
		case CALENDAR_ITEM_TYPE.EXTRA_MOVE:
			scale = Vector3.one * 1.2f;
			break;
		case CALENDAR_ITEM_TYPE.BOMB_LOLLIPOP:
			scale = Vector3.one * 1.3f;
			break;
		case CALENDAR_ITEM_TYPE.HAMMER:
			scale = Vector3.one * 1.1f;
			break;
		case CALENDAR_ITEM_TYPE.HONEY_BRUSH:
			scale = Vector3.one;
			break;
		case CALENDAR_ITEM_TYPE.HONEY_STICK:
			scale = Vector3.one;
			break;
		case CALENDAR_ITEM_TYPE.MAGIC_WAND:
			scale = Vector3.one * 1.1f;
			break;
		case CALENDAR_ITEM_TYPE.CHANGE_LOLLIPOP:
			scale = Vector3.one * 1.2f;
			break;
		case CALENDAR_ITEM_TYPE.MYSTIC_POWDER:
			scale = Vector3.one;
			break;
		case CALENDAR_ITEM_TYPE.SILVER_BOX:
		case CALENDAR_ITEM_TYPE.GOLD_BOX:
		case CALENDAR_ITEM_TYPE.PLATINUM_BOX:
			scale = Vector3.one * 0.75f;
			break;
		default:
			Debugger.Assert(false, "CalendarCell.GetItemSpriteScale type error : " + type);
			break;
		}
		
		return scale;
	}
	
	public static bool IsBox (CALENDAR_ITEM_TYPE type)
	{
		switch (type) {
		case CALENDAR_ITEM_TYPE.SILVER_BOX:
		case CALENDAR_ITEM_TYPE.GOLD_BOX:
		case CALENDAR_ITEM_TYPE.PLATINUM_BOX:
			return true;
		default:
			return false;
		}
	}

	public void AnimateRewarded ()
	{
		checkIcon.transform.localScale = Vector3.one;
		checkIcon.gameObject.SetActive(true);
		checkIcon.color = new Color(1, 1, 1, 0);

		float animDelay = 0.5f;
		HOTween.Complete(checkIcon.transform);

		Sequence mySeq = new Sequence();
		TweenParms myParams = new TweenParms().Prop ("localScale", Vector3.one * 5.0f).Ease (EaseType.EaseInQuart);
		mySeq.Insert (0, HOTween.From (checkIcon.transform, animDelay, myParams));

		myParams = new TweenParms().Prop ("color", Color.white).Ease (EaseType.EaseInQuart);
		mySeq.Insert (0, HOTween.To (checkIcon, animDelay, myParams));
		
		mySeq.Play();
	}
}
