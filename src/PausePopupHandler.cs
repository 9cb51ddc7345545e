/*
 * The in-game pause menu. On entry the SFX and BGM toggles are set from the current sound
 * settings. Resume, restart and quit close the menu with a PAUSE_RESULT for the caller to act on,
 * and escape counts as resume. Help opens HowToPlayPopup without closing the pause menu.
 */
using UnityEngine;

using Data;
using Root = DataContainer<Data.Root>;

public class PausePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    public tk2dUIToggleButton sfx;
    public tk2dUIToggleButton bgm;

	void Awake()
	{
        Director.InspectPublicField(this);
	}
#region IHandlerBase Members
	public void DoDataExchange()
	{
	}
#endregion

#region IPopupWnd Members
    public void OnEnterPopup( object param ) 
    {
        // The toggles are synced on each entry so they match settings changed elsewhere.
        sfx.IsOn = BMSoundHelper.EnableSFX;
        bgm.IsOn = BMSoundHelper.EnableBGM;

        BMSoundHelper.Play( "popup" );
    }

    public void OnLeavePopup() 
	{
    }
#endregion

#region Event Handler
	private void OnEscape()
	{
		// Same result as the resume button, but no click sound.
		Scene.ClosePopup("PausePopup", PAUSE_RESULT.RESUME);
	}

	private void OnClickResume(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("PausePopup", PAUSE_RESULT.RESUME);
	}
	
	private void OnClickRestart(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("PausePopup", PAUSE_RESULT.RESTART);
	}
	
    private void OnClickHelp(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
        // Shown with ShowPopup while the pause menu stays open underneath.
        Scene.ShowPopup("HowToPlayPopup");
    }

	private void OnClickQuit(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("PausePopup", PAUSE_RESULT.QUIT);
	}
    
    void OnToggleSFX( tk2dUIToggleButton toggleButton ) 
    {
        // Here the setting is assigned before the click plays; in OnToggleBGM the click plays
        // first.
        BMSoundHelper.EnableSFX = toggleButton.IsOn;
        BMSoundHelper.Play( "button_click" );
    }

    void OnToggleBGM( tk2dUIToggleButton toggleButton ) 
    {
		BMSoundHelper.Play("button_click");
        BMSoundHelper.EnableBGM = toggleButton.IsOn;
        
        // Turning BGM on also starts the "play_bgm" track; turning it off only changes the flag
        // here.
        if (BMSoundHelper.EnableBGM)
        {
            BMSoundHelper.PlayBGM("play_bgm");
        }
    }
#endregion
}
