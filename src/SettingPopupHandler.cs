/*
 * Settings popup that mirrors the daily alarm, sound effect and music switches. On entry each
 * toggle is loaded from its stored setting, and each toggle handler writes the new state back at
 * once, so there is no separate apply step. It also opens the how-to-play popup and the native
 * feedback call.
 */
using UnityEngine;

public class SettingPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	#region public instance method

	void Awake() {
		Director.InspectPublicField (this);	
	}
	
	public void DoDataExchange() {
	}
	
	public void OnEnterPopup(object param) {
		// Toggles are synced from the stored values every time the popup opens, because the
		// handlers only push changes outward and never read them back.
		dailyToggle.IsOn = JPMAlarm.HasReceiveDaily;
		sfx.IsOn = BMSoundHelper.EnableSFX;
		bgm.IsOn = BMSoundHelper.EnableBGM;

		BMSoundHelper.Play("popup", false, 1f);
	}
    
    public void OnLeavePopup() {
		BMSoundHelper.Play("popup", false, 1f);
	}
    
    #endregion

	#region private instance method

    private void OnEscape()
    {			
		Scene.ClosePopup("SettingPopup", null);
    }

	private void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click", false, 1f);
		Scene.ClosePopup("SettingPopup", null);
    }

	private void OnToggleDaily(tk2dUIToggleButton toggleButton) {
		JPMAlarm.HasReceiveDaily = toggleButton.IsOn;
		// The stored flag and the alarm registration are changed together, so the saved choice and
		// the scheduled daily alarm stay in step.
		if(toggleButton.IsOn)
			JPMAlarm.RegisterDaily();
		else
			JPMAlarm.UnregisterDaily();
		BMSoundHelper.Play ("button_click");
	}

	private void OnToggleSFX(tk2dUIToggleButton toggleButton) {
		BMSoundHelper.EnableSFX = toggleButton.IsOn;
		BMSoundHelper.Play ("button_click");
	}
	
	private void OnToggleBGM(tk2dUIToggleButton toggleButton) {
		BMSoundHelper.Play ("button_click");
		BMSoundHelper.EnableBGM = toggleButton.IsOn;
		if(BMSoundHelper.EnableBGM)
			BMSoundHelper.PlayBGM ("intro_bgm",0,true,true);
	}
	
	private void OnClickHowToPlay(tk2dUIItem item)
	{
		BMSoundHelper.Play ("button_click");
        Scene.ShowPopup("HowToPlayPopup");
	}

	void OnClickSuppoert(tk2dUIItem item)
	{
		BMSoundHelper.Play ("button_click");
        PriveLio.NativeInterface.SendFeedback("feedback@support.example", null);
    }
	#endregion

	#region private instance variable
    public tk2dUIToggleButton dailyToggle;
	public tk2dUIToggleButton sfx;
	public tk2dUIToggleButton bgm;
	#endregion
}
