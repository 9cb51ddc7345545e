/*
 * Themes a tk2dUIColorUpDown button with per-theme up and down colours, then sends OnChangeTheme
 * to its GameObject so listeners know the colours were replaced.
 */
using UnityEngine;

[System.Serializable]
public class ThemeItemColorUpDown : ThemeItem
{
    public Color downColor = Color.white;
}

[RequireComponent(typeof(tk2dUIColorUpDown))]
public class BMThemeColorUpDown : BMThemeBase
{
    [HideInInspector]
    public ThemeItemColorUpDown[] themeItems;

    /// <summary>
    /// Left as a no-op so the base Change tints nothing; the colours go to the tk2dUIColorUpDown
    /// instead.
    /// </summary>
    public override Color Color { get { return new Color(); } set { } }
    public override ThemeItem[] ThemeItems
    {
        get
        {
            if (themeItems == null) return null;

            return System.Array.ConvertAll(themeItems, item => (ThemeItem)item);
        }
        set
        {
            // Entries that are not ThemeItemColorUpDown become null here, and GetThemeItem skips
            // nulls.
            if (value == null) themeItems = null;
            else themeItems = System.Array.ConvertAll(value, item => item as ThemeItemColorUpDown);
        }
    }

    tk2dUIColorUpDown colorUpDown;

    protected override void Awake()
    {
        base.Awake();

        colorUpDown = GetComponent<tk2dUIColorUpDown>();
    }

    public override bool Change(string themeName)
    {
        if (!base.Change(themeName)) return false;

        ThemeItemColorUpDown item = GetThemeItem(themeName) as ThemeItemColorUpDown;
        if (item == null) return false;

        colorUpDown.UpColor = item.color;
        colorUpDown.downColor = item.downColor;
        // DontRequireReceiver keeps this from raising an error when nothing handles the message.
        colorUpDown.SendMessage("OnChangeTheme", SendMessageOptions.DontRequireReceiver);

        return true;
    }
}
