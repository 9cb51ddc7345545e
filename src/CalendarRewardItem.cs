/*
 * Shows one reward slot of the calendar popup, either a plain icon with a count or, for a box on
 * today's reward, an openable JewelBox. OpenJewelBox plays the opening, shows the rolled contents,
 * and keeps them so that CalendarPopupHandler can grant them through GetBoxItems.
 */

using Holoville.HOTween;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;



public class CalendarRewardItem : MonoBehaviour
{
	public JewelBox		jewelBox;		//낱개 보상일 때는 숨겨놓다가 visible = true
	public tk2dSprite	icon;
	public tk2dSprite[]	boxIcons;       // 박스 보상
	public tk2dTextMesh	rewardCountText;
	public tk2dTextMesh[]	boxRewardCountText;

	private CALENDAR_ITEM_TYPE type;
	List<CalendarItem> boxItems = new List<CalendarItem>();




	/// <summary>
	/// Init hides any contents left over from an earlier opening. A box appears as an openable
	/// JewelBox only when it is today's reward; in a preview it is a small static icon, scaled to
	/// 0.65 and moved down.
	/// </summary>
	public void Reset(CALENDAR_ITEM_TYPE _type, int rewardCount, bool todayReward)
	{
		type = _type;

		bool _isBox = CalendarCell.IsBox(type);
		Init();
		if (_isBox && todayReward)
		{
			jewelBox.Init(ConvertToJewelBoxType(type));
			jewelBox.gameObject.SetActive(true);
			icon.gameObject.SetActive(false);
		}
		else
		{
			jewelBox.gameObject.SetActive(false);
			icon.gameObject.SetActive(true);
			icon.spriteName = CalendarCell.GetItemSpriteName(type);
			icon.transform.localScale = Vector3.one;
			if (_isBox)
			{
				icon.scale = Vector3.one * 0.65f;	// 작은 박스
				icon.transform.localPosition = new Vector3(0, -1.2f, -1);
			}
			else
			{
				icon.scale = CalendarCell.GetItemSpriteScale(type);
				icon.transform.localPosition = new Vector3(0, 0, -1);
			}
		}
		rewardCountText.gameObject.SetActive(true);
		rewardCountText.text = "x" + rewardCount;
		rewardCountText.Commit();
	}

	// 보물 박스 상태
	JEWELBOX_TYPE ConvertToJewelBoxType(CALENDAR_ITEM_TYPE type)
	{
		switch (type)
		{
		case CALENDAR_ITEM_TYPE.SILVER_BOX:
			return JEWELBOX_TYPE.SILVER;
		case CALENDAR_ITEM_TYPE.GOLD_BOX:
			return JEWELBOX_TYPE.GOLD;
		case CALENDAR_ITEM_TYPE.PLATINUM_BOX:
			return JEWELBOX_TYPE.PLATINUM;
		}
		// Any type that is not a box maps to DEFAULT.
		return JEWELBOX_TYPE.DEFAULT;
	}

	/// <summary>
	/// Stores the contents before the animation so GetBoxItems returns them. The icons start at
	/// scale zero and all grow to 0.8 together, because every tween is inserted at time 0. Each
	/// content needs its own boxIcons and boxRewardCountText entry, so a platinum box needs three.
	/// </summary>
	public IEnumerator OpenJewelBox(List<CalendarItem> items)
	{
		rewardCountText.gameObject.SetActive(false);
		boxItems = items;
		SetAniIcon(items);

		yield return StartCoroutine(jewelBox.CoOpenJewelBox(false));
		var seq = new Sequence();
		TweenParms parm = new TweenParms().Prop("localScale", Vector3.one * 0.8f).Ease(EaseType.EaseInOutQuad);
		for (int i = 0, cnt = items.Count; i < cnt; i++)
		{
			seq.Insert(0, HOTween.To(boxIcons[i].transform, 0.5f, parm));
		}
		seq.Play();
	}

	public List<CalendarItem> GetBoxItems()
	{
		return boxItems;
	}

	private void SetAniIcon(List<CalendarItem> items)
	{
		for (int i = 0, cnt = items.Count; i < cnt; ++i)
		{
			boxIcons[i].gameObject.SetActive(true);
			boxIcons[i].transform.localScale = Vector3.zero;
			boxIcons[i].spriteName = CalendarCell.GetItemSpriteName(items[i].type);
			boxIcons[i].scale = CalendarCell.GetItemSpriteScale(items[i].type);
			boxRewardCountText[i].text = "x" + items[i].rewardCount;
			boxRewardCountText[i].Commit();

			Vector3 boxPos = boxIcons[i].transform.localPosition;
			// Up to two contents share one row at y 0; with three, the first two sit at 0.7 and
			// the third at -0.7.
			if (cnt <= 2)
			{
				boxPos.y = 0;
			}
			else
			{
				boxPos.y = i < 2 ? 0.7f : -0.7f;
			}
			boxIcons[i].transform.localPosition = boxPos;
		}
	}

	private void Init()
	{
		for (int i = 0, cnt = boxIcons.Length; i < cnt; i++)
		{
			boxIcons[i].gameObject.SetActive(false);
		}
	}
}
