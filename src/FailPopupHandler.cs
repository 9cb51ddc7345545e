/*
 * Shown when a level fails. OnEnterPopup takes a FailInfo, writes its level number into the title
 * and plays the game-over and popup sounds. Escape and the level button close with
 * FAIL_RESULT.CLOSE, and replay closes with FAIL_RESULT.REPLAY, so the caller decides what happens
 * next.
 */
using UnityEngine;
using Holoville.HOTween;

public class FailPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	public Camera cam;
	public tk2dTextMesh title;

	private Sequence seq;
	private FailInfo info;

	void Awake() {
		Director.InspectPublicField(this);
	}

#region IHandlerBase Members
	public void DoDataExchange() {
	}
#endregion

#region IPopupWnd Members
	public void OnEnterPopup(object param) {
		this.info = (FailInfo)param;

		// A GlobalIndex of 12 gives "Level 12".
		title.text = string.Format("Level {0}", this.info.level.GlobalIndex);
		title.Commit();

		BMSoundHelper.Play("gameover");
		BMSoundHelper.Play("popup");
	}

	public void OnLeavePopup() {
	}
#endregion

#region GUI Event Hander
	private void OnEscape() {
		// Same result as the level button, but no click sound.
		Scene.ClosePopup("FailPopup", FAIL_RESULT.CLOSE);
	}

	private void OnClickLevel(tk2dUIItem item) {
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("FailPopup", FAIL_RESULT.CLOSE);
	}

	private void OnClickReplay(tk2dUIItem item) {
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("FailPopup", FAIL_RESULT.REPLAY);
	}
#endregion
}
