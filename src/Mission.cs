/*
 * Shows the current level's goals in up to four slots. Each slot has an icon, a remaining-count
 * label and a completion mark. UpdateMission drops its earlier event handlers, clears targetMode,
 * walks the level's goal flags in a fixed order, fills a slot for each goal, subscribes the
 * matching JMFRelay event and then lays the slots out. The relay handlers turn each event into a
 * mode key. SetMissionItem finds that key's slot through targetMode and refreshes it.
 * ChangeTargetName lets callers look slots up by item names.
 */
using UnityEngine; 
using System.Collections.Generic; 
using Holoville.HOTween;

public class Mission : MonoBehaviour 
{
	/// <summary>
	/// Slot objects, each needing children named "Icon", "Count" and "CompleteIcon". The array must
	/// hold as many entries as slots get filled, which is at most MAX_COUNT.
	/// </summary>
	public GameObject[]					multiTargets;
	/// <summary>
	/// One mode key per filled slot, kept in slot order, so targetMode[i] names multiTargets[i].
	/// Keys look like "ICE", "JEWEL_2" or "BLOCKER_" followed by an enum name.
	/// </summary>
	public List<string> 				targetMode = new List<string>();

	private const int					MAX_COUNT = 4;

	public Mission()
	{

	}

	/// <summary>
	/// DeleteEvent runs first, so calling this again does not leave this object's handlers attached
	/// twice. The blocks are checked in a fixed order, so goal types that come earlier take the
	/// slots first when more than four goals are set.
	/// </summary>
	public void UpdateMission()
	{
		DeleteEvent();
		targetMode.Clear();
		
		int count = 0;
		
		if( JMFUtils.GM.CurrentLevel.isClearShadedGame )
		{
			// Each guard checks the count before the block adds anything, because an earlier loop
			// may already have filled the last slot.
			if( count >= MAX_COUNT ) goto layout;
			SetTargetInfo(ref count, "ICE", "obstacle_bgice_01", JMFUtils.GM.ShadedCount, 0.55f);
			JMFRelay.OnChangeRemainShadeForDisplay += OnChangeRemainShade;
		}

		if( JMFUtils.GM.CurrentLevel.isClearChocolateGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			SetTargetInfo(ref count, "SNOWMAN", "obstacle_snowman", SnowmanPanel.TotalCount, 0.7f);
			JMFRelay.OnChangeRemainSnowman += OnChangeRemainSnowman;
		}

		if( JMFUtils.GM.CurrentLevel.isClearBlockerGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			// Blocker가 여러개일때
			for(int i=0; i<JMFUtils.GM.CurrentLevel.blockers.Length; ++i)
			{
				// Entries of zero or below are skipped. The array index, not the slot index, gives
				// the blocker type. Example: blockers {0, 3, 5} fills two slots, using the enum
				// names of indices 1 and 2 with counts 3 and 5.
				if( JMFUtils.GM.CurrentLevel.blockers[i] <= 0 )
					continue;
				
				SetTargetInfo(ref count, "BLOCKER_"+(BLOCKER_TYPE)i, 
					              MissionHelper.GetBlockerSpriteName((BLOCKER_TYPE)i), 
					              JMFUtils.GM.CurrentLevel.blockers[i], 0.7f);
				
				// One goal type can fill several slots, so the cap is checked again after each
				// entry.
				if( count >= MAX_COUNT )
					break;
			}
			
			// The handler is added only while the event has no handlers at all. DeleteEvent has
			// already removed this object's own handler.
			if( JMFRelay.OnCollectBlockerForDisplay == null )
				JMFRelay.OnCollectBlockerForDisplay += OnCollectBlockerForDisplay;
		}
		
		if( JMFUtils.GM.CurrentLevel.isClearCageGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			SetTargetInfo(ref count, "CAGE", "wire_cage", 
			              CagePanel.TotalCount, 0.55f);
			JMFRelay.OnChangeRemainCage += OnChangeRemainCage;
		}

		if( JMFUtils.GM.CurrentLevel.isClearSnowGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			SetTargetInfo(ref count, "SNOW", "obstacle_snow_01", JMFUtils.GM.CurrentLevel.numberOfSnow, 0.7f);
			JMFRelay.OnChangeRemainSnow += OnChangeRemainSnow;
		}

		if( JMFUtils.GM.CurrentLevel.isClearIcingGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			SetTargetInfo(ref count, "ICING", "icon_goal_gum", 
			              ColorIcingPanel.TotalCount, 0.85f);
			JMFRelay.OnChangeRemainIcing += OnChangeRemainIcing;
		}

		if( JMFUtils.GM.CurrentLevel.isClearTimeBombGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			SetTargetInfo(ref count, "TIMEBOMB", "icon_goal_tb", 
			              TimeBomb.TotalCount, 0.85f);
			JMFRelay.OnChangeRemainTimeBomb += OnChangeRemainTimeBomb;
		}

		if( JMFUtils.GM.CurrentLevel.isClearMysteryGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			SetTargetInfo(ref count, "MYSTERY", "icon_goal_mhat", 
			              Mystery.TotalCount, 0.85f);
			JMFRelay.OnChangeRemainMystery += OnChangeRemainMystery;
		}

		if( JMFUtils.GM.CurrentLevel.isGetTypesGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			// 젤리가 여러개일때
			int jewelMissionCount = 0;
			for(int i=0; i<JMFUtils.GM.CurrentLevel.numToGet.Length; ++i)
			{
				if( JMFUtils.GM.CurrentLevel.numToGet[i] <= 0 )
					continue;
				
				// Index i is also the colour index, so GetJewelSpriteName(i) picks that colour's
				// block sprite.
				SetTargetInfo(ref count, "JEWEL_"+i, 
				              MissionHelper.GetJewelSpriteName(i), 
				              JMFUtils.GM.CurrentLevel.numToGet[i], 0.7f);
				jewelMissionCount++;
				
				if( count >= MAX_COUNT )
					break;
			}

			if( jewelMissionCount > 0 )
			{
				JMFRelay.OnCollectJewel += OnCollectJewel;
			}
		}

		if( JMFUtils.GM.CurrentLevel.isTreasureGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			// Treasure가 여러개일때
			for(int i=0; i<JMFUtils.GM.CurrentLevel.treasures.Length; ++i)
			{
				// Same skipping rule as for blockers. The key "INGREDIENT_"+enum name matches what
				// ChangeTargetName produces, for example "IcePop" giving "INGREDIENT_ICE_POP".
				if( JMFUtils.GM.CurrentLevel.treasures[i] <= 0 )
					continue;
				
				SetTargetInfo(ref count, "INGREDIENT_"+(TREASURE_TYPE)i, 
					              MissionHelper.GetTreasureSpriteName((TREASURE_TYPE)i), 
					              JMFUtils.GM.CurrentLevel.treasures[i], 0.7f);
				
				if( count >= MAX_COUNT )
					break;
			}
			
			// As with blockers, the handler is added only while the event is empty.
			if( JMFRelay.OnCollectTreasureForDisplay == null )
				JMFRelay.OnCollectTreasureForDisplay += OnCollectTreasureForDisplay;
		}

		if( JMFUtils.GM.CurrentLevel.isSpecialJewelGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			// specialJewelCount controls the subscription below. The inner braces only scope
			// iconSize.
			int specialJewelCount = 0;
			{
				float iconSize;
				for(int i=0; i<JMFUtils.GM.CurrentLevel.specialJewels.Length; ++i)
				{
					if( JMFUtils.GM.CurrentLevel.specialJewels[i] <= 0 )
						continue;
					
					// The L combination uses a smaller icon, 0.7, while every other type uses
					// 0.85.
					if( (SJ_COMBINE_TYPE)i == SJ_COMBINE_TYPE.L )
						iconSize = 0.7f;
					else
						iconSize = 0.85f;
					
					specialJewelCount++;
					
					SetTargetInfo(ref count, "SPECIAL_JEWEL_"+(SJ_COMBINE_TYPE)i, 
					              MissionHelper.GetSpecialJewelSpriteName((SJ_COMBINE_TYPE)i), 
					              JMFUtils.GM.CurrentLevel.specialJewels[i], iconSize);
					
					if( count >= MAX_COUNT )
						break;
				}
			}
			if( specialJewelCount > 0 )
			{
				JMFRelay.OnCollectSpecialJewel += OnCollectSpecialJewel;
			}
		}

		if( JMFUtils.GM.CurrentLevel.isPenguinGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			SetTargetInfo(ref count, "PENGUIN", "icon_goal_marsh", 
			              JMFUtils.GM.CurrentLevel.numberOfPenguin, 0.85f);
			JMFRelay.OnChangeRemainPenguinForDisplay += OnChangeRemainPenguinForDisplay;
		}

		if( JMFUtils.GM.CurrentLevel.isYetiGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			SetTargetInfo(ref count, "YETI", "mission_yeti", 
			              JMFUtils.GM.YetiHealth, 0.7f);
			JMFRelay.OnChangeYetiHealth += OnChangeYetiHealth;
		}

		if( JMFUtils.GM.CurrentLevel.isClearCakeGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			SetTargetInfo(ref count, "CAKE", "icon_goal_icecreamcake", 
			              JMFUtils.GM.CakeCount, 0.85f);
			JMFRelay.OnChangeRemainCake += OnChangeRemainCake;
		}

		if( JMFUtils.GM.CurrentLevel.isClearChameleonGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			SetTargetInfo(ref count, "CHAMELEON", "icon_goal_ch", 
			              JMFUtils.GM.CurrentLevel.numberOfChameleon, 0.85f);
			JMFRelay.OnChangeRemainChameleon += OnChangeRemainChameleon;
		}

		if( JMFUtils.GM.CurrentLevel.isClearPieGame )
		{
			if( count >= MAX_COUNT ) goto layout;
			// The number of colours in play selects the icon variant; for example 5 colours gives
			// "icon_goal_colorpie5". An assertion flags fewer than 5.
			int colorCount = JMFUtils.GM.colorIndices.Count;
			PriveLio.Diagnostics.Debugger.Assert( colorCount >= 5,
			     "colorpie error - lv : " + JMFUtils.GM.CurrentLevel.GlobalIndex);

			SetTargetInfo(ref count, "PIE", "icon_goal_colorpie" + colorCount.ToString(), 
			              JMFUtils.GM.CurrentLevel.numberOfPie, 0.85f);
			JMFRelay.OnChangeRemainPie += OnChangeRemainPie;
		}

		// Once the four slots are full, the goals after them are skipped to here.
	layout:
		MissionHelper.SetMissionPosition(multiTargets, targetMode.Count, 1.11f);
	}
	
