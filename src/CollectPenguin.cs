/*
 * Block that keeps TotalCount equal to the number of enabled instances by counting up on enable
 * and down on disable.
 */
using UnityEngine;

//======================================================================================================================
public class CollectPenguin : Block
{
	public static int TotalCount
	{
		get;
		private set;
	}

	#region CollectPenguin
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
