/*
 * Popup shown with a WEEKEND_QUEST_ALERT_TYPE parameter. It either celebrates a finished weekend
 * quest with a jewel box and two rewards, or shows an alert with the block to collect.
 * OnEnterPopup stores the type and calls QuestHelper.Init before SetUI reads the event. In the
 * complete view, CoOnClickGet opens the box, credits every reward to Wallet, saves, refreshes the
 * world overlay and closes the popup after two seconds.
 */
using UnityEngine;
using System.Collections;
using PriveLio;

public class WeekendQuestAlertPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public GameObject questComplete;
	public GameObject alert;
	
	public tk2dTextMesh eventName;
	
	public GameObject rewardItemRoot;
	
	public JewelBox jewelBox;
	public WeekendQuestItem[] rewardItems;
	
	public WeekendQuestItem collect;
	public tk2dTextMesh description;

	private WEEKEND_QUEST_ALERT_TYPE type;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object parm)
	{
		// parm must be a boxed WEEKEND_QUEST_ALERT_TYPE, or this cast throws.
		type = (WEEKEND_QUEST_ALERT_TYPE)parm;
		QuestHelper.Init();
		
		SetUI();
	}

	public void OnLeavePopup()
	{
	}
	
	private void SetUI()
	{
		// Kept hidden until CoOnClickGet has opened the jewel box.
		rewardItemRoot.SetActive(false);
		
		var data = QuestHelper.GetEvent();
		eventName.text = data.name;
		eventName.Commit();
		
		if (type == WEEKEND_QUEST_ALERT_TYPE.QUEST_COMPLETE)
		{
			questComplete.SetActive(true);
			alert.SetActive(false);
			
			// The current quest number minus one gives the quest just finished. For example, 2
			// selects data.quests[1] and a gold box.
			var questNumber = QuestHelper.GetQuestNumber() - 1;
			var quest = data.quests[questNumber];
			
			// Only two reward slots are filled, so both rewardItems and quest.rewardItems need at
			// least two entries.
			for (var i = 0; i < 2; ++i)
			{
				rewardItems[i].Reset(CalendarCell.GetItemSpriteName((CALENDAR_ITEM_TYPE)quest.rewardItems[i].typeNumber),
				                     quest.rewardItems[i].rewardCount, "{0}", Vector3.one);
			}
			
			// Index 0 gives silver, 1 gives gold, and any higher index gives platinum.
			if (questNumber == 0)
				jewelBox.Init(JEWELBOX_TYPE.SILVER);
			else if (questNumber == 1)
				jewelBox.Init(JEWELBOX_TYPE.GOLD);
			else
				jewelBox.Init(JEWELBOX_TYPE.PLATINUM);
			
		}
		else
		{
			questComplete.SetActive(false);
			alert.SetActive(true);
			
			// The alert shows only the first collect block, so collectBlocks must not be empty.
			collect.Reset(QuestHelper.GetSpriteName(data.collectBlocks[0].blockNumber,
			                                        data.collectBlocks[0].color),
				          QuestHelper.GetCount(), "{0}", Vector3.one);
			
			description.text = QuestHelper.GetDescription(data.collectBlocks[0].blockNumber,
			                                               data.collectBlocks[0].color);
			description.Commit();
		}
	}

	void OnEscape()
	{
		// Escape is ignored in the complete view, so that view closes only through Close or after
		// Get.
		if (type == WEEKEND_QUEST_ALERT_TYPE.QUEST_COMPLETE)
			return;
		
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_RESULT.CONTINUE);
	}

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_RESULT.CLOSE);
	}
	
	IEnumerator CoOnClickGet(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		// The reward row starts faded out and stays that way while the jewel box animation runs to
		// completion.
		rewardItemRoot.FadeOutRecursively(0);
		yield return StartCoroutine(jewelBox.CoOpenJewelBox());
		
		rewardItemRoot.SetActive(true);
		rewardItemRoot.FadeInRecursively(0.5f, 1.0f);
		
		var questNumber = QuestHelper.GetQuestNumber() - 1;
		var quest = QuestHelper.GetEvent().quests[questNumber];
		// Loops over rewardItems.Length, not a fixed two, so quest.rewardItems needs at least that
		// many entries.
		var cnt = rewardItems.Length;
		for (var i = 0; i < cnt; ++i)
		{
			var itemName = CalendarPopupHandler.GetRewardKey((CALENDAR_ITEM_TYPE)quest.rewardItems[i].typeNumber);
			Wallet.Gain(itemName, quest.rewardItems[i].rewardCount, "WeekendQuest");
			ItemInventoryPopupHandler.AddRewardItem((CALENDAR_ITEM_TYPE)quest.rewardItems[i].typeNumber,
			                                        quest.rewardItems[i].rewardCount);
			DWATTHelper.logEvent("Earn_WeekendQuest_Complete", new object[] { itemName, quest.rewardItems[i].rewardCount.ToString() });
		}
		// Saved once, after all gains have been added.
		Wallet.Save();
		
		QuestHelper.SetRewardValue();
		// Tells the world overlay to redraw its item inventory with the new counts.
		Scene.SendMessage<WorldOverlayHandler>("SetItemInventory", null);
		// Keeps the popup open for two seconds so the revealed rewards can be seen before it
		// closes.
		yield return new WaitForSeconds(2.0f);
		
		Scene.ClosePopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_RESULT.CLOSE);
	}

	void OnClickPlayOn(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_RESULT.CONTINUE);
	}
}
