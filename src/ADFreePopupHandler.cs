/*
 * Popup offering paid ad removal. Opening it stores the view time and counts exposures; a
 * successful purchase grants the adsfree wallet item and stops ads. IsChanceOfADFreePopup decides
 * whether to offer the popup, using those same counters and the ad impression count.
 */
using UnityEngine;
using PriveLio;
using System;

public class ADFreePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    public void DoDataExchange()
    {
        
    }

    void Awake()
    {
        Director.InspectPublicField(this);
    }

    #region IPopupWnd members
    /* popup
     */
    public void OnEnterPopup(object param)
    {
        DateTime now = DateTime.Now;
        PlayerPrefs.SetString("RemoveAdsViewTime", now.ToString("yyyy/MM/dd HH:mm:ss"));
		PlayerPrefs.Save();

        // These counters feed IsChanceOfADFreePopup, where the total count limits how often the
        // popup is offered.
        DataContainer<Data.Root>.Data.gameData.record.ADFreeDailyExposeCount++;
        DataContainer<Data.Root>.Data.gameData.record.ADFreeTotalExposeCount++;
        DataContainer<Data.Root>.Data.gameData.SaveContext();
    }

    public void OnLeavePopup()
    {
        
    }
    #endregion

    #region Input event handlers
    void OnClickClose(tk2dUIItem item)
    {      
        Scene.ClosePopup("ADFreePopup");
    }

    void OnClickBuy(tk2dUIItem item)
    {
        var shopItem = Context.UncleBill.GetShopItemByID("adsfree");
        Scene.Lock(true);
        // Input stays locked until the store callback runs. On failure, only the unlock happens.
        PriveLio.Store.UncleBill.AskForBuy(shopItem.GetPriceID(), shopItem.consumable, delegate (bool success) {
            Scene.Unlock();
            if(success) {

                Wallet.Gain("adsfree", 1, "iap");
                Wallet.Save();

                BannerAnchor.BannerActive = false;
                Context.AdManager.Stop();
                BannerAnchor.BannerActive = false;
            }
        });
    }
    #endregion

    public static bool IsChanceOfADFreePopup()
    {
        // IAP를 하지 않은 유저...
        if (Wallet.GetItemCount("adsfree") > 0)
            return false;

        // The popup is offered only on the 2nd or 5th ad impression, and only while the total
        // exposure count is 0, 1 or 2. Since each OnEnterPopup raises that count, it can be shown
        // at most three times.
        if (Context.AdManager.ImpressionCount != 2 && Context.AdManager.ImpressionCount != 5)
            return false;

        if (DataContainer<Data.Root>.Data.gameData.record.ADFreeTotalExposeCount > 2)
            return false;

        return true;
    }

    void OnEscape()
    {
        Scene.ClosePopup("ADFreePopup");
    }
}
