/*
 * Pooled cake whose candy decorations appear as its durability falls from 4. Any change to
 * Durability redraws it, and a redraw that shows at least one candy plays a sound and a crash
 * effect.
 */
using UnityEngine;

public class LavaCake : BMRecycler
{
    public GameObject[] candies;
    public GameObject particlePos;

    int durability;

    public int Durability
    {
        get { return durability;}
        set
        {
            if(value != durability)
            {
                durability = Mathf.Max(0, value);
                SetSprite();
            }
        }
    }

    public void SetSprite()
    {
        // Example: durability 4 shows no candies, 1 shows three, and 0 shows four if that many
        // exist.
        int fillLevel = Mathf.Max(0, 4 - durability);

        for(int i = 0, cnt = candies.Length; i < cnt; ++i)
        {
            if(i < fillLevel) candies[i].SetActive(true);
            else candies[i].SetActive(false);
        }

        if(fillLevel > 0)
        {
            BMSoundHelper.Play("candytree1");
            var boom = BMPool.GetItem<BlockCrash>("BlockCrash");
            boom.ShowEffectCandyTree(particlePos.transform.position);
        }
    }
}
