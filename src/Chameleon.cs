/*
 * Block that swaps its sprite among a colour set and keeps a static count of enabled instances.
 * Reset restores the sprite at defaultIndex.
 */
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

//======================================================================================================================
public class Chameleon : Block
{
	public static int TotalCount
	{
		get;
		private set;
	}

	public int defaultIndex;
	public int NextIndex
	{
		get;
		set;
	}
	public Sprite[] sprites;
	private SpriteRenderer spriteRenderer;

	#region Chameleon
	private void OnEnable()
	{
		TotalCount++;

		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
	}

	private void OnDisable()
	{
		TotalCount--;
	}

	public override void Reset()
	{
		base.Reset();

		ChangeColor(defaultIndex);
	}

	/// <summary>
	/// index must fall within sprites. The renderer is cached in OnEnable, so the object must have
	/// been enabled once before this runs.
	/// </summary>
	public void ChangeColor(int index)
	{
		spriteRenderer.sprite = sprites[index];
	}
	#endregion
}
