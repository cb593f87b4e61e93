/*
 * Shows a snack order as stacked UI images: first the snack thumbnail, then one image per add-on
 * in the order data. AddSprite keeps the images as children of spriteParent, sorted by a numeric
 * level. Add-ons sit at level 21 plus their key offset, so they are placed after the snack at
 * level 4 and draw above it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Lanretor.AssetLoader;
using Bribedex;

public class SnackDisplay : MonoBehaviour
{
    [SerializeField] private Image spriteDisplay;

    SnackOrderData orderData;
    private List<Image> addOns;

    SnackThumbnailAssetData thumbnailData;

    [Serializable]
    public class DisplaySnackSorter
    {
        public GameObject obj;
        public int order;

        public DisplaySnackSorter(GameObject obj, int order)
        {
            this.obj = obj;
            this.order = order;
        }
	}

    private List<DisplaySnackSorter> spriteOrder;

    public Transform spriteParent;
    public AddOnList addOnList;

    private void Awake()
    {
        addOns = new List<Image>();
        spriteOrder = new List<DisplaySnackSorter>();
    }

    public void SetSnackOrderData(SnackOrderData orderData)
    {
        this.orderData = orderData;
        // The thumbnail data must be set before the add-ons, because AddOn reads thumbnailData to
        // find each add-on's sprite key.
        SetSnackDetailThumbnailData(orderData.Detail.thumbnailLocation);
        SetSnackData(orderData.Data);
    }

    void SetSnackData(SnackData data)
    {
        foreach (AddOnData addOnData in data.addOns)
        {
            AddOn(addOnData);
        }
    }

    void SetSnackDetailThumbnailData(SnackThumbnailAssetData thumbnailData)
    {
        this.thumbnailData = thumbnailData;

        int level = 4;

        Sprite sprite = AssetLoader.Instance.ObjectForKey<Sprite>(thumbnailData.snackSprite, typeof(Sprite)) as Sprite;
        AddSprite(level++, sprite, "snack");
    }

    Image AddSprite(int level, Sprite sprite, string spriteName)
    {
        int indexToInsert = 0;
        int index = 0;
        // Finds the insertion point after every entry whose level is at most the new one, so equal
        // levels go after existing ones. With levels [4, 22], a new 21 stops at 22 and is inserted
        // at position 1, which is also its sibling index.
        for (int i = 1; i <= spriteOrder.Count; i++)
        {
            DisplaySnackSorter sorter = spriteOrder[i - 1];
            if (sorter.order <= level)
            {
                indexToInsert = index = i;
            }
            else if (sorter.order > level)
            {
                break;
            }
        }

        GameObject obj = new GameObject(spriteName, new Type[] { typeof(Image) });
        obj.transform.SetParent(spriteParent);
        obj.transform.SetSiblingIndex(indexToInsert);
        obj.transform.localPosition = Vector3.zero;

        Image spriteRenderer = obj.GetComponent<Image>();
        spriteRenderer.sprite = sprite;
        spriteRenderer.SetNativeSize();

        spriteOrder.Insert(index, new DisplaySnackSorter(obj, level));

        return spriteRenderer;
    }

    void AddOn(AddOnData data)
    {
        string key = thumbnailData.AddOnKeyForIndex(data.index);
        Sprite sprite = AssetLoader.Instance.ObjectForKey<Sprite>(key, typeof(Sprite)) as Sprite;

        int level = 21;
        // The level is 21 plus the add-on key's offset from GameManager; for example, an offset of
        // 2 gives 23.
        level += Singleton<GameManager>.Instance.GetAddOnZOrder(data.key);
        Image addOnSprite = AddSprite(level, sprite, "addon" + data.key);
    }
}
