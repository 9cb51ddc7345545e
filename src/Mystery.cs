/*
 * Counts enabled Mystery blocks and broadcasts the new total on each enable and disable.
 */
using UnityEngine;

public class Mystery : Block 
{
	public static int TotalCount { get; private set; } 
	
	void OnEnable()
	{
		TotalCount++;
		
		JMFRelay.FireOnChangeRemainMystery(TotalCount);
	}
	
	void OnDisable()
	{	
		TotalCount--;
		
		JMFRelay.FireOnChangeRemainMystery(TotalCount);
	}
}
