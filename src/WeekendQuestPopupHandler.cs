/*
 * Weekend quest info popup. The WEEKEND_QUEST_TYPE parameter chooses between the single-quest
 * layout (UnitQuest) and the all-quests layout (AllQuest), each with its own positions and scale.
 * The collect cell shows the block and the quantity the current quest needs. A once-a-second
 * countdown to the weekend end date runs from OnEnterPopup until OnLeavePopup stops it.
 */
using UnityEngine;
using System.Collections;

public class WeekendQuestPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public UnitQuest unitQuest;
	public AllQuest allQuest;
	
	public WeekendQuestItem collect;
	
	public tk2dTextMesh eventName;
	
	public tk2dTextMesh timer;
	public GameObject timerObj;
	
	public GameObject common;

	private WEEKEND_QUEST_TYPE type;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object parm)
	{
		type = (WEEKEND_QUEST_TYPE)parm;
		QuestHelper.Init();
		
		SetUI();
		// Started by name so OnLeavePopup can stop it with the same string.
		StartCoroutine("CoTimer");
	}

	public void OnLeavePopup()
	{
		StopCoroutine("CoTimer");
	}
	
	private void SetUI()
	{
		var data = QuestHelper.GetEvent();
		// Indexed by GetQuestNumber directly, not minus one, so this is the quantity for the quest
		// now in progress.
		collect.Reset(QuestHelper.GetSpriteName(data.collectBlocks[0].blockNumber,
		                                        data.collectBlocks[0].color),
		              data.quests[QuestHelper.GetQuestNumber()].quantity, "{0}", Vector3.one);
		
		eventName.text = data.name;
		eventName.Commit();
		
		// Any type other than UNIT gets the all-quests layout.
		if (type == WEEKEND_QUEST_TYPE.UNIT)
		{
			eventName.transform.localPosition = new Vector3(0f, 5f, -1f);
			timerObj.transform.localPosition = new Vector3(0f, -1.38f, -2f);
			common.transform.localPosition = new Vector3(0f, 0.66f, -1f);
			common.transform.localScale = new Vector3(1.1f, 1.1f, 1.0f);
			
			unitQuest.gameObject.SetActive(true);
			allQuest.gameObject.SetActive(false);
			
			unitQuest.Reset(data);
		}
		else
		{
			eventName.transform.localPosition = new Vector3(0f, 5.3f, -1f);
			timerObj.transform.localPosition = new Vector3(0f, 1f, -2f);
			common.transform.localPosition = new Vector3(0f, 1.58f, -1f);
			common.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
			
			unitQuest.gameObject.SetActive(false);
			allQuest.gameObject.SetActive(true);
			
			allQuest.Reset(data);
		}
	}
	
	IEnumerator CoTimer()
	{
		var endDate = QuestHelper.GetWeekendEndDate();
		var remain = endDate - System.DateTime.Now;
		
		// Runs while any component of the remaining time is positive. Once the end date passes,
		// all components are zero or below, and the final text is set.
		while (remain.Seconds > 0 || remain.Minutes > 0 || remain.Hours > 0 || remain.Days > 0)
		{
			remain = endDate - System.DateTime.Now;
			// Days are folded into hours, so 1 day 2 h 3 m 4 s displays as "26:03:04".
			var hours = 24 * remain.Days + remain.Hours;
			
			timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, remain.Minutes, remain.Seconds);
			timer.Commit();
			
			yield return new WaitForSeconds(1f);
		}
		timer.text = string.Format("00:00:00");
		timer.Commit();
	}

	/// <summary>
	/// Escape and Close both close the popup with no result value.
	/// </summary>
	void OnEscape()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekendQuestPopup");
	}

	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekendQuestPopup");
	}
}
