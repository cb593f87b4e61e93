/*
 * Builds a layered UI thumbnail of a drink cup from Image objects under spriteParent and colors it
 * from an order. SetCupOrderData first creates every layer from the thumbnail asset data, then
 * walks the cup data to tint fills, pick divider colors and add add-on and rune sprites. AddSprite
 * keeps spriteOrder sorted by level and gives each new image the matching sibling index, so higher
 * levels draw on top. Awake must have created the lists before any of this runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanretor.AssetLoader;
using Lanretor.Touch;
using UnityEngine.UI;

public class DisplayCup : MonoBehaviour
{
    /// <summary>
    /// Sorted by order ascending; each index matches the sibling index AddSprite gave that object.
    /// </summary>
    private List<DisplayCupSorter> spriteOrder;
    public GameObject addOnPrefab;
    private int currentFill;
    private List<Image> fills;
    private List<Image> dividers;
    private Image fillTop;
    public LayoutElement layoutElement;

    private List<Image> addOns;
    private List<Image> runes;
    private CupThumbnailAssetData thumbnailData;
    private DrinkOrderData orderData;
    public Transform spriteParent;
    public Vector3 cupScale = Vector3.one;
    public AddOnList addOnList;
    public Material copyMaterial;

    public void SetCupOrderData(DrinkOrderData orderData)
    {
        // Thumbnail images must exist before SetCupData, because Fill indexes into fills, which
        // only SetCupDetailThumbnailData populates.
        this.orderData = orderData;
        SetCupDetailThumbnailData(orderData.CupDetail.thumbnailData);
        SetCupData(orderData.Data);
    }

    void SetCupData(CupData data)
    {
        currentFill = 0;
        foreach(Fill fill in data.fills)
        {
            Fill(fill);
        }

        foreach(AddOnData addOn in data.addOns)
        {
            AddOn(addOn);
        }

        foreach(RuneData rune in data.runes)
        {
            Rune(rune);
        }
    }

    void SetCupDetailThumbnailData(CupThumbnailAssetData thumbnailData)
    {
        this.thumbnailData = thumbnailData;
        cupScale = thumbnailData.assetScale;


        // Levels: runes 2, back 4, fills from 5, then fill top and dividers, front 20, add-ons
        // from 21. With FillCount 3: back 4, fills 5, 6, 7, fill top 8, dividers 8 and 9.
        int order = 4;
        Sprite backSprite = AssetLoader.Instance.ObjectForKey<Sprite>(thumbnailData.backSprite, typeof(Sprite));
        Image backImage = AddSprite(order++, backSprite, "back");

        for (int i = 0; i < thumbnailData.FillCount; i++)
        {
            Sprite sprite = AssetLoader.Instance.ObjectForKey<Sprite>(thumbnailData.FillForIndex(i), typeof(Sprite));
            Image image = AddSprite(order++, sprite, "fill" + (i + 1));
            fills.Add(image);
            // Each fill gets its own material copy so textures set in Fill stay per image.
            image.material = Instantiate(copyMaterial);
        }

        Sprite fillTopSprite = AssetLoader.Instance.ObjectForKey<Sprite>(thumbnailData.FillTopForIndex(0), typeof(Sprite));
        // order is not incremented here, so the first divider shares the fill top's level and is
        // inserted after it.
        fillTop = AddSprite(order, fillTopSprite, "fillTops");
        fillTop.material = Instantiate(copyMaterial);

        // One divider per boundary between adjacent fills, so FillCount minus one; names start at
        // "divider2".
        for (int i = 1; i < thumbnailData.FillCount; i++)
        {
            Sprite sprite1 = AssetLoader.Instance.ObjectForKey<Sprite>(thumbnailData.DividerForIndex(i - 1), typeof(Sprite));
            Image image = AddSprite(order++, sprite1, "divider" + (i + 1));
            dividers.Add(image);
        }

        Sprite frontSprite = AssetLoader.Instance.ObjectForKey<Sprite>(thumbnailData.frontSprite, typeof(Sprite));
        AddSprite(20, frontSprite, "front");
        layoutElement.preferredHeight = thumbnailData.cupThumbHeight;

    }

    Image AddSprite(int level, Sprite sprite, string spriteName)
    {
        int back = 0;
        int front = 0;
        // Counts leading entries whose order is at most level, so equal levels go after existing
        // ones. Orders [2, 4, 5, 20] with level 5 give position 3.
        for (int i = 1; i <= spriteOrder.Count; i++)
        {
            DisplayCupSorter cupSorter = spriteOrder[i - 1];
            if (cupSorter.order <= level)
            {
                back = front = i;
                continue;
            }
            else if (cupSorter.order > level)
            {
                break;
            }
        }


        GameObject go = new GameObject(spriteName, typeof(Image));
        go.transform.SetParent(spriteParent);
        go.transform.SetSiblingIndex(back);
        go.transform.localPosition = Vector3.zero;
        Image newImage = go.GetComponent<Image>();
        newImage.sprite = sprite;
        newImage.SetNativeSize();
        go.transform.localScale = cupScale;
        spriteOrder.Insert(front, new DisplayCupSorter(go, level));
        return newImage;
    }

    [System.Serializable]
    public class DisplayCupSorter
    {
        public GameObject obj;
        public int order;

        public DisplayCupSorter(GameObject obj, int order)
        {
            this.obj = obj;
            this.order = order;
        }
    }

    void Awake()
    {
        fills = new List<Image>();
        addOns = new List<Image>();
        runes = new List<Image>();
        dividers = new List<Image>();
        spriteOrder = new List<DisplayCupSorter>();
    }

    void Fill(Fill fill)
    {
        // Throws if more fills are applied than the thumbnail created images for.
        var image = fills[currentFill];
        image.gameObject.SetActive(true);
        image.color = fill.Primary;

        var textures = GameManager.Instance.ColorTexturesForKey(fill.FillValue);

        ColorBlindSettings.AddColorTexturesToMaterial(image.material, textures, Vector2.one, ColorBlindSettings.PixelLuminance(fill.Primary));
        // The fill top's material is rewritten on every call, so it keeps the last fill's
        // textures.
        ColorBlindSettings.AddColorTexturesToMaterial(fillTop.material, textures, Vector2.one, ColorBlindSettings.PixelLuminance(fill.Primary));

        if (currentFill>0)
        {
            Color previousColor = fills[currentFill - 1].color;
            Color nextColor = fills[currentFill].color;
            // Weighted brightness in 0..1 is rounded to 0 or 1, so cc is 0, 0.5 or 1 and only two
            // dark neighbours get a white divider. Example: grays 0.2 and 0.8 round to 0 and 1, cc
            // 0.5, black.
            float brightness1 = (previousColor.r * 299 + previousColor.g * 587 + previousColor.b * 114) / 1000;
            float brightness2 = (nextColor.r * 299 + nextColor.g * 587 + nextColor.b * 114) / 1000;

            int b1 = (int)Mathf.Round(brightness1);
            int b2 = (int)Mathf.Round(brightness2);
            float cc = (b1 + b2) / 2.0f;
            if (cc < 0.4)
            {
                dividers[currentFill - 1].color = Color.white;
            }
            else
            {
                dividers[currentFill - 1].color = Color.black;
            }
        }

        currentFill++;
        // The fill top takes the secondary color only when the data fills every fill image.
        if (currentFill == this.fills.Count)
        {
            fillTop.color = fill.Secondary;
        }

        
    }

    void AddOn(AddOnData data)
    {
        string key = thumbnailData.AddOnKeyForIndex(data.index);
        Sprite sprite = AssetLoader.Instance.ObjectForKey<Sprite>(key, typeof(Sprite));

        // Add-ons sit above the front layer at 20, offset by each add-on's z order.
        int order = 21;
        order += GameManager.Instance.GetAddOnZOrder(data.key);
        Image image = AddSprite(order, sprite, "addon" + data.key);
        
    }

    void Rune(RuneData data)
    {
        string key = thumbnailData.RuneKeyForIndex(data.Index);
        Sprite sprite = AssetLoader.Instance.ObjectForKey<Sprite>(key, typeof(Sprite));
        // Level 2 places runes behind the back layer at 4.
        Image image = AddSprite(2, sprite, "rune" + data.Key);
        
    }

}
