/*
 * Draws one row of a weekend quest list: two reward cells and a state. The state comes from
 * comparing quest.index with QuestHelper.GetQuestNumber(). A higher index is locked, an equal one
 * is in progress, and a lower one is cleared. Only the in-progress row runs SetProgress, which
 * sizes the sliced progress bar and moves the bee along it.
 */
using UnityEngine;
using System.Linq;

public class WeekendQuestMold : MonoBehaviour
{
	public GameObject unlock;
	public GameObject locked;
	public GameObject clear;
	
	public WeekendQuestItem[] rewards;
	
	public GameObject collectRoot;
	public tk2dBaseSprite collectIcon;
	public tk2dTextMesh collectCount;
	public tk2dSlicedSprite progressFg;
	public Transform progressBee;
	
	private Data.WeekendQuest quest;
	
	/// <summary>
	/// Border fraction 5/15, used once the bar is at least 15 units wide.
	/// </summary>
	private float boarder = 5f / 15f;

	public void Reset(Data.WeekendQuest _quest, string collectSpriteName)
	{
		quest = _quest;
		for (var i = 0; i < 2; ++i)
		{
			rewards[i].Reset(CalendarCell.GetItemSpriteName((CALENDAR_ITEM_TYPE)quest.rewardItems[i].typeNumber),
			                 quest.rewardItems[i].rewardCount, "{0}", Vector3.one);
		}
		
		if (quest.index > QuestHelper.GetQuestNumber())
		{
			clear.SetActive(false);
			locked.SetActive(true);
			unlock.SetActive(false);
		}
		else if (quest.index == QuestHelper.GetQuestNumber())
		{
			clear.SetActive(false);
			locked.SetActive(false);
			unlock.SetActive(true);
			
			SetProgress(collectSpriteName);
		}
		else
		{
			clear.SetActive(true);
			locked.SetActive(false);
			unlock.SetActive(false);
		}
	}

	void SetProgress(string collectSpriteName)
	{
		collectIcon.spriteName = collectSpriteName;

		collectCount.text = string.Format("{0}/{1}", QuestHelper.GetCollectCount(), quest.quantity);
		collectCount.Commit();
		// Centers the icon against the count text by moving left by half its rendered width, then
		// right by 0.35. For example, a width of 1.0 gives -0.15.
		var iconPos = collectCount.renderer.bounds.size.x * 0.5f * -1f + 0.35f;
		collectRoot.transform.localPosition = new Vector3(iconPos, -0.4f, 0f);

		// Fraction collected; for example, 6 of 20 gives 0.3, a width of 34.5 and a bee position
		// of 0.678.
		var progress = QuestHelper.GetCollectCount() * 1f / quest.quantity * 1f;
		var progressWidth = 115f * progress;
		var beePos = 2.26f * progress;

		// Clamped to 0–115 (and the bee to 0–2.26) so counts above quantity fill the bar exactly.
		progressWidth = Mathf.Min(115f, progressWidth);
		progressWidth = Mathf.Max(0F, progressWidth);
		
		beePos =  Mathf.Min(2.26f, beePos);
		beePos =  Mathf.Max(0F, beePos);

		// Below 15 units the left border scales with width (9 gives 0.2). From 15 to 30 only the
		// left cap shows, and from 30 both caps show.
		if (progressWidth < 15)
		{
			progressFg.borderLeft = progressWidth / 45f;
			progressFg.borderRight = 0f;
		}
		else if (progressWidth < 30)
		{
			progressFg.borderLeft = boarder;
			progressFg.borderRight = 0f;
		}
		else
		{
   			progressFg.borderLeft = boarder;
			progressFg.borderRight = boarder;
		}
		
		progressBee.transform.localPosition = new Vector3(beePos, 0.08f, -2f);
		
		progressFg.dimensions = new Vector2(progressWidth, 21f);
	}
}
