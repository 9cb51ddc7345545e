/*
 * Lets the player reach Google Play leaderboards and achievements, or sign out. On entry, if the
 * player is not authenticated, the scene is locked with "Loading" and Authenticate is called; its
 * callback unlocks the scene and lays out the buttons. The leaderboard and achievement buttons
 * sync scores and open the platform UI right away when authenticated. Otherwise they authenticate
 * first and do the same only on success. Sign-out unauthenticates and switches to the signed-out
 * layout through SetButton, the one place that positions the buttons.
 */
using UnityEngine;

public class GameServicePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

    public tk2dTextMesh title;
    public GameObject signout;
    public GameObject leaderboard;
    public GameObject achievement;

    /// <summary>
    /// Set to true in OnEnterPopup; while it is true the branches guarded by !isAndroid are
    /// skipped, and SetButton receives the authentication result unchanged.
    /// </summary>
    private bool isAndroid;

    #region IHandlerBase Members

    public void DoDataExchange() {
    }
    #endregion

    #region IPopupWnd Members

    public void OnEnterPopup(object param)
    {
        isAndroid = true;
        title.text = "Google Play";
        title.Commit();

        if (!PriveLio.Context.SocialPlatformBase.Authenticated)
        {
            // 구글 플레이 게임 서비스에 접속한 상태가 아니라면, 인증을 시도
            Scene.Lock(true, "Loading");
            PriveLio.Context.SocialPlatformBase.Authenticate((bool success) =>
            {
                // Unlock is called only while the scene is still locked, so the callback does not
                // unlock a scene that is already unlocked.
                if (Scene.IsLocked)
                    Scene.Unlock();

                // A failed authentication falls back to the signed-out layout and hides the
                // sign-out button.
                SetButton(isAndroid && success);
            });
        }
        else
        {
            // isAndroid && true equals isAndroid, so an already authenticated player gets the
            // signed-in layout.
            SetButton(isAndroid && true);
        }
    }

    public void OnLeavePopup()
    {
    }

    #endregion

    #region Event Handlers

    private void OnClickLeaderboard(tk2dUIItem item)
    {
        PriveLio.Diagnostics.Debugger.Assert(item != null, "GoogleGameServicePopupHandler.OnClickLeaderboard : item is null");

        BMSoundHelper.Play("button_click");

        if (PriveLio.Context.SocialPlatformBase.Authenticated)
        {
            // Both reporters sync before the leaderboard UI opens.
            PriveLio.SocialInfoReporter.SyncLeaderBoard();
            LeaderBoardReporter.SyncLeaderBoard();

            if (!isAndroid)
                AchievementReporter.SyncAchievement(true);

            // 인증되었다면 리더보드 오픈
            PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();
            SetButton(isAndroid && true);
        }
        else
        {
            // The lock covers the wait for authentication and is released in the callback.
            Scene.Lock(true, "Loading");
            PriveLio.Context.SocialPlatformBase.Authenticate((bool success) =>
            {
                if (Scene.IsLocked)
                    Scene.Unlock();

                // On failure no UI opens, and only the layout is updated.
                if (success)
                {
                    PriveLio.SocialInfoReporter.SyncLeaderBoard();
                    LeaderBoardReporter.SyncLeaderBoard();

                    if (!isAndroid)
                        AchievementReporter.SyncAchievement(true);

                    // 인증되었다면 리더보드 오픈
                    PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();
                }

                SetButton(isAndroid && success);
            });
        }
    }

    /// <summary>
    /// Works like OnClickLeaderboard, but syncs achievements and shows the achievements UI; the
    /// extra cross-sync here is the leaderboard.
    /// </summary>
    private void OnClickAchievement(tk2dUIItem item)
    {
        PriveLio.Diagnostics.Debugger.Assert(item != null, "GoogleGameServicePopupHandler.OnClickAchievement : item is null");

        BMSoundHelper.Play("button_click");
        if (PriveLio.Context.SocialPlatformBase.Authenticated)
        {
            PriveLio.SocialInfoReporter.SyncAchievements();
            AchievementReporter.SyncAchievement(true);

            if (!isAndroid)
                LeaderBoardReporter.SyncLeaderBoard();

            // 인증되었다면 업적 오픈
            PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
            SetButton(isAndroid && true);
        }
        else
        {
            Scene.Lock(true, "Loading");
            PriveLio.Context.SocialPlatformBase.Authenticate((bool success) =>
            {
                if (Scene.IsLocked)
                    Scene.Unlock();

                if (success)
                {
                    PriveLio.SocialInfoReporter.SyncAchievements();
                    AchievementReporter.SyncAchievement(true);

                    if (!isAndroid)
                        LeaderBoardReporter.SyncLeaderBoard();

                    // 인증되었다면 업적 오픈
                    PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
                }

                SetButton(isAndroid && success);
            });
        }
    }

    private void OnClickSignOut(tk2dUIItem item)
    {
        PriveLio.Diagnostics.Debugger.Assert(item != null, "GoogleGameServicePopupHandler.OnClickSignOut : item is null");

        BMSoundHelper.Play("button_click");

        PriveLio.Context.SocialPlatformBase.UnAuthenticate();

        // The signed-out layout is applied at once, without waiting for the platform to report the
        // change.
        SetButton(false);
    }
#endregion

    private void SetButtonSignOut()
    {
        // Invoke finds the method by name, so renaming SignOutButton breaks this call without a
        // compile error; after 0.8 seconds it applies the signed-out layout only if authentication
        // has really been lost.
        Invoke("SignOutButton", 0.8f);
    }

    private void SignOutButton()
    {
        if (!PriveLio.Context.SocialPlatformBase.Authenticated)
            SetButton(false);
    }

    /// <summary>
    /// Signed in shows sign-out and puts the leaderboard at y -1 and achievements at y -3; signed
    /// out hides sign-out and moves them to 0.2 and -2.
    /// </summary>
    private void SetButton(bool isSignin)
    {
        if (isSignin)
        {
            signout.gameObject.SetActive(true);
            leaderboard.transform.localPosition = new Vector3(0, -1, 0);
            achievement.transform.localPosition = new Vector3(0, -3, 0);
        }
        else
        {
            signout.gameObject.SetActive(false);
            leaderboard.transform.localPosition = new Vector3(0, 0.2f, 0);
            achievement.transform.localPosition = new Vector3(0, -2, 0);
        }
    }

    #region Event Handlers

    private void OnEscape()
    {
        BMSoundHelper.Play("button_click");
        // No result argument is passed, unlike the close calls in other popups.
        Scene.ClosePopup("GameServicePopup");
    }

    private void OnClickClose(tk2dUIItem item)
    {
        PriveLio.Diagnostics.Debugger.Assert(item != null, "GoogleGameServicePopupHandler.OnClickClose : item is null");

        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("GameServicePopup");
    }
    #endregion
}