	/// <summary>
	/// Fills slot number count and advances the caller's counter through the ref parameter. The
	/// caller must keep count below multiTargets.Length. The mode key is added to targetMode in the
	/// same order as the slots, which keeps the two aligned. The completion mark is hidden again in
	/// case the slot was used before.
	/// </summary>
	public void SetTargetInfo(ref int count, string mode, string iconName, int targetCount, float iconSize)
	{
		multiTargets[count].SetActive(true);
		targetMode.Add(mode);
		
		tk2dSprite icon = multiTargets[count].transform.Find("Icon").GetComponent<tk2dSprite>();
		// The MissionHelper lookups return an empty name for unknown values, and such slots show
		// no icon.
		if( iconName != string.Empty )
		{
			icon.SetSprite(iconName);
			icon.scale = Vector3.one * iconSize;
			icon.gameObject.SetActive(true);
		}
		else
		{
			icon.gameObject.SetActive(false);
		}
		
		var label = multiTargets[count].transform.Find("Count").GetComponent<tk2dTextMesh>();
		label.text = targetCount.ToString();
		label.Commit();
		label.gameObject.SetActive(true);
		
		var completeIcon = multiTargets[count].transform.Find("CompleteIcon").gameObject;
		completeIcon.SetActive(false);
		
		count++;
	}
	
