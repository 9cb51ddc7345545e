/*
 * Draws a jar panel whose coloured syrup rises as its durability falls, then plays a burst. Reset
 * takes one colour index for the syrup tint and the burst sprites, and sets durability back to 3.
 * SetSprite maps durability to syrup height. ShowBlast swaps in the second jar sprites and fades
 * the jar out behind the blast object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using Holoville.HOTween;

public class JamJar : Panel
{
    public SpriteRenderer fg;
    public SpriteRenderer bg;
    public SpriteRenderer[] blasts;

    public GameObject blast;
    public GameObject mask;

    public tk2dSlicedSprite sprite;
    public Sprite[] fgSprites;
    public Sprite[] bgSprites;
    public Sprite[] blastSprites;
        
    /// <summary>
    /// Syrup tints are picked by the colour index passed to Reset, so only indices 0 to 5 are valid
    /// here, and blastSprites needs an entry for each index used.
    /// </summary>
    Color[] colors = new Color[]{
        new Color(253f / 255f, 47f / 255f, 82f / 255f),
        new Color(255f / 255f, 216f / 255f, 0f / 255f),
        new Color(83f / 255f, 247f / 255f, 0f / 255f),
        new Color(48f / 255f, 141f / 255f, 255f / 255f),
        new Color(223f / 255f, 0 / 255f, 237f / 255f),
        new Color(255f / 255f, 126f / 255f, 0 / 255f),
    };

    int colorIndex;
    int durability;

    public int Durability
    {
        get { return durability;}
        set
        {
            // The setter only clamps the value at zero and does not redraw, so callers must call
            // SetSprite after changing it.
            if(value != durability)
            {
                durability = Mathf.Max(0, value);
            }
        }
    }

    public void Reset(int _colorIndex)
    {
        GameObjectExt.FadeIn(fg.gameObject, 0f, 1f);
        GameObjectExt.FadeIn(bg.gameObject, 0f, 1f);
        blast.SetActive(false);
        blast.transform.localPosition = new Vector3(0f, 0f, -2f);

        mask.SetActive(true);
        
        Durability = 3;
        colorIndex = _colorIndex;
        
        sprite.color = colors[colorIndex];
        sprite.spriteName = "block_candyjar_syrup";
        sprite.SetBorder(0f, 0.413f, 0f, 0.587f);
        // Only the first three blast renderers are updated, so blasts must hold at least three.
        for(int i = 0; i < 3; ++i)
        {
            blasts[i].sprite = blastSprites[colorIndex];
        }

        SetSprite();

        GameObjectExt.FadeIn(sprite.gameObject, 0f, 1f);
    }

    public void SetSprite()
    {
        // Example: durability 3 gives level 0 (23 px) and durability 1 gives level 2 (60 px).
        // Durability 0 gives level 3, which no case in GetAmount matches, so it falls back to 60
        // px.
        int fillLevel = Mathf.Max(0, 3 - Durability);
        
        fg.sprite = fgSprites[0];
        bg.sprite = bgSprites[0];
        sprite.dimensions = new Vector2(60f, GetAmount(fillLevel));
    }

    public void ShowBlast()
    {
        fg.sprite = fgSprites[1];
        bg.sprite = bgSprites[1];

        StartCoroutine("CoShowBlast");
    }

    IEnumerator CoShowBlast()
    {
        GameObjectExt.FadeOutRecursively(blast, 0.1f, false);
        yield return new WaitForSeconds(0.1f);

        blast.SetActive(true);
        mask.SetActive(false);

        sprite.spriteName = "block_candyjar_fat_syrub";
        sprite.SetBorder(0f, 0f, 0f, 0f);
        sprite.dimensions = new Vector2(61f, 66f);
        GameObjectExt.FadeOut(sprite.gameObject, 0.1f, false);
        GameObjectExt.FadeOut(fg.gameObject, 0.1f, false);
        GameObjectExt.FadeOut(bg.gameObject, 0.1f, false);

        GameObjectExt.FadeInRecursively(blast, 0.1f);
        yield return new WaitForSeconds(0.1f);
        GameObjectExt.FadeOutRecursively(blast, 0.1f, false);
    }

    /// <summary>
    /// 채워진 정도(0~2)에 따라서 잼 높이(픽셀단위) 반환
    /// </summary>
    /// <param name="fillLevel">0~2</param>
    float GetAmount(int fillLevel)
    {
        float ret = 60f;

        switch(fillLevel)
        {
            case 0: ret = 23f; break;
            case 1: ret = 40f; break;
            case 2: ret = 60f; break;
        }

        return ret;
    }
}
