/*
 * Drives a demo screen for the PlayFab, purchase, Facebook and save-sync services. Awake caches
 * each service singleton and wires them together. Most public methods are entry points that start
 * one request and then log or display its result. Results arrive in callbacks, so UI images are
 * filled in later, not when the method returns. Save data is read through the sync manager's
 * current slot on every access, and the class also answers sync-conflict and gift questions as the
 * sync and gift delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Lanretor.Data;
using Lanretor.Util;
using Lanretor.PlayFab;
using Lanretor.Monetization;
using Lanretor.Social;


public class GameManagerDemo : BaseBehaviour, IPlayFabSyncDelegate, IPlayFabGiftDelegate
{
	private PlayFabManager _playFabManager;
	private PurchaseManager _purchaseManager;
	private FacebookManager _facebookManager;
	private DataManager _dataManager;
	private PlayFabSyncManager _syncManager;

	/// <summary>
	/// Looked up on each access from the sync manager's current slot; the cast throws
	/// InvalidCastException if that slot holds a save of another type.
	/// </summary>
	public SaveDataDemo SaveData { get { return (SaveDataDemo)_dataManager.GetSaveData(_syncManager.saveDataSlot); } }

	public PlayFabMoreGamesManager moreGamesManager;
	public PlayFabAdManager adManager;
	public Image profilePicture;
	public List<Image> profilePictures;
	public List<Text> profileTexts;
	public Image icon1;
	public Image icon2;
	public Image icon3;
	public Image ad;

	protected void Awake()
	{
		_playFabManager = PlayFabManager.Instance;
		_purchaseManager = PurchaseManager.Instance;
		_facebookManager = FacebookManager.Instance;
		_dataManager = DataManager.Instance;
		_syncManager = PlayFabSyncManager.Instance;

		// Purchases are validated through the PlayFab manager.
		_purchaseManager.Validator = _playFabManager;

		// Handlers are attached here and never removed; both handlers are empty.
		_syncManager.Initialized += OnSyncManagerInit;
		_syncManager.Synced += OnSyncManagerSync;
		// Registers this object as the sync delegate, the role its IPlayFabSyncDelegate members
		// such as ResolveConflict fill.
		_syncManager.Delegate = this;

		// x and z wrap the same value and y a different one; the three checks log how
		// EncryptedInt's == and != operators compare them.
		EncryptedInt x = new EncryptedInt(10);
		EncryptedInt y = new EncryptedInt(20);
		EncryptedInt z = new EncryptedInt(10);

		if(x == y)
		{
			Print("a is equal to b");
		}
		else
		{
			Print("a is not equal to b");
		}

		if(x == z)
		{
			Print("a is equal to c");
		}
		else
		{
			Print("a is not equal to c");
		}

		if(y != z)
		{
			Print("b is not equal to c");
		}
		else
		{
			Print("b is equal to c");
		}

	}

	private void OnSyncManagerInit(PlayFabSyncManager manager)
	{
	}
	private void OnSyncManagerSync(PlayFabSyncManager manager)
	{
	}

	public void LoadScene()
	{
		// Additive mode keeps the current scene loaded; LoadSceneOne removes "Two" again.
		SceneManager.LoadScene("Two", LoadSceneMode.Additive);
	}

	public void LoadSceneOne()
	{
		SceneManager.UnloadScene("Two");
	}

	public void Save()
	{
		_syncManager.SaveAndSync();
	}

	/// <summary>
	/// Yields null, so SaveAndSync runs once per frame for as long as the coroutine is running.
	/// </summary>
	private IEnumerator SyncALot()
	{
		while(true)
		{
			_syncManager.SaveAndSync();
			yield return null;
		}
	}

	public void ModifyData()
	{
		// Random.Range with int arguments excludes the maximum, so coins fall between 0 and 99999;
		// the log reads the value back through SaveData.
		SaveData.Coins = UnityEngine.Random.Range(0, 100000);
		Print("Setting random coins to: " + SaveData.Coins);
	}

	public void ResolveConflict(PlayFabData localData, PlayFabData cloudData, Action<PlayFabSyncResolution> resolution)
	{
		this.Print("local data: " + localData.DataTimestamp);
		this.Print("cloud data: " + cloudData.DataTimestamp);
		// Whatever the timestamps are, the cloud copy is chosen.
		resolution(PlayFabSyncResolution.OverwriteLocalAndKeepCloud);
	}

	public void PurchaseProduct(int productNumber)
	{
		// productNumber indexes the product list directly; a number outside the list throws.
		_purchaseManager.Purchase(_purchaseManager.Products[productNumber].definition.id);
	}

	public void FetchProfilePicture()
	{
		_playFabManager.FetchProfilePicture(PlayFabManager.Instance.PlayFabId, 100, 100,
			(playfabManager, texture) => {
				// The sprite rect matches the 100 by 100 size requested; pivot (0, 0) is the
				// bottom-left corner.
				profilePicture.sprite = Sprite.Create(texture, new Rect(0, 0, 100, 100), new Vector2(0, 0));
			});

		_playFabManager.FetchProfileName(PlayFabManager.Instance.PlayFabId,
			(PlayFabManager p, string name) => {
				Debug.Log("the name fetched: " + name);
			});
	}

	public void PrintFriends()
	{
		_playFabManager.FetchFriendsList((m_lambda, friends) => {
			foreach(var friend in friends)
			{
				this.Print("The friend: " + friend.FriendPlayFabId);
			}
		});
	}

	public void PrintInvitableFriends()
	{
		_facebookManager.FetchInvitableFriendsForCurrentUser((m_lambda, friends) => {
			foreach(var friend in friends)
			{
				this.Print("(" + friend.id + ") " + friend.name);
			}
		});
	}

	public void PrintNews()
	{
		_playFabManager.FetchNews(10, (playfabManager, newsItems) => {
			foreach(var news in newsItems)
			{
				this.Print("The title: " + news.Title);
				this.Print("The body: " + news.Body);
			}
		});
	}

	public void PrintTime()
	{
		_playFabManager.FetchTime( (playfabManager, time) => {
			this.Print("The time is: " + time);
		});
	}

	public void FetchMoreGames()
	{
		PlayFabMoreGamesManager.Instance.FetchGamesList((m_lambda, games) =>
			{
				var i = 0;
				this.Print("the count: " + games.Count);
				foreach(var game in games)
				{
					i++;
					// Copied into a per-iteration local because i is shared by the whole loop; the
					// icon callbacks run later and would otherwise all see the final count. With
					// five games, positions 1 to 3 fill icon1 to icon3, and positions 4 and 5 are
					// ignored.
					var index = i;
					this.Print("The game: " + game.name);
					PlayFabMoreGamesManager.Instance.FetchIcon(game, (m_lambda2, texture) => {
						
						if(index == 1)
						{
							icon1.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
						}
						else if(index == 2)
						{
							icon2.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
						}
						else if(index == 3)
						{
							icon3.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
						}
					});
				}
			});
	}

	public void ShowAd()
	{
		PlayFabAdManager.Instance.FetchImageAd((PlayFabAdManager m_lambda, PlayFabImageAd imageAd) => {
			var imageAdTexture = imageAd.image;
			ad.sprite = Sprite.Create(imageAdTexture, new Rect(0, 0, imageAdTexture.width, imageAdTexture.height), new Vector2(0, 0));
		});
	}

	public void FetchGifts()
	{
		PlayFabGiftManager.Instance.Delegate = this;

		PlayFabGiftManager.Instance.FetchClaimableGifts((PlayFabGiftManager m_lambda, DateTime date, List<PlayFabGift> gifts) => {

			foreach(var gift in gifts)
			{
				this.Print("The gift: " + gift.title);
			}
		});
	}

	/// <summary>
	/// This method and the two after GetPlayFabId return fixed values: no gift claimed, zero
	/// purchases, and the current time as first login date; only GetPlayFabId reads real data.
	/// </summary>
	public bool HasClaimedGift(string giftID)
	{
		return false;
	}

	public string GetPlayFabId()
	{
		return PlayFabManager.Instance.PlayFabId;
	}

	public int GetPurchaseCount()
	{
		return 0;
	}

	public DateTime GetFirstLoginDate()
	{
		return System.DateTime.Now;
	}
}
