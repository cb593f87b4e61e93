/*
 * Shows patience on a UI Image, choosing a sprite by level from the asset loader and setting the
 * image's fill amount from progress.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanretor.AssetLoader;
using UnityEngine.UI;

public class PatienceBarFill : PatienceBarBase
{
    [SerializeField]
    private List<string> sprites;

    [SerializeField]
    Image image;

    public override void ChangeLevel(int level)
    {
        base.ChangeLevel(level);
        // Levels count from 1, so level 3 uses sprites[2]; out-of-range levels keep the current
        // sprite, though the base class still stores the level.
        int index = level - 1;
    
        if (index >= 0 && index < sprites.Count)
        {
            string spriteName = sprites[index];
            image.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(spriteName, typeof(Sprite));
        }
    }

    public override void SetProgress(float percentage)
    {
        image.fillAmount = percentage;
    }
}
