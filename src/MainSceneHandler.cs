/*
 * Runs the main scene. On entering, it starts the intro music if it isn't already playing, hides
 * the data-set label and fills it with the current postfix. The start click opens the world map
 * when the first level is cleared, and otherwise goes straight into that level. The label click
 * switches the data set between "A" and "B", then reloads the data and re-initializes it.
 */
using UnityEngine;

public class MainSceneHandler : MonoBehaviour, IHandlerBase, IGameScene  
{
	public tk2dTextMesh	dataSelector;
	
	public MainSceneHandler() {}

	void Awake()
	{
		Director.InspectPublicField(this);		
	}
	// Update is called once per frame
	void Update () 
	{
	}
	
	#region Interface of IHandlerBase
	public void DoDataExchange()
	{

	}
	#endregion
	
	#region Interface of IGameScene
	public void OnEnterScene(object param)
	{
		// The IsPlaying check lets the scene be entered again without restarting a track that is
		// already running.
		if( BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying("intro_bgm") ) {
			BMSoundHelper.PlayBGM("intro_bgm", 0, true, true);
		}

		dataSelector.gameObject.SetActive (false);

		dataSelector.text = string.Format ("Data Set : {0}", DataContainer<Data.Root>.GetPostfix());
		dataSelector.Commit ();

		Debug.Log("Awake Time : " + Time.realtimeSinceStartup);
	}
	
	public void OnLeaveScene()
	{

	}
	#endregion
	
	#region Event functions

	/// <summary>
	/// Escape plays the click sound and then opens the "QuitPopup" popup.
	/// </summary>
	void OnEscape()
	{
		BMSoundHelper.Play("button_click", false);
		Scene.ShowPopup("QuitPopup");	
	}

	/// <summary>
	/// The route depends only on the first level of the first episode of the first theme. Once it
	/// is cleared, WorldScene gets a dictionary whose "moveType" is "NONE". Otherwise PlayScene
	/// receives that level object itself as its parameter.
	/// </summary>
	void OnClickStart(tk2dUIItem item)
	{
		// 처음한게 아니면 월드맵
		if( DataContainer<Data.Root>.Data.themes[0].episodes[0].levels[0].record.Cleared == true )
		{
			var args = new System.Collections.Generic.Dictionary<string, object>();
			args.Add("moveType", "NONE");
			Scene.ChangeTo("WorldScene", args);
		}
		// 처음하는거면 플레이 씬으로
		else
		{
			Scene.ChangeTo("PlayScene", DataContainer<Data.Root>.Data.themes[0].episodes[0].levels[0]);
		}

		BMSoundHelper.Play("ice_crush_click", false, 1f);
	}

	/// <summary>
	/// Only "A" and "B" are toggled, and any other postfix is kept as it is. Reload must run before
	/// Initialize so that the freshly loaded root is the one initialized. The label is then rebuilt
	/// from the postfix read back.
	/// </summary>
	void OnClickDataSelector(tk2dUIItem item)
	{
		if(DataContainer<Data.Root>.GetPostfix() == "A")
		{
			DataContainer<Data.Root>.SetPostfix("B");
		}
		else if(DataContainer<Data.Root>.GetPostfix() == "B")
		{
			DataContainer<Data.Root>.SetPostfix("A");
		}
		DataContainer<Data.Root>.Reload ();
		DataContainer<Data.Root>.Data.Initialize ();
		dataSelector.text = string.Format ("Data Set : {0}", DataContainer<Data.Root>.GetPostfix());
		dataSelector.Commit ();
	}
	#endregion
}
