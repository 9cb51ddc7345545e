/*
 * Shows the daily reward picker. On entry, cells chosen by BMTool.ExecuteForEachRandomIndex
 * receive rewards in draw order: all coins from the basic table while a particular level is still
 * closed, otherwise two fixed items, a brush or stick, and then coins. Clicking a cell grants its
 * reward, disables every cell, stores the time one day ahead in PlayerPrefs and re-registers the
 * daily alarm when enabled. It then reveals the remaining cells and closes the popup.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;
using PriveLio;
using System.Collections.Generic;

public class DailyPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	//리워드 아이템
	private static int[] DAILY_REWARDS_BASIC = new int[] { 5, 10, 15,  20,  25,  30,  35,  40,  45};
    /// <summary>
    /// In the non-basic layout the first three entries are not used, because draws 0 to 2 give
    /// items instead of coins.
    /// </summary>
    private static int[] DAILY_REWARDS       = new int[] { 1,  1,  1, 10,  15,  20,  25,  30,  50};

	public List<DailyCell>	dailyCells;

	void Awake()
	{
		//공개된 필드 정보를 인스펙터에 올리기.
		Director.InspectPublicField(this);
	}


	//데이터 컨테이너와 데이터 동기화
	public void DoDataExchange()
	{

	}

	public void OnEnterPopup(object param)
	{
        int i = 0;
        // The basic layout is used while levels[8] of episode 0 in themes[1] is not yet opened.
        bool isBasic = !DataContainer<Data.Root>.Data.themes[1].episodes[0].levels[8].Opened;

        // rn is the cell index supplied by the helper, and i counts draws and selects the table
        // entry, so draw order decides which reward goes where; dailyCells needs an entry for
        // every index passed.
        BMTool.ExecuteForEachRandomIndex(0, DAILY_REWARDS.Length - 1, (rn) =>
        {
            if (isBasic)
            {
                dailyCells[rn].Reset(DAILY_ITEM_TYPE.COIN, DAILY_REWARDS_BASIC[i]);
            }
            else
            {
                if (i == 0)
                {
                    dailyCells[rn].Reset(DAILY_ITEM_TYPE.EXTRA_MOVE, 1);
                }
                else if (i == 1)
                {
                    dailyCells[rn].Reset(DAILY_ITEM_TYPE.HAMMER, 1);
                }
                else if (i == 2)
                {
                    // Random.Range with integers excludes the upper bound, so this gives 0 or 1:
                    // an even split between brush and stick.
                    int rand = Random.Range(0, 2);
                    if (rand == 0)
                    {
                        dailyCells[rn].Reset(DAILY_ITEM_TYPE.HONEY_BRUSH, 1);
                    }
                    else
                    {
                        dailyCells[rn].Reset(DAILY_ITEM_TYPE.HONEY_STICK, 1);
                    }
                }
                else
                {
                    dailyCells[rn].Reset(DAILY_ITEM_TYPE.COIN, DAILY_REWARDS[i]);
                }
            }

            // Colliders are re-enabled on every entry because OnClickCell disables them all.
            dailyCells[rn].GetComponent<BoxCollider>().enabled = true;
            i++;

            return true;
        });

		BMSoundHelper.Play("popup", false, 1f);
	}

	public void OnLeavePopup()
	{

	}

    void OnClickCell(tk2dUIItem item)
    {
        Debugger.Assert(item != null, "DailyPopupHandler.OnClickCell : item is null");

        DailyCell cell = item.GetComponent<DailyCell>();

        //보상 지급
        cell.IsOpened = true;
        // IsOpened is set here so CoOpenCells skips the chosen cell when revealing the rest.
        cell.SelectedCell();

        //한 번만 선택할 수 있게 다 꺼줌
        for (int i = 0; i < dailyCells.Count; i++)
        {
            dailyCells[i].GetComponent<BoxCollider>().enabled = false;
        }

        // Each type maps to its wallet item id, and a type not listed grants nothing.
        switch (cell.Type)
        {
            case DAILY_ITEM_TYPE.COIN:
                Wallet.Gain("coin", cell.RewardCount, "daily");
                break;
            case DAILY_ITEM_TYPE.HONEY_BRUSH:
                Wallet.Gain("honey_brush", cell.RewardCount, "daily");
                break;
            case DAILY_ITEM_TYPE.HONEY_STICK:
                Wallet.Gain("honey_stick", cell.RewardCount, "daily");
                break;
            case DAILY_ITEM_TYPE.EXTRA_MOVE:
                Wallet.Gain("extra_move", cell.RewardCount, "daily");
                break;
            case DAILY_ITEM_TYPE.HAMMER:
                Wallet.Gain("hammer", cell.RewardCount, "daily");
                break;
        }

        Wallet.Save();

        //날짜 저장
        System.DateTime date = System.DateTime.Now.AddDays(1);
        // Stores the moment one day after the claim, in local time, with a 24-hour format.
        PlayerPrefs.SetString("dailyRewardDate", date.ToString("yyyy/MM/dd HH:mm:ss"));
        PlayerPrefs.Save();

        //알림이 켜져있으면 다음 데일리를 보내줌
        if (JPMAlarm.HasReceiveDaily == true)
        {
            //푸쉬 알림 등록(1일 후)
            JPMAlarm.RegisterDaily();
        }

        //이펙트
        StartCoroutine(CoOpenCells(1.3f, () =>
                                         {
                                             Scene.ClosePopup("DailyPopup");
                                         }
                            ));
    }

    /// <summary>
    /// Waits startDelay, reveals each unopened cell 0.14 s apart, waits one more second and then
    /// calls back. With 9 cells and 1 chosen, that totals 1.3 + 8 × 0.14 + 1 = 3.42 s.
    /// </summary>
    IEnumerator CoOpenCells(float startDelay, System.Action callback)
    {
        Debugger.Assert(callback != null, "DailyPopupHandler.CoOpenCells : Callback is null.");

        yield return new WaitForSeconds(startDelay);

        for (int i = 0; i < dailyCells.Count; i++)
        {
            if (dailyCells[i].IsOpened == true) continue;
            dailyCells[i].IsOpened = true;
            yield return new WaitForSeconds(0.14f);
        }

        yield return new WaitForSeconds(1);

        callback();
    }
}
