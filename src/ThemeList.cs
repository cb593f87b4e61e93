/*
 * Maps a level number to a theme and to a collect-button sprite by indexing two editor-set arrays;
 * ThemeData groups the sprites and text colors for one theme.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lanretor.Util;

[CreateAssetMenu (fileName = "Theme List", menuName = "Lanretor/UI/Theme List")]
public class ThemeList : JSONScriptableObject
{
    public ThemeData[] themeList;
    public Sprite[] collectButtonSpriteList;

    /// <summary>
    /// The level is used directly as an index, so level 0 gives the first theme and a level outside
    /// the array throws IndexOutOfRangeException.
    /// </summary>
    public ThemeData GetThemeForLevel(int level)
    {
        return themeList[level];
    }

    /// <summary>
    /// Indexed separately from themeList, so each array needs an entry for every level requested.
    /// </summary>
    public Sprite GetCollectButtonSpriteForLevel(int level)
    {
        return collectButtonSpriteList[level];
    }
}

[Serializable]
public class ThemeData
{
    public Sprite backgroundSprite;
    public Sprite bannerSprite;
    public Color characterNameColor;
    public Color pictureCaptionColor;
    public Color emotesCountColor;

    public Color commentBackgroundColor;
    public Color commentNameColor;
    public Color commentMessageColor;
}
