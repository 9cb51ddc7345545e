/*
 * Popup shown when a weekday quest level fails. It keeps the QuestLevelItem passed on entry and
 * lights the level markers up to that level. Replay closes with FAIL_RESULT.REPLAY, and the level
 * button and escape close with FAIL_RESULT.CLOSE, so the caller decides what follows.
 */
using UnityEngine;

public class WeekdaysQuestFailPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	#region public instance method

	void Awake() {
		Director.InspectPublicField (this);	
	}
	
	public void DoDataExchange() {
	}
	
	public void OnEnterPopup(object param) {
        questLevel = (QuestLevelItem)param;
        BMSoundHelper.Play("gameover", false, 1f);
		BMSoundHelper.Play("popup", false, 1f);
        SetLevelBg();
	}
     
	public void OnLeavePopup() {

	}

    private void SetLevelBg() {
        // Markers 0 through num are turned on and the rest off; with num 2 the first three of the
        // five show. levelClearBgs needs at least five entries.
        for (int i = 0; i < 5; i++) {
            if (i <= questLevel.num) {
                levelClearBgs[i].SetActive(true);
            } else {
                levelClearBgs[i].SetActive(false);
            }
        }
    }
	#endregion

	#region private instance method

	void OnEscape() {
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestFailPopup", FAIL_RESULT.CLOSE);
    }

	void OnClickLevel(tk2dUIItem item) {
        BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestFailPopup", FAIL_RESULT.CLOSE);
	}
	
	void OnClickReplay(tk2dUIItem item) {
        BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestFailPopup", FAIL_RESULT.REPLAY);
    }
    #endregion

	#region private instance variable
    public Camera cam;
    public GameObject[] levelClearBgs;
    private QuestLevelItem questLevel;
	#endregion
}
