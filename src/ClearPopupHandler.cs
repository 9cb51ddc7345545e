/*
 * Shows the level-clear popup for the ClearInfo passed to OnEnterPopup, grants coins only for
 * newly reached star grades when the popup comes from "PlayScene", and resets the stars, rewards,
 * particles and buttons. It then builds a HOTween Sequence in ShowStarEffect that locks the scene,
 * reveals each earned star in turn and counts up the coin label. When the sequence completes,
 * OnCompleteStarEffect may slide the bottom panel in and starts CoFadeInButtons. That coroutine
 * fades the buttons in one by one, enables their colliders and unlocks the scene. OnLeavePopup
 * kills the sequence and stops that coroutine, and each button closes the popup with a
 * CLEAR_RESULT.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using PriveLio.Diagnostics;
using PriveLio.Store;
using PriveLio;
using Data;

public class ClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    /// <summary>
    /// Coins per star index: the first star is worth 2, the second 3 and the third 5, so a
    /// three-star clear totals 10. ShowStarEffect indexes this with the star index, so a star at
    /// index 3 or more whose reward object is active would fall outside it.
    /// </summary>
    private static readonly int[] REWARD_COIN = new int[] {2, 3, 5};       //보상 코인 개수

    public Camera		cam;			//카메라
    public Transform	form;			//팝업 폼
    public tk2dTextMesh title;			//타이틀
    public tk2dTextMesh coinText;		//코인 텍스트
    public tk2dTextMesh scoreText;		//스코어 텍스트
    public Transform	bottomPanel;	//하단 패널
    public tk2dSprite character;        //캐릭터 스프라이트
    public tk2dSprite[] stars;			//별 이미지의 배열
    public GameObject coin;				//코인 이미지
    public GameObject[] rewards;		//보상 이미지의 배열
    public GameObject[] particles;		//파티클 이미지의 배열
    public GameObject[] messageList;	//메시지 리스트
    public Transform nextButton;	    //다음 버튼
    public ClearPopupButton[] buttons;  //팝업 버튼의 배열
    public RenderTextureCamera renderTextureCamera;

    private Sequence seq;				//트위닝 시퀀스
    private ClearInfo info;				//정보
    private Tweener panelTweener;		//패널 트위너
    private PANEL_TYPE panelType;       //화면의 타입 (보상 정보, 레이팅, 공유)
    private bool isRateExposured;       //평가 노출 되었었는지

    /// <summary>
    /// Copied from the ClearInfo on each entry.
    /// </summary>
    private Data.Level currentLevel;    //현재 레벨

    void Awake()
    {
        //공개된 필드 정보를 인스펙터에 올리기.
		Director.InspectPublicField(this);
    }



	//데이터 컨테이너와 데이터 동기화
	public void DoDataExchange()
	{
    }

	public void OnEnterPopup( object param )
	{
		// The cast below throws if param is some other type, and a null param fails on the first
		// use of info.
		Debugger.Assert( param is ClearInfo, "ClearPopupHandler.OnEnterPopup : Param is wrong." );

        //배너앵커 있을 때 2만큼 올림
        if (BannerAnchor.BannerActive == true)
        {
            form.localPosition = new Vector3(0, 2, -1);
        }
        else
        {
            // Vector3.back is (0, 0, -1), so this differs from the banner case only by the 2-unit
            // lift in y.
            form.localPosition = Vector3.back;
        }

        info = (ClearInfo)param;

        currentLevel = info.level;

		title.text = string.Format("LEVEL {0}", info.levelNumber);
		title.Commit();


        //다른 씬에서 넘어오는 보상 불가
        if (info.fromScene == "PlayScene")
        {
            // The reward is the cumulative coins for the current grade minus those for the
            // previous grade. For example, prevGrade 1 and currGrade 3 gives (2+3+5) - 2 = 8. A
            // replay that does not beat the old grade gives 0 or less and grants nothing.
            int rewardedCoin = 0;
            for (int i = 0; i < REWARD_COIN.Length; i++)
            {
                if (i < info.currGrade)
                {
                    rewardedCoin += REWARD_COIN[i];
                }

                if (i < info.prevGrade)
                {
                    rewardedCoin -= REWARD_COIN[i];
                }
            }

            if (rewardedCoin > 0)
            {
                // Gain is followed by Save so the new balance is persisted before the analytics
                // event.
                Wallet.Gain("coin", rewardedCoin, "clear");
                Wallet.Save();

                DWATTHelper.logEvent("Earn", new object[] { rewardedCoin.ToString(), "Stage_" + info.levelNumber.ToString() });
            }

            //코인 보상
            coin.SetActive(true);
            // Starts at zero, and ShowStarEffect counts it up as each rewarded star lands.
            coinText.text = "+ 0";
            coinText.Commit();

            // When the coin row is shown, the score sits 0.46 higher; otherwise it is centred at y
            // 0.
            scoreText.transform.localPosition = new Vector3(0f, 0.46f, -1f);
        }
        else
        {
            coin.SetActive(false);
            scoreText.transform.localPosition = new Vector3(0f, 0f, -1f);
        }

        //현재 점수
        scoreText.text = string.Format("Your Score {0:#,###0}", info.score);
        scoreText.Commit();

        nextButton.gameObject.SetActive(true);
        nextButton.localScale = Vector3.one;

        //별 이미지는 이전 보상과 비교하여 같은 별은 없애준다.
        for (int i = 0; i < rewards.Length; i++)
        {
            // A reward icon stays visible only for stars above the previous grade; for example,
            // prevGrade 2 leaves only rewards[2] active. ShowStarEffect reads this same activeSelf
            // flag to decide which stars add to the coin counter.
            rewards[i].SetActive(i >= info.prevGrade);
        }

        //파티클
        for (int i = 0; i < particles.Length; i++)
        {
            // Particles are turned off here and switched on one per star by the sequence
            // callbacks.
            particles[i].SetActive(false);
        }

        //버튼 초기화
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].ResetButton();
        }

        // With NONE, OnCompleteStarEffect skips the panel slide and OnClickRateOrShare ignores
        // clicks.
        panelType = PANEL_TYPE.NONE;

        messageList[0].SetActive(false);
        // Parks the bottom panel off to the right at x 15; OnCompleteStarEffect slides it to x 0.
        bottomPanel.localPosition = new Vector3(15f, -8.68f, 0f);

        // The star animation runs first, and only its completion leads to the button fade-in and
        // the scene unlock.
        ShowStarEffect(info.currGrade, OnCompleteStarEffect);

        //사운드
        BMSoundHelper.Play("clear", false, 1f);
        BMSoundHelper.Play("popup", false, 1f);
        
    }

    /// <summary>
    /// Stops the star sequence and the button fade-in if the popup is left before they finish.
    /// </summary>
    public void OnLeavePopup()
    {
        if (seq != null)
        {
            seq.Kill();
            seq = null;
        }

        //코루틴 

        StopCoroutine("CoFadeInButtons");
    }

    #region UIEvent

    //이스케이프
    void OnEscape()
    {
		// Escape behaves like the Next button.
		Scene.ClosePopup( "ClearPopup",  CLEAR_RESULT.NEXT_LEVEL ) ;
    }

    //레벨 버튼 클릭
    void OnClickLevel(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click", false, 1f);

        //레벨
        Scene.ClosePopup( "ClearPopup", CLEAR_RESULT.CLOSE ) ;
    }

    //다음 버튼 클릭
    void OnClickNext(tk2dUIItem item)
    {
        BMSoundHelper.Play("ice_crush_click", false, 1f);
        //다음
        Scene.ClosePopup( "ClearPopup", CLEAR_RESULT.NEXT_LEVEL ) ;
    }
    
    //리플레이 버튼 클릭
    void OnClickReplay(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click", false, 1f);

        //리플레이
        Scene.ClosePopup( "ClearPopup", CLEAR_RESULT.REPLAY ) ;
    }

    //평가 또는 공유
    void OnClickRateOrShare(tk2dUIItem item)
    {
        // Clicks do nothing until a panel type has been chosen.
        if(panelType == PANEL_TYPE.NONE) return;

        if (panelType == PANEL_TYPE.RATE)
        {
            BMSoundHelper.Play("button_click", false, 1f);
            
            // Once this flag is saved as true, ShowRatePopupAsPossible returns false, so the
            // rating offer is not shown again.
            if (DataContainer<Data.Root>.Data.gameData.record.Rated == false)
            {
                DataContainer<Data.Root>.Data.gameData.record.Rated = true;
                DataContainer<Data.Root>.Data.gameData.SaveContext();
                
                UncleBill.OpenStore(null, true);
                // The thank-you popup is shown one second after the store opens, through Invoke by
                // method name.
                Invoke("ShowThankyouPopup", 1f);

                DWATTHelper.logEvent("Click", new object[] { "Rate_Clear", "Stage_" + info.levelNumber.ToString() });
            }
        }
        
        // After any rate or share click, the panel returns to its off-screen x 15 position.
        bottomPanel.localPosition = new Vector3(15f, -8.68f, 0f);
    }

    private void ShowThankyouPopup()
    {
        Scene.ShowPopup("ThankyouPopup");
    }

    #endregion

    //별 이펙트 보여주기
    void ShowStarEffect(int starCount, System.Action callback)
    {
        // The callback is invoked from the sequence's OnComplete, so it must be set.
        Debugger.Assert(callback != null, "ClearPopupHandler.ShowStarEffect : Callback is null.");
        //별 하나당 이펙트의 길이
        float duration = 0.6f - (starCount * 0.1f);

        // Each star's tween lasts 0.6 - 0.1 × starCount seconds, so more stars give faster stars:
        // 1 star takes 0.5 s and 3 stars take 0.3 s. The first star starts at 0.5 s and each later
        // star starts when the previous one ends, so for 3 stars they start at 0.5, 0.8 and 1.1,
        // and the last callback fires at 1.4.
        float time = 0.5f;

        int totalReward = 0;

        seq = new Sequence(new SequenceParms().OnComplete(()=>
                                                          {
                                                              callback();
                                                          } ));

        // The 0.5 s lead-in is why the first star starts at time 0.5.
        seq.AppendInterval(0.5f);
        seq.InsertCallback(0.51f, () =>
        {
            // This lock is released only in FadeInButtonsCallback, after all buttons have faded
            // in.
            Scene.Lock();
        });

        for (int i = 0; i < stars.Length; i++)
        {
            // Every star is reset to scale 1 and full transparency first, so state left from an
            // earlier showing does not carry over.
            stars[i].transform.localScale = Vector3.one;
            stars[i].color = new Color(1, 1, 1, 0);
            if (i < starCount)
            {
                stars[i].gameObject.SetActive(true);
                
                TweenParms prop = new TweenParms().Prop("localScale", Vector3.one * 6f)
                                                 .Ease(EaseType.EaseInQuart);

                // A From tween starts the star at 6× scale and eases it back to the scale 1 just
                // set, while the colour tween below raises alpha from 0 to opaque white.
                seq.Insert(time, HOTween.From(stars[i].transform, duration, prop));

                prop = new TweenParms().Prop("color", Color.white)
                                        .Ease(EaseType.EaseInQuart);

                seq.Insert(time, HOTween.To(stars[i], duration, prop));

                // The loop variable is copied so each callback sees its own star index rather than
                // the loop's final value.
                int index = i;
                seq.InsertCallback(time + duration, () =>
                                                    {
                                                         //별 이펙트 파티클
                                                         particles[index].SetActive(true);

                                                         if (rewards[index].activeSelf == true)
                                                         {
                                                             // totalReward is a local captured by every callback,
                                                             // so it accumulates across stars. For example, with
                                                             // prevGrade 1 and 3 stars, the counter animates to 3
                                                             // and then to 8.
                                                             totalReward += REWARD_COIN[index];
                                                             coinText.IncreaseNumberWithAnimation(totalReward, duration, (text) => { return "+ " + text; });
                                                         }

                                                         // The sound names run starAchieved1, starAchieved2
                                                         // and so on, by star index.
                                                         BMSoundHelper.Play(string.Format("starAchieved{0}", index + 1), false, 1f);
                                                     }
                                                     );
                time += duration;
            }
            else
            {
                stars[i].gameObject.SetActive(false);
            }
        }

        // The character sprite is chosen by star count, for example "redhood_happy3" for three
        // stars.
        character.spriteName = "redhood_happy" + starCount.ToString();

        seq.Play();
    }

    //별 이펙트 끝날 때
    void OnCompleteStarEffect()
    {
        // If a panel is to be shown, any running panel tween is completed first so two tweens
        // never drive bottomPanel at once. The panel then slides linearly to x 0 over 0.7 s, and
        // an exposure event is logged by panel type and share-reward state. The button fade-in
        // starts in every case.
        if (panelType != PANEL_TYPE.NONE)
        {
            if (panelTweener != null && panelTweener.destroyed == false)
            {
                panelTweener.Complete();
            }

            Vector3 endPos = bottomPanel.localPosition;
            endPos.x = 0;

            TweenParms prop = new TweenParms().Prop("localPosition", endPos)
                                             .Ease(EaseType.Linear);

            panelTweener = HOTween.To(bottomPanel, 0.7f, prop);

            if(panelType == PANEL_TYPE.RATE)
            {
                DWATTHelper.logEvent("Exposure", new object[] { "Rate_Clear", "Stage_" + info.levelNumber.ToString() });
            }
            else if(Director.EnableRewardOfShare() == true)
            {
                DWATTHelper.logEvent("Exposure", new object[] { "Share_Clear", "Reward" });
            }
            else
            {
                DWATTHelper.logEvent("Exposure", new object[] { "Share_Clear", "Non-Reward" });
            }
        }

        StartCoroutine("CoFadeInButtons");
    }

    #region FadeIn

    /// <summary>
    /// Button colliders are enabled only here, after the last fade-in, and the Unlock pairs with
    /// the Lock at 0.51 s in ShowStarEffect.
    /// </summary>
    void FadeInButtonsCallback()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].buttonCollider.enabled = true;
        }

        Scene.Unlock();
    }

    //버튼 페이드인
    IEnumerator CoFadeInButtons()
    {
        // Each button fades over 0.33 s, and the next one starts after that delay, so with three
        // buttons the callback runs about 0.99 s after the first fade begins.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].FadeIn(0.33f);
            yield return new WaitForSeconds(0.33f);
        }

        FadeInButtonsCallback();        
    }

    #endregion

    #region RatePopup

    //평가 팝업을 노출시켜도 되는가?
    bool ShowRatePopupAsPossible()
    {
        //주간퀘스트 플레이씬이면 보여주지않음
        if (info.fromScene == "WeekdaysQuestPlayScene")
        {
            // The checks run in order, and any one of them refuses: weekday-quest scene, already
            // shown this session, already rated, fewer than three stars, or tutorial theme index
            // 0.
            return false;
        }

        //한 세션에서 팝업을 두번 이상 노출시키지 않는다.
        if (isRateExposured == true)
        {
            return false;
        }

        if (DataContainer<Data.Root>.Data.gameData.record.Rated == true)
        {
            return false;
        }

        //3개 미만은 평가 노출 안됨.
        if (info.currGrade < 3)
        {
            return false;
        }

        //0번 테마(튜토리얼 테마)는 평가 노출 안됨.
        if (DataContainer<Data.Root>.Data.currentTheme.Index == 0)
        {
            return false;
        }

        return true;
    }

    #endregion

}