	/// <summary>
	/// True when the item name, once translated, is one of the keys currently shown.
	/// </summary>
	public bool IsContainTarget(string itemName)
	{
		string mode = ChangeTargetName(itemName);
		return targetMode.Contains(mode);
	}

	/// <summary>
	/// Translates item names into mode keys, for example "Shaded" to "ICE" and "Jollyfish1" to
	/// "BLOCKER_JOLLYFISH". Names not listed come back unchanged, so keys passed in directly still
	/// match.
	/// </summary>
	string ChangeTargetName(string itemName)
	{
		if( itemName == "Penguin" )
		{
			itemName = "PENGUIN";
		}
		else if( itemName == "IcePop" )
		{
			itemName = "INGREDIENT_ICE_POP";
		}
		else if( itemName == "IcecreamCone" )
		{
			itemName = "INGREDIENT_ICECREAM_CONE";
		}
		else if( itemName == "CollectPenguin" ) 
		{
			itemName = "INGREDIENT_COLLECT_PENGUIN";
		}
		else if( itemName == "Collect04" )
		{
			itemName = "INGREDIENT_COLLECT04";
		}
		else if( itemName == "Collect05" )
		{
			itemName = "INGREDIENT_COLLECT05";
		}
		else if( itemName == "Shaded" )
		{
			itemName = "ICE";
		}
		else if( itemName == "SpiralSnow" )
		{
			itemName = "BLOCKER_SPIRALSNOW";
		}
		else if( itemName == "Jollyfish1" )
		{
			itemName = "BLOCKER_JOLLYFISH";
		}
		else if( itemName == "ChocolateCaramel" )
		{
			itemName = "BLOCKER_CHOCOLATE_CARAMEL";
		}
		else if( itemName == "Snow" )
		{
			itemName = "SNOW";
		}
		else if( itemName == "Cage" )
		{
			itemName = "CAGE";
		}
		else if( itemName == "Icing" )
		{
			itemName = "ICING";
		}
		else if( itemName == "Cake" )
		{
			itemName = "CAKE";
		}
		
		return itemName;
	}

