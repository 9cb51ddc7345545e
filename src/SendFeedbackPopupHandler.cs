/*
 * Popup that asks whether to send feedback: Yes calls the native feedback interface and closes, No
 * just closes, and each button acts once per showing.
 */
using UnityEngine;

public class SendFeedbackPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	#region public instance method

	void Awake() {
		Director.InspectPublicField (this);	
	}
	
	public void DoDataExchange() {
	}
	
	public void OnEnterPopup(object param) {
		// Both guards are cleared on every entry, so a reused popup object accepts clicks again
		// after it is reopened.
		isClickClose = false;
		isClickYes = false;
        BMSoundHelper.Play("popup", false, 1f);
	}
     
	public void OnLeavePopup() {

	}

	#endregion

	#region private instance method

	void OnEscape() {
		Scene.ClosePopup("SendFeedbackPopup", null);
    }

    private void OnClickYes(tk2dUIItem item) {
		// Repeated taps are ignored after the first one, so the feedback call runs at most once
		// per showing.
		if(isClickYes)
			return;
		isClickYes = true;
        
        PriveLio.NativeInterface.SendFeedback("feedback@support.example",null);
        
        BMSoundHelper.Play("button_click", false, 1f);
		Scene.ClosePopup("SendFeedbackPopup", null);
	}
	
	private void OnClickNO(tk2dUIItem item) {
		if(isClickClose)
			return;
		isClickClose = true;
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup("SendFeedbackPopup", null);
	}
	#endregion

	#region private instance variable
	bool isClickClose = false;
	bool isClickYes = false;	
	#endregion
}
