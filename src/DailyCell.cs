using UnityEngine;

/*
 * A cell of the daily popup: a hidden reward (kind and count) that shows once it is opened; the
 * cell the player picked is marked.
 */
public class DailyCell : MonoBehaviour
{
	public tk2dSprite	icon;
	public tk2dTextMesh	count;
	public GameObject	cover;
	public GameObject	selected;

	public DAILY_ITEM_TYPE	Type { get; private set; }
	public int				RewardCount { get; private set; }

	public bool IsOpened
	{
		get { return !cover.activeSelf; }
		set { cover.SetActive(!value); }
	}

	public void Reset( DAILY_ITEM_TYPE type, int rewardCount )
	{
		Type = type;
		RewardCount = rewardCount;
		icon.spriteName = "daily_" + type.ToString().ToLower();
		count.text = rewardCount.ToString();
		count.Commit();
		IsOpened = false;
		selected.SetActive(false);
	}

	public void SelectedCell()
	{
		selected.SetActive(true);
	}
}
