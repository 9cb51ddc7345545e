/*
 * Shows the continue offer after a failed level. Awake caches the Icon, Text and CompleteIcon
 * children of each mission slot and wraps the coin label in a tk2dTextWrap. OnEnterPopup
 * subscribes to Wallet changes, starts a 15-second countdown, sets the title from the game-over
 * reason and fills the mission slots from the Level's goals and the live counts in JMFUtils.GM.
 * Continue spends 30 coins or opens the store when the balance is short, and Update eases the
 * shown balance toward currentCoin every frame. The closedPopup flag makes later close requests
 * return early once one close path has run.
 */
using System.Collections;
using Data;
using PriveLio.Diagnostics;
using PriveLio;
using UnityEngine;


public class ContinuePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{

    public tk2dTextMesh             title;
    /// <summary>
    /// Each slot must have children named Icon, Text and CompleteIcon; Awake looks them up by those
    /// names.
    /// </summary>
    public GameObject[]             missions;

    public tk2dTextMesh             coin;
    public tk2dTextMesh             timerText;

    /// <summary>
    /// Parallel to missions by index, filled once in Awake.
    /// </summary>
    private tk2dSprite[]            missionIcons;
    private tk2dTextMesh[]          missionTexts;
    private GameObject[]            missionCompleteIcons;

    /// <summary>
    /// Holds the balance currently displayed, which lags behind currentCoin while UpdateCoin eases
    /// it.
    /// </summary>
    private tk2dTextWrap<int>       txCurrentCoin;

    /// <summary>
    /// The target balance that UpdateCoin moves the display toward.
    /// </summary>
    private int                     currentCoin;
    /// <summary>
    /// Seconds left on the countdown, reset to 15 on each entry.
    /// </summary>
    private int                     timer = 15;

    /// <summary>
    /// Coins spent by one continue.
    /// </summary>
    private readonly int            continuePrice = 30;

    /// <summary>
    /// Set by the first close path so that escape, quit or a second continue click during the
    /// one-second close delay do nothing.
    /// </summary>
    private bool                    closedPopup;

    void Awake()
    {
        //공개된 필드 정보를 인스펙터에 올리기.
        Director.InspectPublicField(this);

        // The cache arrays have one entry per slot; ArrangeMission fills them by a running index,
        // so a level's goals must fit in this many slots.
        int missionCount = missions.Length;

        missionIcons = new tk2dSprite[missionCount];
        missionTexts = new tk2dTextMesh[missionCount];
        missionCompleteIcons = new GameObject[missionCount];

        for( int i = 0; i < missionCount; i++ )
        {
            missionIcons[i] = missions[i].transform.Find("Icon").GetComponent<tk2dSprite>();
            missionTexts[i] = missions[i].transform.Find("Text").GetComponent<tk2dTextMesh>();
            missionCompleteIcons[i] = missions[i].transform.Find("CompleteIcon").gameObject;
        }


        // The converter groups thousands; for example, 1234 shows as 1,234 where the culture uses
        // commas.
        txCurrentCoin = new tk2dTextWrap<int>(coin, currentCoin, string.Empty);

        txCurrentCoin.SetCustomConverter( (int val) =>
                                             {
                                                 return string.Format("{0:#,###0}", val);
                                             }
                                        );
    }

    void Update()
    {
		// Runs every frame so the coin label keeps easing while the popup is up.
		UpdateCoin();
    }

    void SetCurrentCoin()
    {
        currentCoin = Wallet.GetItemCount("coin");
    }

    //데이터 컨테이너와 데이터 동기화
    public void DoDataExchange()
    {

    }

    public void OnEnterPopup( object param )
    {
        Debugger.Assert(param is Level, "ContinuePopupHandler.OnEnterPopup : Param is wrong.");

        // Subscribed here and removed in OnLeavePopup; the two must stay paired, or each entry
        // would add another handler.
        Wallet.itemChangedCallback += OnChangedItem;



		timer = 15;
		timerText.text = timer.ToString();
		timerText.Commit();

		// The countdown is restarted each time the popup opens.
		StartCoroutine(CoTimer());

		//코인
		Level level = (Level)param;

        // Both target and display are set to the wallet balance, so the label shows the balance at
        // once with no easing.
        currentCoin = Wallet.GetItemCount("coin");
        txCurrentCoin.Value = Wallet.GetItemCount("coin");

		title.text = GetTileByFailReason(JMFUtils.GM.GameoverReason);
		title.Commit();

        ArrangeMission(level);

        BMSoundHelper.Play("outofmove", false, 1f);

        // Cleared so the close guards work again for this showing.
        closedPopup = false;
    }

    public void OnLeavePopup()
    {
        Wallet.itemChangedCallback -= OnChangedItem;
    }

    //이스케이프
    void OnEscape()
    {
        if ( closedPopup )
            return;

        closedPopup = true;

        //닫기
        Scene.ClosePopup("ContinuePopup", CONTINUE_RESULT.CLOSE);
    }

    #region Coin

