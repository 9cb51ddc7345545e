/*
 * One popup with three modes, chosen by the "type" entry of the dictionary passed on entry. The
 * notification mode counts down to the end of the weekday quest, the alert mode shows level
 * markers from "levelNumber", and the completion mode shows three rewards and a jewel box. In
 * completion mode the close button is hidden and escape is ignored, leaving CoOnClickGet to close
 * with WEEKDAYSQUEST_RESULT.CLOSE; play closes with PLAY.
 */
using UnityEngine;
using System.Collections;

using PriveLio;
using PriveLio.Diagnostics;

using System.Collections.Generic;
using System;

public class WeekdaysQuestPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	#region public instance method

	public void DoDataExchange() {
	}
	
	public void OnEnterPopup(object param) {
		Debugger.Assert(param is Dictionary<string, object>, "WeekdaysQuestPopupHandler popup type is error");
		Dictionary<string, object> dict = (Dictionary<string, object>)param;

		// The value is unboxed as int before the enum cast, so the dictionary must hold a boxed
		// int rather than the enum value itself.
		type = (WEEKDAYSQUESTPOPUP_TYPE)(int)dict["type"];
		rewardItemRoot.SetActive(false);

		if(type == WEEKDAYSQUESTPOPUP_TYPE.NOTIFICATION) {
			notification.SetActive(true);
			alert.SetActive(false);
			complete.SetActive(false);
			btnClose.SetActive(true);

			StartCoroutine("CoTimer");
		} else if(type == WEEKDAYSQUESTPOPUP_TYPE.ALERT) {
			notification.SetActive(false);
			alert.SetActive(true);
			complete.SetActive(false);
			btnClose.SetActive(true);
			SetLevelBg((int)dict["levelNumber"]);
		} else {
			notification.SetActive(false);
			alert.SetActive(false);
			complete.SetActive(true);
			btnClose.SetActive(false);

			// Rewards come as flat pairs of item type and count, so six entries fill three slots:
			// entry 2i is the type and entry 2i+1 the count.
			List<int> reward = QuestHelper.GetWeekdaysReward();
			Debugger.Assert(reward.Count == 6, "GetWeekdaysReward rewardCount != 6");
			for(int i = 0; i < 3; i++) {
				rewardItems[i].Reset(
					CalendarCell.GetItemSpriteName((CALENDAR_ITEM_TYPE)reward[i*2]),
					reward[i*2 + 1],
					"{0}",
					CalendarCell.GetItemSpriteScale((CALENDAR_ITEM_TYPE)reward[i*2])
				);
			}
			jewelBox.Init(JEWELBOX_TYPE.SILVER);
		}
	}
     
	public void OnLeavePopup() {
		// The coroutine was started by name, which is what lets it be stopped by name here.
		StopCoroutine("CoTimer");
	}

	private void SetLevelBg(int levelNumber) {
		for (int i = 0; i < 5; i++) {
			if (i <= levelNumber) {
				levelClearBgs[i].SetActive(true);
			} else {
				levelClearBgs[i].SetActive(false);
			}
		}
	}

	private IEnumerator CoTimer() {
		DateTime endDate = QuestHelper.GetWeekdaysEndDate();
		TimeSpan remain = endDate - DateTime.Now;
		// The remaining time is re-read each second, and hours include whole days, so 1 day 3 h 5
		// min 9 s shows as 27:05:09.
		while(remain.Seconds > 0 || remain.Minutes > 0 || remain.Hours > 0 || remain.Days > 0) {
			remain = endDate - DateTime.Now;

			int hours = remain.Days * 24 + remain.Hours;
			timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, remain.Minutes, remain.Seconds);
			timer.Commit();
			yield return new WaitForSeconds(1);
		}
		timer.text = string.Format("00:00:00");
		timer.Commit();
	}

	private IEnumerator CoOnClickGet(tk2dUIItem item) {
		BMSoundHelper.Play("button_click");

		// The rewards are hidden and the jewel box animation is awaited, then the rewards fade in
		// before they are credited.
		rewardItemRoot.FadeOutRecursively(0);
		yield return StartCoroutine(jewelBox.CoOpenJewelBox(true));
		rewardItemRoot.SetActive(true);
		rewardItemRoot.FadeInRecursively(0.5f, 1f);

		List<int> rewards = QuestHelper.GetWeekdaysReward();

		int i = 0, cnt = rewardItems.Length;
		for (; i < cnt; ++i) {
			string itemName = CalendarPopupHandler.GetRewardKey((CALENDAR_ITEM_TYPE)rewards[i*2]);
			Wallet.Gain(itemName, rewards[i*2 + 1], "WeekdaysQuest");
			ItemInventoryPopupHandler.AddRewardItem((CALENDAR_ITEM_TYPE)rewards[i*2], rewards[i*2 + 1]);
			DWATTHelper.logEvent("Earn_WeekdaysQuest_Complete", new object[]{ itemName, rewards[i*2 + 1].ToString() });
		}

		// The wallet and the claimed state are saved after all rewards are granted. The two-second
		// wait lets the reveal play before the popup closes.
		Wallet.Save();
		QuestHelper.SaveWeekdaysQuestGetReward();

		yield return new WaitForSeconds(2f);

		Scene.ClosePopup("WeekdaysQuestPopup", WEEKDAYSQUEST_RESULT.CLOSE);
	}

	void OnEscape() {
		if(type == WEEKDAYSQUESTPOPUP_TYPE.COMPLETE)
			return;

		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestPopup", WEEKDAYSQUEST_RESULT.CLOSE);
    }

	void OnClickClose(tk2dUIItem item) {
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestPopup", WEEKDAYSQUEST_RESULT.CLOSE);
	}
	
	void OnClickPlay(tk2dUIItem item) {
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestPopup", WEEKDAYSQUEST_RESULT.PLAY);
    }
    #endregion
	#region private instance variable
    public tk2dTextMesh timer;
	public GameObject notification;
	public GameObject alert;
	public GameObject complete;
	public GameObject btnClose;
	
	public JewelBox jewelBox;
	public GameObject rewardItemRoot;
	public WeekendQuestItem[] rewardItems;
	
	public GameObject[] levelClearBgs;
	
	private WEEKDAYSQUESTPOPUP_TYPE type;
	#endregion
}
