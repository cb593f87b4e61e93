/*
 * Builds the shop's scrolling list of upgrade rows from either the item list or the venue list,
 * behind a one-second loading indicator, and serves as the purchase, row-source and selection
 * callback for those rows and the upgrade panel. LoadStoreItems starts the DelayedLoading
 * coroutine, which calls DidLoadStore to choose the list, destroy the old rows and create new ones
 * through LoadShopItem. Rows live in the items table, keyed by item key, and activeCount sets the
 * grid container's height. Purchases go through the IShopPurchase members, and EndTransaction
 * saves the player data and refreshes every row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SmartLocalization.Editor;

public class ShopPanel : IndicatorLoad, IShopPurchase, IShopItemGroupSource, IShopItemSelect
{
	[SerializeField]
	private GridLayoutGroup gridLayout;
	private RectTransform targetParent;
	
	[SerializeField]
	private GameObject shopItemPrefab;
	
	ShopItemCategory category = ShopItemCategory.Items;
	
	private ShopItemList currentList;
	
	[SerializeField]
	private ShopItemList shopItemList;
	
	[SerializeField]
	private ShopItemList venueItemList;
	
	[SerializeField]
	private Hashtable items;

	[SerializeField]
	private ShopUpgradePanel upgradePanel;

	[SerializeField]
	private AudioSource audioSource;

	[SerializeField]
	private AudioClip upgradeAudio;

	[SerializeField]
	private LocalizedText activeTab;

	[SerializeField]
	private LocalizedText inactiveTab;

	[SerializeField]
	private UnityEngine.UI.Button switchTabButton;
	
	private int activeCount;
	
	private List<string> filterList;
	
	/// <summary>
	/// Stays non-null from the moment a delayed load starts until DidLoadStore runs, and blocks a
	/// second load while one is pending.
	/// </summary>
	private Coroutine loadedRoutine;
	
	/// <summary>
	/// Index into currentList.upgradeGroups of the group whose row is expanded after loading; it
	/// defaults to 0.
	/// </summary>
	private int itemSelected;
	
	void Awake()
	{
		items = new Hashtable();
		targetParent = gridLayout.transform as RectTransform;
	}
	
	void Start()
	{
		upgradePanel.purchaseSource = this;
	}
	
	void DidLoadTutorialEvent(TutorialActionEvent actionEvent)
	{
		if (actionEvent.eventKey == "ActivateShopPanel")
		{
			foreach(ActionKeyPair keyPair in actionEvent.table)
			{ 
				bool result;
			
				// A value that does not parse leaves result false, and with several pairs the last
				// pair decides the final state.
				bool.TryParse(keyPair.value, out result);
			
				UnityEngine.UI.Selectable[] children = targetParent.GetComponentsInChildren<UnityEngine.UI.Selectable>();
			
				foreach(UnityEngine.UI.Selectable child in children)
				{
					child.interactable = result;
				}
			}
		}
	}

	void OnEnable()
	{
		EventManager.Instance.AddListener<TutorialActionEvent>(DidLoadTutorialEvent);

		// A load that was pending when the panel was disabled is started again here.
		if(loadedRoutine != null)
		{
			StartIndicator();
			loadedRoutine = StartCoroutine(DelayedLoading());
		}
	}
	
	void OnDisable()
	{
		if(EventManager.Instance != null)
		{
			EventManager.Instance.RemoveListener<TutorialActionEvent>(DidLoadTutorialEvent);
		}
	}

	public void RefreshPanel()
	{
		LoadStoreItems();
	}

	public void UpdateFilterList(List<string> filteredList)
	{
		// An empty filter is stored as null, which DidLoadStore treats as showing every group.
		if(filteredList.Count == 0)
		{
			filterList = null;
		}
		else
		{
			filterList = filteredList;
		}

		LoadStoreItems();
	}
	
	private void ClearItems()
	{
		foreach(ShopItem item in items.Values)
		{
			Destroy(item.gameObject);
		}
		
		items.Clear();
	}
	
	private void LoadStoreItems()
	{
		// Items and Venues both use the delayed load, and any other category rebuilds at once.
		if(category == ShopItemCategory.Items)
		{
			if(loadedRoutine == null)
			{
				StartIndicator();

				switchTabButton.interactable = false;
				loadedRoutine = StartCoroutine(DelayedLoading());
			}
		}
		else if(category == ShopItemCategory.Venues)
		{
			if(loadedRoutine == null)
			{
				StartIndicator();

				switchTabButton.interactable = false;
				loadedRoutine = StartCoroutine(DelayedLoading());
			}
		}
		else
		{
			DidLoadStore();
		}
	}
	
	IEnumerator DelayedLoading()
	{
		yield return new WaitForSeconds(1f);
		
		DidLoadStore();
	}
	
	private void RefreshStoreItems()
	{
		foreach(ShopItem item in items.Values)
		{
			item.Refresh();
		}
		
		upgradePanel.Refresh();
	}
	
	public void SwitchCategory()
	{
		if(category == ShopItemCategory.Items)
		{
			category = ShopItemCategory.Venues;

			activeTab.SetKey("Shop.Venues");
			inactiveTab.SetKey("Shop.Items");
			
			// Rows are cleared now so old rows vanish at once. A load already pending is not
			// restarted, but DidLoadStore reads category when it runs and so uses the new tab.
			ClearItems();
			LoadStoreItems();
		}
		else if(category == ShopItemCategory.Venues)
		{
			category = ShopItemCategory.Items;

			activeTab.SetKey("Shop.Items");
			inactiveTab.SetKey("Shop.Venues");
			
			ClearItems();
			LoadStoreItems();
		}
	}

	/// <summary>
	/// index is the group position that DidLoadStore expands once the rows are rebuilt.
	/// </summary>
	public void SetCategory(ShopItemCategory newCategory, int index)
	{
		category = newCategory;
		itemSelected = index;

		if(category == ShopItemCategory.Items)
		{
			activeTab.SetKey("Shop.Items");
			inactiveTab.SetKey("Shop.Venues");
		}
		else if(category == ShopItemCategory.Venues)
		{
			activeTab.SetKey("Shop.Venues");
			inactiveTab.SetKey("Shop.Items");
		}

		RefreshPanel();
	}
	
	private void DidLoadStore()
	{
		activeCount = 0;
		// Clearing the handle here lets the next LoadStoreItems call start a new load.
		loadedRoutine = null;

		switchTabButton.interactable = true;
		
		// For any other category, currentList keeps whatever list it held before.
		if(category == ShopItemCategory.Items)
		{
			currentList = shopItemList;
		}
		else if(category == ShopItemCategory.Venues)
		{
			currentList = venueItemList;
		}
		
		ClearItems();
		
		upgradePanel.ClearSelected();
		upgradePanel.Refresh();
		
		Vector2 size = gridLayout.cellSize;
		// Each cell is as wide as the container, so the grid shows one row per line.
		size.x = targetParent.rect.width;
		gridLayout.cellSize = size;

		string selectedKey = null;
		
		for(int i = 0; i < currentList.upgradeGroups.Count; i++)
		{
			string key = currentList.upgradeGroups[i].key;
			ShopUpgradeItemGroup group = currentList.GroupForKey(key);

			// The selected key is taken before the filter and level checks, so it may name a group
			// that gets no row. The lookup below then yields null and nothing is expanded.
			if(i == itemSelected)
			{
				selectedKey = group.key;
			}
		

			int currentLevel = PlayerSaveData.Instance.LevelForKey(group.descriptor.key);
			
			if(filterList != null && !filterList.Contains(group.key))
			{
				continue;
			}
			
			// A group is shown only if its next level can be reached. At level 2, for example, it
			// checks level 3.
			if(!group.descriptor.CanUpgradeToLevel((currentLevel + 1)))
			{
				continue;
			}
			
			// LoadShopItem fills the row from ItemForKey first, and this call then replaces that
			// data with the descriptor or the whole group.
			ShopItem item = LoadShopItem(group.key);
			if(group.type == ShopUpgradeItemGroup.ShopUpgradeType.Single)
			{
				item.SetUpgradeData(group.descriptor);
			}
			else
			{
				item.SetUpgradeData(group);
			}
		}

		if(items.Count > 0 && selectedKey != null)
		{
			var shopItem = items[selectedKey] as ShopItem;
			if(shopItem != null)
			{
				shopItem.DidPressExpandButton();
			}
		}
		
		StopIndicator();
		
		EventManager.Instance.TriggerEvent(new TutorialConditionEvent("DID_LOAD_SHOP_ITEMS"));
	}
	
	bool IShopPurchase.CanBuyKey(string key, int level)
	{
		ShopUpgradeItem item = currentList.ItemForKey(key);
		
		// Fractional costs are truncated by the int casts.
		int price = (int)item.UpgradePriceForLevel(level);
		int rubies = (int)item.UpgradeRubiesForLevel(level);
		int sapphires = (int)item.UpgradeSapphiresForLevel(level);
		
		// The level must be reachable, and coins, rubies and sapphires must each cover their cost.
		return item.CanUpgradeToLevel(level) && PlayerSaveData.Instance.CurrentCoins >= price && PlayerSaveData.Instance.CurrentRubies >= rubies &&PlayerSaveData.Instance.CurrentSapphires >= sapphires;
	}
	
	void IShopPurchase.BuyKey(string key, int level)
	{
		ShopUpgradeItem item = currentList.ItemForKey(key);
		
		int price = (int)item.UpgradePriceForLevel(level);
		// Costs are spent here without a check, so callers use CanBuyKey first. The new level is
		// stored before item.OnBuy and the events run.
		PlayerSaveData.Instance.SpendCoins(price);
		PlayerSaveData.Instance.IncrementStat("STATS_COINS_SPENT_UPGRADES", price);
		
		int rubies = (int)item.UpgradeRubiesForLevel(level);
		PlayerSaveData.Instance.SpendRubyGems(rubies);

		int sapphires = (int)item.UpgradeSapphiresForLevel(level);
		PlayerSaveData.Instance.SpendSapphireGems(sapphires);
		
		PlayerSaveData.Instance.SetKeyValue(key, level);
		
		item.OnBuy(level);
		
		EventManager.Instance.TriggerEvent(new RefreshCurrencyEvent());
		
		EventManager.Instance.TriggerEvent(new TutorialConditionEvent("DID_BUY_" + key));
	}
	
	int IShopPurchase.PriceForKey(string key, int level)
	{
		ShopUpgradeItem item = currentList.ItemForKey(key);
		
		return (int)item.UpgradePriceForLevel(level);
	}
	
	void IShopPurchase.StartTransaction()
	{
		EventManager.Instance.TriggerEvent(new TutorialConditionEvent("SHOP_START_TRANSACTION"));
	}
	
	void IShopPurchase.EndTransaction()
	{
		// Plays the upgrade sound, saves the player's data, then refreshes every row and the
		// upgrade panel so they show the new levels and balances.
		audioSource.clip = upgradeAudio;
		AudioManager.PlaySFX(audioSource);
		
		PlayerManager.Instance.Save();
		RefreshStoreItems();
		
		EventManager.Instance.TriggerEvent(new TutorialConditionEvent("SHOP_END_TRANSACTION"));
	}
	
	private ShopItem LoadShopItem(string key)
	{
		ShopUpgradeItem groupItem = currentList.ItemForKey(key);

		GameObject itemObject = Instantiate(shopItemPrefab) as GameObject;
		itemObject.transform.SetParent(targetParent as Transform);
		// Scale and position are reset after SetParent, because SetParent keeps world values by
		// default.
		itemObject.transform.localScale = Vector3.one;
		itemObject.transform.localPosition = Vector3.zero;

		ShopItem item = itemObject.GetComponent<ShopItem>();
		items.Add(groupItem.key, item);
		item.source = this;
		item.selectTarget = this;

		item.SetUpgradeData(groupItem);

		activeCount++;
		UpdateGridSize();

		return item;
	}

	private void UpdateGridSize()
	{
		Vector2 size = targetParent.sizeDelta;
		// Three rows with cell height 100 and spacing 10 give 3*100 + 2*10 = 320. Zero rows give
		// -10.
		size.y = (activeCount * gridLayout.cellSize.y) + ((activeCount - 1) * gridLayout.spacing.y);
		
		targetParent.sizeDelta = size;
	}
	
	ShopItem IShopItemGroupSource.ItemForKey(string key)
	{
		return LoadShopItem(key);
	}

	void IShopItemGroupSource.ReturnItemForKey(ShopItem item, string key)
	{
		// The lookup uses item.key and ignores the key argument. A row that is not tracked leaves
		// the table, the count and the object unchanged.
		if(items.Contains(item.key))
		{
			activeCount--;
			items.Remove(item.key);

			GameObject itemObject = item.gameObject;
			Destroy(itemObject);

			UpdateGridSize();
		}
	}
	
	/// <summary>
	/// Both selection callbacks show the upgrade panel and hand it the selected data, either a
	/// group or a single item.
	/// </summary>
	public void DidSelectItemGroup(ShopUpgradeItemGroup itemGroup)
	{
		upgradePanel.gameObject.SetActive(true);
		upgradePanel.SetPanelData(itemGroup);
	}
	
	public void DidSelectItem(ShopUpgradeItem item)
	{
		upgradePanel.gameObject.SetActive(true);
		upgradePanel.SetPanelData(item);
	}
}
