/*
 * Shows how many more stars the player needs to open an episode. OnEnterPopup takes the Episode
 * from its param and stores it. SetRequireStarCount then subtracts the player's total stars from
 * that episode's requirement and writes the difference to the text mesh. Escape and the close
 * button both close the popup with false as the result, but escape does nothing while the scene is
 * locked.
 */
using UnityEngine;

using Data;
using PriveLio.Diagnostics;

// 스타지금하고 에피소드 상점으로 이동하기 문구 출력하는 팝업
public class EpisodePurchasePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    /// <summary>
    /// 필요한 별 개수 문구 텍스트
    /// </summary>
    public tk2dTextMesh requireStarCountText;

    /// <summary>
    /// Assigned in OnEnterPopup before SetRequireStarCount reads it, so it must be set first.
    /// </summary>
    private Episode episode;

#region MonoBehaviour Methods

    void Awake()
    {
        Director.InspectPublicField(this);
    }
#endregion

#region IHandlerBase Members

    public void DoDataExchange() {}
#endregion

#region IPopupWnd Members

    public void OnEnterPopup(object param)
    {
        Debugger.Assert(param is Episode, "EpisodePurchasePopupHandler.OnEnterPopup : Param is wrong.");

        // A null param passes this cast and leaves episode null, which the assert in
        // SetRequireStarCount checks.
        episode = (Episode) param;

        SetRequireStarCount();
    }

    public void OnLeavePopup() {}
#endregion

#region Private Methods

    // 필요한 별 개수 출력
    private void SetRequireStarCount()
    {
        Debugger.Assert(episode != null, "EpisodePurchasePopupHandler.SetRequireStarCount : Param is wrong.");
        // With requireStarCount 30 and TotalStarCount 22 the text shows 8; if the total already
        // meets the requirement, zero or a negative number is shown as is.
        int requireStarCount = episode.requireStarCount - DataContainer<Root>.Data.TotalStarCount;

        requireStarCountText.text = requireStarCount.ToString();
        // Commit is needed after changing text so the mesh is rebuilt with the new string.
        requireStarCountText.Commit();
    }
#endregion

#region Event Handler

    private void OnEscape()
    {
        // Escape is ignored while the scene is locked; the close button has no such check.
        if(Scene.IsLocked)
            return ;

        Scene.ClosePopup("EpisodePurchasePopup", false);
    }

    private void OnClickClose(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("EpisodePurchasePopup", false);
    }
#endregion
}
