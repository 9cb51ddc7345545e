/*
 * Ribbon popup that either lists a level's goals or plays a completion firework sequence, then
 * closes itself one second after it has fully entered. The mission branch fills cached icon and
 * text slots in a fixed order and positions only the filled ones. The other branch hides every
 * particle and reveals them one by one from a coroutine. A click completes any DOTween tweens
 * whose id is this object's instance ID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PriveLio;
using PriveLio.Diagnostics;
using Data;

public class RibbonPopupHandler : MonoBehaviour,
								  IHandlerBase,
								  IPopupWnd
								  
{
	public	GameObject	mission;
	public	GameObject[]	missions;

	public	GameObject[] particles;	// ribbonPopup 에서 자동으로 이펙트 작동됨 
	public	GameObject complete;	// ribbonPopup 에서 자동으로 이펙트 작동됨 

	private tk2dSprite[] missionIcons;
	private tk2dTextMesh[] missionTexts;

	private void Awake()
	{
		Director.InspectPublicField(this);
		
		// 미션 갯수만큼 배열 생성
		int missionCount = missions.Length;
		// Slot i caches the Icon sprite and Text mesh under missions[i]; ArrangeMission fills
		// these from index 0.
		missionIcons = new tk2dSprite[missionCount];
		missionTexts = new tk2dTextMesh[missionCount];
		
		// 보드도 있을수 있기 때문에, 미션정보의 인덱스를 따로 명시해서 세팅해준다
		for( int i=0; i<missionCount; i++ )
		{
			missionIcons[i] = missions[i].transform.Find( "Icon" ).GetComponent<tk2dSprite>();
			missionTexts[i] = missions[i].transform.Find( "Text" ).GetComponent<tk2dTextMesh>();
		}
	}

	public void DoDataExchange() {}

	public void OnEnterPopup( object param )
	{
		Debugger.Assert( param is RibbonInfo, "RibbonPopupHandler.OnEnterPopup : Param is wrong." );

		var ribbonInfo = (RibbonInfo)param;

		BMSoundHelper.Play(  "popup");

		// Any type other than MISSION takes the completion branch.
		if( ribbonInfo.type == RIBBON_TYPE.MISSION )
		{
			mission.SetActive(true);
			complete.SetActive(false);
			ArrangeMission(ribbonInfo.level);
		}
		else
		{
			// Particles are hidden first so the coroutine can reveal them in order.
			for( int i = 0, cnt = particles.Length ; i < cnt ; ++i)
				particles[i].SetActive(false);

			mission.SetActive(false);
			complete.SetActive(true);

			StartCoroutine( "CoCompleteEffect" );
		}
	}

	IEnumerator CoCompleteEffect()
	{
		for( int i = 0, cnt = particles.Length ; i < cnt ; ++i)
		{
			// The wait comes before each particle, so three particles appear at 0.3, 0.6 and 0.9
			// seconds, each with a firework sound.
			yield return new WaitForSeconds(0.3f);

			particles[i].SetActive(true);
			BMSoundHelper.Play("firework");
		}
	}

	public void OnDidEnterPopup()
	{
		// The popup closes itself one second after fully entering, with no input required.
		Invoke( "ClosePopup", 1f );
	}

	void ClosePopup()
	{
		Scene.ClosePopup( "RibbonPopup" );
	}

	public void OnLeavePopup() { }

	// level에 설정에 따라 필요한 미션 세팅
	void ArrangeMission(Level level)
	{
		Debugger.Assert( level != null , "RibbonPopupHandler.ArrangeMission : Level is null." );

		int missionCount = 0;

		
		if( level.isClearShadedGame )
			SetMissionInfo(ref missionCount, 0.55f, "obstacle_bgice_01", level.ShadeCount.ToString());

		if( level.isClearChocolateGame )
			SetMissionInfo(ref missionCount, 0.7f, "obstacle_snowman", level.SnowmanCount.ToString());

		if( level.isClearBlockerGame )
		{
			for( int i = 0 ; i < level.blockers.Length ; i++ )
			{
				if( level.blockers[i] <= 0 )
					continue;
				SetMissionInfo( ref missionCount, 0.7f, MissionHelper.GetBlockerSpriteName( (BLOCKER_TYPE)i ), level.blockers[i].ToString() );
			}
		}

		if( level.isClearCageGame )
			SetMissionInfo(ref missionCount, 0.55f, "wire_cage", level.CageCount.ToString());
		
		if( level.isClearSnowGame )
			SetMissionInfo(ref missionCount, 0.7f, "obstacle_snow_01", level.numberOfSnow.ToString());
		
		if( level.isClearIcingGame )
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_gum", level.IcingCount.ToString());
		
		if( level.isClearTimeBombGame )
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_tb", level.TimeBombCount.ToString());

		if( level.isClearMysteryGame )
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_mhat", level.MysteryCount.ToString());
		
		if( level.isGetTypesGame )
		{
			for( int i = 0 ; i < level.numToGet.Length ; i++ )
			{
				if( level.numToGet[i] <= 0 )
					continue;
				SetMissionInfo( ref missionCount, 0.7f, MissionHelper.GetJewelSpriteName(i), level.numToGet[i].ToString() );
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
					0.7f, 
					MissionHelper.GetTreasureSpriteName( (TREASURE_TYPE)i ), 
					level.treasures[i].ToString() );
			}
		}

		if( level.isSpecialJewelGame )
		{
			float reductionFactor;
			for( int i = 0 ; i < level.specialJewels.Length ; i++ )
			{
				if( level.specialJewels[i] <= 0 )
					continue;

				if ( i == (int)SJ_COMBINE_TYPE.WHEEL )
					reductionFactor = 0.7f;
				else
					reductionFactor = 0.85f;
				SetMissionInfo( 
					ref missionCount, 
					reductionFactor, 
					MissionHelper.GetSpecialJewelSpriteName( (SJ_COMBINE_TYPE)i ),
					level.specialJewels[i].ToString() );
			}
		}

		if( level.isPenguinGame )
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_marsh", level.numberOfPenguin.ToString());

		if( level.isYetiGame )
			SetMissionInfo(ref missionCount, 0.7f, "mission_yeti", level.yetiHealth.ToString());

		if( level.isClearCakeGame )
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_icecreamcake", level.CakeCount.ToString());

		if( level.isClearChameleonGame )
			SetMissionInfo(ref missionCount, 0.85f, "icon_goal_ch", level.numberOfChameleon.ToString());

		if( level.isClearPieGame )
		{
			// Only the count of nonzero entries matters, so these six defaults give 6, as do the
			// 20s in PlayReadyPopupHandler. The easy table applies in WeekdaysQuestScene after
			// more than one quest failure, or in WorldScene after more than four straight failures
			// or a clear, falling back to the normal table.
			List<int> colorList = new List<int>{ 100,100,100,100,100,100 };

			// 전역으로 실패회수가 5회 이상이거나, 클리어했을 때 
			if( (Scene.CurrentSceneName() == "WeekdaysQuestScene" && QuestHelper.GetWeekdaysQuestFailCount() > 1) 
			 || (Scene.CurrentSceneName() == "WorldScene" && (level.StraightFailCount > 4 || level.record.Cleared ) ) )
			{
				if( level.easyProbability != null )
					colorList = new List<int>( level.easyProbability );
				else if( level.normalProbability != null )
					colorList = new List<int>( level.normalProbability );
			}
			else
			{
				if ( level.normalProbability != null )
					colorList = new List<int>( level.normalProbability );
			}

			// 컬러가 0인 곳은 갯수에서 제외시켜준다
			for( int i = 0; i < colorList.Count; i++ )
			{
				// i is decremented after each removal so the element shifted into this index is
				// also tested; [100, 0, 100, 100, 100, 100] keeps five entries and picks
				// icon_goal_colorpie5.
				if( colorList[i] == 0 )
				{
					colorList.RemoveAt( i );
					i--;
				}
			}
			
			Debugger.Assert( colorList.Count >= 5, "colorpie error - lv : " + level.GlobalIndex );
			// "icon_goal_colorpie" title 5~6 내 conut개수에 맞는 스트라이트로 변경
			SetMissionInfo( ref missionCount, 0.85f, "icon_goal_colorpie" + colorList.Count, level.numberOfPie.ToString() );
		}

		// 공통 미션중 세팅된 미션들에 대한 위치 설정
		MissionHelper.SetMissionPosition(missions, missionCount, 1.8f);
	}

	// 미션 정보 세팅
	void SetMissionInfo(ref int missionCount, float scale, string spriteName, string missionText)
	{
		// Unlike the play-ready version, the scale is set on the tk2dSprite itself rather than on
		// its transform; missionCount is advanced so it stays equal to the number of filled slots.
		missionIcons[missionCount].scale = Vector3.one * scale;
		missionIcons[missionCount].spriteName = spriteName;
		missionTexts[missionCount].text = missionText;
		missionTexts[missionCount].Commit();
		missionCount++;
	}

	public void OnClick( tk2dUIItem item )
	{
		// Tweens are looked up by this object's instance ID, and any running ones jump to their
		// end state, so a tap skips the animation.
		if( DOTween.IsTweening( gameObject.GetInstanceID() ) )
			DOTween.Complete( gameObject.GetInstanceID() );
	}
}
