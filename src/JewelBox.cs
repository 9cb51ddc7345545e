/*
 * Pooled reward chest that shows exactly one of its idle, opening and opened children at a time.
 * Init picks the art by type and draws non-default chests at 65% scale. CoOpenJewelBox then steps
 * through the states on a timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;

public class JewelBox : BMRecycler
{
    public GameObject jewelBoxIdle; // 초기상태
    public GameObject jewelBoxOpening; // 열리는 상태
    public GameObject jewelBoxOpened; // 연 상태
    public tk2dSprite idleBox;
    public tk2dSprite openingBox;
    public tk2dSprite openedBox;

    // icon_box, silver, gold, platinum
    string[] boxSprites = new string[]{"icon_box", "object_chest_silver", "object_chest_gold", "object_chest_platinum"};
    
    public void Init(JEWELBOX_TYPE type)
    {
        jewelBoxIdle.SetActive(true);
        jewelBoxOpening.SetActive(false);
        jewelBoxOpened.SetActive(false);

        idleBox.spriteName = boxSprites[(int)type];
        openingBox.spriteName = boxSprites[(int)type];
        openedBox.spriteName = boxSprites[(int)type] + "_open";

        if(type == JEWELBOX_TYPE.DEFAULT)
        {
            idleBox.scale = Vector3.one;
            openingBox.scale = Vector3.one;
            openedBox.scale = Vector3.one;    
        }
        else
        {
            idleBox.scale = Vector3.one * 0.65f;
            openingBox.scale = Vector3.one * 0.65f;
            openedBox.scale = Vector3.one * 0.65f;
        }
    }

    public IEnumerator CoOpenJewelBox(bool finishActive = false)
    {
        jewelBoxIdle.SetActive(false);
        jewelBoxOpening.SetActive(true);
        // The whole opening takes 3.2 s: 0.33 s to the sound, 0.87 s more to the opened state,
        // then 2 s before the final activation change.
        yield return new WaitForSeconds(0.33f);

        BMSoundHelper.Play("episode_clear_reward");
        yield return new WaitForSeconds(0.87f);

        jewelBoxOpening.SetActive(false);
        jewelBoxOpened.SetActive(true);
        yield return new WaitForSeconds(2f);

        gameObject.SetActive(finishActive);
    }
}
