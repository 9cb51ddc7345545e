using UnityEngine;

public class Mystery : Block 
{
	public static int TotalCount { get; private set; } 
	
	void OnEnable()
	{
		TotalCount++;
		
		JMFRelay.onChangeRemainMystery(TotalCount);
	}
	
	void OnDisable()
	{	
		TotalCount--;
		
		JMFRelay.onChangeRemainMystery(TotalCount);
	}
}
