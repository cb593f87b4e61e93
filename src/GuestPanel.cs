/*
 * Drives the snapping guest list. RefreshList builds guestDataList from the GuestList asset and
 * adds a null entry at each end. As the scroller's delegate, the panel turns those nulls into
 * spacer cells sized so the first and last guests can be centred, and turns real entries into
 * GuestItem cells tracked in hashCells by data index. Scrolling hides the banner and drops the
 * selection. A snap selects the centred guest and fills in its banner and price. DidPressBuy
 * spends currency to raise that guest's saved level by one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Lanretor.AssetLocation;

using SmartLocalization;

using EnhancedUI;
using EnhancedUI.EnhancedScroller;

using Bribedex;

public class GuestPanel : BuyingPanel, IEnhancedScrollerDelegate {

    [SerializeField]
    private GameObject guestItemPrefab;

    [SerializeField]
    private GameObject spacingPrefab;

    [SerializeField]
    private GuestList guestsList;

    [SerializeField]
    private ScrollRect scrollRect;
    /// <summary>
    /// Maps a data index to the live GuestItem for it. GetCellView fills it and recycling clears
    /// it, so ScrollSnapped can find the cell at the snapped index.
    /// </summary>
    Hashtable hashCells;

    public CurrencyIcon currency;
    public GameObject gachaLockedObject;

    private SmallList<GuestShopData> guestDataList;

    public EnhancedScroller scroller;

    public Animator bannerAnimator;
    public Animator buttonAnimator;
    public Text bannerText;

    public GuestItem selectedItem;

    public AudioSource didBuySfx;
    public AudioSource didSwooshSfx;

    public float minimumWidth = 450f;
    /// <summary>
    /// Key of a guest to scroll to on the next DidFocus. It is static, so it is shared by every
    /// panel, and DidFocus clears it once it has been used.
    /// </summary>
    public static string LastSelected = null;

    //tutorial event
    bool permaLockButton=false;
    /// <summary>
    /// Each subscription here is removed in OnDisable, so a disabled panel gets no scroller or
    /// tutorial callbacks.
    /// </summary>
    void OnEnable()
    {
        scroller.cellViewWillRecycle += WillRecycleCellView;
        scroller.scrollerSnapped += ScrollSnapped;
        scroller.scrollerScrollingChanged += ScrollChanged;
        scroller.cellViewVisibilityChanged += SetCellVisibility;

        EventManager.Instance.AddListener<TutorialActionEvent>(TutorialEventReceived);
    }

    void OnDisable()
    {
        ClearPanel();

        scroller.cellViewWillRecycle -= WillRecycleCellView;
        scroller.scrollerSnapped -= ScrollSnapped;
        scroller.scrollerScrollingChanged -= ScrollChanged;
        scroller.cellViewVisibilityChanged -= SetCellVisibility;

        // The null check lets OnDisable run when EventManager.Instance is already null.
        if(EventManager.Instance != null){
            EventManager.Instance.RemoveListener<TutorialActionEvent>(TutorialEventReceived);
        }
    }
    // tutorial event
    public void TutorialEventReceived(TutorialActionEvent actionEvent){
        if(actionEvent.eventKey == "ActivateGuestUI"){
            foreach (ActionKeyPair pair in actionEvent.table)
            {
                bool enableButton = true;
                // TryParse writes false when the value is not a valid bool, so only a parsable
                // "true" enables the button; anything else locks it. Pairs are applied in order,
                // so the last pair decides.
                Boolean.TryParse(pair.value, out enableButton);

                // While permaLockButton is set, SelectGuestItem leaves the button's interactable
                // flag alone.
                permaLockButton = !enableButton;
                if (!enableButton){
                    currency.button.enabled = false;
                }
                else{
                    currency.button.enabled = true;
                }
            }
        }
    }
    void Awake()
    {
        // Awake builds the list, so GetNumberOfCells has data before any reload.
        hashCells = new Hashtable();

        scroller.Delegate = this;

        //Load all of the entries
        RefreshList();
    }

    void Start()
    {
        // Moving the banner to the end of its sibling order makes it draw above the cells.
        bannerAnimator.transform.SetAsLastSibling();
    }

    void RefreshList()
    {
        guestDataList = new SmallList<GuestShopData>();

        //First Space
        guestDataList.Add(null);

        foreach (GuestShopData g in guestsList.shopData)
        {
            // A guest flagged showOnlyIfBought is listed only once its saved level is above 0.
            // Every other guest is listed unconditionally.
            if (g.showOnlyIfBought)
            {
                Debug.Log(g.key + " " + PlayerSaveData.Instance.GetGuestLevel(g.key));
                if (PlayerSaveData.Instance.GetGuestLevel(g.key) > 0)
                {
                    guestDataList.Add(g);
                    Debug.Log("DID PICK: " + g.key);
                }
                else
                {
                    Debug.Log("DID NOT PICK: " + g.key);
                }
            }
            else
            {
                guestDataList.Add(g);
            }
        }


        // The trailing null becomes the end spacer, so guests occupy indices 1 to Count-2. For
        // example, three listed guests give a Count of 5.
        guestDataList.Add(null);
    }

    int SearchForKey(string key){
        for(int i = 0; i < guestDataList.Count; i++){
            if(guestDataList[i] != null && guestDataList[i].key == key){
                return i;
            }
        }

        // A key that is not listed falls back to index 1, the first guest, so the result is never
        // negative.
        return 1;
    }

    public void DidFocus(){
        // The list is rebuilt on every focus, so guests bought or unlocked elsewhere appear before
        // ReloadData recreates the cells.
        RefreshList();

        scroller.ReloadData();

        if(LastSelected != null){

            int scrollIndex = SearchForKey(LastSelected);

            if(scrollIndex >= 0){
                // An immediate jump followed by Snap centres the guest straight away so
                // ScrollSnapped selects it. LastSelected is then cleared, so later focuses start
                // at the first guest.
                scroller.JumpToDataIndex(scrollIndex, scroller.snapWatchOffset, scroller.snapCellCenterOffset, true, EnhancedScroller.TweenType.immediate, 0f, null);
                scroller.Snap();

                LastSelected = null;
            }

        }else{
            scroller.JumpToDataIndex(1, scroller.snapWatchOffset, scroller.snapCellCenterOffset, true, EnhancedScroller.TweenType.immediate, 0f, null);
            scroller.Snap();
        }
        

    }

    public void DidShow(){

    }

    public void OnClose()
    {
        if (selectedItem != null)
        {
            selectedItem.StopAllParticles();
        }
    }

    public void FinishedShowing()
    {
        // Zeroing the velocity stops leftover scroll momentum from moving the list after the
        // forced jump.
        scroller.Velocity = Vector2.zero;

        //Force snap to first panel
        scroller.JumpToDataIndex(1, scroller.snapWatchOffset, scroller.snapCellCenterOffset, true, EnhancedScroller.TweenType.immediate, 0f, null);
        scroller.Snap();

        EventManager.Instance.TriggerEvent(new TutorialConditionEvent("DID_SHOW_GUEST_PANEL"));
    }

    public void ClearPanel()
    {
        scroller.ClearAll();

        // Clearing the reference means a later ScrollChanged or ScrollSnapped does not call
        // DidDeselect on a cell that ClearAll removed.
        selectedItem = null;
    }

    //MARK: - EnhancedScroller Handlers

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // The count includes the two null spacer entries.
        return guestDataList.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Each end spacer is half the viewport width minus half a cell. A 1200-wide viewport with
        // minimumWidth 450 gives 600 - 225 = 375, so the first guest's centre lands at 375 + 225 =
        // 600, the middle of the viewport.
        if (dataIndex == 0 || (dataIndex+1) == scroller.NumberOfCells)
        {
            return (scroller.ScrollRect.transform as RectTransform).rect.width * 0.5f - this.minimumWidth * 0.5f;
        }

        return this.minimumWidth;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        GuestShopData data = guestDataList[dataIndex];

        if (data != null)
        {
            // Cells come back from the scroller's pool by prefab, so data, level and tint are set
            // again on each call.
            GuestItem cellView = scroller.GetCellView(guestItemPrefab.GetComponent<EnhancedScrollerCellView>()) as GuestItem;

            cellView.SetGuestData(data, dataIndex);
            cellView.SetLevel(GetLevel(cellView.shopData.key));

            // This overwrites any earlier entry for the same index.
            hashCells[dataIndex] = cellView;

            return cellView;

        }
        else
        {

            // A null entry gets a spacer view, which is never stored in hashCells.
            EnhancedScrollerCellView spacerView = scroller.GetCellView(spacingPrefab.GetComponent<EnhancedScrollerCellView>());
            return spacerView;
        }
    }

    void SetCellVisibility(EnhancedScrollerCellView cellView)
    {
        GuestItem item = cellView as GuestItem;

        // Cells that are inactive in the hierarchy are skipped, so their portraits do not start
        // loading.
        if (item != null && item.gameObject.activeInHierarchy)
        {
            item.DidBecomeVisible();
        }
    }

    void ScrollSnapped(EnhancedScroller scroller, int cellIndex, int dataIndex)
    {
        // Hashtable returns null for a missing key, and spacers are never stored, so a snap onto a
        // spacer selects nothing.
        GuestItem currItem = hashCells[dataIndex] as GuestItem;

        if (currItem != null)
        {
            scroller.snapping = false;

            SelectGuestItem(currItem);

            bannerAnimator.SetBool("IsShown", true);
            buttonAnimator.SetBool("IsShown", true);

            // The swoosh sound and the deselect/select swap happen only when a different guest
            // lands. Snapping again to the same guest only refreshes the banner and price.
            if (selectedItem != currItem)
            {
                AudioManager.PlaySFX(didSwooshSfx);

                if (selectedItem != null)
                {
                    selectedItem.DidDeselect();
                }

                selectedItem = currItem;
                selectedItem.DidSelect();
            }

            EventManager.Instance.TriggerEvent(new TutorialConditionEvent("DID_SNAP_TO_GUEST"));
        }
    }

    void WillRecycleCellView(EnhancedScrollerCellView cellView)
    {
        // The entry is removed before unloading, so ScrollSnapped never finds a recycled view.
        hashCells.Remove(cellView.dataIndex);

        GuestItem item = cellView as GuestItem;
        if (item != null)
        {
            item.UnloadItem();
        }
        
    }

    void ScrollChanged(EnhancedScroller scroller, bool scrolling)
    {
        // When scrolling starts, the banner and button hide and the selection is dropped; the next
        // snap restores them.
        if (scrolling)
        {
            //Hide Banner Name / Purchase Button
            bannerAnimator.SetBool("IsShown", false);
            buttonAnimator.SetBool("IsShown", false);

            if (selectedItem != null)
            {
                selectedItem.DidDeselect();
                selectedItem = null;
            }
        }
    }

    public void SelectGuestItem(GuestItem selectedItem)
    {
        int level = GetLevel(selectedItem.shopData.key);
        // This passes when the guest is buyable or already owned. Otherwise the name is hidden,
        // the gacha lock shows and the price is hidden.
        if (selectedItem.shopData.canBeBought || (!selectedItem.shopData.canBeBought && level > 0))
        {
            bannerText.text = selectedItem.shopData.nameKey;

            gachaLockedObject.SetActive(false);
            currency.gameObject.SetActive(true);

            // At level 100 or more, the button shows the max-level text instead of a price and is
            // made non-interactable, unless the tutorial lock holds it.
            if(selectedItem.guestLevel >= 100){
                if(!permaLockButton){
                    currency.button.interactable = false;
                }

                string maxValue = LanguageManager.Instance.GetTextValue("GuestUI.Max_Level");
                currency.SetText(maxValue);
            }else{
                if(!permaLockButton){
                    currency.button.interactable = true;
                }
                CurrencyCost cost;
                // A guest at level 0 shows UnlockCost; otherwise the price comes from CostForLevel
                // with the saved level.
                if(selectedItem.guestLevel == 0){
                    cost = selectedItem.shopData.guestPriceTier.UnlockCost();
                }else{
                    cost = selectedItem.shopData.guestPriceTier.CostForLevel(level);
                    currency.SetPrice(cost);
                }

                currency.SetPrice(cost);
            }
        }
        else
        {
            bannerText.text = LanguageManager.Instance.GetTextValue("GuestUI.Unknown_Name");
            gachaLockedObject.SetActive(true);
            
            currency.gameObject.SetActive(false);
            if(!permaLockButton){
                currency.button.interactable = false;
            }
        }
    }

    private int GetLevel(string key)
    {
        return PlayerSaveData.Instance.GetGuestLevel(key);
    }

    private void DidUnlock(string key)
    {
        int level = PlayerSaveData.Instance.GetGuestLevel(key);
        // Both unlocking (0 to 1) and each upgrade add one to the saved level.
        PlayerSaveData.Instance.SetGuestLevel(key, level + 1);
    }

    public void DidPressBuy()
    {
        //Check currency cost...

        if (selectedItem != null)
        {
            int level = GetLevel(selectedItem.shopData.key);

            CurrencyCost cost;
            if (level == 0)
            {
                cost = selectedItem.shopData.guestPriceTier.UnlockCost();
            }
            else
            {
                cost = selectedItem.shopData.guestPriceTier.CostForLevel(level);
            }

            // True means the player can afford the cost, and the purchase goes ahead. False opens
            // the purchase modal for cost.type.
            bool showPurchaseModal = PlayerSaveData.Instance.CanBuy(cost);

            if (showPurchaseModal)
            {
                // The level is raised and the cost spent before Save, so the written save holds
                // both changes.
                DidUnlock(selectedItem.shopData.key);
                PlayerSaveData.Instance.Spend(cost);

                PlayerManager.Instance.Save();


                //We're going to spend...we need new data
                EventManager.Instance.TriggerEvent(new RefreshCurrencyEvent());
                // The cell is refreshed from the saved level. DidSelect then replays the scale and
                // back particle, DidBuy fires the front particle, and SelectGuestItem works out
                // the price for the new level.
                selectedItem.SetLevel(GetLevel(selectedItem.shopData.key));
                
                selectedItem.DidSelect();
                selectedItem.DidBuy();

                SelectGuestItem(selectedItem);

                AudioManager.PlaySFX(didBuySfx);
            }
            else
            {
                //Needs to show OUT of money...
                ShowPurchaseModal(cost.type);
            }
        }
    }
}
