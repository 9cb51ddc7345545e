/*
 * Maps goal enums and colour indices to sprite names. Unknown values raise an assertion and return
 * an empty string, and Mission uses that empty string to hide an icon. SetMissionPosition centres
 * the filled goal slots in a row and hides the rest.
 */
using UnityEngine; 

public static class MissionHelper
{
	public static string GetBlockerSpriteName(BLOCKER_TYPE type)
	{
		string ret = string.Empty;
		
		switch(type)
		{
		case BLOCKER_TYPE.SPIRALSNOW:
			ret = "spiralsnow";
			break;			
		case BLOCKER_TYPE.JOLLYFISH:
			ret = "jollyfish1";
			break;
		case BLOCKER_TYPE.CHOCOLATE_CARAMEL:
			ret = "chocolate_caramel";
			break;
		default:
			PriveLio.Diagnostics.Debugger.Assert(false, "MissionHelper.GetBlockerSpriteName : BLOCKER_TYPE is " + type);
			break;
		}
		
		return ret;
	}
	
	public static string GetTreasureSpriteName(TREASURE_TYPE type)
	{
		string ret = string.Empty;
		
		switch(type)
		{
		case TREASURE_TYPE.ICE_POP:
			ret = "collect001";
			break;			
		case TREASURE_TYPE.ICECREAM_CONE:
			ret = "collect002";
			break;
		case TREASURE_TYPE.COLLECT_PENGUIN:
			ret = "collect003";
			break;			
		case TREASURE_TYPE.COLLECT04:
			ret = "collect004";
			break;
		case TREASURE_TYPE.COLLECT05:
			ret = "collect005";
			break;
		default:
			PriveLio.Diagnostics.Debugger.Assert(false, "MissionHelper.GetTreasureSpriteName : TREASURE_TYPE is " + type);
			break;
		}
		
		return ret;
	}
	
	/// <summary>
	/// The indices 0 to 5 follow the same colour order as GetStringColor.
	/// </summary>
	public static string GetJewelSpriteName(int index)
	{
		string ret = string.Empty;
		
		switch(index)
		{
		case 0:
			ret = "block_red";
			break;			
		case 1:
			ret = "block_yellow";
			break;
		case 2:
			ret = "block_green";
			break;			
		case 3:
			ret = "block_blue";
			break;
		case 4:
			ret = "block_purple";
			break;			
		case 5:
			ret = "block_orange";
			break;
		default:
			PriveLio.Diagnostics.Debugger.Assert(false, "MissionHelper.GetJewelSpriteName : index is " + index);
			break;
		}
		
		return ret;
	}
	
	/// <summary>
	/// For L, no piece definition gives the generic goal icon. A HorizontalPiece gives "h_" and any
	/// other piece gives "v_", each followed by the colour; for example HorizontalPiece with colour
	/// 2 gives "h_green". B and X use the coloured sprite only when colorIndex is 0 or more. The
	/// remaining types always map to one fixed icon.
	/// </summary>
	public static string GetSpecialJewelSpriteName(SJ_COMBINE_TYPE type, 
	                                               PieceDefinition pd = null, int colorIndex = -1)
	{
		string ret = string.Empty;
		
		switch(type)
		{
		case SJ_COMBINE_TYPE.L:
			if( pd == null )
			{
				ret = "icon_goal_l";
			}
			else if( pd is HorizontalPiece )
			{
				// icon_goal_h_red.png
				ret = "h_" + GetStringColor(colorIndex);
			}
			else
			{
				// When colorIndex keeps its default of -1, GetStringColor asserts and returns
				// empty, leaving only the prefix.
				ret = "v_" + GetStringColor(colorIndex);
			}
			break;			
		case SJ_COMBINE_TYPE.LL:
			ret = "icon_goal_l2";
			break;
		case SJ_COMBINE_TYPE.LB:
			ret = "icon_goal_dia_l";
			break;			
		case SJ_COMBINE_TYPE.LR:
			ret = "icon_goal_l_rb";
			break;
		case SJ_COMBINE_TYPE.B:
			// icon_goal_dia
			// bomb_red
			if( colorIndex >= 0 )
			{
				ret = "bomb_" + GetStringColor(colorIndex);
			}
			else
			{
				ret = "icon_goal_dia";	
			}
			break;			
		case SJ_COMBINE_TYPE.BB:
			ret = "icon_goal_dia2";
			break;
		case SJ_COMBINE_TYPE.BR:
			ret = "icon_goal_dia_rb";
			break;			
		case SJ_COMBINE_TYPE.R:
			ret = "block_rainbow00";
			break;
		case SJ_COMBINE_TYPE.RR:
			ret = "icon_goal_rb_rb";
			break;			
		case SJ_COMBINE_TYPE.X:
			if( colorIndex >= 0 )
			{
				ret = "x_" + GetStringColor(colorIndex);
			}
			else
			{
				ret = "icon_goal_x";
			}
			break;
		case SJ_COMBINE_TYPE.LX:
			ret = "icon_goal_l_x";
			break;			
		case SJ_COMBINE_TYPE.BX:
			ret = "icon_goal_dia_x";
			break;
		case SJ_COMBINE_TYPE.RX:
			ret = "icon_goal_x_rb";
			break;			
		case SJ_COMBINE_TYPE.XX:
			ret = "icon_goal_x2";
			break;
		default:
			PriveLio.Diagnostics.Debugger.Assert(false, "MissionHelper.GetSpecialJewelSpriteName : SJ_COMBINE_TYPE is " + type);
			break;
		}
		
		return ret;
	}
	
	public static string GetStringColor(int colorIndex)
	{
		string ret = string.Empty;
		
		switch(colorIndex)
		{
		case 0:
			ret = "red";
			break;			
		case 1:
			ret = "yellow";
			break;
		case 2:
			ret = "green";
			break;			
		case 3:
			ret = "blue";
			break;
		case 4:
			ret = "purple";
			break;			
		case 5:
			ret = "orange";
			break;
		default:
			PriveLio.Diagnostics.Debugger.Assert(false, "MissionHelper.GetStringColor : colorIndex is " + colorIndex);
			break;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Centres the first missionCount slots around x = 0, spaced by interval, and deactivates the
	/// rest; a count of 0 hides every slot. Example with interval 1.11: 3 slots sit at -1.11, 0 and
	/// 1.11, and 4 slots start at -1.665 and step to 1.665.
	/// </summary>
	public static void SetMissionPosition(GameObject[] missions, int missionCount, float interval)
	{
		Vector3 pos = new Vector3(-interval*0.5f*(missionCount-1), 0f, 0f);
		for(int i=0, end=missions.Length; i<end; ++i)
		{
			if( i < missionCount )
			{
				missions[i].transform.localPosition = pos;
				missions[i].SetActive(true);
				pos.x += interval;
			}
			else
			{
				missions[i].SetActive(false);
			}
		}
	}
}
