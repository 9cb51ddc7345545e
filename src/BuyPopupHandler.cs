/*
 * Popup that sells a booster for coins. OnEnterPopup takes a BOOST_ITEM_TYPE and fills the name,
 * picture, description and price from parallel tables. Buying spends coins and grants three of the
 * item, while Update rolls the coin label toward the new balance every frame. The result, BUY or
 * CANCLE, is passed back when the popup closes.
 */
using UnityEngine;
using System.Collections;
using PriveLio;

public class BuyPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    // public
    public tk2dTextMesh itemName;
    public tk2dSprite image;
    public tk2dTextMesh description;
    public tk2dTextMesh coinText;
    public tk2dTextMesh price;

    /// <summary>
    /// The four tables are indexed by (int)BOOST_ITEM_TYPE, so they must keep the same order and
    /// nine entries each.
    /// </summary>
    static readonly string[] ITEM_SPRITE_NAME = {"itemstore_hammer",    "itemstore_honey_w",   "itemstore_honey_h", 
                                                "itemstore_magic",      "itemstore_transform", "itemstore_shovel",  
                                                "itemstore_rb",         "itemstore_move",      "itemstore_dia"};
    static readonly string[] ITEM_NAME = { "Hammer",    "Honey Brush",   "Honey Stick", 
                                        "Magic Wand",      "Lollipop Switcher", "Mystic Powder",  
                                        "Rainbow",         "Extra Move",      "Bomb Lollipop"};

    static readonly string[] DESCRIPTION = { "Crunch a single candy",   "Removes a row of candies!",   "Removes a column of candies!",
                                     "Removes all candies\nof one color!",      "Swaps two candies!", "Removes any 5 candies\nnext to each other",
                                      "Start the game\nwith a Rainbow Lollipop!",         "Start the game\nwith extra moves!",        "Start the game\nwith a Bomb Lollipop"};

    static readonly int[] prices = { 70, 70, 70,
                                    70,      70, 70,
                                 45,         15,        35 };

    // private
    BUY_RESULT buyType;
    /// <summary>
    /// Coin value shown on screen; it trails currentCoin, which holds the real balance.
    /// </summary>
    tk2dTextWrap<int> txCurrentCoin;
    int currentCoin;
    BOOST_ITEM_TYPE type;

    void Awake()
    {
        Director.InspectPublicField(this);

        txCurrentCoin = new tk2dTextWrap<int>(this.coinText, currentCoin, string.Empty);
        txCurrentCoin.SetCustomConverter(delegate (int val) {
            return string.Format("{0:#,###0}", val);
        });
    }

    void Update()
    {
        UpdateCoin();
    }

    #region IHandlerBase members
    public void DoDataExchange()
    {

    }
    #endregion

    #region IPopupWnd members
    public void OnEnterPopup(object param)
    {
        PriveLio.Diagnostics.Debugger.Assert(param is BOOST_ITEM_TYPE, "BuyPopupHandler.OnEnterPopup : Param is wrong.");

        buyType = BUY_RESULT.CANCLE;

        // Both start at the balance, so no roll plays when the popup opens.
        currentCoin = Wallet.GetItemCount("coin");
        txCurrentCoin.Value = Wallet.GetItemCount("coin");
        type = (BOOST_ITEM_TYPE)(int)param;

        itemName.text = ITEM_NAME[(int)type];
        itemName.Commit();

        description.text = DESCRIPTION[(int)type];
        description.Commit();

        image.spriteName = ITEM_SPRITE_NAME[(int)type];

        price.text = prices[(int)type].ToString();
        price.Commit();

        BMSoundHelper.Play("popup");
    }

    public void OnLeavePopup()
    {

    }
    #endregion

    #region Coin Text
    void SetCurrentCoin()
    {
        currentCoin = Wallet.GetItemCount("coin");
    }

    void UpdateCoin()
    {
        if (txCurrentCoin.Value != currentCoin)
        {
            // Each frame moves a tenth of the gap, at least one coin. From 500 shown toward 1000
            // it steps +50, then +45. A gap of 3 gives 0.3, which is raised to 1. A gap of 15
            // gives 1.5, which is truncated to 1.
            float check = (currentCoin - txCurrentCoin.Value) * 0.1f;
            if (Mathf.Abs(check) < 1.0f) check = Mathf.Sign(check);
            txCurrentCoin.Value += (int)check;
        }
    }
    #endregion

    #region Input event handlers
    void OnClickClose(tk2dUIItem item)
    {
        this.CancelInvoke("ClosePopup");

        BMSoundHelper.Play("button_click");

        Scene.ClosePopup("BuyPopup", buyType);
    }

    System.Collections.IEnumerator CoOnClickBuy(tk2dUIItem item)
    {
        // With too few coins the store opens instead. Its close callback rereads the balance, so
        // the label rolls up to include any coins bought. A tap while a bought popup waits to
        // close buys nothing more.
        if (buyType == BUY_RESULT.BUY)
        {
            yield break;
        }
        if (Wallet.GetItemCount("coin") < prices[(int)type])
        {
            ShowStorePopup();
        }
        else
        {            
            // The wallet key is the lowercased enum name, so EXTRA_MOVE becomes extra_move, the
            // same key BoosterItem reads.
            Wallet.Gain(type.ToString().ToLower(), 3, "buy");
            Wallet.Use("coin", prices[(int)type]);
            Wallet.Save();
            SetCurrentCoin();

            buyType = BUY_RESULT.BUY;
            // The one-second wait lets the label roll down before the popup closes with BUY.
            yield return new WaitForSeconds(1.0f);
            Scene.ClosePopup("BuyPopup", buyType);
        }

        BMSoundHelper.Play("button_click");
    }

    void ShowStorePopup()
    {
        Scene.ShowPopup("StorePopup", null, delegate (object param) {
            SetCurrentCoin();
        });
    }

    void OnEscape()
    {
        OnClickClose(null);
    }
    #endregion
}
