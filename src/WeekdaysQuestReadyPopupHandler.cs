/*
 * Pre-play popup for a weekday quest level. OnEnterPopup rewrites the passed level in place into
 * fixed-size arrays for special jewels, treasures, blockers and blocker infos, and moves the
 * spiral snow fields into the blocker infos. ArrangeMission then fills the mission slots in goal
 * order and hands the count to MissionHelper. Awake caches each slot's icon and text components,
 * which SetMissionInfo writes to. Play equips items, saves the wallet and closes with
 * READY_RESULT.PLAY.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Diagnostics;
using System.Collections.Generic;

public class WeekdaysQuestReadyPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	#region public instance method

	void Awake() {
		Director.InspectPublicField (this);	
        int count = missions.Length;
        missionIcons = new tk2dSprite[count];
        missionTexts = new tk2dTextMesh[count];
        for (int i = 0; i < count; i++) {
            // Each mission object needs children named Icon and Text; both cached arrays use the
            // same indices as missions.
            missionIcons[i] = missions[i].transform.Find("Icon").GetComponent<tk2dSprite>();
            missionTexts[i] = missions[i].transform.Find("Text").GetComponent<tk2dTextMesh>();
        }
	}
	
	public void DoDataExchange() {
	}
	
	public void OnEnterPopup(object _param) {
		Debugger.Assert(_param is QuestLevelItem, "WeekdaysQuestReadyPopupHandler.OnEnterPopup : Param is wrong.");
		QuestLevelItem questLevel = (QuestLevelItem)_param;
		Data.Level level = questLevel.level;
        levelNumber = questLevel.num;
		int[] specialJewels = level.specialJewels;
		// Pads the special jewel counts to SJ_COMBINE_TYPE.COUNT entries, copying the existing
		// values and filling the rest with 0, so ArrangeMission can index every type.
		level.specialJewels = new int[(int)SJ_COMBINE_TYPE.COUNT];
		for(int i = 0, cnt = (int)SJ_COMBINE_TYPE.COUNT; i < cnt; ++i) {
			if(i < specialJewels.Length)
				level.specialJewels[i] = specialJewels[i];
			else
				level.specialJewels[i] = 0;
		}
		
		int[] treaures = new int[(int)TREASURE_TYPE.COUNT];
		if(level.treasures != null) {
			for(int i = 0, cnt = level.treasures.Length; i < cnt; ++i) {
				treaures[i] = level.treasures[i];
			}
		}
		level.treasures = new int[(int)TREASURE_TYPE.COUNT];
		// Standalone ice pop and cone counts replace the matching treasure slots when non-zero; a
		// zero keeps whatever the treasures already held.
		if(level.icePop != 0) {
			treaures[(int)TREASURE_TYPE.ICE_POP] = level.icePop;
		}
		if(level.icecreamCone != 0) {
			treaures[(int)TREASURE_TYPE.ICECREAM_CONE] = level.icecreamCone;
		}
		for(int i = 0; i < (int)TREASURE_TYPE.COUNT; ++i) {
			level.treasures[i] = treaures[i];
		}
		
		// A null blocker list becomes an all-zero array of BLOCKER_TYPE.MAX entries.
		int[] oldBlockers = new int[(int)BLOCKER_TYPE.MAX];
		if(level.blockers != null) {
			for(int i = 0 ; i < level.blockers.Length; ++i) {
				oldBlockers[i] = level.blockers[i];
			}
		}
		level.blockers = oldBlockers;		
		
		Data.ImpressionInfo[] oldBlockerInfos = new Data.ImpressionInfo[(int)BLOCKER_TYPE.MAX];
		// Every slot gets a fresh ImpressionInfo first, so indices past the end of a shorter
		// stored array still get one.
		for (int i = 0, cnt = (int)BLOCKER_TYPE.MAX; i < cnt; ++i) {
			oldBlockerInfos [i] = new Data.ImpressionInfo();
		}
		if(level.blockerInfos != null) {
			for(int i = 0, cnt = ((int)BLOCKER_TYPE.MAX); i < cnt; ++i) {
				if(i < level.blockerInfos.Length) {
					oldBlockerInfos[i] = level.blockerInfos[i];
				}
			}
		}
		level.blockerInfos = oldBlockerInfos;
		
		if(level.enableSpiralSnow) {
			// The spiral snow settings move into the SPIRALSNOW blocker info and the old fields
			// are reset. Because enableSpiralSnow becomes false, reopening the popup for the same
			// level leaves the moved values alone.
			level.blockerInfos[(int)BLOCKER_TYPE.SPIRALSNOW].enable = level.enableSpiralSnow;
			level.blockerInfos[(int)BLOCKER_TYPE.SPIRALSNOW].interval = level.movePerSpiralSnow;
			level.blockerInfos[(int)BLOCKER_TYPE.SPIRALSNOW].minCount = level.minSpiralSnowCount;
			level.blockerInfos[(int)BLOCKER_TYPE.SPIRALSNOW].maxCount = level.maxSpiralSnowCount;
			level.blockerInfos[(int)BLOCKER_TYPE.SPIRALSNOW].spawnCount = level.spiralSnowSpawnCountPerMove;
		
			level.enableSpiralSnow = false;
			level.movePerSpiralSnow = 0;
			level.minSpiralSnowCount = 1;
			level.maxSpiralSnowCount = 1;
			level.spiralSnowSpawnCountPerMove = 0;
		}
		
		ArrangeMission(level);
		BMSoundHelper.Play("popup", false, 1f);
        SetLevelBg();
    }
     
	public void OnLeavePopup() {
        
    }

    private void SetLevelBg() {
        for (int i = 0; i < 5; i++) {
            // Markers up to and including levelNumber show; levelClearBgs needs at least five
            // entries.
            if (i <= levelNumber) {
                levelClearBgs[i].SetActive(true);
            } else {
                levelClearBgs[i].SetActive(false);
            }
        }
    }

    #endregion
    #region private instance method

    void OnEscape() {
		// Escape is ignored while isLocked is set during the play step.
		if( !isLocked )
			Scene.ClosePopup("WeekdaysQuestReadyPopup", READY_RESULT.CLOSE);
    }

	void OnClickClose(tk2dUIItem item) {
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup("WeekdaysQuestReadyPopup", READY_RESULT.CLOSE);
    }

	void OnClickPlay(tk2dUIItem _item) {
		// Items are equipped and the wallet is saved under the scene lock, which is released
		// before the popup closes.
		Scene.Lock ();
		isLocked = true;
		GameManager.EquipItems (false, false, false);
		Wallet.Save ();
		Scene.Unlock ();
		isLocked = false;
		
		Scene.ClosePopup("WeekdaysQuestReadyPopup", READY_RESULT.PLAY);
		BMSoundHelper.Play("ice_crush_click");
    }
    #endregion
    #region private instance variable
    public Camera cam;
    public GameObject[] missions;
    public GameObject[] levelClearBgs;

    private tk2dSprite[] missionIcons;
    private tk2dTextMesh[] missionTexts;
    private bool isLocked = false;
    private int levelNumber;
    #endregion

	#region private class method
	private void ArrangeMission (Data.Level level)
	{
		Debugger.Assert (level != null, "PlayReadyPopupHandler.ArrangeMission : Level is null.");

		// missionCount is the next free slot, and each SetMissionInfo call fills it and advances
		// it. Goals therefore appear in the order checked below, and their total must not exceed
		// missions.Length.
		int missionCount = 0;
		
		if (level.isClearShadedGame) 
		{
			SetMissionInfo (ref missionCount, "obstacle_bgice_01", level.ShadeCount.ToString (),0.55f);
		}
		if (level.isClearChocolateGame) {
			SetMissionInfo (ref missionCount, "obstacle_snowman", level.SnowmanCount.ToString (),0.7f);
		}
		if (level.isClearBlockerGame) 
		{
			// Only blocker types with a positive count get a slot.
			for(int i = 0; i < level.blockers.Length; i++) {
				if(level.blockers[i] > 0)
					SetMissionInfo (ref missionCount, MissionHelper.GetBlockerSpriteName((BLOCKER_TYPE)i), level.blockers[i].ToString (),0.7f);
			}
		}
		if (level.isClearCageGame)
			SetMissionInfo (ref missionCount, "wire_cage", level.CageCount.ToString (),0.55f);
		if (level.isClearSnowGame)
			SetMissionInfo (ref missionCount, "obstacle_snow_01", level.numberOfSnow.ToString (),0.7f);
		if (level.isClearIcingGame)
			SetMissionInfo (ref missionCount, "icon_goal_gum", level.IcingCount.ToString (),0.85f);
		if (level.isClearTimeBombGame)
			SetMissionInfo (ref missionCount, "icon_goal_tb", level.TimeBombCount.ToString (),0.85f);
		if (level.isClearMysteryGame)
			SetMissionInfo (ref missionCount, "icon_goal_mhat", level.MysteryCount.ToString (),0.85f);
		if (level.isGetTypesGame)
		{
			for(int i = 0; i < level.numToGet.Length; i++) {
				if(level.numToGet[i] > 0)
					SetMissionInfo (ref missionCount, MissionHelper.GetJewelSpriteName(i), level.numToGet[i].ToString (),0.7f);
			}
		}
		if (level.isTreasureGame)
		{
			for(int i = 0; i < level.treasures.Length; i++) {
				if(level.treasures[i] > 0)
					SetMissionInfo (ref missionCount, MissionHelper.GetTreasureSpriteName((TREASURE_TYPE)i), level.treasures[i].ToString(),0.7f);
			}
		}
		if (level.isSpecialJewelGame) {
			float jumScale = 0f;
			for(int i = 0; i < level.specialJewels.Length; i++) {
				// Index 7 is drawn at 0.7 scale and every other special jewel at 0.85.
				if(level.specialJewels[i] > 0) {
					switch(i){
					case 7:
						jumScale = 0.7f;
						break;
					default:
						jumScale = 0.85f;
						break;
					}
					SetMissionInfo(ref missionCount, MissionHelper.GetSpecialJewelSpriteName((SJ_COMBINE_TYPE)i, null, -1),level.specialJewels[i].ToString(),jumScale);
				}
			}
		}

		if(level.isPenguinGame)
			SetMissionInfo(ref missionCount, "icon_goal_marsh", level.numberOfPenguin.ToString(), 0.85f);
		
		if( level.isYetiGame )
			SetMissionInfo(ref missionCount, "mission_yeti", level.yetiHealth.ToString(), 0.7f);
		
		if( level.isClearCakeGame )
			SetMissionInfo(ref missionCount, "icon_goal_icecreamcake", level.CakeCount.ToString(), 0.85f);
		if( level.isClearChameleonGame )
			SetMissionInfo(ref missionCount, "icon_goal_ch", level.numberOfChameleon.ToString(), 0.85f);
		if( level.isClearPieGame ) {
			// The pie goal sprite name ends in the number of colors in play; for example, five
			// non-zero weights give icon_goal_colorpie5.
			int colorCnt = GetColorCount(level);
			Debugger.Assert(colorCnt >= 5, "colorpie error - lv : "+level.GlobalIndex);
			SetMissionInfo(ref missionCount, "icon_goal_colorpie" + colorCnt.ToString(), level.numberOfPie.ToString(), 0.85f);			
		}
		
		MissionHelper.SetMissionPosition (missions, missionCount, 2.4f);
	}

	private int GetColorCount(Data.Level level) {
		// Six equal weights of 20 are the fallback when the level has no probability lists.
		List<int> colorList = new List<int>{20,20,20,20,20,20};
		
		// Easy weights apply after more than one failure in the weekday quest scene, or in the
		// world scene after more than four straight failures or once the level is cleared.
		// Otherwise the normal weights are used, if present.
		if((Scene.CurrentSceneName() == "WeekdaysQuestScene" && QuestHelper.GetWeekdaysQuestFailCount() > 1) ||
		   (Scene.CurrentSceneName() == "WorldScene" && (level.StraightFailCount > 4 || level.@record.Cleared))) {
			if(level.easyProbability != null)
				colorList = new List<int>(level.easyProbability);
			else if(level.normalProbability != null)
				colorList = new List<int>(level.normalProbability);
		} else if(level.normalProbability != null) {
			colorList = new List<int>(level.normalProbability);
		}

		for(int i = 0; i < colorList.Count; ++i) {
			// Zero weights are removed and i is stepped back, so the element shifted into this
			// index is checked too; {20,20,0,0,20,20} leaves four colors.
			if(colorList[i] == 0) {
				colorList.RemoveAt(i);
				--i;
			}
		}

		return colorList.Count;
	}

	private void SetMissionInfo (ref int missionCount, string spriteName, string missionText,float scale)
	{
		// Scale, sprite and text are set on the slot at missionCount, and Commit is called after
		// the text changes.
		missionIcons[missionCount].gameObject.transform.localScale = Vector3.one * scale;
		missionIcons [missionCount].spriteName = spriteName;
		missionTexts[missionCount].text = missionText;
		missionTexts[missionCount].Commit();
		missionCount++;
	}
	#endregion	
}
