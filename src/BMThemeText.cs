/*
 * Themes a Unity TextMesh the same way, passing each item's colour to its color property, with
 * activation and offset handled by the base class.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class BMThemeText : BMThemeBase
{
    TextMesh textMesh;

    [HideInInspector]
    public ThemeItem[] themeItems;

    public override ThemeItem[] ThemeItems { get { return themeItems; } set { themeItems = value; } }
    public override Color Color { get { return textMesh.color; } set { textMesh.color = value; } }

    protected override void Awake()
    {
        base.Awake();

        textMesh = GetComponent<TextMesh>();
    }
}
