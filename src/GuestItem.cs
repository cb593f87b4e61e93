/*
 * Scroller cell for one guest. GuestPanel calls SetGuestData with a shop entry and its data index,
 * then SetLevel with the saved level, which picks the tint and the label. When the cell becomes
 * visible its portrait starts loading art, and UnloadItem releases that art when the cell is
 * recycled. DidSelect and DidDeselect scale the cell between 1 and 0.72 through a single AnimateTo
 * coroutine held in animateRoutine, and they play or stop the back particle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Lanretor.AssetLoader;
using Lanretor.AssetLocation;

using SmartLocalization;

using EnhancedUI.EnhancedScroller;

public class GuestItem : EnhancedScrollerCellView, IScrollItem {

    public GuestShopData shopData;
    public int index;

    Coroutine delayedLoading;

    public GuestImagePortrait portrait;

    public Color grayedOutColor = Color.gray;
    public bool isOwned = false;

    public int particleSortOrder;
    public int guestLevel;

    public void SetGuestData(GuestShopData shopData, int index)
    {
        this.shopData = shopData;
        this.index = index;


        // The callback is set here so the load that DidBecomeVisible starts later can resize the
        // thumbnail when it arrives.
        portrait.didLoadCallback = DidLoadThumbnail;

        portrait.SetRarity(shopData.guestRarity);
        portrait.LoadRarityParticles(particleSortOrder);
        portrait.SetScale(shopData.thumbScale);
    }

    public void SetLevel(int level)
    {
        guestLevel = level;

        // Level 0 means the guest is not owned. An owned cell is untinted and shows a label. Level
        // 100 or more shows the max-level text; otherwise the Level_Value format is filled in, so
        // level 7 puts 7 into it.
        isOwned = level > 0;
        if (isOwned)
        {
            portrait.SetAssetColor(Color.white);
            portrait.EnablePanelLabel(true);

            if(level >= 100){
                string maxValue = LanguageManager.Instance.GetTextValue("GuestUI.Max_Level");
                portrait.SetLabelText(maxValue);
            }else{
                string levelValue = LanguageManager.Instance.GetTextValue("GuestUI.Level_Value");
                levelValue = string.Format(levelValue, level);

                portrait.SetLabelText(levelValue);
            }

        }
        else
        {
            // An unowned guest that can be bought is drawn in grayedOutColor; one that cannot be
            // bought is drawn fully black.
            if(shopData.canBeBought){
                portrait.SetAssetColor(grayedOutColor);
            }else{
                portrait.SetAssetColor(Color.black);
            }

            portrait.EnablePanelLabel(false);
        }
    }

    public void StopAllParticles()
    {
        portrait.StopBackParticle();
    }

    public void DidBuy()
    {
        portrait.PlayFrontParticle();
    }

    public void DidLoadThumbnail()
    {
        portrait.image.gameObject.SetActive(true);
        // SetNativeSize sizes the image to the loaded sprite, and the thumbScale set as localScale
        // in SetGuestData then applies on top of that size.
        portrait.image.SetNativeSize();
    }

    // Itemport API
    public void DidBecomeVisible()
    {
        //Set all to <1f normal, 1f to select
        DidDeselect(false);

        // By this point the cell has been set to the 0.72 deselected scale without animation. Here
        // the rarity background is applied again, and SetGuestData starts the thumbnail bundle
        // load.
        portrait.SetRarityColor();
        portrait.SetGuestData(shopData);
    }

    public void UnloadItem()
    {   
        Debug.Log("UNLOADING: " + shopData.thumbLocation.assetName);

        // Both objects are fetched before the loader drops its entries, so they can still be
        // passed to Resources.UnloadAsset afterwards.
        Texture2D thumbsprite = AssetLoader.Instance.ObjectForKey<Texture2D>(shopData.thumbLocation.assetName, typeof(Texture2D));
        Sprite sprite = AssetLoader.Instance.ObjectForKey<Sprite>(shopData.thumbLocation.assetName,typeof(Sprite));

        AssetLoader.Instance.UnloadAsset(shopData.thumbLocation.assetName, typeof(Sprite));
        AssetLoader.Instance.UnloadAsset(shopData.thumbLocation.assetName, typeof(Texture2D));
        AssetLoader.Instance.UnloadBundle(shopData.thumbLocation.assetBundleName);

        Resources.UnloadAsset(thumbsprite);
        Resources.UnloadAsset(sprite);
    }

    public Coroutine animateRoutine;
    public void DidSelect()
    {
        // Any running scale animation is stopped, so only one AnimateTo writes localScale at a
        // time.
        if (animateRoutine != null)
        {
            StopCoroutine(animateRoutine);
            animateRoutine = null;
        }

        // The back particle plays only for owned guests; unowned guests still scale up.
        if (isOwned)
        {
            portrait.PlayBackParticle();
        }


        animateRoutine = StartCoroutine(AnimateTo(1f, true));
    }

    public void DidDeselect(bool animated = true)
    {
        if (animateRoutine != null)
        {
            StopCoroutine(animateRoutine);
            animateRoutine = null;
        }

        portrait.StopBackParticle();
        animateRoutine = StartCoroutine(AnimateTo(.72f, animated));
    }

    IEnumerator AnimateTo(float scale, bool animated = true, float lerp = .5f)
    {
        if (animated)
        {
            float currScale = transform.localScale.x;

            // Each fixed step closes half of the remaining gap (lerp 0.5). Going from 0.72 to 1,
            // the gap runs 0.28, 0.14, 0.07, 0.035, 0.0175, 0.00875, so the loop ends after five
            // steps.
            while(Mathf.Abs(currScale - scale) > .01f)
            {
                currScale = Mathf.Lerp(currScale, scale, lerp);

                var newScale = new Vector3(currScale, currScale, currScale);
                transform.localScale = newScale;

                yield return new WaitForFixedUpdate();
            }
        }

        // This sets the exact target after the loop, and it is the whole effect when animated is
        // false.
        transform.localScale = new Vector3(scale, scale, scale);
        animateRoutine = null;
    }
}
