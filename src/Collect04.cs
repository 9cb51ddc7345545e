/*
 * Block whose static TotalCount follows how many instances are enabled; Collect04Piece.CanSpawn
 * reads it.
 */
using UnityEngine;

//======================================================================================================================
public class Collect04 : Block
{
	public static int TotalCount
	{
		get;
		private set;
	}

	#region Collect04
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
