/*
 * Holds the named themes, each a set of tk2d sprite collections, in one settings asset and keeps
 * every registered themed component in step with the active theme name. Components register on
 * enable and get the current theme at once; setting ThemeName then pushes the new name to all of
 * them through Change. GetCollection relies on every theme listing its counterpart collections in
 * the same order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class BMThemeHelper
{
    public static string ThemeName
    {
        get { return BMTheme.Instance.ThemeName; }
        set { BMTheme.Instance.ThemeName = value; }
    }

    public static bool ContainsTheme(string themeName)
    {
        return BMTheme.Instance.ContainsTheme(themeName);
    }
}

[System.Serializable]
public class ThemeInfo
{
    public string themeName;
    public tk2dSpriteCollectionData[] collections;
}

public class BMTheme : ScriptableObject
{
    private const string themeSettingsAssetName = "BMThemeSettings";
    private const string themeSettingsPath = "Resources";
    private const string themeSettingsAssetExtension = ".asset";

    /// <summary>
    /// Loaded on first access from the Resources asset named BMThemeSettings; if no such asset
    /// exists, an empty instance is created with no theme entries, so ContainsTheme then returns
    /// false for every name.
    /// </summary>
    private static BMTheme instance;
    public static BMTheme Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load(themeSettingsAssetName) as BMTheme;

                if (instance == null)
                {
                    instance = ScriptableObject.CreateInstance<BMTheme>();
                }
            }
            return instance;
        }
    }

    private List<BMThemeBase> themeItems = new List<BMThemeBase>();
    private string currentThemeName;
    public string ThemeName
    {
        get
        {
            return currentThemeName;
        }
        set
        {
            // Setting the same name again does nothing, so components are not re-themed
            // needlessly.
            if (currentThemeName == value) return;

            currentThemeName = value;
            Change(currentThemeName);
        }
    }

    public ThemeInfo[] themeInfos;

    void OnEnable()
    {
        DontDestroyOnLoad(this);

        // Defaults to the first theme without calling Change; components pick it up when they
        // register.
        if (currentThemeName == null && themeInfos != null && themeInfos.Length > 0)
        {
            currentThemeName = themeInfos[0].themeName;
        }
    }

    public void Register(BMThemeBase themeItem)
    {
        // Duplicates are ignored, but the current theme is applied on every call, so a component
        // re-enabled after a switch catches up with it.
        if (!themeItems.Contains(themeItem)) themeItems.Add(themeItem);

        if (!string.IsNullOrEmpty(ThemeName)) themeItem.Change(ThemeName);
    }

    public void Unregister(BMThemeBase themeItem)
    {
        themeItems.Remove(themeItem);
    }

    public bool ContainsTheme(string themeName)
    {
        bool result = false;
        if (themeInfos == null) return result;

        foreach (var item in themeInfos)
        {
            if (item == null) continue;

            if (item.themeName == themeName)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Finds the slot of currentCollection in any theme's collections array, then returns that slot
    /// from the named theme. Example: theme A lists [a0, a1] and theme B lists [b0, b1]; with a1
    /// the slot is 1, so asking for B returns b1. If the collection is in no theme, or no theme has
    /// that name, currentCollection comes back unchanged.
    /// </summary>
    public tk2dSpriteCollectionData GetCollection(string themeName, tk2dSpriteCollectionData currentCollection)
    {
        tk2dSpriteCollectionData result = currentCollection;

        if (themeInfos == null)
        {
            Debug.LogWarning("Can't find theme item.");
            return result;
        }

        int index = -1;

        foreach (var item in themeInfos)
        {
            for (int i = 0; i < item.collections.Length; i++)
            {
                if (currentCollection == item.collections[i])
                {
                    index = i;
                    break;
                }
            }

            if (index != -1) break;
        }

        if (index == -1)
        {
            Debug.LogWarning("Can't find pair theme collection.");
            return result;
        }

        foreach (var item in themeInfos)
        {
            if (item.themeName == themeName)
            {
                result = item.collections[index];
                break;
            }
        }

        return result;
    }

    private void Change(string themeName)
    {
        foreach (var item in themeItems)
        {
            item.Change(themeName);
        }
    }
}
