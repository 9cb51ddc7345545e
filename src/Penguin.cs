/*
 * Keeps a static count of enabled penguin blocks.
 */
using UnityEngine;

public class Penguin : Block
{
	public static int TotalCount { get; private set; }

	void OnEnable()
	{
		TotalCount++;
	}

	void OnDisable()
	{
		TotalCount--;
	}

}
