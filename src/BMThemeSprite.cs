/*
 * Themes a tk2d sprite: applies the item colour as a tint and, unless dontChangeSprite is set,
 * moves the sprite into the item's collection.
 */
using UnityEngine;

[System.Serializable]
public class ThemeItemSprite : ThemeItem
{
    public tk2dSpriteCollectionData collection;
    public string spriteName = string.Empty;
}

[RequireComponent(typeof(tk2dBaseSprite))]
public class BMThemeSprite : BMThemeBase
{
    /// <summary>
    /// When set, only activation, tint and offset change, and the current sprite stays.
    /// </summary>
    [HideInInspector]
    public bool dontChangeSprite;

    [HideInInspector]
    public ThemeItemSprite[] themeItems;

    public override Color Color { get { return sprite.color; } set { sprite.color = value; } }
    public override ThemeItem[] ThemeItems
    {
        get
        {
            if (themeItems == null) return null;

            return System.Array.ConvertAll(themeItems, item => (ThemeItem)item);
        }
        set
        {
            if (value == null) themeItems = null;
            else themeItems = System.Array.ConvertAll(value, item => item as ThemeItemSprite);
        }
    }

    tk2dBaseSprite sprite;

    protected override void Awake()
    {
        base.Awake();

        sprite = GetComponent<tk2dBaseSprite>();
    }

    public override bool Change(string themeName)
    {
        if (!base.Change(themeName)) return false;

        ThemeItemSprite item = GetThemeItem(themeName) as ThemeItemSprite;
        if (item == null) return false;

        if (!dontChangeSprite)
        {
            // Keeps the current sprite's name unless the item names one, so a sprite called icon
            // in the old collection becomes icon in item.collection; every themed collection needs
            // sprites with the same names.
            string spriteName = sprite.Collection.spriteDefinitions[sprite.spriteId].name;
            if (!string.IsNullOrEmpty(item.spriteName)) spriteName = item.spriteName;
            sprite.SetSprite(item.collection, spriteName);
        }

        return true;
    }
}