	/// <summary>
	/// Returns the world position of the slot's icon, or Vector3.zero when the slot has no "Icon"
	/// child. The target must be present, which IsContainTarget checks, because an absent mode
	/// gives a null object that is then dereferenced.
	/// </summary>
	public Vector3 GetTargetPosition(string itemName)
	{
		Vector3 ret = Vector3.zero;
		GameObject go = null;
		
		string mode = ChangeTargetName(itemName);
		go = GetTargetObject(mode);
		
		var icon = go.transform.Find("Icon");
		if( icon != null )
		{
			ret = icon.transform.position;
		}
		
		return ret;
	}

	/// <summary>
	/// Same precondition as GetTargetPosition: the translated mode must be in targetMode.
	/// </summary>
	public tk2dSprite GetTargetIcon(string itemName)
	{
		GameObject go = null;
		
		string mode = ChangeTargetName(itemName);
		go = GetTargetObject(mode);
		
		var icon = go.transform.Find("Icon").GetComponent<tk2dSprite>();
		
		return icon;
	}
	
	/// <summary>
	/// Removes each relay handler this class can subscribe. Removing a delegate that is not
	/// attached leaves a C# event unchanged, so calling this when nothing is subscribed is
	/// harmless.
	/// </summary>
	public void DeleteEvent()
	{
		if( JMFRelay.OnChangeRemainShadeForDisplay != null )
			JMFRelay.OnChangeRemainShadeForDisplay -= OnChangeRemainShade;

		if( JMFRelay.OnChangeRemainSnowman != null )
			JMFRelay.OnChangeRemainSnowman -= OnChangeRemainSnowman;
		
		if( JMFRelay.OnChangeRemainCage != null )
			JMFRelay.OnChangeRemainCage -= OnChangeRemainCage;
		
		if( JMFRelay.OnChangeRemainSnow != null )
			JMFRelay.OnChangeRemainSnow -= OnChangeRemainSnow;
		
		if( JMFRelay.OnChangeRemainIcing != null )
			JMFRelay.OnChangeRemainIcing -= OnChangeRemainIcing;
		
		if( JMFRelay.OnChangeRemainTimeBomb != null )
			JMFRelay.OnChangeRemainTimeBomb -= OnChangeRemainTimeBomb;
		
		if( JMFRelay.OnChangeRemainMystery != null )
			JMFRelay.OnChangeRemainMystery -= OnChangeRemainMystery;
		
		if( JMFRelay.OnChangeRemainCake != null )
			JMFRelay.OnChangeRemainCake -= OnChangeRemainCake;

		if( JMFRelay.OnChangeRemainChameleon != null )
			JMFRelay.OnChangeRemainChameleon -= OnChangeRemainChameleon;

		if( JMFRelay.OnChangeRemainPie != null )
			JMFRelay.OnChangeRemainPie -= OnChangeRemainPie;
		
		if( JMFRelay.OnCollectJewel != null )
			JMFRelay.OnCollectJewel -= OnCollectJewel;
		
		if( JMFRelay.OnCollectTreasureForDisplay != null )
			JMFRelay.OnCollectTreasureForDisplay -= OnCollectTreasureForDisplay;
		
		if( JMFRelay.OnCollectSpecialJewel != null )
			JMFRelay.OnCollectSpecialJewel -= OnCollectSpecialJewel;
		
		if( JMFRelay.OnCollectBlockerForDisplay != null )
			JMFRelay.OnCollectBlockerForDisplay -= OnCollectBlockerForDisplay;
		
		if( JMFRelay.OnChangeRemainPenguinForDisplay != null )
			JMFRelay.OnChangeRemainPenguinForDisplay -= OnChangeRemainPenguinForDisplay;
		
		if( JMFRelay.OnChangeYetiHealth != null )
			JMFRelay.OnChangeYetiHealth -= OnChangeYetiHealth;
	}
	
