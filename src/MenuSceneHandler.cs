/*
 * Implements the handler and scene interfaces with empty bodies; its only behavior is logging when
 * OnClickStart is called.
 */
using UnityEngine;

public class MenuSceneHandler : MonoBehaviour, IHandlerBase, IGameScene  
{
	public MenuSceneHandler() {}
	
	#region Interface of IHandlerBase
	public void DoDataExchange()
	{

	}
	#endregion
	
	#region Interface of IGameScene
	public void OnEnterScene(object param)
	{
	}
	
	public void OnLeaveScene()
	{

	}
	#endregion
	
	#region Event functions
	public void OnClickStart()
	{
		Debug.Log("Start!!!");
	}
	#endregion
}
