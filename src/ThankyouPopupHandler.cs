/*
 * Thank-you popup that credits 30 coin to the wallet with source "rate" and saves each time it
 * opens; OK or escape only closes it.
 */
using UnityEngine;

public class ThankyouPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	#region public instance method

	void Awake() {
		Director.InspectPublicField (this);	
	}
	
	public void DoDataExchange() {
	}
	
	public void OnEnterPopup(object param) {
        BMSoundHelper.Play("popup", false, 1f);

		// The grant sits in OnEnterPopup, so opening the popup again grants again.
		PriveLio.Wallet.Gain("coin", 30, "rate");
		PriveLio.Wallet.Save();
	}
     
	public void OnLeavePopup() {

	}

	#endregion

	#region private instance method

	void OnEscape() {
		Scene.ClosePopup("ThankyouPopup", null);
    }

	void OnClickOK(tk2dUIItem item) {
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup("ThankyouPopup", null);
	}
	#endregion
}
