/*
 * One offer entry in the panel's grid. SetOffersData stores the data, sets the localized name key,
 * formats the quantity and starts loading the image bundle, and DidLoadBundle then fills in the
 * sprites. The buy button branches on the product ID into the like, invite, follow,
 * Facebook-connect or rewarded-video flows, and reports results through the owning panel's modals.
 */
using UnityEngine;
using UnityEngine.UI;

using Lanretor.AssetLoader;
using Bribedex;
using TalnoRa.Constants;
using SmartLocalization.Editor;
using TalnoRa.UI;
using Facebook.Unity;

public class OffersItem : MonoBehaviour
{
	[SerializeField] private LocalizedText itemName;
	[SerializeField] private Image itemImage;
	[SerializeField] private Image currencyThumbnail;
	[SerializeField] private Text coinsCount;
	public OffersPanel panel;

	
	private OffersData offerData;

	public IInAppItemSource inAppSource;

	public AssetPlacer placer;
	
	/// <summary>
	/// Callback for the bundle load, so offerData must already be set; SetOffersData sets it before
	/// starting the load. Types other than Coins and Gems leave the currency thumbnail unchanged.
	/// </summary>
	void DidLoadBundle(string bundlename)
	{
		itemImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(offerData.image.assetName);
		itemImage.SetNativeSize();
		if (offerData.type == InAppType.Coins)
		{
			currencyThumbnail.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("universal_coin");
			currencyThumbnail.SetNativeSize();
		}
		else if (offerData.type == InAppType.Gems)
		{
			currencyThumbnail.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("universal_gems");
			currencyThumbnail.SetNativeSize();
		}
	}
	
    public void SetOffersData(OffersData data)
    {
		this.offerData = data;
		itemName.localizedKey = "OffersItem." + data.name;
		AssetLoader.Instance.LoadAssetBundle(data.image.assetBundleName, DidLoadBundle);
		coinsCount.text = Constants.FormattedCoins(data.quantity);
    }

	public OffersData GetInAppData()
	{
		return offerData;
	}

	public void WatchAdSuccess(bool success)
	{
		// Halves the quantity by integer division and gives that amount as both rubies and
		// sapphires, so a quantity of 25 gives 12 of each.
		int val = offerData.quantity/2;
		panel.ShowTwoPaneModal(false, "OffersFrame.Congratulations!", "OffersFrame.YouGot", "Button.OK!", 0f, val, val);
	}
	
	public void DidPressBuyButton()
	{
		// A product ID that matches none of these branches does nothing on press.
		if (offerData.productID == "fb_like")
		{
			// A saved FB_LIKED of 0 means the page is not yet liked; the reward itself is granted
			// later by the panel's CheckIfLiked.
			if (PlayerSaveData.Instance.LevelForKey("FB_LIKED") == 0)
				SocialManager.Instance.TryLikePage();
			else
				panel.ShowModal(false, "OffersFrame.Already Liked!", "OffersFrame.OfferClaimed", "Button.OK!", 0f, 0f, 0f);
		}
		else if (offerData.productID == "fb_invite")
		{
			SocialManager.Instance.TryInviteFriends(panel.TryFriendsCallback);
		}
		else if (offerData.productID == "tw_follow")
		{
			if (PlayerSaveData.Instance.LevelForKey("TW_FOLLOW") == 0)
				SocialManager.Instance.TryTwitterFollow();
			else
				panel.ShowModal(false, "OffersFrame.Already Followed!", "OffersFrame.OfferClaimed", "Button.OK!", 0f, 0f, 0f);
		}
		else if (offerData.productID == "fb_connect")
		{
			PPFrameManager.Instance.ShowFacebook();
		}
		else if (offerData.productID == "play_video_ad")
		{
			if (AdManager.HasIncentivizedAds())
				AdManager.RequestIncentivized(WatchAdSuccess);
			else
				panel.ShowModal(false, "Sorry", "OffersFrame.NoVideos", "Button.OK!", 0f, 0f, 0f);
		}
	}
}
