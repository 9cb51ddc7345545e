/*
 * Base for components that change with the active theme: each holds per-theme items that switch
 * its GameObject on or off, tint it through Color and optionally shift it from its starting
 * position, and subclasses extend Change for extra state.
 */
using UnityEngine;

[System.Serializable]
public class ThemeItem
{
    public string themeName;
    public bool enabled = true;
    public Color color = Color.white;
    public Vector2 offset;
}

public abstract class BMThemeBase : MonoBehaviour
{
    public string ThemeName { get; private set; }

    public abstract ThemeItem[] ThemeItems { get; set; }
    public virtual Color Color { get { return new Color(); } set { } }

    public bool useOffset;
    protected Vector3 orgPos;


    protected virtual void Awake()
    {
        // Captured once, so theme offsets are always added to the starting position and never pile
        // up across switches.
        orgPos = transform.localPosition;
    }

    void OnEnable()
    {
        BMTheme.Instance.Register(this);
    }

    /// <summary>
    /// Only destruction unregisters, so an object a theme has switched off still receives later
    /// theme changes and can be switched back on.
    /// </summary>
    void OnDestroy()
    {
        BMTheme.Instance.Unregister(this);
    }

    public virtual bool Change(string themeName)
    {
        ThemeName = themeName;

        ThemeItem item = GetThemeItem(themeName);
        if (item == null) return false;

        gameObject.SetActive(item.enabled);
        // A false result tells overriding Change methods to skip their own work.
        if (!gameObject.activeSelf) return false;

        Color = item.color;

        if (useOffset)
        {
            Vector3 pos = orgPos;
            pos.x += item.offset.x;
            pos.y += item.offset.y;
            transform.localPosition = pos;
        }

        return true;
    }

    public virtual void ResetTheme()
    {
        if (ThemeName == null)
        {
            Debug.Log("ThemeName is null.");
            return;
        }

        Change(ThemeName);
    }

    protected ThemeItem GetThemeItem(string themeName)
    {
        if (ThemeItems == null) return null;

        foreach (var item in ThemeItems)
        {
            if (item == null) continue;

            if (item.themeName == themeName)
            {
                return item;
            }
        }

        return null;
    }
}
