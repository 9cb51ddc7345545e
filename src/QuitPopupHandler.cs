/*
 * Quit-confirmation popup: close and escape dismiss it through Scene.ClosePopup with no result,
 * and OnClickQuit plays the click sound and asks the native layer to quit the application.
 */
using UnityEngine;
using PriveLio;

public class QuitPopupHandler : MonoBehaviour, 
								IHandlerBase, 
								IPopupWnd
{
	[SerializeField]
	private	Camera		cam;

	[SerializeField]
	private	GameObject	curtain;

	public void DoDataExchange() {}

	public void OnEnterPopup( object param ) { }

	public void OnLeavePopup() { }

	void OnClickClose( tk2dUIItem item )
	{
		BMSoundHelper.Play( "button_click" );

		Scene.ClosePopup( "QuitPopup", null );
	}

	void OnClickQuit()
	{
		BMSoundHelper.Play( "button_click" );

		PriveLio.NativeInterface.ApplicationQuit();
	}

	void OnEscape()
	{
		Scene.ClosePopup("QuitPopup", null);
	}
}
