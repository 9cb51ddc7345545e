/*
 * Shows the episode-clear reward for the Data.Episode passed on entry, with "+rewardCoin" and the
 * current balance. The OK button starts a sequence in which the reward label grows, flies to the
 * coin label and shrinks. Only when that sequence completes are the coins gained and saved and the
 * episode record marked GainedReward and saved. Update eases the displayed balance toward
 * currentCoin, and CoClosePopup closes the popup once the display has caught up.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using PriveLio.Diagnostics;
using PriveLio;

public class EpisodeClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public tk2dTextMesh		coin;
	public tk2dTextMesh     rewardCoin;
    public GameObject       claim;

    private tk2dTextWrap<int>   txCurrentCoin;

    private Data.Episode        episode;
    private int                 currentCoin;

    private Vector3             rewardCoinPos;

    void Awake()
    {
        //공개된 필드 정보를 인스펙터에 올리기.
        Director.InspectPublicField(this);

        // Keeps the label's starting position so SetInfo can put it back after an earlier fly
        // animation.
        rewardCoinPos = rewardCoin.transform.localPosition;

        txCurrentCoin = new tk2dTextWrap<int>(coin, currentCoin, string.Empty);

        txCurrentCoin.SetCustomConverter((int val) =>
                                         {
                                             return string.Format("{0:#,###0}", val);
                                         }
                                    );
    }

    void Update()
    {
        UpdateCoin();
    }

	//데이터 컨테이너와 데이터 동기화
	public void DoDataExchange()
	{

    }

	public void OnEnterPopup( object param )
	{
        Debugger.Assert(param as Data.Episode != null, "EpisodeClearPopupHandler.OnEnterPopup : Param is wrong.");

        episode = (Data.Episode)param;

        SetInfo();

        claim.SetActive(true);

        BMSoundHelper.Play("popup", false, 1f);
    }

	public void OnLeavePopup()
	{

    }

    void SetInfo()
    {
        // Restores position, scale, colour and visibility, since the fly animation moves, scales
        // and finally hides the label.
        rewardCoin.transform.localPosition = rewardCoinPos;
        rewardCoin.transform.localScale = Vector3.one;

        rewardCoin.color = Color.white;
        rewardCoin.gameObject.SetActive(true);

        rewardCoin.text = string.Format("+{0}", episode.rewardCoin);
        rewardCoin.Commit();

        // Target and display both start at the wallet balance, so no counting happens until the
        // reward is granted.
        currentCoin = Wallet.GetItemCount("coin");
        txCurrentCoin.Value = Wallet.GetItemCount("coin");
    }

    void SetCurrentCoin()
    {
        currentCoin = Wallet.GetItemCount("coin");
    }

	void ShowEffectCoinPop()
	{
        // The grant, the save and the GainedReward record all happen only on completion, and
        // refreshing currentCoin there starts the label counting up.
        Sequence seq = new Sequence(new SequenceParms().OnComplete(() =>
                                                                    {
                                                                        rewardCoin.gameObject.SetActive(false);
                                                                        BMSoundHelper.Play("coin2", false, 1f);

                                                                        Wallet.Gain("coin", episode.rewardCoin, "clear");
                                                                        Wallet.Save();

                                                                        SetCurrentCoin();

                                                                        episode.record.GainedReward = true;
                                                                        episode.SaveContext();
                                                                    }
                                                                )
                                    );

        // The flight target is the coin label's world position, shifted 1 lower in z.
        Vector3 pos = coin.transform.position;
        pos.z -= 1;

        TweenParms prop = new TweenParms().Prop("localScale", Vector3.one * 1.2f)
                                            .Ease(EaseType.EaseOutQuad);

        // From 0 to 0.3 s the label scales up to 1.2; from 0.3 to 0.6 s it moves to the coin label
        // and shrinks to 0.7 at the same time.
        seq.Insert(0, HOTween.To(rewardCoin.transform, 0.3f, prop));

        prop = new TweenParms().Prop("position", pos)
                                .Ease(EaseType.EaseInOutSine);

        seq.Insert(0.3f, HOTween.To(rewardCoin.transform, 0.3f, prop));

        prop = new TweenParms().Prop("localScale", Vector3.one * 0.7f);

        seq.Insert(0.3f, HOTween.To(rewardCoin.transform, 0.3f, prop));

        seq.Play();
	}

    /// <summary>
    /// Same easing as the continue popup: 10% of the gap per frame, minimum step 1. For example, a
    /// 50-coin gain moves the display 5, then 4, and so on, until it reaches the balance.
    /// </summary>
    void UpdateCoin()
    {
        if (txCurrentCoin.Value != currentCoin)
        {
            float gap = (currentCoin - txCurrentCoin.Value) * 0.1f;

            if (Mathf.Abs(gap) < 1f)
            {
                gap = Mathf.Sign(gap);
            }

            txCurrentCoin.Value += (int) gap;
        }
    }

    #region UI

    void OnClickOK(tk2dUIItem item)
    {
        claim.SetActive(false);

        ShowEffectCoinPop();

        BMSoundHelper.Play("button_click", false, 1f);
        StartCoroutine("CoClosePopup");
    }

    /// <summary>
    /// The first 2 s wait outlasts the 0.6 s coin animation, so currentCoin already holds the new
    /// balance before the loop compares. The loop then polls every 0.2 s until the display matches
    /// and waits 0.2 s more before closing.
    /// </summary>
    IEnumerator CoClosePopup()
    {
        yield return new WaitForSeconds(2f);

        while (txCurrentCoin.Value != currentCoin)
        {
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(0.2f);

        Scene.ClosePopup("EpisodeClearPopup");
    }

    #endregion
}
