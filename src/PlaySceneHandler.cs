/*
 * Runs one play session of a level on the shared game manager. Entering the scene places the
 * board, subscribes to relay events and prepares the level, and play starts only after the mission
 * ribbon closes. A game-over event from the relay leads either to win bookkeeping (grade, score,
 * theme unlock, leaderboards, analytics) or to the continue and fail popup chain. The popup
 * callbacks then replay the level, continue it, or switch to the world scene with a move type. The
 * fields currentLevel, isWorldMove, openedLastLevelIndex, remainTimeOrMove and didUseItem carry
 * state between these callbacks, so OnGameOver must run before the clear popup's navigation reads
 * them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using PriveLio;
using PriveLio.Diagnostics;

public class PlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	#region Inspector -----------------------------------------------------------
	public Camera	cam;
	public GameObject	gmObject;
	public GameObject	topMask;
	public	tk2dSprite	background;
	public TutorialOverlayHandler	tutorial;
	#endregion

	private static readonly int[] ACHIEVE_COIN = { 2, 4, 8 };
	/// <summary>
	/// Same object as JMFUtils.GM, which the class also uses directly; both spellings reach one
	/// game manager.
	/// </summary>
	private GameManager GM { get { return JMFUtils.GM; } }

	GameObject	shadowArea;
	Data.Level	currentLevel;
	/// <summary>
	/// Captured in OnStartBonus and read on a win by OnGameOver and SendClearLog; it holds seconds
	/// for timer levels and moves otherwise.
	/// </summary>
	int			remainTimeOrMove;
	/// <summary>
	/// Cleared in OnGameReady and set by MarkOnUseItem; it reaches the clear log as 1 or 0.
	/// </summary>
	bool		didUseItem;
	/// <summary>
	/// The seed picked by UpdateRandomSeed, embedded in the analytics state string.
	/// </summary>
	int			currentSeed;
	/// <summary>
	/// Set in OnGameOver and read by GoToNextLevel to choose the "READY" world entry.
	/// </summary>
	bool		isWorldMove;
	/// <summary>
	/// GlobalIndex of the furthest opened level, sampled at each game over before the clear record
	/// changes.
	/// </summary>
	int			openedLastLevelIndex;
	
	/// <summary>
	/// Seeds already used per level key, so replays of one level get a different board until all
	/// 100 seeds are spent; it lives as long as this component.
	/// </summary>
	Dictionary<string, List<int>>	usedSeedDict = new Dictionary<string, List<int>>();

	#region Monobehaviours ------------------------------------------------------
	void Awake()
	{
		Director.InspectPublicField(this);

		// Captured once so Repositioning always starts from the unshifted camera and its offsets
		// never add up across games.
		camOrgPos = cam.transform.localPosition;
	}
	#endregion

	#region IHandlerBase --------------------------------------------------------
	public void DoDataExchange()
	{

	}
	#endregion
	
	#region IGameScene ----------------------------------------------------------
	public void OnEnterScene(object param)
	{
		Debugger.Assert(param is Data.Level, "PlaySceneHandler.OnEnterScene : Param is wrong.");

		// Moves the board under the same parent as the top mask and puts it at z -30, in front of
		// that layer.
		gmObject.transform.parent = topMask.transform.parent;
		gmObject.transform.localPosition	= new	Vector3( 0, 0,-30 );
		
		// Find returns null when no "Bound" child exists, and reading .gameObject would then
		// throw.
		shadowArea	= gmObject.transform.Find("Bound").gameObject;

		Scene.ShowOverlay("PlayOverlay", null);

		// Each += here is matched by a -= in OnLeaveScene; entering twice without leaving would
		// run every handler twice.
		JMFRelay.OnGameOver			+=	OnGameOver;
		JMFRelay.OnGameReady		+=	OnGameReady;
		JMFRelay.OnStartBonus		+=	OnStartBonus;

		// Must come before the ribbon and the positioning below, because it sets currentLevel and
		// resets the board that GM[0,0] reads.
		ReadyGame(param as Data.Level);

		RibbonInfo	rInfo	= new RibbonInfo();
		rInfo.type = RIBBON_TYPE.MISSION;
		rInfo.level = currentLevel;

		Scene.ShowPopup("RibbonPopup", rInfo, delegate(object param2) 
        {
			// Play begins only once the mission ribbon closes.
			StartGame();
		});

        Vector3 pos = JMFUtils.GM[0, 0].LocalPosition;
        pos.z = -1;
        shadowArea.transform.localPosition	= pos;

		Vector3	pos2= topMask.transform.localPosition;
		// The top mask sits 4.5 cell sizes up; for example, Size 0.8 puts it at y 3.6.
		pos2.y = JMFUtils.GM.Size * 4.5f;
		topMask.transform.localPosition	= pos2;
		
		// Checking IsPlaying keeps an already running play track from starting over.
		if( BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying("play_bgm") )
			BMSoundHelper.PlayBGM("play_bgm", 0, true, true);
	}

	public void OnLeaveScene()
	{
		Scene.CloseOverlay("PlayOverlay");

		JMFRelay.OnGameOver			-=	OnGameOver;
		JMFRelay.OnGameReady		-=	OnGameReady;
		JMFRelay.OnStartBonus		-=	OnStartBonus;

		BMSoundHelper.StopBGM(0, false, 0.5f);

		if( BMSoundHelper.EnableBGM )
			BMSoundHelper.PlayBGM("intro_bgm", 0, true, true);

        // Clears the continue counter so the next session's logs start at zero.
        JMFUtils.GM.CountinueCount = 0;

		TutorialOverlayHandler.Deactivate();
		
		if( Yeti.Current != null )
			Yeti.Current.Recycle();
	}
	#endregion
	#region IGuiBase	----------------------------------------------------------
	/// <summary>
	/// Unity calls this when the app is paused or resumed; only the pause case opens the popup.
	/// </summary>
	void OnApplicationPause( bool isPause )
	{
		if( isPause )
			ShowPausePopup();
	}
	void OnEscape()
	{
		// While a tutorial is showing, escape closes it instead of pausing.
		if( tutorial.gameObject.activeSelf )
		{
			TutorialOverlayHandler.Deactivate();
		}
		else
		{
			ShowPausePopup();
		}
	}
	#endregion

	void ShowPausePopup()
	{
		// The popup opens only during active play and never over another popup, so it cannot
		// stack.
		if( JMFUtils.GM.State != JMF_GAMESTATE.PLAY )
			return;

		if( Scene.IsPopupOpen() )
			return;
		
		JMFUtils.GM.Pause();
		
		Scene.ShowPopup("PausePopup", null, delegate(object param) 
		{
			// Brings back the tutorial curtain that the pause popup covered.
			if( tutorial.gameObject.activeSelf )
				tutorial.curtain.SetActive(true);
			
			PAUSE_RESULT result = (PAUSE_RESULT) param;

			if( result == PAUSE_RESULT.RESUME )
			{
				JMFUtils.GM.Resume();
			}
			else if( result == PAUSE_RESULT.RESTART )
			{
				// On restart the session is closed as a failure, fail-counted and logged before
				// ResetGame shows the ready popup for the same level.
				TutorialOverlayHandler.Deactivate();
				
				JMFUtils.GM.CountinueCount = 0;
				
				DWATTHelper.endStageEvent(false);
				GM.EndGame(GAMEOVER_REASON.RESTART);

				IncreaseFailCount();
                SendClearLog(false, false);

				ResetGame(currentLevel);
			}
			else
			{
                QuitGame();
			}
		});
	}

    void QuitGame()
    {
        // The weekend quest alert appears only when quest progress exists; choosing continue
        // resumes the game that the pause popup paused.
        if (QuestHelper.GetIsShowWeekendQuest() && QuestHelper.GetCount() > 0)
        {
            Scene.ShowPopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_TYPE.QUEST_ALERT, delegate(object param)
            {
                WEEKEND_QUEST_ALERT_RESULT result = (WEEKEND_QUEST_ALERT_RESULT)param;
                if (result == WEEKEND_QUEST_ALERT_RESULT.CONTINUE)
                {
                    JMFUtils.GM.Resume();
                }
                else
                {
                    DWATTHelper.endStageEvent(false);
                    GM.EndGame(GAMEOVER_REASON.QUIT);

                    IncreaseFailCount();
                    SendClearLog(false, false);

                    ChangeScene("WorldScene", "NONE");
                }
            });
        }
        else
        {
			DWATTHelper.endStageEvent(false);
			GM.EndGame(GAMEOVER_REASON.QUIT);

			IncreaseFailCount();
			SendClearLog(false, false);

			ChangeScene("WorldScene", "NONE");
        }
    }
	
	/// <summary>
	/// Scans themes from last to first for the highest opened one, then its levels from last to
	/// first for the highest opened level. For example, with themes 0 and 1 opened and levels 0 to
	/// 4 of theme 1 opened, it returns the GlobalIndex of theme 1's level 4. Both fallbacks use
	/// themes[0], so at least one theme with one level must exist.
	/// </summary>
	int GetOpenedLastLevel()
	{
		var	themes	= DataContainer<Data.Root>.Data.themes;

		Data.Theme	openedTheme = themes[0];

		for( int i = themes.Length-1 ; i >= 0 ; --i )
		{
			if( themes[i].record.IsOpened )
			{
				openedTheme = themes[i];
				break;
			}
		}


		Data.Level	openedLevel = themes[0].levels[0];

		for( int i = openedTheme.levels.Length-1 ; i>= 0 ; --i )
		{
			if( !openedTheme.levels[i].Opened )
				continue;

			openedLevel = openedTheme.levels[i];
			break;
		}

		return openedLevel.GlobalIndex;
	}
	
	int OnGameOver(bool isWin, int grade, int score)
	{
		openedLastLevelIndex = GetOpenedLastLevel();

		if( isWin )
		{
			bool isFirstClear = !currentLevel.record.Cleared;

			// World move is chosen only on the first clear of the frontier level. For example, the
			// first clear of level 10 with 10 the furthest opened gives true, while replaying
			// level 8 with 10 opened gives false.
			if( currentLevel.record.Cleared || openedLastLevelIndex > currentLevel.GlobalIndex )
			{
				isWorldMove = false;
			}
			else
			{
				isWorldMove = true;
			}

			currentLevel.record.Cleared = true;

			int		coin			= 0;
			// Kept before the grade update so the clear popup can show the old and new grade.
			int		prevGrade		= currentLevel.record.Grade;
			string	stageString		= string.Format("Stage_{0}", currentLevel.GlobalIndex);

			// Clearing a theme's last level opens and saves the next theme; on the final theme or
			// the global last level there is no world move.
			if( currentLevel.Next == null )
			{
				if( DataContainer<Data.Root>.Data.currentTheme.Next != null )
				{
					DataContainer<Data.Root>.Data.currentTheme.Next.record.IsOpened	= true;
					DataContainer<Data.Root>.Data.currentTheme.Next.SaveContext();
					
					AchievementReporter.ReportProgressUnlockTheme(false, DataContainer<Data.Root>.Data.currentTheme.Next.id);
				}

				if( (DataContainer<Data.Root>.Data.themes.Length-1 == DataContainer<Data.Root>.Data.currentTheme.Index) ||
					currentLevel.GlobalIndex >= WorldSceneHandler.lastLevel )
				{
					isWorldMove = false;
				}
			}
        
			for( int i = 0 ; i < ACHIEVE_COIN.Length ; ++i )
			{
				if( i < grade )
					coin += ACHIEVE_COIN[i];

				if( i < currentLevel.record.Grade )
					coin -= ACHIEVE_COIN[i];
			}

			// The grade only rises; the cleared-level relay and the star reports fire only when it
			// improves.
			if( grade > currentLevel.record.Grade )
			{
				currentLevel.record.Grade = grade;

				JMFRelay.FireOnClearedLevel(currentLevel);

				AchievementReporter.ReportProgressStarCount(false);
				LeaderBoardReporter.ReportTotalStarCount();
			}
			
			if( score > currentLevel.record.Score )
			{
				currentLevel.record.Score = score;
				
				LeaderBoardReporter.ReportBestScore(false, score);
			}

			// The stored total only increases, so a lower live count never overwrites it.
			if( DataContainer<Data.Root>.Data.TotalClearedLevelCount > DataContainer<Data.Root>.Data.gameData.record.TotalClearedLevelCount )
			{
				DataContainer<Data.Root>.Data.gameData.record.TotalClearedLevelCount	= DataContainer<Data.Root>.Data.TotalClearedLevelCount;
			}
			
			LeaderBoardReporter.ReportBestStage(false);
			LeaderBoardReporter.ReportBombLollipopCount();
			LeaderBoardReporter.ReportRainbowLollipopCount();

			if( GM.CurrentLevel.isTimerGame )
			{
				// Logs the remaining amount captured at bonus start, not what is left after the
				// bonus phase.
				DWATTHelper.logEvent("RemainTime", remainTimeOrMove.ToString(), stageString);
			}
			else
			{
				DWATTHelper.logEvent("RemainMove", remainTimeOrMove.ToString(), stageString);
			}
			DWATTHelper.logEvent("Score", score.ToString(), stageString);

			// Saved after the cleared flag, grade and score have all been updated.
			currentLevel.record.SaveContext();

			RibbonInfo	lInfo	= new RibbonInfo();
			lInfo.type = RIBBON_TYPE.COMPLETE;
			// The clear popup follows the completion ribbon; prevGrade, grade and score are
			// captured by the closure.
			Scene.ShowPopup("RibbonPopup", lInfo, delegate(object param) {
				ShowClearPopup(prevGrade, grade, score);
			});

            // Sent before IncreaseWinCount, so StraightFailCount still holds the failures that led
            // up to this clear.
            SendClearLog(isWin, isFirstClear);

			BMSoundHelper.Play("coin2", false, 1.0f);

			IncreaseWinCount();

			JMFUtils.GM.CountinueCount = 0;
		}
		else
		{
			isWorldMove	= false;

			// The first continue offer passes true so CloseContinuePopup may show the weekend
			// quest alert once.
			ShowContinuePopup(score, true);

			IncreaseFailCount();
		}

		// Both branches return 0.
		return 0;
	}

    /// <summary>
    /// Builds analytics for one attempt. The else-if chain reports only the first goal type that
    /// matches, in the order written, and blockerInfo pairs each level target with a live game
    /// value as "target:value". Timer and move levels leave blockerInfo empty.
    /// </summary>
    private void SendClearLog(bool isWin, bool isFirstClear = false)
    {
        string itemInfo = string.Empty;
        string blockerInfo = string.Empty;

        if (GM.CurrentLevel.isClearShadedGame)
        {
            itemInfo = "ICE";
            blockerInfo = string.Format("{0}:{1}", currentLevel.ShadeCount, GM.ShadedCount);
        }
        else if (GM.CurrentLevel.isClearChocolateGame)
        {
            itemInfo = "SNOWMAN";
            blockerInfo = string.Format("{0}:{1}", currentLevel.SnowmanCount, SnowmanPanel.TotalCount);
        }
        else if (GM.CurrentLevel.isClearBlockerGame)
        {
            itemInfo = "SPIRALSNOW";
            blockerInfo = string.Format("{0}:{1}", currentLevel.SpiralSnowCount, SpiralSnow.TotalCount);
        }
        else if (GM.CurrentLevel.isClearCageGame)
        {
            itemInfo = "CAGE";
            blockerInfo = string.Format("{0}:{1}", currentLevel.CageCount, CagePanel.TotalCount);
        }
        else if (GM.CurrentLevel.isClearSnowGame)
        {
            itemInfo = "SNOW";
            blockerInfo = string.Format("{0}:{1}", currentLevel.numberOfSnow, GM.SnowCount);
        }
        else if (GM.CurrentLevel.isClearIcingGame)
        {
            itemInfo = "ICING";
            blockerInfo = string.Format("{0}:{1}", currentLevel.IcingCount, ColorIcingPanel.TotalCount);
        }
        else if (GM.CurrentLevel.isClearTimeBombGame)
        {
            itemInfo = "TIMEBOMB";
            blockerInfo = string.Format("{0}:{1}", currentLevel.TimeBombCount, TimeBomb.TotalCount);
        }
        else if (GM.CurrentLevel.isClearMysteryGame)
        {
            itemInfo = "MYSTERY";
            blockerInfo = string.Format("{0}:{1}", currentLevel.MysteryCount, Mystery.TotalCount);
        }
        else if (GM.CurrentLevel.isGetTypesGame)
        {
            itemInfo = "JEWEL";
            for (int i = 0; i < currentLevel.numToGet.Length; i++)
            {
                if (i > 0)
                {
                    blockerInfo += ",";
                }
                // Remaining jewels are clamped at zero; targets 20 and 15 with 23 and 11 matched
                // give "20:0,15:4".
                blockerInfo += string.Format("{0}:{1}", currentLevel.numToGet[i], Mathf.Max(0, currentLevel.numToGet[i] - GM.JewelMatchCounts[i]));
            }
        }
        else if (GM.CurrentLevel.isTreasureGame)
        {
            itemInfo = "INGREDIENT";
            for (int i = 0; i < currentLevel.treasures.Length; i++)
            {
                if (i > 0)
                {
                    blockerInfo += ",";
                }
                blockerInfo += string.Format("{0}:{1}", currentLevel.treasures[i], Mathf.Max(0, currentLevel.treasures[i] - GM.TreasureCounts[i]));
            }
        }
        else if (GM.CurrentLevel.isSpecialJewelGame)
        {
            itemInfo = "SPECIAL_JEWEL";
            for (int i = 0; i < currentLevel.specialJewels.Length; i++)
            {
                if (i > 0)
                {
                    blockerInfo += ",";
                }
                blockerInfo += string.Format("{0}:{1}", currentLevel.specialJewels[i], Mathf.Max(0, currentLevel.specialJewels[i] - GM.SpecialMatchCounts[i]));
            }
        }
        else if (GM.CurrentLevel.isPenguinGame)
        {
            itemInfo = "PENGUIN";
            blockerInfo = string.Format("{0}:{1}", currentLevel.numberOfPenguin, JMFUtils.GM.PenguinMatchCount);
        }
        else if (GM.CurrentLevel.isYetiGame)
        {
            itemInfo = "YETI";
            // Pairs full health with damage dealt; health 30 with 12 left gives "30:18".
            blockerInfo = string.Format("{0}:{1}", currentLevel.yetiHealth, (currentLevel.yetiHealth - GM.YetiHealth));
        }
        else if (GM.CurrentLevel.isTimerGame)
        {
            itemInfo = "TIMER";
        }
        else
        {
            itemInfo = "MOVE";
        }

        // For GlobalIndex 12, seed 37 and an ice goal, the state begins "Stage_12_37_ICE_",
        // followed by the difficulty.
        var state = string.Format("Stage_{0}_{1}_{2}_{3}", currentLevel.GlobalIndex, currentSeed, itemInfo, JMFUtils.GM.Difficult);
        var count = JMFUtils.GM.Score.ToString();

        if (isWin) 
        {
            string remainMoveTime = string.Empty;

            if (GM.CurrentLevel.isTimerGame)
            {
                remainMoveTime = string.Format("{0}:{1}", currentLevel.givenTime, remainTimeOrMove);
            }
            else
            {
                remainMoveTime = string.Format("{0}:{1}", currentLevel.allowedMoves, remainTimeOrMove);
            }

			// Gives "1,3" when an item was used and a first clear came after 3 straight fails, or
			// "0,-1" on a repeat clear without items.
			string firstClearInfo = string.Format("{0},{1}", didUseItem ? 1:0, isFirstClear ? currentLevel.StraightFailCount : -1);
            string continueCount = JMFUtils.GM.CountinueCount.ToString();

            DWATTHelper.logEvent("ClearState", state, count, remainMoveTime, firstClearInfo, continueCount);
        } 
        else 
        {
            string remainMoveTime = string.Empty;
            if (GM.CurrentLevel.isTimerGame)
            {
                // Unlike OnStartBonus, the remainder here is not clamped; a 60 second level after
                // 45 seconds logs "60:15".
                remainMoveTime = string.Format("{0}:{1}", currentLevel.givenTime, currentLevel.givenTime - JMFUtils.GM.PlayTime);
            }
            else
            {
                remainMoveTime = string.Format("{0}:{1}", currentLevel.allowedMoves, currentLevel.allowedMoves - JMFUtils.GM.Moves);
            }
            // Only the fail log carries the blocker summary and the game-over reason.
            var blocker = blockerInfo;
            var gameOverReason = GM.GameoverReason.ToString();

            DWATTHelper.logEvent("FailState", state, count, remainMoveTime, blocker, gameOverReason);
        }
    }

	/// <summary>
	/// Passes the level number to the play overlay, clears the item flag for the new attempt and
	/// recentres the camera on the board.
	/// </summary>
	void OnGameReady()
	{
		Scene.SendMessage<PlayOverlayHandler>("OnGameReady", GM.CurrentLevel.GlobalIndex, SendMessageOptions.RequireReceiver);

		didUseItem	= false;

		Repositioning();
	}

	void OnStartBonus()
	{
		if( GM.CurrentLevel.isTimerGame )
        {
            // Clamped at zero, and the cast truncates; 60 given seconds after 42.7 played gives
            // 17, and 25 moves after 27 used gives 0.
            remainTimeOrMove = (int) Mathf.Max( 0.0f, GM.CurrentLevel.givenTime - GM.PlayTime );
		}
        else
        {
            remainTimeOrMove = Mathf.Max(0, GM.CurrentLevel.allowedMoves - GM.Moves);
		}
	}

	/// <summary>
	/// Forwards the flag to the play overlay's board mask.
	/// </summary>
	void OnEnableFrogJump(bool isEnable)
	{
		Scene.SendMessage<PlayOverlayHandler>("ShowBoardMask", isEnable, SendMessageOptions.RequireReceiver);
	}

	void ShowClearPopup(int prevGrade, int grade, int score)
	{
		ClearInfo	info	= new ClearInfo();
		info.level = currentLevel;
		info.levelNumber = currentLevel.GlobalIndex;
		info.fromScene = "PlayScene";
		info.prevGrade = prevGrade;
		info.currGrade = grade;
		info.score = score;

		// The quest collection is saved and the stage event closed as soon as the popup opens, not
		// when it closes.
		Scene.ShowPopup("ClearPopup", info, ClearCallback);

		QuestHelper.SaveCollect();
		DWATTHelper.endStageEvent(true, grade);
	}

	void ClearCallback(object param)
	{
		Debugger.Assert( param != null, "PlaySceneHandler.ClearCallback : param is null" );

		var result = (CLEAR_RESULT) param;

		// Any CLEAR_RESULT other than these three does nothing, leaving the player on the finished
		// board.
		switch( result )
		{
			case CLEAR_RESULT.CLOSE : 
				GoToWorldMap();
				break;

			case CLEAR_RESULT.NEXT_LEVEL :
				GoToNextLevel();
				break;

			case CLEAR_RESULT.REPLAY :
				ResetGame(currentLevel);
				break;
		}
	}

	/// <summary>
	/// Goes to the world scene with "READY" when this was a first frontier clear or the level is
	/// the furthest opened, otherwise with "NONE".
	/// </summary>
	void GoToNextLevel()
	{
		int		curLevelIndex	= currentLevel.GlobalIndex;

		if( curLevelIndex == WorldSceneHandler.lastLevel )
		{	// 맨 마지막 레벨은 무비가 없음.
			ChangeScene("WorldScene", "NONE");
		}
		else if( isWorldMove || openedLastLevelIndex == curLevelIndex )
		{
			ChangeScene("WorldScene", "READY");
		}
		else
		{
			ChangeScene("WorldScene", "NONE");
		}
	}

	/// <summary>
	/// Closing the clear popup uses "MOVE" only when no later level is opened yet.
	/// </summary>
	void GoToWorldMap()
	{
		if( currentLevel.GlobalIndex == WorldSceneHandler.lastLevel )
		{	// 맨 마지막 레벨은 무비가 없음.
			ChangeScene("WorldScene", "NONE");
		}
		else if( openedLastLevelIndex > currentLevel.GlobalIndex )
		{	// 이미 열린 스테이지
			ChangeScene("WorldScene", "NONE");
		}
		else
		{	// 처음 클리어한 스테이지
			ChangeScene("WorldScene", "MOVE");
		}
	}

	void ShowContinuePopup(int score, bool isFirstShowContinuePopup)
	{
		Scene.ShowPopup("ContinuePopup", currentLevel, delegate(object param) 
		{
			var	result	= (CONTINUE_RESULT) param;

			if( result == CONTINUE_RESULT.CONTINUE )
			{
                // Incremented before ContinueGame so its log names this continue, for example
                // "Continue_1" for the first.
                JMFUtils.GM.CountinueCount ++;
				ContinueGame();

				Scene.SendMessage<PlayOverlayHandler>("UpdateItems", null, SendMessageOptions.RequireReceiver);
			}
			else
			{
                CloseContinuePopup(score, isFirstShowContinuePopup);
            }
		});
	}

    /// <summary>
    /// On the second pass isFirstShowContinuePopup is false, so the weekend alert is shown at most
    /// once per loss; choosing continue there reopens the continue offer.
    /// </summary>
    void CloseContinuePopup(int score, bool isFirstShowContinuePopup)
    {
        if (isFirstShowContinuePopup && QuestHelper.GetIsShowWeekendQuest())
        {
            Scene.ShowPopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_TYPE.QUEST_ALERT, delegate(object param) 
            {
				WEEKEND_QUEST_ALERT_RESULT result = (WEEKEND_QUEST_ALERT_RESULT)param;
                if (result == WEEKEND_QUEST_ALERT_RESULT.CONTINUE)
                {
                    ShowContinuePopup(score, false);
                }
                else
                {
                    JMFUtils.GM.CountinueCount = 0;
                    ShowFailPopup(score);
                }
            });
        }
        else
        {
            JMFUtils.GM.CountinueCount = 0;
            ShowFailPopup(score);
        }
    }

    /// <summary>
    /// Closes the stage event and sends the fail log when the popup opens.
    /// </summary>
    void ShowFailPopup(int score)
    {
        JMFUtils.GM.CountinueCount = 0;

		FailInfo	info	= new FailInfo();
		info.level = currentLevel;
		info.score = score;

		Scene.ShowPopup("FailPopup", info, OnCloseFailPopup);

		DWATTHelper.endStageEvent(false);
        SendClearLog(false, false);
    }

	void OnCloseFailPopup(object param)
	{
		Debugger.Assert(param is FAIL_RESULT, "PlaySceneHandler.PlayReadyCallback : Param is wrong.");

		var	result	= (FAIL_RESULT) param;

		// Every result other than REPLAY returns to the world scene.
		if( result == FAIL_RESULT.REPLAY )
		{
			ResetGame(currentLevel);
		}
		else
		{
			ChangeScene("WorldScene", "NONE");
		}
	}

	/// <summary>
	/// Finds the theme by GlobalIndex and falls back to theme 0 with a warning. The background and
	/// the seed both read currentTheme, so they must follow this lookup, and the board reset comes
	/// last with the seed in place.
	/// </summary>
	void ReadyGame(Data.Level level)
	{
		Debugger.Assert( level != null, "PlaySceneHandler.ReadyGame : Level is null." );
		currentLevel	= level;

		DataContainer<Data.Root>.Data.currentTheme	= DataContainer<Data.Root>.Data.GetThemeFromIndex(currentLevel.GlobalIndex);
		
		if( DataContainer<Data.Root>.Data.currentTheme == null )
		{
			Debug.LogWarning("PlaySceneHandler.ReadyGame currentTheme is null : " + level.GlobalIndex);
			DataContainer<Data.Root>.Data.currentTheme	= DataContainer<Data.Root>.Data.themes[0];
		}

		UpdateBackground();
		UpdateRandomSeed();
		
		GM.Reset(currentLevel, false);
	}

	/// <summary>
	/// Quest progress is restarted for each attempt, and unlocks are settled before the game
	/// manager starts.
	/// </summary>
	void StartGame()
	{
		QuestHelper.Init();
		QuestHelper.ResetCount();

        ShowUnlockedItemPopupAsPossible();

		GM.StartGame();

		string	stageKey	= string.Format("Stage_{0}", currentLevel.GlobalIndex);
		DWATTHelper.startStageEvent(stageKey.Replace(" ", string.Empty));

		// A null key means this level has no tutorial.
		string	tutorialKey	= TutorialOverlayHandler.GetAvailable(currentLevel.GlobalIndex);

		if( tutorialKey != null )
			TutorialOverlayHandler.Activate(tutorialKey);
	}

	void ReadyAndStartGame(Data.Level level) 
	{
		Debugger.Assert( level != null, "PlaySceneHandler.ReadyAndStartGame : Level is null." );

		StartGame();
	}
	
	/// <summary>
	/// A PlayerPrefs key "tutorial_N" makes each grant happen once per device. Stages 6, 12, 15, 18
	/// and 25 each give 4 of one item and set its unlock flag; any other stage changes nothing.
	/// </summary>
	void CheckBsetTutorial( int stage )
	{
		if( PlayerPrefs.HasKey("tutorial_"+stage) )
			return;

		bool	isGotItems	= false;

		switch( stage )
		{
		case 6 :
			isGotItems = true;

			PriveLio.Wallet.Gain("hammer", 4, "tutorial");
			DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked = true;
            PlayerPrefs.SetInt("tutorial_6", 1);
			break;
			
		case 12 :
			isGotItems = true;
			
			PriveLio.Wallet.Gain("honey_brush", 4, "tutorial");
			DataContainer<Data.Root>.Data.gameData.record.HoneyBrushUnlocked = true;
            PlayerPrefs.SetInt("tutorial_12", 1);
			break;

		case 15 :
			isGotItems = true;
			
			PriveLio.Wallet.Gain("honey_stick", 4, "tutorial");
			DataContainer<Data.Root>.Data.gameData.record.HoneyStickUnlocked = true;
            PlayerPrefs.SetInt("tutorial_15", 1);
			break;

		case 18 :
			isGotItems = true;
			
			PriveLio.Wallet.Gain("magic_wand", 4, "tutorial");
			DataContainer<Data.Root>.Data.gameData.record.MagicWandUnlocked = true;
            PlayerPrefs.SetInt("tutorial_18", 1);
			break;
			
		case 25 :
			isGotItems = true;
			
			PriveLio.Wallet.Gain("change_lollipop", 4, "tutorial");
			DataContainer<Data.Root>.Data.gameData.record.ChangeLollipopUnlocked = true;
            PlayerPrefs.SetInt("tutorial_25", 1);
			break;
		}

		if( isGotItems )
		{
			// Wallet, game data and prefs are saved together, and then the overlay rebuilds its
			// item buttons.
			PriveLio.Wallet.Save();
			DataContainer<Data.Root>.Data.gameData.SaveContext();
			
			PlayerPrefs.Save();
			
			Scene.SendMessage<PlayOverlayHandler>("ArrangeItemButtons", null, SendMessageOptions.RequireReceiver);
		}
	}

	/// <summary>
	/// Each item unlocks the first time a level's Index reaches its threshold and stays unlocked.
	/// For example, starting Index 15 with nothing unlocked sets the hammer, honey brush and honey
	/// stick flags.
	/// </summary>
	void ShowUnlockedItemPopupAsPossible()
	{
		bool	isNeedUpdateItemButtons	= true;

		if( !DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked && currentLevel.Index >= 6 )
		{
			DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked = true;
			isNeedUpdateItemButtons = true;
		}
		
		if( !DataContainer<Data.Root>.Data.gameData.record.HoneyBrushUnlocked && currentLevel.Index >= 11 )
		{
			DataContainer<Data.Root>.Data.gameData.record.HoneyBrushUnlocked = true;
			isNeedUpdateItemButtons = true;
		}

		if( !DataContainer<Data.Root>.Data.gameData.record.HoneyStickUnlocked && currentLevel.Index >= 14 )
		{
			DataContainer<Data.Root>.Data.gameData.record.HoneyStickUnlocked = true;
			isNeedUpdateItemButtons = true;
		}

		if( !DataContainer<Data.Root>.Data.gameData.record.MagicWandUnlocked && currentLevel.Index >= 17 )
		{
			DataContainer<Data.Root>.Data.gameData.record.MagicWandUnlocked = true;
			isNeedUpdateItemButtons = true;
		}

		if( !DataContainer<Data.Root>.Data.gameData.record.ChangeLollipopUnlocked && currentLevel.Index >= 24 )
		{
			DataContainer<Data.Root>.Data.gameData.record.ChangeLollipopUnlocked = true;
			isNeedUpdateItemButtons = true;
		}
		
		if( !DataContainer<Data.Root>.Data.gameData.record.MysticPowderUnlocked && currentLevel.Index >= 26 )
		{
			DataContainer<Data.Root>.Data.gameData.record.MysticPowderUnlocked = true;
			isNeedUpdateItemButtons = true;
		}

		if( isNeedUpdateItemButtons )
		{
			DataContainer<Data.Root>.Data.gameData.SaveContext();
		}

		// The overlay rebuilds its buttons on every start, whether or not anything was unlocked.
		Scene.SendMessage<PlayOverlayHandler>("ArrangeItemButtons", null, SendMessageOptions.RequireReceiver);
	}

	void UpdateBackground()
	{
		// Maps the theme index to one of five backgrounds; theme 9 gets play_bg5, and unlisted
		// indices such as 15 get play_bg1.
		switch (DataContainer<Data.Root>.Data.currentTheme.Index) 
        {
        case 0:
        case 4:
        case 10:
        case 12:
            background.spriteName = "play_bg1";
            break;
        case 1:
        case 5:
        case 13:
            background.spriteName = "play_bg2";
            break;
        case 2:
        case 7:
        case 14:
            background.spriteName = "play_bg3";
            break;
        case 3:
        case 6:
        case 11:
            background.spriteName = "play_bg4";
            break;
        case 8:
        case 9:
            background.spriteName = "play_bg5";
            break;
        default:
            background.spriteName = "play_bg1";
            break;
		}
	}

	void ContinueGame()
	{
		string	stageKey	= string.Format("Stage_{0}", currentLevel.GlobalIndex);
		// Runs after ShowContinuePopup has incremented the counter, so the logged name holds the
		// new count.
		DWATTHelper.logEvent("Use_Item", "Continue_" + JMFUtils.GM.CountinueCount, stageKey);

		GM.ContinueGame();
	}

	void RetryGame()
	{
		ResetGame(currentLevel);
	}

	void ResetGame(Data.Level level)
	{
		Debugger.Assert( level != null, "PlaySceneHandler.ResetGame : Level is null.");

		// ReadyGame reassigns currentLevel as well; the board is rebuilt before the ready popup
		// appears.
		currentLevel = level;

		ReadyGame(currentLevel);

		Scene.ShowPopup("PlayReadyPopup", currentLevel, PlayReadyCallback);
	}

	void PlayReadyCallback(object param)
	{
		Debugger.Assert( param is READY_RESULT, "PlaySceneHandler.PlayReadyCallback : Param is wrong.");

		var	result	= (READY_RESULT) param;

		if( result == READY_RESULT.PLAY )
		{
			RibbonInfo rInfo	= new RibbonInfo();
			rInfo.type = RIBBON_TYPE.MISSION;
			rInfo.level = currentLevel;

			// Start items are allocated before the ribbon, so they are in place when StartGame
			// runs.
			GM.AllocateStartItems(null);

			Scene.ShowPopup("RibbonPopup", rInfo, delegate(object param2) {
				StartGame();
			});
		}
		else
		{
			ChangeScene("WorldScene", "NONE");
		}
	}

	/// <summary>
	/// Records that an item was used, which flips the flag in the clear log, and logs the item for
	/// this stage.
	/// </summary>
	void MarkOnUseItem(string itemName)
	{
		didUseItem	= true;

		SendLog(itemName);
	}
	
	void SendLog(string itemName)
	{
		DWATTHelper.logEvent("Use_Item", itemName, string.Format("Stage_{0}", currentLevel.GlobalIndex));
	}
	
	Vector3	camOrgPos;

	/// <summary>
	/// Lowers the camera by half the banner height in world units, tells the overlay the new
	/// offset, then centres the camera on the non-empty part of the board.
	/// </summary>
	void Repositioning()
	{
		Vector3	newCamPos	= camOrgPos;

		if( BannerAnchor.BannerActive )
		{
			float height			= AdManagerV3.GetBannerHeightInPixel();
			float worldHeight		= PriveLio.BMTool.ConvertPixelToWorldLength(cam, height);
			
			newCamPos.y -= worldHeight * 0.5f;
		}
		cam.transform.localPosition	= newCamPos;

		Scene.SendMessage<PlayOverlayHandler>("UpdateMaskPositionAndSize", -newCamPos.y, SendMessageOptions.RequireReceiver);

		int	leftX	= 0;
		int	rightX	= 0;
		int	lowY	= 0;
		int	highY	= 0;

		for( int x = 0 ; x < GameManager.WIDTH ; ++x )
		{
			bool isEmpty = true;
			for( int y = 0 ; y < GameManager.HEIGHT ; ++y )
			{
				if( (GM[x,y].PND is EmptyPanel) )
					continue;

				isEmpty = false;
				break;
			}

			// Assigned before the check, so the loop leaves leftX at the index of the first
			// non-empty column, which equals the count of empty columns on the left; a fully empty
			// board ends at WIDTH - 1.
			leftX = x;

			if( !isEmpty )
				break;
		}
		
		for( int x = GameManager.WIDTH - 1 ; x >= 0 ; --x )
		{
			bool isEmpty = true;
			for( int y = 0 ; y < GameManager.HEIGHT ; ++y )
			{
				if( (GM[x,y].PND is EmptyPanel) )
					continue;
				
				isEmpty = false;
				break;
			}

			rightX = GameManager.WIDTH - 1 - x;

			if( !isEmpty )
				break;
		}

		for( int y = GameManager.HEIGHT - 1 ; y >= 0 ; --y )
		{
			bool isEmpty = true;
			for( int x = 0 ; x < GameManager.WIDTH ; ++x )
			{
				if( (GM[x,y].PND is EmptyPanel) )
					continue;
				
				isEmpty = false;
				break;
			}

			// Counts empty rows at the high-index end, while highY below counts them at the
			// low-index end.
			lowY = GameManager.HEIGHT - 1 - y;

			if( !isEmpty )
				break;
		}

		for( int y = 0 ; y < GameManager.HEIGHT ; ++y )
		{
			bool isEmpty = true;
			for( int x = 0 ; x < GameManager.WIDTH ; ++x )
			{
				if( (GM[x,y].PND is EmptyPanel) )
					continue;
				
				isEmpty = false;
				break;
			}

			highY = y;

			if( !isEmpty )
				break;
		}

		// Each unit of imbalance moves the camera half a cell. For example, with columns 0, 1 and
		// the last one empty, leftX is 2 and rightX is 1, so x moves by 0.5 * Size.
		int	moveX	= leftX-rightX;
		int	moveY	= highY-lowY;

		newCamPos	= cam.transform.localPosition;
		newCamPos.x += moveX*JMFUtils.GM.Size*0.5f;
		newCamPos.y += moveY*JMFUtils.GM.Size*0.5f;
		
		cam.transform.localPosition	= newCamPos;

		// The tutorial overlay gets the final position so it lines up with the board.
		TutorialOverlayHandler.camPos	= newCamPos;
	}

	/// <summary>
	/// A fail ends the global win streak and adds to this level's fail streak; IncreaseWinCount
	/// does the reverse.
	/// </summary>
	void IncreaseFailCount()
	{
		DataContainer<Data.Root>.Data.StraightWinCount = 0;
		currentLevel.StraightFailCount ++;
	}

	void IncreaseWinCount()
	{
		currentLevel.StraightFailCount = 0;
		DataContainer<Data.Root>.Data.StraightWinCount ++;
	}
	
	/// <summary>
	/// Tutorial levels, or a forced call, use seed 0 so they play the same every time. Other levels
	/// draw from 0 to 99 (Random.Range excludes 100) until they hit a seed not yet used under the
	/// key of theme name and level Index. After 100 seeds are recorded the list is cleared, which
	/// keeps the retry loop from running forever.
	/// </summary>
	void UpdateRandomSeed( bool isUseForceSeed = false )
	{
		if( isUseForceSeed || IsTutorialLevel() )
		{
			PriveLio.BMTool.Seed	= 0;
			return;
		}

		string	key		= DataContainer<Data.Root>.Data.currentTheme.name + currentLevel.Index;
		List<int>	usedNumbers	= null;
		PriveLio.BMTool.Seed	= UnityEngine.Random.Range(0, 100);

		if( usedSeedDict.ContainsKey(key) )
		{
			usedNumbers	= usedSeedDict[key];

			if( usedNumbers.Count >= 100 )
				usedNumbers.Clear();

			while( usedNumbers.Contains(PriveLio.BMTool.Seed) )
			{
				PriveLio.BMTool.Seed	= UnityEngine.Random.Range(0, 100);
			}
		}
		else
		{
			usedNumbers	= new List<int>();
			usedSeedDict.Add(key, usedNumbers);
		}
		currentSeed = PriveLio.BMTool.Seed;
		usedNumbers.Add(PriveLio.BMTool.Seed);
	}


	/// <summary>
	/// Only theme 0 has tutorial levels, and only at Index 0, 2, 3 and 5.
	/// </summary>
	bool IsTutorialLevel()
	{
		if( DataContainer<Data.Root>.Data.currentTheme.Index > 0 )
			return false;

		if( currentLevel.Index == 0 )
			return true;
		
		if( currentLevel.Index == 2 )
			return true;
		
		if( currentLevel.Index == 3 )
			return true;
		
		if( currentLevel.Index == 5 )
			return true;

		return false;
	}
	
	/// <summary>
	/// Closes the stage event as a failure and passes the level itself, not the dictionary that
	/// ChangeScene builds.
	/// </summary>
	void CallEditScene()
	{
		DWATTHelper.endStageEvent(false);

		Scene.ChangeTo("LevelEditorScene", currentLevel);
	}

    /// <summary>
    /// The world scene receives the move type ("NONE", "READY" or "MOVE" here) and the current
    /// level in one dictionary.
    /// </summary>
    void ChangeScene(string scene, string moveType)
    {
        var parameter = new Dictionary<string, object>();
        parameter.Add("moveType", moveType);
        parameter.Add("currentLevel", currentLevel);
        Scene.ChangeTo(scene, parameter);
    }
}