	#region Event from JMFRelay

	/// <summary>
	/// The shade event carries no count, so the current count is read back directly.
	/// </summary>
	void OnChangeRemainShade()
	{
		SetMissionItem("ICE", JMFUtils.GM.ShadedCount);
	}
	
	void OnChangeRemainSnowman(int snowmanCount)
	{
		SetMissionItem("SNOWMAN", snowmanCount);
	}
	
	/// <summary>
	/// The enum value's name rebuilds the same "BLOCKER_" key that UpdateMission stored.
	/// </summary>
	void OnCollectBlockerForDisplay(BLOCKER_TYPE type, int remainCount)
	{
		SetMissionItem("BLOCKER_"+type, remainCount);
	}
	
	void OnCollectTreasureForDisplay(TREASURE_TYPE type, int remainCount)
	{
		SetMissionItem("INGREDIENT_"+type, remainCount);
	}

	void OnChangeRemainCage(int cageCount)
	{
		SetMissionItem("CAGE", cageCount);
	}

	void OnChangeRemainSnow(int snowCount)
	{
		SetMissionItem("SNOW", snowCount);
	}
	
	void OnChangeRemainIcing(int icingCount)
	{
		SetMissionItem("ICING", icingCount);
	}

	void OnChangeRemainTimeBomb(int timeBombCount)
	{
		SetMissionItem("TIMEBOMB", timeBombCount);
	}
	
	void OnChangeRemainMystery(int mysteryCount)
	{
		SetMissionItem("MYSTERY", mysteryCount);
	}

	void OnChangeRemainCake(int remainCount)
	{
		SetMissionItem("CAKE", remainCount);
	}
	
	void OnChangeRemainChameleon(int remainCount)
	{
		SetMissionItem("CHAMELEON", remainCount);
	}

