/*
 * Pre-game booster toggle. UpdateBooster reads the owned count from the wallet and sets the icon,
 * count badge and locked state. A click toggles the booster on or off, or, when none are owned,
 * opens BuyPopup and switches the booster on after a purchase.
 */
using UnityEngine;
using PriveLio;

public class BoosterItem : MonoBehaviour {
    public BOOST_ITEM_TYPE type;

    public GameObject locked;
    public GameObject button;
    public tk2dTextMesh countText;
    public tk2dSprite countBG;
    public tk2dSprite upSprite;

    public GameObject on;
    public GameObject off;

    /// <summary>
    /// Whether the booster is selected. Only SetUI changes it, which keeps the on and off objects
    /// in step.
    /// </summary>
    public bool isOn;

    /// <summary>
    /// Wallet count cached by the last UpdateBooster call; a click uses it to choose between buying
    /// and toggling.
    /// </summary>
    int itemCount;

    public void OnClickButton(tk2dUIItem item)
    {
        if (itemCount <= 0)
        {
            Scene.ShowPopup("BuyPopup", type, delegate (object param)
            {
                // Any result other than BUY, such as closing the popup, leaves the count and the
                // toggle unchanged.
                BUY_RESULT result = (BUY_RESULT)(int)param;
                if (result == BUY_RESULT.BUY)
                {
                    UpdateBooster(true);
                    SetUI(true);
                }
            });            
        }
        else
        {
            SetUI(!isOn);
        }       

        BMSoundHelper.Play("button_click");
    }

    public void SetUI(bool _isOn)
    {
        this.isOn = _isOn;

        on.SetActive(isOn);
        off.SetActive(!isOn);
    }

    public void UpdateBooster(bool isOpened)
    {
        // isOpened both enables clicks and chooses between showing the button and the locked
        // object.
        collider.enabled = isOpened;

        switch (type)
        {
            case BOOST_ITEM_TYPE.RAINBOW:
                {
                    itemCount = Wallet.GetItemCount("rainbow");
                    upSprite.spriteName = "rainbow";
                    upSprite.scale = Vector3.one * 1.1f;
                }
                break;
            case BOOST_ITEM_TYPE.EXTRA_MOVE:
                {
                    itemCount = Wallet.GetItemCount("extra_move");
                    upSprite.spriteName = "icon_ready_move";
                    upSprite.scale = Vector3.one;
                }
                break;
            case BOOST_ITEM_TYPE.BOMB_LOLLIPOP:
                {
                    itemCount = Wallet.GetItemCount("bomb_lollipop");
                    upSprite.spriteName = "icon_ready_dia";
                    upSprite.scale = Vector3.one;
                }
                break;
        }

        // With stock, the badge shows the number. With none, it turns into a smaller plus sign
        // that invites a purchase.
        if (itemCount > 0)
        {
            countText.gameObject.SetActive(true);
            countBG.spriteName = "btn_s_blue";
            countBG.scale = Vector3.one;
            countText.gameObject.SetActive(true);
            countText.text = itemCount.ToString();
            countText.Commit();
        }
        else
        {
            countBG.spriteName = "btn_plus";
            countBG.scale = Vector3.one * 0.75f;
            countText.gameObject.SetActive(false);
        }
        

        button.SetActive(isOpened);
        locked.SetActive(!isOpened);
    }
}
