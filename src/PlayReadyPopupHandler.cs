/*
 * Prepares and runs the pre-level popup. On entry it resizes the passed Level's special-jewel,
 * treasure, blocker and blocker-info arrays to the current enum sizes, then fills the title,
 * stars, mission goal slots and best score. Booster buttons are first reset to locked.
 * ShowTutorial then unlocks them directly through ArrangeBoosterItem, or first plays a one-time
 * tutorial that grants a booster and locks the scene until the tween ends and the mask is tapped.
 * OnClickPlay spends one wallet unit per toggled booster, equips it through GameManager and closes
 * with READY_RESULT.PLAY. The isLocked flag is read only by OnEscape.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Holoville.HOTween;

using PriveLio;
using PriveLio.Diagnostics;
using Data;

public class PlayReadyPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public	Camera			cam;

	public	tk2dTextMesh	title;
	public	tk2dTextMesh	bestScore;
	public	GameObject[]	stars;
	public	GameObject[]	missions;

	public	BoosterItem[]	items;
	public	GameObject		tutorialRoot;
	public	GameObject		tutorial;
	public	tk2dTextMesh	msg;
	public	GameObject		itemMask;
	public	GameObject		playButton;
	public	GameObject		hand;

	public	GameObject		episodeReward;

	/// <summary>
	/// Cached Icon sprite and Text mesh of each missions entry, filled in Awake; index i always
	/// matches missions[i], and ArrangeMission fills them from slot 0 upward.
	/// </summary>
	private	tk2dSprite[]	missionIcons;
	private	tk2dTextMesh[]	missionTexts;

	/// <summary>
	/// True while the play action or the booster tutorial is running; OnEscape does nothing while
	/// it is set, and OnClickMask clears it after the tutorial.
	/// </summary>
	private	bool			isLocked;

	private void Awake()
	{
		Director.InspectPublicField( this );

		int missionCount = missions.Length;
		missionIcons = new tk2dSprite[missionCount];
		missionTexts = new tk2dTextMesh[missionCount];
		// 보드도 있을수 있기 때문에, 미션정보의 인덱스를 따로 명시해서 세팅해준다
		for( int i=0; i<missionCount; i++ )
		{
			// Each mission object needs children named Icon and Text with these components; a
			// missing child makes Find return null and this line throw.
			missionIcons[i] = missions[i].transform.Find( "Icon" ).GetComponent<tk2dSprite>();
			missionTexts[i] = missions[i].transform.Find( "Text" ).GetComponent<tk2dTextMesh>();
		}
	}

	public void DoDataExchange() {}

	public void OnEnterPopup( object param )
	{
		Debugger.Assert( param is Level, "PlayReadyPopupHandler.OnEnterPopup : Param is wrong." );

		Level level = (Level)param;

		#region give episode reward

		episodeReward.SetActive( false );
		Episode episode = DataContainer<Root>.Data.GetEpisode( DataContainer<Root>.Data.currentTheme, level );
		int lastLevelIndexInEpisode = episode.levels.Count - 1;
		
		// The reward marker is shown only when the passed level is the last entry of its episode's
		// level list and that episode's record has not gained its reward yet.
		if( level == episode.levels[lastLevelIndexInEpisode] && episode.record.GainedReward == false )
		{
			episodeReward.SetActive( true );
		}
			
		#endregion

		// 툴에서 젤리 종류가 늘거나 줄어들었을 때에 대한 처리
		int[] originalSpecialJewels = level.specialJewels;
		level.specialJewels = new int[(int)SJ_COMBINE_TYPE.COUNT];	// 현재 SJ 가짓수 만큼 배열을 만든다
		// Copies as many old entries as both lengths allow: an old length of 3 with a current
		// COUNT of 5 gives [a, b, c, 0, 0], and entries past COUNT in a longer old array are
		// dropped.
		for( int i=0; i<(int)SJ_COMBINE_TYPE.COUNT; i++ )
		{
			// 현재 SJ가 end게임이었다면(origianlSJ < current SJ), 레벨정보의 뒷배열은 쓰지 않기 때문에 그대로 둔다
			if( i < originalSpecialJewels.Length )	// 각 속성들의 toStringDebug를 하고 동작시키면 원래 세팅값이 배열에 그대로 들어 있는 것들을 찾을 수 있다
			{
				level.specialJewels[i] = originalSpecialJewels[i];
			}
			else	// 아니면 모두 0로 세팅
			{
				level.specialJewels[i] = 0;
			}
		}

		// 보물상자 갯수가 기존 값과 다르면 갯수를 늘려준다
		int[] tmpBackupTreasure = new int[(int)TREASURE_TYPE.COUNT];
		// A null treasures array leaves every backup slot at 0; otherwise old counts are copied by
		// index so the rebuilt array keeps them.
		if( level.treasures != null )
		{
			for( int i=0, max=level.treasures.Length ; i<max; i++ )
				tmpBackupTreasure[i] = level.treasures[ i ];
		}
		level.treasures = new int[ (int)TREASURE_TYPE.COUNT ];

		// 아이스 팝과 아이스크림 보물상자 예외처리
		if ( level.icePop != 0 )
			tmpBackupTreasure[ (int)TREASURE_TYPE.ICE_POP ] = level.icePop;

		if ( level.icecreamCone != 0 )
			tmpBackupTreasure[ (int)TREASURE_TYPE.ICECREAM_CONE ] = level.icecreamCone;

		// Copies the backup, which now holds any nonzero legacy ice pop and ice cream cone counts
		// in their treasure slots, into a fresh array of exactly COUNT entries.
		for( int i=0, max = (int)TREASURE_TYPE.COUNT ; i<max; i++ )
			level.treasures[ i ] = tmpBackupTreasure[ i ];


		// 블로커 갯수가 기존 값과 다르면 갯수를 늘려준다
		int		blockerKindCount	= (int)BLOCKER_TYPE.MAX;
		// Same resize as treasures: blockers becomes exactly BLOCKER_TYPE.MAX long, old counts are
		// kept by index and newer kinds start at 0.
		int[]	backupBlockerCount	= new int[blockerKindCount];
		if( level.blockers != null )
		{
			for( int i=0,max=level.blockers.Length ; i<max; i++ )
				backupBlockerCount[i]	= level.blockers[i];
		}
		level.blockers	= new int[blockerKindCount];
		for( int i=0,max=blockerKindCount ; i<max; i++ )
			level.blockers[i]	= backupBlockerCount[i];


		// 임팩션 정보가 없으면 새 임팩션 정보를 생성한다
		ImpressionInfo[] tmpImpressionInfo = new ImpressionInfo[ blockerKindCount ];
		// Every slot first gets a fresh ImpressionInfo, so blocker kinds added after the level was
		// saved get a default object rather than null; existing entries then replace them by
		// index.
		for( int i=0, max=blockerKindCount ; i<max; i++ )
			tmpImpressionInfo[ i ] = new ImpressionInfo();

		if( level.blockerInfos != null )
		{
			for( int i=0, max=blockerKindCount ; i<max; i++ )
			{
				if( i < level.blockerInfos.Length )
					tmpImpressionInfo[ i ] = level.blockerInfos[ i ];
			}
		}
		level.blockerInfos = tmpImpressionInfo;

		// 기존에 있던 임팩션 값은 제거
		if( level.enableSpiralSnow )
		{
			// Moves the level's separate spiral-snow settings into the SPIRALSNOW blocker info,
			// then resets those fields so the block is skipped on later entries and cannot
			// overwrite values set through blockerInfos.
			level.blockerInfos[(int)BLOCKER_TYPE.SPIRALSNOW].enable			= level.enableSpiralSnow;
			level.blockerInfos[(int)BLOCKER_TYPE.SPIRALSNOW].interval			= level.movePerSpiralSnow;
			level.blockerInfos[(int)BLOCKER_TYPE.SPIRALSNOW].minCount			= level.minSpiralSnowCount;
			level.blockerInfos[(int)BLOCKER_TYPE.SPIRALSNOW].maxCount			= level.maxSpiralSnowCount;
			level.blockerInfos[(int)BLOCKER_TYPE.SPIRALSNOW].spawnCount		= level.spiralSnowSpawnCountPerMove;

			level.enableSpiralSnow				= false;
			level.movePerSpiralSnow				= 0;
			level.minSpiralSnowCount			= 1;
			level.maxSpiralSnowCount			= 1;
			level.spiralSnowSpawnCountPerMove	= 0;
			
		}

		// 텍스트 정보 세팅
		title.text = string.Format( "LEVEL {0}", level.GlobalIndex );
		title.Commit();

		// 별 세팅
		for( int i = 0; i < stars.Length; i++ )
		{
			// Shows the first Grade stars: a grade of 2 with three star objects activates indices
			// 0 and 1 and hides index 2.
			stars[i].SetActive( i < level.record.Grade );
		}

		// 미션들의 정보 설정
		ArrangeMission( level );

		// The custom format groups thousands and always prints at least one digit, so 12345 shows
		// as 12,345 and 0 shows as 0.
		bestScore.text = string.Format( "Best Score: {0:#,###0}", level.record.Score );
		bestScore.Commit();

		tutorialRoot.SetActive( false );

		// Every booster is locked first; ShowTutorial then unlocks the ones the level number
		// allows, either at once or after the tutorial tween.
		ResetBoosterItem();
		ShowTutorial(level.GlobalIndex);

		BMSoundHelper.Play( "popup" );
	}

	public void OnLeavePopup()
	{
	}

	void OnEscape()
	{
		if( !isLocked )
			Scene.ClosePopup( "PlayReadyPopup", READY_RESULT.CLOSE );
	}

	void OnClickClose( tk2dUIItem item )
	{
		BMSoundHelper.Play( "button_click" );

		Scene.ClosePopup( "PlayReadyPopup", READY_RESULT.CLOSE );
	}

	void OnClickPlay( tk2dUIItem item )
	{
		// The scene stays locked and isLocked stays set while boosters are spent and saved; both
		// are released before the popup closes.
		Scene.Lock();
		isLocked = true;

		// Clears every equipped item so that only the boosters toggled below end up equipped.
		GameManager.EquipItems( false, false, false );
		for( int i = 0; i < items.Length; i++ )
		{
			if( items[i].isOn )
			{
				// The wallet key is the lowercased enum name, e.g. BOMB_LOLLIPOP becomes
				// bomb_lollipop, which matches the keys ShowTutorial grants; one unit is used per
				// toggled booster.
				var itemType = items[i].type.ToString();
				Wallet.Use( itemType.ToLower(), 1 );
				GameManager.EquipItems( items[i].type, true );
			}
		}

		Wallet.Save();
		Scene.Unlock();

		isLocked = false;
		Scene.ClosePopup( "PlayReadyPopup", READY_RESULT.PLAY );

		BMSoundHelper.Play( "ice_crush_click" );
	}

	// level에 설정에 따라 필요한 미션 세팅
	void ArrangeMission( Level level )
	{
		Debugger.Assert( level != null , "PlayReadyPopupHandler.ArrangeMission : Level is null." );

		// missionCount is both the number of filled goal slots and the index of the next one;
		// goals are written in this fixed order, so the number of active goals must not exceed
		// missions.Length.
		int missionCount = 0;

		// 공통 미션 세팅
		if( level.isClearShadedGame )		SetMissionInfo( ref missionCount, "obstacle_bgice_01", level.ShadeCount.ToString(), 0.55f );
		if( level.isClearChocolateGame )	SetMissionInfo( ref missionCount, "obstacle_snowman", level.SnowmanCount.ToString(), 0.7f );

		if( level.isClearBlockerGame )
		{
			// One slot is added per blocker kind with a positive count, and zero or negative
			// counts are skipped; the jewel, treasure and special-jewel goals below follow the
			// same pattern.
			for( int i = 0 ; i < level.blockers.Length ; i++ )
			{
				if( level.blockers[i] <= 0 )
					continue;
				SetMissionInfo( 
					ref missionCount, 
					MissionHelper.GetBlockerSpriteName( (BLOCKER_TYPE)i ), 
					level.blockers[i].ToString(), 0.7f );
			}
		}

		if( level.isClearCageGame )
			SetMissionInfo( ref missionCount, "wire_cage", level.CageCount.ToString(), 0.55f  );

		if( level.isClearSnowGame )
			SetMissionInfo( ref missionCount, "obstacle_snow_01", level.numberOfSnow.ToString(), 0.7f );

		if( level.isClearIcingGame )
			SetMissionInfo( ref missionCount, "icon_goal_gum", level.IcingCount.ToString(), 0.85f );

		if( level.isClearTimeBombGame )
			SetMissionInfo( ref missionCount, "icon_goal_tb", level.TimeBombCount.ToString(), 0.85f );

		if( level.isClearMysteryGame )
			SetMissionInfo( ref missionCount, "icon_goal_mhat", level.MysteryCount.ToString(), 0.85f );

		if( level.isGetTypesGame )		
		{
			for( int i = 0 ; i < level.numToGet.Length ; i++ )
			{
				if( level.numToGet[i] <= 0 )
					continue;
				SetMissionInfo( ref missionCount, MissionHelper.GetJewelSpriteName(i), level.numToGet[i].ToString(), 0.7f );
			}
		}

		if( level.isTreasureGame )
		{
			for( int i = 0 ; i < level.treasures.Length ; i++ )
			{
				if( level.treasures[i] <= 0 )
					continue;

				SetMissionInfo( 
					ref missionCount, 
					MissionHelper.GetTreasureSpriteName( (TREASURE_TYPE)i ), 
					level.treasures[i].ToString(), 0.7f );
			}
		}

		if( level.isSpecialJewelGame )
		{
			float reductionFactor;
			for( int i = 0 ; i < level.specialJewels.Length ; i++ )
			{
				if( level.specialJewels[i] <= 0 )
					continue;

				// The WHEEL special jewel icon is scaled to 0.7, and every other special jewel
				// icon to 0.85.
				if ( i == (int)SJ_COMBINE_TYPE.WHEEL )
					reductionFactor = 0.7f;
				else
					reductionFactor = 0.85f;
				SetMissionInfo( 
					ref missionCount, 
					MissionHelper.GetSpecialJewelSpriteName( (SJ_COMBINE_TYPE)i ),
					level.specialJewels[i].ToString(),
					reductionFactor );
			}
		}

		if( level.isPenguinGame )			SetMissionInfo( ref missionCount, "icon_goal_marsh", level.numberOfPenguin.ToString(), 0.85f );
		if( level.isYetiGame )				SetMissionInfo( ref missionCount, "mission_yeti", level.yetiHealth.ToString(), 0.7f );
		if( level.isClearCakeGame )			SetMissionInfo( ref missionCount, "icon_goal_icecreamcake", level.CakeCount.ToString(), 0.85f );
		if( level.isClearChameleonGame )	SetMissionInfo( ref missionCount, "icon_goal_ch", level.numberOfChameleon.ToString(), 0.85f );
		if( level.isClearPieGame )			
		{
			int colorCount = GetColorCount(level);
			Debugger.Assert( colorCount >= 5, "colorpie error - lv : " + level.GlobalIndex );
			// "icon_goal_colorpie" title 5~6 내 conut개수에 맞는 스트라이트로 변경
			SetMissionInfo( ref missionCount, "icon_goal_colorpie" + colorCount, level.numberOfPie.ToString(), 0.85f );
		}

		// 공통 미션중 세팅된 미션들에 대한 위치 설정
		MissionHelper.SetMissionPosition( missions, missionCount, 2.4f );
	}

	/// <summary>
	/// Counts the nonzero weights of the colour table in effect. The easy table is used in
	/// WeekdaysQuestScene after more than one quest failure, or in WorldScene after more than four
	/// straight failures or once cleared, falling back to the normal table; otherwise the normal
	/// table is used. With no table, the six default weights of 20 give 6.
	/// </summary>
	int GetColorCount( Level level )
	{
		List<int> colorList = new List<int>{ 20,20,20,20,20,20 };

		if( (Scene.CurrentSceneName() == "WeekdaysQuestScene" && QuestHelper.GetWeekdaysQuestFailCount() > 1) 
		 || (Scene.CurrentSceneName() == "WorldScene" && (level.StraightFailCount > 4 || level.record.Cleared ) ) )	// 전역으로 실패회수가 5회 이상이거나, 클리어했을 때 
		{
			if( level.easyProbability != null )
				colorList = new List<int>( level.easyProbability );
			else if( level.normalProbability != null )
				colorList = new List<int>( level.normalProbability );
		}
		else if( level.normalProbability != null )
			colorList = new List<int>( level.normalProbability );

		for( int i = 0; i < colorList.Count; i++ )
		{
			// Removing shifts later elements down, so i is decremented to test the element that
			// moved into this index; e.g. [20, 20, 0, 20, 20, 20] ends with five entries and
			// returns 5.
			if( colorList[i] == 0 )
			{
				colorList.RemoveAt( i );
				i--;
			}
		}

		return colorList.Count;
	}

	/// <summary>
	/// Writes the next free goal slot with its icon scale, sprite and text, then advances the
	/// caller's counter so it stays equal to the number of filled slots.
	/// </summary>
	void SetMissionInfo( ref int missionCount, string spriteName, string missionText, float scale )
	{
		missionIcons[missionCount].gameObject.transform.localScale = Vector3.one * scale;
		missionIcons[missionCount].spriteName = spriteName;
		missionTexts[missionCount].text = missionText;
		missionTexts[missionCount].Commit();
		missionCount++;
	}

	void ResetBoosterItem()
	{
		// Switches every booster slot off and back to the locked name before the level-specific
		// unlocks are applied.
		for( int i = 0, max = items.Length; i < max; ++i )
		{
			items[i].SetUI( false );
			items[i].UpdateBooster(false);
			items[i].name = "item_lock";
		}
	}

	/// <summary>
	/// Fills slots from index 0 with unlocked boosters, newest first. Level 23 or more gives bomb
	/// lollipop, rainbow and extra move in slots 0 to 2; 20 to 22 gives rainbow and extra move; 10
	/// to 19 gives extra move only; 9 or less leaves every slot locked. Each first unlock sets its
	/// record flag and saves the game data.
	/// </summary>
	public void ArrangeBoosterItem( int levelNum )
	{
		int count = 0;

		if( levelNum > 22 )
		{
			items[count].name = "item_bomb_lollipop";
			items[count].type = BOOST_ITEM_TYPE.BOMB_LOLLIPOP;
			count++;

			if( 	DataContainer<Root>.Data.gameData.record.BombLollipopUnlocked == false )
			{
				DataContainer<Root>.Data.gameData.record.BombLollipopUnlocked = true;
				DataContainer<Root>.Data.gameData.SaveContext();
			}
		}
		if( levelNum > 19 )
		{
			items[count].name = "item_rainbow";
			items[count].type = BOOST_ITEM_TYPE.RAINBOW;
			count++;

			if( DataContainer<Root>.Data.gameData.record.RainbowUnlocked == false )
			{
				DataContainer<Root>.Data.gameData.record.RainbowUnlocked = true;
				DataContainer<Root>.Data.gameData.SaveContext();
			}
		}
		if ( levelNum > 9 )
		{
			items[count].name = "item_extra_move";
			items[count].type = BOOST_ITEM_TYPE.EXTRA_MOVE;
			count++;

			if( DataContainer<Root>.Data.gameData.record.ExtraMoveUnlocked == false )
			{
				DataContainer<Root>.Data.gameData.record.ExtraMoveUnlocked = true;
				DataContainer<Root>.Data.gameData.SaveContext();
			}
		}

		// Every slot is switched off; slots below count become usable boosters, and the rest are
		// reset to the locked look.
		for( int i = 0, max = items.Length; i < max; ++i )
		{
			items[i].SetUI( false );

			if( i < count )
				items[i].UpdateBooster(true);
			else
			{
				items[i].UpdateBooster(false);
				items[i].name = "item_lock";
			}
		}
	}

	void ShowTutorial( int stage )
	{
		itemMask.SetActive( false );
		hand.SetActive( false );
		bool showTutorial = false;
		// The tutorial fires only at exactly level 10, 20 or 23 while that booster's flag is still
		// false. It sets the flag, grants 4 of that booster from the tutorial source and picks the
		// message, so the later ArrangeBoosterItem call finds the flag already set.
		if( DataContainer<Root>.Data.gameData.record.ExtraMoveUnlocked == false && stage == 10 )
		{
			showTutorial = true;
			DataContainer<Root>.Data.gameData.record.ExtraMoveUnlocked = true;
			Wallet.Gain( "extra_move", 4, "tutorial" );
			msg.text = "Do you need more number of moves?\nTouch here to get 5 more chances!";
		}
		else if( DataContainer<Root>.Data.gameData.record.RainbowUnlocked == false && stage == 20 )
		{
			showTutorial = true;
			DataContainer<Root>.Data.gameData.record.RainbowUnlocked = true;
			Wallet.Gain( "rainbow", 4, "tutorial" );
			msg.text = "Is it difficult for you?\nTouch here to get Rainbow Lollipop";
		}
		else if( DataContainer<Root>.Data.gameData.record.BombLollipopUnlocked == false && stage == 23 )
		{
			showTutorial = true;
			DataContainer<Root>.Data.gameData.record.BombLollipopUnlocked = true;
			Wallet.Gain( "bomb_lollipop", 4, "tutorial" );
			msg.text = "Is it difficult for you?\nTouch here to get a Bomb Lollipop";
		}

		if(showTutorial)
		{
			// Saves the flag and the granted boosters before the scene is locked for the tutorial
			// animation.
			DataContainer<Root>.Data.gameData.SaveContext();
			Wallet.Save();

			msg.Commit();
			isLocked = true;
			Scene.Lock();

			tutorialRoot.SetActive( true );
			// The tutorial panel starts at x -20 and, after a 0.5 second delay, tweens over 0.5
			// seconds to x 0 at the same y and z.
			tutorial.transform.localPosition = new Vector3( -20, 5, -10 );
			playButton.transform.localPosition = new Vector3( 0, -5.75f, -1 );	// UI 카메라의 z보다 높아서 IsPointerOnUI에서 체크안되는 문제 때문에 z축만 땡겨놓음

			Vector3 to = new Vector3( 0, 5, -10 );

			// When the slide ends, the scene is unlocked but isLocked stays true until
			// OnClickMask. The hand then bobs 0.2 up and back relative to its position, looping
			// forever. The boosters are arranged so the newly granted one sits in slot 0.
			var sequence = new Sequence( new SequenceParms().OnComplete( delegate(){
				Scene.Unlock();
				itemMask.SetActive( true );
				hand.SetActive( true );
				HOTween.To( hand.transform, 0.3f, new TweenParms().Prop( "localPosition", new Vector3(0f, 0.2f, 0f), true ).Loops( -1, LoopType.Yoyo ) );
				ArrangeBoosterItem( stage );
			} ) );
			sequence.Insert( 0.5f, HOTween.To( tutorial.transform, 0.5f, new TweenParms().Prop( "localPosition", to ) ) );
			sequence.Play();
		}
		else
			ArrangeBoosterItem( stage );
	}

	/// <summary>
	/// Ends the tutorial: clears isLocked, stops the hand loop by killing tweens on its transform,
	/// hides mask and hand, and moves the play button back to z -15. It then forwards the click to
	/// items[0], which ArrangeBoosterItem filled with the booster just granted.
	/// </summary>
	void OnClickMask( tk2dUIItem item )
	{
		isLocked = false;
		HOTween.Kill( hand.transform );
		hand.SetActive( false );
		itemMask.SetActive( false );

		playButton.transform.localPosition = new Vector3( 0, -5.75f, -15 );

		items[0].OnClickButton( item );
	}
}
