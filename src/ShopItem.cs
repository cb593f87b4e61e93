/*
 * Drives one row of an upgrade shop list, which is either a group row (Multiple) that expands into
 * child rows or a single upgrade row (Single) that can be selected. One of the two SetUpgradeData
 * overloads must run first, because it fixes the type and stores the group or item that Refresh,
 * CanBuyItem and the color methods read. A press goes through DidPressExpandButton, which uses two
 * static fields shared by every row so that one group stays expanded and one single row stays
 * selected at a time. Expanded children are fetched from source, indented by ChildLevel and slid
 * into place by a coroutine.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization.Editor;
using TalnoRa.Constants;
using Bribedex;
using Lanretor.AssetLoader;

public class ShopItem : MonoBehaviour
{
    public enum ShopItemType
    {
        Multiple,
        Single
    }
    /// <summary>
    /// Receives the group or item chosen when this row is pressed.
    /// </summary>
    public IShopItemSelect selectTarget;
    public ShopItemType type;
    
    [SerializeField] private Text titleText;
    [SerializeField] private LocalizedText localizedTitleText;
    [SerializeField] private Text newText;
    [SerializeField] private Image buyIndicator;
    [SerializeField] private Image expandSign;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private Image ratingFill;
    [SerializeField] private Image ratingBg;
    [SerializeField] private Button button;

    [SerializeField] private RectTransform transformRect;

    [SerializeField] private RatingPanel ratings;
    ShopUpgradeItemGroup itemGroup;
    ShopUpgradeItem item;

    int currentLevel;

    /// <summary>
    /// Key of the shown group or item; it names the new-badge record, the saved level lookup and
    /// the tutorial event.
    /// </summary>
    public string key;

    private int _childLevel = 0;
    private bool selected = false;

    /// <summary>
    /// Setting the depth at once recomputes the indent and moves the row left by its own width, so
    /// AnimateIn can slide it back in.
    /// </summary>
    public int ChildLevel
    {
        get { return _childLevel; }
        set 
        { 
            _childLevel = value;
            UpdateFrameSize();
        }
    }

    /// <summary>
    /// Indent per nesting depth in UI units; AnimateIn slides each row to half of this per level.
    /// </summary>
    private static float ChildOffsetPerLevel = 33.0f;

    public IShopItemGroupSource source;

    /// <summary>
    /// Rows currently shown under this group in display order, filled by ExpandGroup and emptied by
    /// CollapseGroup.
    /// </summary>
    public List<ShopItem> expansionChildren = new List<ShopItem>();

    /// <summary>
    /// Sets the row up as an expandable group and shows the green or plain expand sign depending on
    /// whether any child can be bought.
    /// </summary>
    public void SetUpgradeData(ShopUpgradeItemGroup itemGroup)
    {
        type = ShopItemType.Multiple;
        expandSign.gameObject.SetActive(true);
        this.itemGroup = itemGroup;
        localizedTitleText.localizedKey = "ShopItems." + itemGroup.Title();
        key = itemGroup.key;

        //Set the sprite from our UI atlas
        backgroundImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("baseui_row_main_unlocked", typeof(Sprite));
       
        ratingFill.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(itemGroup.descriptor.ratingFill, typeof(Sprite));
        ratingBg.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(itemGroup.descriptor.ratingBackground, typeof(Sprite));
        ratingFill.SetNativeSize();
        ratingBg.SetNativeSize();

        titleText.color = new Color(1f, 0.8117647f, 0.4117647f);
        Outline colorOutline = titleText.GetComponent<Outline>();
        colorOutline.enabled = false;

        ChangeExpandIndicatorColor();

        // The key is recorded as shown the first time it is set up, so the new badge appears once
        // and stays hidden on later setups.
        if(PlayerSaveData.Instance.HasShopItemAlreadyShown(key))
        {
            newText.gameObject.SetActive(false);
        }
        else
        {
            newText.gameObject.SetActive(true);

            PlayerSaveData.Instance.ShopItemShown(key);
        }

        Refresh();
    }

    /// <summary>
    /// Sets the row up as a single upgrade; the rating images are hidden unless both rating sprite
    /// names are configured.
    /// </summary>
    public void SetUpgradeData(ShopUpgradeItem item)
    {
        type = ShopItemType.Single;
        this.item = item;
        localizedTitleText.localizedKey = "ShopItems." + item.Title();

        key = item.key;

        //Set the sprite from our UI atlas
        backgroundImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("shop_row_sub", typeof(Sprite));

        //Set the ratings IF both rating fills are in the config
        if(item.ratingFill != null && item.ratingBackground != null)
        {
            ratingFill.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(item.ratingFill, typeof(Sprite));
            ratingBg.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(item.ratingBackground, typeof(Sprite));
            ratingFill.SetNativeSize();
            ratingBg.SetNativeSize();
        }
        else
        {
            ratingFill.gameObject.SetActive(false);
            ratingBg.gameObject.SetActive(false);
        }
        

        titleText.color = new Color(0.8980392f, 0.36078432f, 0.09803922f);
        Outline colorOutline = titleText.GetComponent<Outline>();
        colorOutline.enabled = false;

        //Set the thumbnail sign image IF a thumbnail is in the config
        if(item.thumb != null)
        {
            // The thumbnail sprite is assigned later in DidLoadThumbBundle once the bundle has
            // loaded; this SetNativeSize only sizes whatever sprite is already set.
            AssetLoader.Instance.LoadAssetBundle(item.thumb.assetBundleName, DidLoadThumbBundle);

            expandSign.SetNativeSize();
        }
        else
        {
            expandSign.gameObject.SetActive(false);
        }

        Refresh();
    }

    bool CanBuyItem()
    {
        return CanBuyItem(item);
    }

    /// <summary>
    /// Checks the level after the saved one: with saved level 3 and maxLevel 3, nextLevel is 4 and
    /// the answer is false before any price is read.
    /// </summary>
    bool CanBuyItem(ShopUpgradeItem item)
    {
        int nextLevel = PlayerSaveData.Instance.LevelForKey(item.key) + 1;
        if (nextLevel > item.maxLevel)
        {
            return false;
        }
        // Prices are cast to int, so fractional prices are truncated before being compared with
        // the player's balances.
        int priceCoins = (int)item.UpgradePriceForLevel(nextLevel);
        int priceRubies = (int)item.UpgradeRubiesForLevel(nextLevel);
        int priceSapphires = (int)item.UpgradeSapphiresForLevel(nextLevel);

        // All three balances must cover their price and the item must allow the level; a zero
        // price never blocks.
        return item.CanUpgradeToLevel(nextLevel) && PlayerSaveData.Instance.CurrentCoins >= priceCoins && PlayerSaveData.Instance.CurrentRubies >= priceRubies && PlayerSaveData.Instance.CurrentSapphires >= priceSapphires;
    }

    private void DidLoadThumbBundle(string bundlename)
    {
        expandSign.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(item.thumb.assetName, typeof(Sprite));
        expandSign.SetNativeSize();
    }

    /// <summary>
    /// Group rows toggle expansion and clear any single-row selection; single rows report the item
    /// and become the selected row.
    /// </summary>
    public void DidPressExpandButton()
    {
        if (type == ShopItemType.Multiple)
        {
            // Pressing the already expanded group keeps it open and just reports the group again.
            if(currentSelected != this)
            {
                if(currentSelected != null)
                {
                    currentSelected.CollapseGroup();
                    currentSelected = null;
                }
                ExpandGroup();
                currentSelected = this;
                selectTarget.DidSelectItemGroup(itemGroup);
                // Passing null deselects any selected single row so a group and a single row are
                // never highlighted together.
                TrySelect(null);
            }
            else
            {
                selectTarget.DidSelectItemGroup(itemGroup);
                TrySelect(null);
            }
        }
        else
        {
            selectTarget.DidSelectItem(item);
            TrySelect(this);
        }
    }

    /// <summary>
    /// Group row that is currently expanded, shared by every ShopItem.
    /// </summary>
    static ShopItem currentSelected;
    /// <summary>
    /// Single row that is currently selected, shared by every ShopItem.
    /// </summary>
    public static ShopItem currentItem;

    /// <summary>
    /// The previous row is deselected before the new one is stored, so its colors return to the
    /// unselected sprites.
    /// </summary>
    void TrySelect(ShopItem item)
    {
        if(currentItem != null)
        {
            currentItem.DidDeselect();
        }

        currentItem = item;        

        if (currentItem != null)
        {
            currentItem.DidSelect();

            // With key "abc" the triggered condition is "DID_SELECT_abc".
            EventManager.Instance.TriggerEvent(new TutorialConditionEvent(string.Format("DID_SELECT_{0}", item.key)));
        }
    }

    void DidSelect()
    {
        selected = true;

        ChangeRowColor(selected, CanBuyItem());
    }

    void DidDeselect()
    {
        selected = false;
        ChangeRowColor(selected, CanBuyItem());
    }
    

	/// <summary>
	/// Stops each child's slide and hands it back to source by its key before clearing the list, so
	/// a later expand starts from an empty list.
	/// </summary>
	void CollapseGroup()
	{
        titleText.color = new Color(1f, 0.8117647f, 0.4117647f);
        Outline colorOutline = titleText.GetComponent<Outline>();
        colorOutline.enabled = false;

        expandSign.transform.rotation = Quaternion.Euler(0, 0, 0);
        foreach (ShopItem child in expansionChildren)
        {
            child.ClearAnimation();
            source.ReturnItemForKey(child, child.key);
        }
        expansionChildren.Clear();
	}

    void ExpandGroup()
    {
        titleText.color = Color.white;
        Outline colorOutline = titleText.GetComponent<Outline>();
        colorOutline.enabled = true;
        colorOutline.effectColor = new Color(255, 0, 0);

        expandSign.transform.rotation = Quaternion.Euler(0, 0, -90f);        

        // Children are inserted right after this row: with this row at sibling index 5, three
        // children get indices 6, 7 and 8 in the group's order.
        int originalIndex = this.transform.GetSiblingIndex();
        int localIndex = 0;
        foreach (ShopUpgradeItem child in itemGroup.children)
        {
            ShopItem s = source.ItemForKey(child.key);
            s.transform.SetParent(this.transform.parent);
            s.transform.SetSiblingIndex(originalIndex + localIndex + 1);
            expansionChildren.Add(s);
            s.ChildLevel = this.ChildLevel + 1;
            // Staggers the slide-in: the third child waits 0.2 seconds.
            s.ShowItem(0.1f * localIndex);
            localIndex++;
        }
    }

    /// <summary>
    /// With depth 2 the left offset becomes 66, and the row starts one width to the left of its
    /// anchor.
    /// </summary>
    void UpdateFrameSize()
    {
        transformRect.offsetMin = new Vector2(ChildOffsetPerLevel * _childLevel, transformRect.offsetMin.y);
        transformRect.anchoredPosition = new Vector2(-transformRect.rect.width, 0f);
    }

    Coroutine showRoutine;

    /// <summary>
    /// Stops a running slide so a reused or collapsed row does not keep moving.
    /// </summary>
    void ClearAnimation()
    {
        if (showRoutine != null)
        {
            StopCoroutine(showRoutine);
            showRoutine = null;
        }
    }

    void ShowItem(float delay)
    {
        ClearAnimation();
        showRoutine = StartCoroutine(AnimateIn(delay));
    }

    /// <summary>
    /// Each frame covers 60 percent of the remaining gap, so a 100 unit gap shrinks to 40, then 16,
    /// until it is under 0.2 and the row snaps to the target; depth 2 gives a target x of 33.
    /// </summary>
    IEnumerator AnimateIn(float delay)
    {
        yield return new WaitForSeconds(delay);

        Vector2 targetVector = Vector2.zero + new Vector2(ChildOffsetPerLevel * 0.5f, 0f) * _childLevel;

        while (Vector2.Distance(transformRect.anchoredPosition, targetVector) > 0.2f)
        {
            transformRect.anchoredPosition = Vector2.Lerp(transformRect.anchoredPosition, targetVector, 0.6f);
            yield return null;
        }

        transformRect.anchoredPosition = targetVector;
        yield return null;

        showRoutine = null;
    }

	/// <summary>
	/// Reloads the saved level and rating progress, then recolors a single row or updates a group's
	/// expand sign.
	/// </summary>
	public void Refresh()
    { 
        currentLevel = PlayerSaveData.Instance.LevelForKey(key);   

        float progress = 0f;

        if(type == ShopItemType.Single)
        {
            progress = item.Progress();
        }
        else
        {
            progress = itemGroup.Progress();
        }

        ratings.SetRating(progress);

        if(type == ShopItemType.Single)
        {
            ChangeRowColor(selected, CanBuyItem());
        }
        else
        {
            ChangeExpandIndicatorColor();
        }
	}

    /// <summary>
    /// Scans the children and stops at the first buyable one; a group with no children keeps the
    /// plain indicator.
    /// </summary>
    public void ChangeExpandIndicatorColor()
    {
        bool canBuyUpgradeInExpansion = false;
        foreach (ShopUpgradeItem child in itemGroup.children)
        {
            if(CanBuyItem(child) == true)
            {
                canBuyUpgradeInExpansion = true;
                break;
            }
        }

        if (canBuyUpgradeInExpansion == true)
        {
            expandSign.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("baseui_expand_indicator_green", typeof(Sprite));
        }
        else
        {
            expandSign.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("baseui_expand_indicator", typeof(Sprite));
        }
    }

    /// <summary>
    /// A buyable row gets the green rating background, light title and green row sprite, otherwise
    /// the plain ones; selected picks the selected row variant. It reads item, so it serves single
    /// rows.
    /// </summary>
    public void ChangeRowColor(bool selected, bool buyable)
    {

        if (buyable == true)
        {
            ratingBg.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(item.ratingBackground + "_green", typeof(Sprite));
            ratingBg.SetNativeSize();

            titleText.color = new Color(0.8352941f, 1f, 0.79607844f);
            Outline colorOutline = titleText.GetComponent<Outline>();
            colorOutline.enabled = false;

            if (selected == true)
            {
                backgroundImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("shop_row_green_selected", typeof(Sprite));
            }
            else
            {
                backgroundImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("shop_row_green", typeof(Sprite));
            }
        }
        else
        {
            ratingBg.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(item.ratingBackground, typeof(Sprite));
            ratingBg.SetNativeSize();

            titleText.color = new Color(0.8980392f, 0.36078432f, 0.09803922f);
            Outline colorOutline = titleText.GetComponent<Outline>();
            colorOutline.enabled = false;

            if (selected == true)
            {
                backgroundImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("shop_row_sub_selected", typeof(Sprite));
            }
            else
            {
                backgroundImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("shop_row_sub", typeof(Sprite));
            }


        }
    }
}
