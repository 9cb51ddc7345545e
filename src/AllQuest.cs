/*
 * Fills the first three quest views from the weekend event, and all of them show the sprite of the
 * event's first collect block.
 */
using UnityEngine;

public class AllQuest : MonoBehaviour
{
    public WeekendQuestMold[] quests;

    public void Reset(Data.WeekendEvent weekendEvent)
    {
        for(int i = 0; i < 3; ++i)
        {
            quests[i].Reset(weekendEvent.quests[i], QuestHelper.GetSpriteName(weekendEvent.collectBlocks[0].blockNumber, weekendEvent.collectBlocks[0].color));
        }
    }
}
