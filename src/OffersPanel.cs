/*
 * Builds the grid of offers for one currency type and shows reward modals. SetType sizes the grid
 * cells and calls LoadItems, which destroys the previous items and creates one item for each
 * template of that type, skipping social and video offers that are already claimed or unavailable.
 * Items call back into ShowModal and ShowTwoPaneModal, which credit the player and save at once,
 * then store the pre-reward balances on the modal for DidPressConfirm to animate from. When the
 * app resumes from pause, the panel checks for pending Twitter follows and Facebook likes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TalnoRa.Constants;
using Lanretor.AssetLoader;
using SmartLocalization.Editor;
using TalnoRa.UI;

using Facebook.Unity;
using Bribedex;

public class OffersPanel : MonoBehaviour, IModal
{
	[SerializeField] private OffersFrame inAppFrame;
    [SerializeField] private Transform targetParent;
	
	[SerializeField] private GameObject inAppItemPrefab;
	[SerializeField] private GridLayoutGroup layoutGroup;
	
	[SerializeField] private LocalizedText title;

	[SerializeField] private InAppList inAppTemplates;
	/// <summary>
	/// Holds the items created by LoadItems so the next load can destroy them. The list is created
	/// in Awake, so LoadItems must not run before Awake.
	/// </summary>
	private List<OffersItem> offerItems;

	[SerializeField] private GameObject purchaseModalPrefab;

	[SerializeField] private Button backButton;

    private InAppType type;
    /// <summary>
    /// The single tracked modal; showing a new one closes the old one first.
    /// </summary>
    private EarningModal modal;

    public OffersPanel() { }

	void Awake()
    {
		offerItems = new List<OffersItem>();
    }

	public void UpdateText(InAppType type)
	{
		if (type == InAppType.Coins)
		{
			title.localizedKey = "InAppFrame.Get more coins!";
		}
		else if (type == InAppType.Gems)
		{
			title.localizedKey = "InAppFrame.Get more gems!";
		}
	}
	
	public void SetType(InAppType type)
	{
		this.type = type;
		Vector2 cellSize = layoutGroup.cellSize;
		// Sizes cells for three columns: a 900-wide group with 30 spacing gives 900/3 - 20 = 280
		// per cell.
		cellSize.x = ((RectTransform)layoutGroup.transform).rect.width/3f - layoutGroup.spacing.x*2f/3f;
		layoutGroup.cellSize = cellSize;
		LoadItems();
	}

	public void LoadItems()
	{
		OffersData[] allInAppData = this.inAppTemplates.GetOffers();

		// Clears the previous set so that repeated SetType calls don't stack duplicate items under
		// targetParent.
		if (offerItems.Count > 0)
		{
			foreach (OffersItem item in offerItems)
			{
				Destroy(item.gameObject);
			}
			offerItems.Clear();
		}


		foreach (OffersData data in allInAppData)
		{
			// An offer with any other product ID is always shown when its type matches.
			if (data.type == type)
			{
				bool load = true;
				if (data.productID == "fb_connect")
				{
					load = !FB.IsLoggedIn;
				}
				else if (data.productID == "fb_like")
				{
					load = PlayerSaveData.Instance.LevelForKey("FB_LIKED") == 0;
				}
				else if (data.productID == "tw_follow")
				{
					load = PlayerSaveData.Instance.LevelForKey("TW_FOLLOW") == 0;
				}
				
				else if (data.productID == "play_video_ad")
				{
					// A saved count of 0 or less hides the video offer.
					int remaining = PlayerSaveData.Instance.LevelForKey("INCENTIVE_REMAINING");
					load = remaining > 0;
				}
				
				if (load)
				{
					GameObject itemInstance = GameObject.Instantiate(inAppItemPrefab) as GameObject;
					itemInstance.transform.SetParent(targetParent);
					// Resets the scale after parenting, because SetParent keeps the world scale by
					// default, so a scaled canvas would otherwise resize the item.
					itemInstance.transform.localScale = Vector3.one;

					OffersItem item = itemInstance.GetComponent<OffersItem>();
					item.panel = this;
					item.SetOffersData(data);
					offerItems.Add(item);
				}
			}
		}
	}

	
	public void DidShowAd(bool isSuccessful)
	{
		
	}

	/// <summary>
	/// Single-pane variant. Amounts are truncated to int before crediting, so 2.7 coins gives 2,
	/// and an amount of zero or less skips that currency entirely.
	/// </summary>
	public void ShowModal(bool showClose, string title, string description, string confirm, float coinAmount, float rubyAmount, float sapphireAmount)
	{
		// Closes any open modal so that only one is tracked and receives the delegate callbacks.
		if (modal != null)
		{
			modal.Close();
			modal = null;
		}
		
		GameObject modalInstance = GameObject.Instantiate(purchaseModalPrefab) as GameObject;
		modalInstance.transform.SetParent(gameObject.transform);
		modalInstance.transform.localScale = Vector3.one;
		
		RectTransform modalT = modalInstance.transform as RectTransform;
		modalT.offsetMin = Vector2.zero;
		// Zero offsets make the modal fill its anchor area inside the panel.
		modalT.offsetMax = Vector2.zero;

		this.modal = modalInstance.GetComponent<EarningModal>();
		this.modal.modalDelegate = this;
		this.modal.ActivateClose(showClose);
		this.modal.EnableDoublePane(false);
		
		this.modal.SetLocalizedString(title, description, confirm);
		this.modal.shopPrice.SetData(coinAmount, rubyAmount, sapphireAmount);
		
		if (coinAmount > 0)
		{
			this.modal.hasCoin = true;
			// Reads the balance before EarnCoins, so the modal keeps the pre-reward value that
			// DidPressConfirm passes to the spawner.
			this.modal.baseCoin = PlayerSaveData.Instance.CurrentCoins;
			PlayerSaveData.Instance.EarnCoins((int)coinAmount);

			// The number of animated pieces is based on the reward amount, not on the balance.
			this.modal.coinCVC = PPCurrencySpawner.CoinCountForValue((int)coinAmount);
		}
		
		if (rubyAmount > 0)
		{
			this.modal.hasRuby = true;
			this.modal.baseRuby = PlayerSaveData.Instance.CurrentRubies;
			PlayerSaveData.Instance.EarnRubyGems((int)rubyAmount);
			this.modal.rubyCVC = PPCurrencySpawner.GemCountForValue((int)rubyAmount);
		}
		
		if (sapphireAmount > 0)
		{
			this.modal.hasSapphire = true;
			this.modal.baseSapphire = PlayerSaveData.Instance.CurrentSapphires;
			PlayerSaveData.Instance.EarnSapphireGems((int)sapphireAmount);
			this.modal.sapphireCVC = PPCurrencySpawner.GemCountForValue((int)sapphireAmount);
		}
		
		// Saves once after all three credits, so the reward is stored even if the modal is never
		// confirmed.
		PlayerManager.Instance.Save();
	}
	
	/// <summary>
	/// Uses the same crediting as ShowModal but enables the double pane. WatchAdSuccess calls this
	/// with equal ruby and sapphire amounts.
	/// </summary>
	public void ShowTwoPaneModal(bool showClose, string title, string description, string confirm, float coinAmount, float rubyAmount, float sapphireAmount)
	{
		if (modal != null)
		{
			modal.Close();
			modal = null;
		}
		
		GameObject modalInstance = GameObject.Instantiate(purchaseModalPrefab) as GameObject;
		modalInstance.transform.SetParent(gameObject.transform);
		modalInstance.transform.localScale = Vector3.one;
		
		RectTransform modalT = modalInstance.transform as RectTransform;
		modalT.offsetMin = Vector2.zero;
		modalT.offsetMax = Vector2.zero;

		this.modal = modalInstance.GetComponent<EarningModal>();
		this.modal.modalDelegate = this;
		this.modal.EnableDoublePane(true);
		this.modal.ActivateClose(showClose);
		this.modal.SetLocalizedString(title, description, confirm);
		this.modal.shopPrice.SetData(coinAmount, rubyAmount, sapphireAmount);
		
		if (coinAmount > 0)
		{
			this.modal.hasCoin = true;
			this.modal.baseCoin = PlayerSaveData.Instance.CurrentCoins;
			PlayerSaveData.Instance.EarnCoins((int)coinAmount);

			this.modal.coinCVC = PPCurrencySpawner.CoinCountForValue((int)coinAmount);
		}
		
		if (rubyAmount > 0)
		{
			this.modal.hasRuby = true;
			this.modal.baseRuby = PlayerSaveData.Instance.CurrentRubies;
			PlayerSaveData.Instance.EarnRubyGems((int)rubyAmount);
			this.modal.rubyCVC = PPCurrencySpawner.GemCountForValue((int)rubyAmount);
		}
		
		if (sapphireAmount > 0)
		{
			this.modal.hasSapphire = true;
			this.modal.baseSapphire = PlayerSaveData.Instance.CurrentSapphires;
			PlayerSaveData.Instance.EarnSapphireGems((int)sapphireAmount);
			this.modal.sapphireCVC = PPCurrencySpawner.GemCountForValue((int)sapphireAmount);
		}
		
		PlayerManager.Instance.Save();
	}

	public void DidCloseModal(BasicModal obj)
	{
		
	}
	/// <summary>
	/// Closes the modal, then calls SpawnItem from the confirm button's position for each currency
	/// the modal flagged, starting from the stored base balance. This needs a CoinLayer-tagged
	/// object that has a PPCurrencySpawner.
	/// </summary>
	public void DidPressConfirm (BasicModal obj)
	{
		obj.Close ();
		EarningModal earningObj = obj as EarningModal;

		PPCurrencySpawner spawner = GameObject.FindWithTag("CoinLayer").GetComponent<PPCurrencySpawner>();
		
		if (earningObj.hasCoin)
		{
			spawner.SpawnItem(obj.confirmButton.transform.position, earningObj.baseCoin, earningObj.coinCVC, CurrencyType.Coin, 1f);
		}
		
		if (earningObj.hasRuby)
		{
			spawner.SpawnItem(obj.confirmButton.transform.position, earningObj.baseRuby, earningObj.rubyCVC, CurrencyType.Ruby, 1f);

		}
		
		if (earningObj.hasSapphire)
		{
			spawner.SpawnItem(obj.confirmButton.transform.position, earningObj.baseSapphire, earningObj.sapphireCVC, CurrencyType.Sapphire, 1f);

		}
	}

	public void DidFBConnect()
	{
		
	}

	public void TryFriendsCallback(IAppRequestResult result)
	{
		Debug.Log("FB FREINDS RESULT: " + result.RawResult);
		ShowModal(false, "OffersFrame.Friend Invite Sent!", "OffersFrame.FriendsInvited", "Button.OK!", 0f, 0f, 0f);
	}

	/// <summary>
	/// Sets TW_FOLLOW to 1, which LoadItems and OffersItem read to hide and block the follow offer,
	/// and then grants 500 coins through ShowModal.
	/// </summary>
	public void CheckIfFollowed()
	{
		if (SocialManager.CheckIfFollowed())
		{
			PlayerSaveData.Instance.SetKeyValue("TW_FOLLOW_WAIT", 0);
			PlayerSaveData.Instance.SetKeyValue("TW_FOLLOW", 1);
			ShowModal(false, "OffersFrame.Congratulations!", "OffersFrame.TwitterFollowed", "Button.OK!", 500, 0, 0);
		}
	}
	
	/// <summary>
	/// Mirrors CheckIfFollowed for the Facebook like, using FB_LIKED and FB_LIKED_WAIT.
	/// </summary>
	public void CheckIfLiked()
	{
		if (SocialManager.CheckIfLiked())
		{
			PlayerSaveData.Instance.SetKeyValue("FB_LIKED_WAIT", 0);
			PlayerSaveData.Instance.SetKeyValue("FB_LIKED", 1);
			ShowModal(false, "OffersFrame.Congratulations!", "OffersFrame.FacebookLiked", "Button.OK!", 500, 0, 0);
		}
	}
	
	/// <summary>
	/// Unity calls this with false when the app resumes, and both social checks run at that point.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			CheckIfFollowed();
			CheckIfLiked();
		}
	}
}
