/*
 * Themes a tk2dTextMesh by writing each item's colour to the text through the Color property;
 * activation and offset come from the base class.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
public class BMThemeTK2DText : BMThemeBase
{
    tk2dTextMesh textMesh;

    [HideInInspector]
    public ThemeItem[] themeItems;

    public override ThemeItem[] ThemeItems { get { return themeItems; } set { themeItems = value; } }

    public override Color Color { get { return textMesh.color; } set { textMesh.color = value; } }

    protected override void Awake()
    {
        base.Awake();

        textMesh = GetComponent<tk2dTextMesh>();
    }
}
