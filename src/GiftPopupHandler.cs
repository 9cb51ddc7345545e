/*
 * Runs a promotion gift popup. OnEnterPopup takes a promotion plan, fills the texts from the first
 * plan item's shop entry and records the coin balance before anything is granted. Get is guarded
 * by isClick; it grants the rewards, marks the plan in PlayerPrefs and plays ShowGainAnimation,
 * which counts the coin text up and then closes the popup. OnEnterPopup must run before Get.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using PriveLio;
using Debug = PriveLio.Diagnostics.Debugger;

public class GiftPopupHandler : MonoBehaviour, IHandlerBase,IPopupWnd
{
    public tk2dTextMesh description;
    public tk2dTextMesh itemCountText;
    public tk2dTextMesh itemPriceText;
    public Transform  shine;
    
    public tk2dTextMesh coinText;

    public Transform coinIcon;
    public GameObject moveIcon;

    int prevCoin;
    int sumCoin;
    bool isClick = false;

    PriveLio.Store.PromotionPlanner.Plan plan;

    #region Unity Message
    void Awake()
    {
        Director.InspectPublicField(this);
    }

    #endregion

    #region IHandlerBase Method
    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
        Debug.Assert(param is PriveLio.Store.PromotionPlanner.Plan &&  param != null, "GiftPopupHandler.OnEnterPopup : Param is wrong.");

        this.plan = (PriveLio.Store.PromotionPlanner.Plan) param;
        
        Debug.Assert(plan.items.Length > 0);

       
        // Only the first item and its first reward drive the display; "{0:#,###0}" turns 1234 into
        // "1,234" and 0 into "0".
        ShopItem item = Context.UncleBill.GetShopItemByID(plan.items[0].item);

        itemCountText.text =  string.Format("{0:#,###0}", item.rewards[0].count);
        itemCountText.Commit();
        
        
        itemPriceText.text = string.Format("{0}",item.price);
        itemPriceText.Commit();
        
        description.text = plan.text;
        description.Commit();
        
        coinText.text = string.Format("{0:#,###0}",Wallet.GetItemCount("coin"));
        coinText.Commit();

        moveIcon.transform.localPosition = new Vector3(0,0,1);
        // The balance is captured before delivery so the count-up target is prevCoin + sumCoin,
        // e.g. 1,200 + 500 = 1,700. Resetting isClick re-arms Get for this opening.
        prevCoin = Wallet.GetItemCount("coin");
        sumCoin = item.rewards[0].count;
        isClick = false;
        
        BMSoundHelper.Play("giftbox_reward",false,1);
    }

    public void OnLeavePopup()
    {
        
    }
    #endregion

    void Get()
    {
        // Calls after the first do nothing, so rewards are granted once per popup opening.
        if(isClick)
        {
            return;
        }

        Debug.Assert(plan != null);
        DeliverGift();
        ShowGainAnimation();
        isClick = true;
        BMSoundHelper.Play("ice_crush_click",false,1);
    }

    public void ShowGainAnimation()
    {
        // The target takes the coin icon's world position but keeps depth -5, the same depth
        // OnStart gives moveIcon.
        Vector3 p = coinIcon.position;
        p.z = -5;
        // Timeline: grow to 1.7x over 0-1s, then over 1-1.5s move to the coin icon while the
        // inserted tween shrinks back to 1x, count-up at 1.5s, one-second hold, then Close at
        // about 2.5s.
        Sequence s = new Sequence( new SequenceParms()
            .OnComplete( ()=>
            {
                Close();
            })
            .OnStart( ()=>
             {
                BMSoundHelper.Play("coin2",false,1);
                moveIcon.transform.localPosition = new Vector3(0,0,-5);
            })
        );

        TweenParms parm = new TweenParms()
            .Prop("localScale", Vector3.one*1.7f)
            .Ease(EaseType.Linear);
        
        s.Append(HOTween.To(moveIcon.transform,1f,parm));
                
        parm = new TweenParms()
            .Prop("position", p)
            .Ease(EaseType.EaseOutQuad);
        
        s.Append(HOTween.To(moveIcon.transform,0.5f,parm));
        
        parm = new TweenParms()
            .Prop("localScale", Vector3.one)
            .Ease(EaseType.EaseOutQuad);
                
        s.Insert(1, HOTween.To(moveIcon.transform,0.5f,parm));

        s.AppendCallback(()=>
            {
                BMSoundHelper.Play("coin",false,1);
                coinText.IncreaseNumberWithAnimation(prevCoin+sumCoin, 0.5f);
            }
        );
        
        s.AppendInterval(1); // 보상을 받고 잠깐 보여줌.
        
        s.Play();
    }

    void Close()
    {
        Scene.ClosePopup("GiftPopup");
    }

    public void DeliverGift()
    {
        // Every reward entry of every plan item is granted; shop items that can't be found are
        // skipped.
        foreach (var item in plan.items)
        {
            var shopItem = Context.UncleBill.GetShopItemByID(item.item);
            Debug.Assert(shopItem != null);
            if(shopItem == null)
            {
                continue;
            }

            foreach (var package in shopItem.rewards)
            {
                Wallet.Gain(package.itemId, package.count, "gift");
            }
        }

        //Save
        PlayerPrefs.SetInt("PromotionPlanner." + plan.name, 1);
    }
}