    /// <summary>
    /// Counts down once per second, showing 15, 14 and so on down to 0, then the coroutine ends.
    /// </summary>
    IEnumerator CoTimer()
    {
        while(timer > 0)
        {
            yield return new WaitForSeconds(1f);

            timer--;

            timerText.text = timer.ToString();
            timerText.Commit();
        }
    }

    //코인 아이템 갯수 변할 때
    void OnChangedItem(InventoryItem item, int count)
    {
    }

    //컨티뉴 버튼 클릭
    void OnClickContinue(tk2dUIItem item)
    {
        if ( closedPopup )
            return;

		// With fewer than 30 coins, the store opens instead, and its close callback refreshes
		// currentCoin so the label eases to the new balance; this popup stays open.
		if (Wallet.GetItemCount("coin") < continuePrice)
		{
			//상점
			Scene.ShowPopup("StorePopup", null, (param) =>
			{
                SetCurrentCoin();
            });
		}
		else
        {
            // The coins are spent and saved before currentCoin is refreshed, so the label eases
            // down by 30.
            Wallet.Use("coin", continuePrice, null);
            Wallet.Save();

            SetCurrentCoin();

            GameManager.EquipItems(false, true, false);

            BMSoundHelper.Play("coin", false, 1f);
			// The flag is set before the one-second Invoke so clicks during the delay are ignored.
			closedPopup = true;
            Invoke("ClosePopup", 1f);
        }

		// The click sound plays on both branches.
		BMSoundHelper.Play("button_click", false, 1f);
    }

    void ClosePopup()
    {
        //닫기
        Scene.ClosePopup("ContinuePopup", CONTINUE_RESULT.CONTINUE);
    }

    void OnClickQuit(tk2dUIItem item)
    {
        if (closedPopup == true)
            return;

        closedPopup = true;

		BMSoundHelper.Play("button_click", false, 1f);

        Scene.ClosePopup("ContinuePopup", CONTINUE_RESULT.CLOSE);        
    }

    #endregion

    #region HelpButton

    /// <summary>
    /// Each frame moves the display by 10% of the remaining gap, truncated toward zero, with a
    /// minimum step of 1. For example, going from 100 to 70 gives a gap of -3, so the display shows
    /// 97. From 75 to 70 the gap is -0.5, which becomes -1, giving 74. Values are integers, so the
    /// display always lands exactly on the target.
    /// </summary>
    void UpdateCoin()
    {
        if (txCurrentCoin.Value != currentCoin)
        {
            float gap = (currentCoin - txCurrentCoin.Value) * 0.1f;

            if (Mathf.Abs(gap) < 1f)
            {
                gap = Mathf.Sign(gap);
            }

            txCurrentCoin.Value += (int) gap;
        }
    }

    #endregion

