/*
 * Base portrait shared by the image and Spine variants. It owns a background material for this
 * instance only, with _TopColor, _BottomColor and pattern properties, plus the star icons and a
 * back and a front particle system under fixed roots. SetRarity looks up the rarity detail and
 * colours the background. LoadRarityParticles then rebuilds both particle systems and requests the
 * star and mask bundles, and their loader callbacks finish the work. Subclasses override
 * SetGuestData, SetScale and SetAssetColor to load and show the guest art, and data holds the last
 * entry passed in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Lanretor.AssetLoader;
using Lanretor.AssetLocation;


public class GuestPortrait : MonoBehaviour {

    public GuestRarityDetails rarityDetails;
    /// <summary>
    /// This stays null until SetRarity runs. SetRarityColor, LoadRarityParticles and DidLoadStars
    /// all read it, so SetRarity must run first.
    /// </summary>
    protected GuestRarityDetail rarityDetail;

    public Image backgroundImage;
    public Image[] starsImage;
    public Image[] imageFrame;

    public Image labelImage;
    public Text labelText; 

	/// <summary>
	/// LoadRarityParticles creates this; the play and stop methods dereference it without a check.
	/// </summary>
	ParticleSystem backParticle;
	public Transform backParticleRoot;

	ParticleSystem frontParticle;
	public Transform frontParticleRoot;

    protected GuestShopData data;

    public Action didLoadCallback;

    public bool useSpriteMask = true;

    void Start()
    {
        // The material is copied so that colours and textures set on this background do not change
        // other images that share the original material.
        Material mat = Instantiate<Material>(backgroundImage.material);
        backgroundImage.material = mat;

        // When SetRarity ran before Start, the rarity colours are applied again to the new copy.
        if (rarityDetail != null)
        {
            SetRarityColor();
        }

    }

    public virtual void SetGuestData(GuestShopData shopData)
    {
        data = shopData;
    }

    public virtual void SetScale(Vector3 scale)
    {
    }

    public void EnablePanelLabel(bool enabled)
    {

        if(labelImage != null){
            labelImage.gameObject.SetActive(enabled);
        }

    }

    public void SetLabelText(string value)
    {
        if (labelImage != null)
        {
            labelText.text = value;
        }
    }

    public virtual void SetRarity(GuestRarity rarity)
    {
        rarityDetail = rarityDetails.GuestRarityDetail(rarity);
        SetRarityColor();
    }

    public void LoadRarityParticles(int zOrder)
    {
        // The previous particles are destroyed before new ones are created, so reusing a cell for
        // another guest keeps a single back/front pair.
        if (backParticle != null)
        {
            Destroy(backParticle.gameObject);
        }

        backParticle = Instantiate(rarityDetail.particleBackPrefab).GetComponent<ParticleSystem>();
        // The new systems are stopped at once and play only through PlayBackParticle or
        // PlayFrontParticle.
        backParticle.Stop();

        backParticle.transform.SetParent(backParticleRoot);
        backParticle.transform.localPosition = new Vector3(0f, 0f, -1f);
        backParticle.transform.localScale = rarityDetail.backScale;

        var renderers = backParticle.GetComponentsInChildren<ParticleSystemRenderer>();

        // Only the back particle renderers get zOrder; the front ones keep the prefab's sorting
        // order.
        foreach (var r in renderers)
        {
            r.sortingOrder = zOrder;
        }

        if (frontParticle != null)
        {
            Destroy(frontParticle.gameObject);
        }

        frontParticle = Instantiate(rarityDetail.particleFrontPrefab).GetComponent<ParticleSystem>();
        frontParticle.Stop();

        frontParticle.transform.SetParent(frontParticleRoot);
        frontParticle.transform.localPosition = new Vector3(0f, 0f, -1f);
        frontParticle.transform.localScale = rarityDetail.frontScale;

        // The stars and the mask are filled in by DidLoadStars and DidLoadMask when the loader
        // calls back.
        AssetLoader.Instance.LoadAssetBundle(rarityDetail.frameIconLocation.assetBundleName, DidLoadStars);
        

        if (useSpriteMask)
        {
            AssetLoader.Instance.LoadAssetBundle(rarityDetails.portraitFrameMask.assetBundleName, DidLoadMask);
        }
    }

    public void ReloadMask()
    {

        if (backParticleRoot != null)
        {
            // This repeats the update steps from DidLoadMask without changing the texture.
            backParticleRoot.GetComponent<SpriteMask>().update();
            backParticleRoot.GetComponent<SpriteMask>().updateSprites();
            backParticleRoot.GetComponent<SpriteMask>().inverted = true;
            
        }

    }
    public void DidLoadMask(string bundlename)
    {
        Texture2D masktexture =  AssetLoader.Instance.ObjectForKey<Texture2D>(rarityDetails.portraitFrameMask.assetName, typeof(Texture2D));
        backParticleRoot.GetComponent<SpriteMask>().texture = masktexture;
        backParticleRoot.GetComponent<SpriteMask>().update();
        backParticleRoot.GetComponent<SpriteMask>().updateSprites();
        backParticleRoot.GetComponent<SpriteMask>().inverted = true;
    }
    void DidLoadStars(string bundlename)
    {
        Sprite sprite = AssetLoader.Instance.ObjectForKey<Sprite>(rarityDetail.frameIconLocation.assetName, typeof(Sprite));

        int starCount = rarityDetail.starCount;
        // The first starCount images show the loaded sprite and the rest are hidden. With
        // starCount 3 and five images, indices 0 to 2 show and 3 to 4 hide; a starCount larger
        // than the array shows all of them.
        for (int i = 0; i < starsImage.Length; i++)
        {
            if (i < starCount)
            {
                starsImage[i].gameObject.SetActive(true);
                starsImage[i].sprite = sprite;
            }else{
                starsImage[i].gameObject.SetActive(false);
            }
        }
    }

    public virtual void SetColor(Color color)
    {
        backgroundImage.color = color;
        foreach (Image img in starsImage)
        {
            img.color = color;
        }
    }

    public virtual void SetAssetColor(Color color)
    {

    }

    public void SetBackgroundColor(Color topColor, Color bottomColor)
    {
        // This writes to backgroundImage.material, which Start replaced with a copy of its own.
        backgroundImage.material.SetColor("_TopColor", topColor);
        backgroundImage.material.SetColor("_BottomColor", bottomColor);
    }

    public void SetRarityColor()
    {
        backgroundImage.material.SetColor("_TopColor", rarityDetail.topColor);
        backgroundImage.material.SetColor("_BottomColor", rarityDetail.bottomColor);

        // With a wallpaper, the pattern colour is set now and the texture later in DidLoadTexture.
        // Without one, the texture is cleared and the pattern colour is set fully transparent.
        if (rarityDetail.useWallpaper)
        {
            AssetLoader.Instance.LoadAssetBundle(rarityDetail.wallpaperSprite.assetBundleName, DidLoadTexture);
            backgroundImage.material.SetColor("_PatternColor", rarityDetail.wallpaperColor);
        }
        else
        {
            backgroundImage.material.SetTexture("_PatternTexture", null);
            backgroundImage.material.SetColor("_PatternColor", new Color(0f, 0f, 0f, 0f));
        }
    }

    void DidLoadTexture(string bundlename)
    {
        Texture tex = AssetLoader.Instance.ObjectForKey<Texture2D>(rarityDetail.wallpaperSprite.assetName, typeof(Texture2D));
        backgroundImage.material.SetTexture("_PatternTexture", tex);
    }

    public void PlayFrontParticle()
    {
        frontParticle.Play();
    }

    public void PlayBackParticle()
    {
        backParticle.Play();
    }

    public void StopBackParticle()
    {
        // DidDeselect calls this on every visible cell, so LoadRarityParticles must already have
        // run; GuestItem.SetGuestData runs it.
        backParticle.Stop();
    }
}
