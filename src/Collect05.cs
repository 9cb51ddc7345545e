/*
 * Block whose static TotalCount follows how many instances are enabled; Collect05Piece.CanSpawn
 * reads it.
 */
using UnityEngine;

//======================================================================================================================
public class Collect05 : Block
{
	public static int TotalCount
	{
		get;
		private set;
	}

	#region Collect05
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
