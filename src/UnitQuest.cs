/*
 * Fills the first two reward slots of a weekend quest view from the event's current quest, chosen
 * by QuestHelper.GetQuestNumber(), using each reward's type for sprite name and scale and its
 * count as text.
 */
using UnityEngine;

public class UnitQuest : MonoBehaviour {
	public WeekendQuestItem[] rewards;

	public void Reset(Data.WeekendEvent weekendEvent) {
		Data.WeekendQuest quest = weekendEvent.quests[QuestHelper.GetQuestNumber()];
		for(int i = 0; i < 2; i++) {
			rewards[i].Reset(
				CalendarCell.GetItemSpriteName((CALENDAR_ITEM_TYPE)quest.rewardItems[i].typeNumber),
				quest.rewardItems[i].rewardCount,
				"{0}",
				CalendarCell.GetItemSpriteScale((CALENDAR_ITEM_TYPE)quest.rewardItems[i].typeNumber)
			);
		}
	}
}
