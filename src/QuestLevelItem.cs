using UnityEngine;

/*
 * One of the five stages of the weekday quest's map: its level, its number (0 to 4) and its state
 * (0 locked, 1 open, 2 cleared), shown by its sprite and number. A tap on the open stage plays it.
 */
public class QuestLevelItem : MonoBehaviour
{
	public tk2dSprite	background;
	public tk2dTextMesh	number;

	public Data.Level	level;
	public int			num;
	public int			state;

	static readonly string[] STATE_SPRITES = { "btn_stage_gray", "btn_stage_red", "btn_stage_green" };

	public void UpdateItem( Data.Level level, int num, int state )
	{
		this.level	= level;
		this.num	= num;
		this.state	= state;
		background.spriteName = STATE_SPRITES[Mathf.Clamp(state, 0, STATE_SPRITES.Length - 1)];
		number.text = (num + 1).ToString();
		number.Commit();
	}

	void OnClick( tk2dUIItem item )
	{
		if( state == 1 )
			Scene.SendMessage<WeekdaysQuestSceneHandler>("OnClickLevel", this, SendMessageOptions.RequireReceiver);
	}
}