	void OnChangeRemainPie(int remainCount)
	{
		SetMissionItem("PIE", remainCount);
	}
	
	void OnCollectJewel(int index, int remainCount)
	{
		SetMissionItem("JEWEL_"+index, remainCount);
	}
	
	void OnCollectSpecialJewel(SJ_COMBINE_TYPE type, int remainCount)
	{
		SetMissionItem("SPECIAL_JEWEL_"+type, remainCount);
	}
	
	void OnChangeRemainPenguinForDisplay(int remainCount)
	{
		SetMissionItem("PENGUIN", remainCount);
	}
	
	void OnChangeYetiHealth(int health)
	{
		SetMissionItem("YETI", health);
	}
	#endregion

	/// <summary>
	/// Events for goals without a slot are ignored. The count is clamped so an overshoot shows 0
	/// and still counts as complete; for example -2 becomes 0. The label and the slot pulse on
	/// every update. At zero the label is hidden and the completion mark is shown and pulsed.
	/// </summary>
	void SetMissionItem(string targetName, int remainCount)
	{
		GameObject go = GetTargetObject(targetName);
		if( go == null ) return;
		
		remainCount = Mathf.Max(0, remainCount);
		
		var count = go.transform.Find("Count").GetComponent<tk2dTextMesh>();
		var icon = go.transform.Find("CompleteIcon").gameObject;
		
		count.text = remainCount.ToString();
		
		AnimateGain(count.gameObject);
		AnimateGain(go);
		
		// complete
		if( remainCount <= 0 )
		{
			icon.gameObject.SetActive(true);
			count.gameObject.SetActive(false);
			
			AnimateGain(icon.gameObject);
		}
	}

	/// <summary>
	/// Returns null when the mode is not shown, or when its index is beyond the slot array.
	/// </summary>
	GameObject GetTargetObject(string mode)
	{
		int index = GetTargetIndexByMode(mode);
		if( index == -1 ) return null;
		if( index > multiTargets.Length-1 ) return null;

		return multiTargets[index];
	}

	/// <summary>
	/// Linear search that returns the first matching index, or -1.
	/// </summary>
	int GetTargetIndexByMode(string mode)
	{
		int index = -1;

		for(int i=0; i<targetMode.Count; ++i)
		{
			if( targetMode[i] == mode )
			{
				index = i;
				break;
			}
		}

		return index;
	}
	
	
	#region Private
	
	/// <summary>
	/// True only when none of the sixteen goal flags checked in UpdateMission is set.
	/// </summary>
	bool IsBasicMode()
	{
		if( JMFUtils.GM.CurrentLevel.isClearShadedGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isClearChocolateGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isClearBlockerGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isClearCageGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isClearSnowGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isClearIcingGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isClearTimeBombGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isClearMysteryGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isGetTypesGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isTreasureGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isSpecialJewelGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isPenguinGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isYetiGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isClearCakeGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isClearChameleonGame ) return false;
		if( JMFUtils.GM.CurrentLevel.isClearPieGame ) return false;
		
		return true;
	}

	/// <summary>
	/// Tweens are identified by the object's instance ID. Completing any earlier tween first snaps
	/// it to its end before the new one starts, so rapid updates don't compound the scale. A
	/// two-loop yoyo, each pass 0.2 s, scales to 1.5 and back, which ends at the starting scale.
	/// </summary>
	Tweener AnimateGain(GameObject go)
	{
		PriveLio.Diagnostics.Debugger.Assert(go != null, "Mission.AnimateGain : go is null");
		
		HOTween.Complete(go.GetInstanceID());
		
		TweenParms param = new TweenParms()
			.Prop("localScale", Vector3.one * 1.5f)
				.IntId(go.GetInstanceID())
				.Loops(2, LoopType.Yoyo)
				.Ease(EaseType.EaseInOutQuad);
		
		return HOTween.To(go.transform, 0.2f, param);
	}	
	#endregion
}
