/*
 * One row in a quest list. SetData stores the quest, fills in its title and description and sets
 * the visuals for its state. The Get button appears only when the quest is ACHIEVED. Clicking it
 * opens RewardPopup with a coin reward, and when that popup closes the quest is marked REWARDED,
 * the row is refreshed and OnGainReward is raised.
 */
using UnityEngine;
using System;

using PriveLio.Quest;

public class LocalQuest : BMRecycler
{
	public tk2dTextMesh title;
	public tk2dTextMesh description;
    public GameObject btnGet;
    public tk2dSprite medal;

    private Quest quest;

	public event Action OnGainReward;

    public void SetData(Quest _quest)
    {
        this.quest = _quest;
        
        title.text = _quest.Title;
        title.Commit();
        
		description.text = _quest.Description;
		description.Commit();
        
        UpdateState(_quest.State);
    }

    /// <summary>
    /// TRACKING shows medal_off with no button, ACHIEVED shows medal with the Get button, and
    /// REWARDED shows medal with no button; any other state leaves the visuals unchanged.
    /// </summary>
    void UpdateState(STATE state)
    {
		switch (state)
		{
		case STATE.TRACKING:
			btnGet.SetActive(false);
			medal.spriteName = "medal_off";
			break;
			
		case STATE.ACHIEVED:
			btnGet.SetActive(true);
			medal.spriteName = "medal";
			break;
			
		case STATE.REWARDED:
			btnGet.SetActive(false);
			medal.spriteName = "medal";
			break;
		}
    }

    void OnClickGet(tk2dUIItem item)    
    {
        RewardItem rewardItem = new RewardItem();
        rewardItem.Count = this.quest.RewardCount;
        rewardItem.Title = "Quest Complete";
        rewardItem.Description = this.quest.Description;
        rewardItem.Type = REWARD_ITEM_TYPE.COIN;
        
        // The state changes only in the close callback, so the quest becomes REWARDED when the
        // reward popup closes, not when Get is clicked.
        Scene.ShowPopup("RewardPopup", rewardItem, delegate(object close) {
            this.quest.State = STATE.REWARDED;
            UpdateState(this.quest.State);

            // The event is null when nothing is subscribed, so it is checked before raising.
            if (OnGainReward != null)
                OnGainReward();
        });
    }
}
