/*
 * Block that keeps TotalCount equal to the number of enabled instances by counting up on enable
 * and down on disable.
 */
using Holoville.HOTween;
using UnityEngine;

//======================================================================================================================
public class ChocolateCaramel : Block
{
	public static int TotalCount
	{
		get;
		private set;
	}

	#region ChocolateCaramel
	private void OnEnable()
	{
		TotalCount++;
	}

	private void OnDisable()
	{
		TotalCount--;
	}
	#endregion
}