	/// <summary>
	/// Each enabled goal type fills the next free slot in the fixed order below. The slot shows the
	/// remaining count, or the complete icon once the goal is met. MissionHelper.SetMissionPosition
	/// then receives the slots with the used count and 1.11.
	/// </summary>
	void ArrangeMission(Data.Level level)
	{
        Debugger.Assert(level != null, "PlayReadyPopupHandler.ArrangeMission : Level is null.");

        int missionCount = 0;

        if (level.isClearShadedGame)
        {
            SetMissionInfo(ref missionCount, "obstacle_bgice_01"
                                           , JMFUtils.GM.ShadedCount.ToString()
                                           , JMFUtils.GM.ShadedCount <= 0);
        }

        if (level.isClearChocolateGame)
        {
            SetMissionInfo(ref missionCount, "obstacle_snowman"
                                           , SnowmanPanel.TotalCount.ToString()
                                           , SnowmanPanel.TotalCount <= 0);
        }

        if (level.isClearBlockerGame)
        {
            // Index i of the blockers array is cast to BLOCKER_TYPE, and entries of 0 or less are
            // skipped. The text is required minus counted; for example, 10 required with 4 counted
            // shows "6". Once counted reaches the requirement, the text is hidden, so a negative
            // remainder is never displayed.
            for (int i = 0; i < level.blockers.Length; i++)
            {
                if (level.blockers[i] <= 0) continue;
                SetMissionInfo(ref missionCount, MissionHelper.GetBlockerSpriteName((BLOCKER_TYPE)i)
                                               , (level.blockers[i] - JMFUtils.GM.BlockerCounts[i]).ToString()
                                               , JMFUtils.GM.BlockerCounts[i] >= level.blockers[i]);
            }
        }

        if (level.isClearCageGame)
        {
            SetMissionInfo(ref missionCount, "wire_cage"
                                           , CagePanel.TotalCount.ToString()
                                           , CagePanel.TotalCount <= 0);
        }

        if (level.isClearSnowGame)
        {
            SetMissionInfo(ref missionCount, "obstacle_snow_01"
                                           , (level.numberOfSnow - JMFUtils.GM.SnowCount).ToString()
                                           , JMFUtils.GM.SnowCount >= level.numberOfSnow );
        }

        if (level.isClearIcingGame)
        {
            SetMissionInfo(ref missionCount, "icon_goal_gum"
                                           , ColorIcingPanel.TotalCount.ToString()
                                           , ColorIcingPanel.TotalCount <= 0);
        }

        if (level.isClearTimeBombGame)
        {
            SetMissionInfo(ref missionCount, "icon_goal_tb"
                                           , TimeBomb.TotalCount.ToString()
                                           , TimeBomb.TotalCount <= 0);
        }

        if (level.isClearMysteryGame)
        {
            SetMissionInfo(ref missionCount, "icon_goal_mhat"
                                           , Mystery.TotalCount.ToString()
                                           , Mystery.TotalCount <= 0);
        }

        if (level.isGetTypesGame)
        {
            // Same pattern per jewel index: required minus matched, and types with no requirement
            // are skipped.
            for (int i = 0; i < level.numToGet.Length; i++)
            {
                if (level.numToGet[i] <= 0) continue;
                SetMissionInfo(ref missionCount, MissionHelper.GetJewelSpriteName(i)
                                               , (level.numToGet[i] - JMFUtils.GM.JewelMatchCounts[i]).ToString()
                                               , JMFUtils.GM.JewelMatchCounts[i] >= level.numToGet[i]);
            }
        }
        
        if (level.isTreasureGame)
        {
            for (int i = 0; i < level.treasures.Length; i++)
            {
                if (level.treasures[i] <= 0) continue;
                SetMissionInfo(ref missionCount, MissionHelper.GetTreasureSpriteName((TREASURE_TYPE)i)
                                               , (level.treasures[i] - JMFUtils.GM.TreasureCounts[i]).ToString()
                                               , JMFUtils.GM.TreasureCounts[i] >= level.treasures[i]);
            }
        }

        if (level.isSpecialJewelGame)
        {
            for (int i = 0; i < level.specialJewels.Length; i++)
            {
                if (level.specialJewels[i] <= 0) continue;
                SetMissionInfo(ref missionCount, MissionHelper.GetSpecialJewelSpriteName((SJ_COMBINE_TYPE)i, null, -1)
                                               , (level.specialJewels[i] - JMFUtils.GM.SpecialMatchCounts[i]).ToString()
                                               , JMFUtils.GM.SpecialMatchCounts[i] >= level.specialJewels[i]);
            }
        }

        if (level.isPenguinGame)
        {
            SetMissionInfo(ref missionCount, "icon_goal_marsh"
                                           , (level.numberOfPenguin - JMFUtils.GM.PenguinMatchCount).ToString()
                                           , JMFUtils.GM.PenguinMatchCount >= level.numberOfPenguin);
        }

        if (level.isYetiGame)
        {
            SetMissionInfo(ref missionCount, "mission_yeti"
                                           , JMFUtils.GM.YetiHealth.ToString()
                                           , JMFUtils.GM.YetiHealth <= 0);
        }

        if (level.isClearCakeGame)
        {
            SetMissionInfo(ref missionCount, "icon_goal_icecreamcake"
                                           , JMFUtils.GM.CakeCount.ToString()
                                           , JMFUtils.GM.CakeCount <= 0);
        }

        if (level.isClearChameleonGame)
        {
            SetMissionInfo(ref missionCount, "icon_goal_ch"
                                           , (level.numberOfChameleon - JMFUtils.GM.ChameleonCount).ToString()
                                           , JMFUtils.GM.ChameleonCount >= level.numberOfChameleon);
        }

        if (level.isClearPieGame)
        {
            // The icon name carries the colour count; for example, 5 colours selects
            // "icon_goal_colorpie5".
            int width = JMFUtils.GM.colorIndices.Count;
            Debugger.Assert(width >= 5, "colorpie error - lv : " + JMFUtils.GM.CurrentLevel.GlobalIndex);
            SetMissionInfo(ref missionCount, "icon_goal_colorpie" + width.ToString()
                                           , (level.numberOfPie - JMFUtils.GM.PieMatchCount).ToString()
                                           , JMFUtils.GM.PieMatchCount >= level.numberOfPie);
        }
        

        MissionHelper.SetMissionPosition(missions, missionCount, 1.11f);
	}

    /// <summary>
    /// Writes the slot at missionCount and advances it through ref, so the caller's counter points
    /// to the next free slot.
    /// </summary>
    void SetMissionInfo(ref int missionCount, string spriteName, string missionText, bool isComplete)
    {
        missionIcons[missionCount].spriteName = spriteName;

        missionTexts[missionCount].text = missionText;
        missionTexts[missionCount].Commit();

        missionCompleteIcons[missionCount].SetActive(isComplete);
        // Exactly one of the complete icon and the remaining-count text is visible.
        missionTexts[missionCount].gameObject.SetActive(!isComplete);

        missionCount++;
    }

    /// <summary>
    /// Any reason other than TIMEBOMB yields "Out Of Moves!", and unknown reasons are also logged.
    /// </summary>
    private string GetTileByFailReason( GAMEOVER_REASON reason ) {
        string titleText = "Out Of Moves!";
        switch ( reason ) {
            case GAMEOVER_REASON.TIMEBOMB:
                titleText = "The Bomb Burst!";
                break;
            case GAMEOVER_REASON.MOVE:
                titleText = "Out Of Moves!";
                break;
            default:
                Debug.Log( "Unknown GameOver Reason" );
                break;
        }

        return titleText;
    }
}
