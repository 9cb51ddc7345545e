/*
 * Runs a single weekday quest level from entry to exit. On entry it places the board, resets the
 * game manager for the chosen level and subscribes to relay events. Play starts when the mission
 * ribbon popup closes. Pause, quit and game over each run through popup callbacks that resume
 * play, offer a continue, or record a quest failure and return to the quest map with a "MOVE" or
 * "READY" move type. The relay handlers added in OnEnterScene are removed in OnLeaveScene, so the
 * two must stay paired. Each ready event re-centres the camera on the board's non-empty panels.
 */
using UnityEngine;
using System.Collections.Generic;

using PriveLio;
using PriveLio.Diagnostics;

public class WeekdaysQuestPlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	public Camera cam;
	public GameObject gmObject;
	public GameObject topMask;
	public tk2dSprite background;

	private GameObject shadowArea;
	private QuestLevelItem questLevel;
	private Vector3 camOrgPos;
	private int remainTimeOrMove = 0;
	private bool didUseItem = false;

	private int currentSeed = 0;
	private Dictionary<string, List<int>> usedSeedDict = new Dictionary<string, List<int>>();

	private GameManager GM
	{ get { return JMFUtils.GM; } }
	
	
	private void Awake()
	{
		Director.InspectPublicField(this);
		// Captured once so Repositioning always starts from the authored camera position instead
		// of adding a new offset on top of the last one.
		camOrgPos = cam.transform.localPosition;
	}

	public void DoDataExchange()
	{ }

	public void OnEnterScene(object _param)
	{
		// The quest map passes the tapped QuestLevelItem, and the cast below depends on it.
		Debugger.Assert(_param is QuestLevelItem, "WeekdaysQuestPlaySceneHandler.OnEnterPopup : Param is wrong.");
		// The board is moved under the same parent as topMask so both share one coordinate space,
		// and z -30 draws it in front.
		gmObject.transform.parent = topMask.transform.parent;
		gmObject.transform.localPosition = new Vector3(0.0f, 0.0f, -30.0f);
		shadowArea = gmObject.transform.Find("Bound").gameObject;

		questLevel = (QuestLevelItem)_param;

		Scene.ShowOverlay("PlayOverlay");

		JMFRelay.OnGameOver += OnGameOver;
		JMFRelay.OnGameReady += OnGameReady;
		JMFRelay.OnStartBonus += OnStartBonus;

		// The reset runs before the ribbon popup, so the board cells read below already belong to
		// the new level, while StartGame waits until the ribbon closes.
		ReadyGame();

		RibbonInfo ribbonInfo = new RibbonInfo();
		ribbonInfo.type = RIBBON_TYPE.MISSION;
		ribbonInfo.level = questLevel.level;
		Scene.ShowPopup("RibbonPopup", ribbonInfo, delegate(object param2) 
		{
			StartGame();
		});

		// The shadow is aligned with cell (0,0) and z -1 places it just in front of its parent.
		Vector3 shadowPos = JMFUtils.GM[0, 0].LocalPosition; shadowPos.z = -1.0f;
		shadowArea.transform.localPosition = shadowPos;
		// The mask sits 4.5 cell sizes above the origin; with Size 0.8 its y becomes 3.6.
		Vector3 topMaskPos = topMask.transform.localPosition; topMaskPos.y = JMFUtils.GM.Size * 4.5f;
		topMask.transform.localPosition = topMaskPos;

		if (BMSoundHelper.EnableBGM)
		{
			// The check keeps the play music from restarting when that track is already playing.
			if (BMSoundHelper.IsPlaying("play_bgm") == false)
			{
				BMSoundHelper.PlayBGM("play_bgm", 0, true, true);
			}
		}
	}

	public void OnLeaveScene()
	{
		Scene.CloseOverlay("PlayOverlay");

		JMFRelay.OnGameOver -= OnGameOver;
		JMFRelay.OnGameReady -= OnGameReady;
		JMFRelay.OnStartBonus -= OnStartBonus;

		// The play music fades out over 0.5 s before the intro track is requested.
		BMSoundHelper.StopBGM(0, false, 0.5f);
		if (BMSoundHelper.EnableBGM)
		{
			BMSoundHelper.PlayBGM("intro_bgm", 0, true, true);
		}

		// The continue count is cleared so the next level logs its continues from 1 again.
		JMFUtils.GM.CountinueCount = 0;

		if (Yeti.Current != null)
		{
			Yeti.Current.Recycle();
		}
	}

	/// <summary>
	/// Sending the app to the background opens the same pause popup, and ShowPausePopup filters out
	/// states where that makes no sense.
	/// </summary>
	void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			ShowPausePopup();
		}
	}

	void OnEscape()
	{
		ShowPausePopup();
	}

	private void ShowPausePopup()
	{
		// A pause is only allowed during active play with no popup open, so it never stacks over
		// ribbon, continue or clear popups.
		if (JMFUtils.GM.State != JMF_GAMESTATE.PLAY)
		{
			return;
		}
		if (Scene.IsPopupOpen() == true)
		{
			return;
		}

		JMFUtils.GM.Pause();
		Scene.ShowPopup("PausePopup", null, delegate(object param)
		{
			// Results arrive boxed, so they are unboxed as int first; any result other than RESUME
			// quits.
			PAUSE_RESULT result = (PAUSE_RESULT)(int)param;
			if (result == PAUSE_RESULT.RESUME)
			{
				JMFUtils.GM.Resume();
			}
			else
			{
				QuitGame();
			}
		});
	}

	private void QuitGame()
	{
		// On the first level (num 0) quitting fails the quest at once; on later levels a warning
		// popup comes first, and choosing PLAY there resumes the paused game.
		if (questLevel.num == 0)
		{
			GM.EndGame(GAMEOVER_REASON.QUIT);
			QuestHelper.WeekdaysQuestFail();
			ChangeScene("WeekdaysQuestScene", "MOVE");
			return;
		}

		Dictionary<string, object> value = new Dictionary<string, object>();
		value.Add("type", WEEKDAYSQUESTPOPUP_TYPE.ALERT);
		value.Add("levelNumber", questLevel.num);
		Scene.ShowPopup("WeekdaysQuestPopup", value, delegate(object resultType)
		{
			WEEKDAYSQUEST_RESULT result = (WEEKDAYSQUEST_RESULT)(int)resultType;
			if (result == WEEKDAYSQUEST_RESULT.PLAY)
			{
				JMFUtils.GM.Resume();
				return;
			}

			GM.EndGame(GAMEOVER_REASON.QUIT);
			QuestHelper.WeekdaysQuestFail();
			ChangeScene("WeekdaysQuestScene", "MOVE");
		});
	}

	private int OnGameOver(bool isWin, int grade, int score)
	{
		if (isWin)
		{
			// State 2 marks this level cleared and state 1 makes the next one current, matching
			// the values the quest map reads; winning level 2 saves (2,2) and (3,1). Level 4 is
			// the last, so it logs quest completion instead.
			QuestHelper.SaveWeekdaysQuestLevelInfo(questLevel.num, 2);
			if (questLevel.num < 4)
			{
				QuestHelper.SaveWeekdaysQuestLevelInfo(questLevel.num + 1, 1);
			}
			else
			{
				DWATTHelper.logEvent("WeekdaysQuest_Complete", QuestHelper.GetWeeks().ToString(), QuestHelper.GetWeekdaysQuestFailCount().ToString(), QuestHelper.GetDifficultyIndex().ToString(), QuestHelper.GetLevelIndices());
			}

			RibbonInfo ribbonInfo = new RibbonInfo();
			ribbonInfo.type = RIBBON_TYPE.COMPLETE;
			Scene.ShowPopup("RibbonPopup", ribbonInfo, delegate(object param)
			{
				// The clear popup always gets 3 as the previous grade.
				ShowClearPopup(3, grade, score);
			});

			BMSoundHelper.Play("coin2");

			JMFUtils.GM.CountinueCount = 0;
		}
		else
		{
			// The true flag lets a first refusal of the continue offer show a warning with one
			// more chance.
			ShowContinuePopup(score, true);
		}

		return 0;
	}

	private void OnGameReady()
	{
		// The overlay shows a 1-based level number, so num 0 displays as 1.
		Scene.SendMessage<PlayOverlayHandler>("OnGameReady", questLevel.num + 1, SendMessageOptions.RequireReceiver);

		didUseItem = false;
		Repositioning();

		// The start event is logged only when level 0 begins with a fail count of zero.
		if (questLevel.num == 0 && QuestHelper.GetWeekdaysQuestFailCount() == 0)
		{
			DWATTHelper.logEvent("WeekdaysQuest_Start", QuestHelper.GetWeeks().ToString(), string.Empty);
		}
	}

	private void OnStartBonus()
	{
		if (GM.CurrentLevel.isTimerGame)
		{
			// The remainder is clamped at zero, and the int cast truncates, so givenTime 60 with
			// PlayTime 45.7 gives 14.
			remainTimeOrMove = (int)Mathf.Max(0, GM.CurrentLevel.givenTime - GM.PlayTime);
		}
		else
		{
			remainTimeOrMove = Mathf.Max(0, GM.CurrentLevel.allowedMoves - GM.Moves);
		}
	}

	private void OnEnableFrogJump(bool isEnable)
	{
		// RequireReceiver makes Unity log an error if PlayOverlayHandler has no matching method.
		Scene.SendMessage<PlayOverlayHandler>("ShowBoardMask", isEnable, SendMessageOptions.RequireReceiver);
	}

	private void ShowClearPopup(int prevGrade, int grade, int score)
	{
		ClearInfo clearInfo = new ClearInfo();
		clearInfo.level = questLevel.level;
		clearInfo.levelNumber = questLevel.num + 1;
		clearInfo.fromScene = "WeekdaysQuestPlayScene";
		clearInfo.prevGrade = prevGrade;
		clearInfo.currGrade = grade;
		clearInfo.score = score;

		Scene.ShowPopup("ClearPopup", clearInfo, ClearCallback);
	}

	private void ClearCallback(object param)
	{
		Debugger.Assert(param != null, "PlaySceneHandler.ClearCallback : param is null");

		// CLOSE returns to the map with a walk animation, while NEXT_LEVEL uses "READY" so the map
		// reopens the ready popup after the walk; other results do nothing.
		CLEAR_RESULT result = (CLEAR_RESULT)(int)param;
		switch (result)
		{
			case CLEAR_RESULT.CLOSE: ChangeScene("WeekdaysQuestScene", "MOVE"); break;
			case CLEAR_RESULT.NEXT_LEVEL: ChangeScene("WeekdaysQuestScene", "READY"); break;
		}
	}

	private void ShowContinuePopup(int score, bool isFirstShowContinuePopup)
	{
		Scene.ShowPopup("ContinuePopup", questLevel.level, delegate(object param)
		{
			CONTINUE_RESULT result = (CONTINUE_RESULT)(int)param;
			if (result == CONTINUE_RESULT.CONTINUE)
			{
				// The counter is raised before ContinueGame logs it, so the first continue is
				// logged as "Continue_1".
				JMFUtils.GM.CountinueCount++;
				ContinueGame();
				Scene.SendMessage<PlayOverlayHandler>("UpdateItems", null, SendMessageOptions.RequireReceiver);
			}
			else
			{
				CloseContinuePopup(score, isFirstShowContinuePopup);
			}
		});
	}

	private void CloseContinuePopup(int score, bool isFirstShowContinuePopup)
	{
		// Only the first refusal shows the warning; choosing PLAY there reopens the continue popup
		// with false, so a second refusal goes straight to the fail popup.
		if (isFirstShowContinuePopup)
		{
			Dictionary<string, object> value = new Dictionary<string, object>();
			value.Add("type", WEEKDAYSQUESTPOPUP_TYPE.ALERT);
			value.Add("levelNumber", questLevel.num);
			Scene.ShowPopup("WeekdaysQuestPopup", value, delegate(object resultType)
			{
				WEEKDAYSQUEST_RESULT result = (WEEKDAYSQUEST_RESULT)(int)resultType;
				if (result == WEEKDAYSQUEST_RESULT.PLAY)
				{
					ShowContinuePopup(score, false);
					return;
				}

				ShowFailPopup();
			});
		}
		else
		{
			ShowFailPopup();
		}
	}

	private void ShowFailPopup()
	{
		// Clearing the continue count and recording the failure happen before the popup, so both
		// apply however the popup is closed.
		JMFUtils.GM.CountinueCount = 0;
		QuestHelper.WeekdaysQuestFail();
		Scene.ShowPopup("WeekdaysQuestFailPopup", questLevel, OnCloseFailPopup);
	}

	void OnCloseFailPopup(object param)
	{
		Debugger.Assert(param is FAIL_RESULT, "PlaySceneHandler.PlayReadyCallback : Param is wrong.");

		// Any result other than CLOSE sends the player back to the map in "READY" mode to retry.
		FAIL_RESULT popupResult = (FAIL_RESULT)(int)param;

		if (popupResult == FAIL_RESULT.CLOSE)
		{
			ChangeScene("WeekdaysQuestScene", "MOVE");
		}
		else
		{
			ChangeScene("WeekdaysQuestScene", "READY");
		}
	}

	private void ReadyGame()
	{
		GM.Reset(questLevel.level, false);
	}

	private void StartGame()
	{
		Scene.SendMessage<PlayOverlayHandler>("ArrangeItemButtons", null, SendMessageOptions.RequireReceiver);
		GM.StartGame();
	}

	private void ContinueGame()
	{
		string stage = string.Format("WeekdaysQuest_Stage_{0}", questLevel.num + 1);
		DWATTHelper.logEvent("Use_Item", "Continue_" + JMFUtils.GM.CountinueCount, stage);

		GM.ContinueGame();
	}

	private void MarkOnUseItem(string itemName)
	{
		didUseItem = true;

		// Stage names are 1-based, so num 0 logs "WeekdaysQuest_Stage_1".
		string stage = string.Format("WeekdaysQuest_Stage_{0}", questLevel.num + 1);
		DWATTHelper.logEvent("Use_Item", itemName, stage);
	}

	private void Repositioning()
	{
		Vector3 pos = camOrgPos;
		if (BannerAnchor.BannerActive == true)
		{
			float bannerHeight = AdManagerV3.GetBannerHeightInPixel();
			float offset = BMTool.ConvertPixelToWorldLength(cam, bannerHeight);
			// With a banner shown, the camera drops by half the banner's world height, and the
			// overlay receives -pos.y so its mask follows.
			pos.y -= offset * 0.5f;
		}
		cam.transform.localPosition = pos;
		Scene.SendMessage<PlayOverlayHandler>("UpdateMaskPositionAndSize", -pos.y, SendMessageOptions.RequireReceiver);


		// The four scans below count fully empty columns or rows from each edge. Each loop stores
		// its index before testing for a break, so three empty left columns give left = 3, and an
		// all-empty board stops at the last index.
		int left = 0;
		int right = 0;
		int bottom = 0;
		int top = 0;

		for (int x = 0; x < GameManager.WIDTH; x++)
		{
			bool shouldContinue = true;
			for (int y = 0; y < GameManager.HEIGHT; y++)
			{
				if (GM[x, y].PND is EmptyPanel)
				{
					continue;
				}

				shouldContinue = false;
				break;
			}

			left = x;
			if (shouldContinue == false)
			{
				break;
			}
		}

		for (int x = GameManager.WIDTH - 1; x >= 0; x--)
		{
			bool shouldContinue = true;
			for (int y = 0; y < GameManager.HEIGHT; y++)
			{
				if (GM[x, y].PND is EmptyPanel)
				{
					continue;
				}

				shouldContinue = false;
				break;
			}

			right = GameManager.WIDTH - 1 - x;
			if (shouldContinue == false)
			{
				break;
			}
		}

		// This scan starts at the highest y index, so bottom counts empty rows at that end and top
		// counts empty rows from y = 0.
		for (int y = GameManager.HEIGHT - 1; y >= 0; y--)
		{
			bool shouldContinue = true;
			for (int x = 0; x < GameManager.WIDTH; x++)
			{
				if (GM[x, y].PND is EmptyPanel)
				{
					continue;
				}

				shouldContinue = false;
				break;
			}

			bottom = GameManager.HEIGHT - 1 - y;
			if (shouldContinue == false)
			{
				break;
			}
		}

		for (int y = 0; y < GameManager.HEIGHT; y++)
		{
			bool shouldContinue = true;
			for (int x = 0; x < GameManager.WIDTH; x++)
			{
				if (GM[x, y].PND is EmptyPanel)
				{
					continue;
				}

				shouldContinue = false;
				break;
			}

			top = y;
			if (shouldContinue == false)
			{
				break;
			}
		}

		// Trimming n cells on one side moves the visible centre by n/2 cells, so left 3 and right
		// 1 shift the camera x by 2 × Size × 0.5, one cell.
		int offsetX = left - right;
		int offsetY = top - bottom;

		Vector3 campos = cam.transform.localPosition;
		campos.x += offsetX * JMFUtils.GM.Size * 0.5f;
		campos.y += offsetY * JMFUtils.GM.Size * 0.5f;
		cam.transform.localPosition = campos;
	}

	#region Private functions

	private void ChangeScene(string scene, string moveType)
	{
		Scene.ChangeTo(scene, moveType);
	}
	#endregion
}
