/*
 * Themes only activation and offset; item colours are ignored because Color is a no-op.
 */
using UnityEngine;

public class BMThemeDefault : BMThemeBase
{
    [HideInInspector]
    public ThemeItem[] themeItems;

    public override ThemeItem[] ThemeItems { get { return themeItems; } set { themeItems = value; } }
}
