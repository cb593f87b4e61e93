/*
 * Drives the main menu: each time it is shown it toggles the Facebook connect button by login
 * state, refreshes the day and venue labels, and lets balance conflict resolution run again. On
 * Android, play and Facebook login can first detour to a permission screen. The
 * PermissionGrantedEvent handler then resumes whichever action was recorded in permissionRedirect.
 * Pressing play disables the menu, hides the frame and hides the logo, and the scene change
 * happens later in DidHide. The remaining public methods edit save keys for the current venue, its
 * day count and guest levels, then refresh the labels and the unlock list.
 */
using Lanretor.AssetLoader;
using Lanretor.UI;
using TalnoRa.UI;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Bribedex;
using Spine.Unity;

public class MainMenuFrame : ScalingFrame
{
	/// <summary>
	/// Records which action ("play" or "facebook") opened the permission screen so
	/// PermissionAllowed can resume it; any value other than "facebook" resumes play.
	/// </summary>
	private string permissionRedirect;
	/// <summary>
	/// Set from the grant event's justOnce flag; only DidPressPlay consults it, so Facebook login
	/// can still show the permission screen again.
	/// </summary>
	private bool skipPermissionForNow;

	public GameObject fbConnectButton;
	/// <summary>
	/// Set only by DidPressPlay, so DidHide changes scene only when the hide was started by
	/// pressing play.
	/// </summary>
	private bool shouldNavigate;
	public GameObject aboutFrame;

	public UnlockList list;
	public GuestList guestList;
	public GameObject cheatzPanel;
	public Text textUI;
	public Text textUI2;

	void Start()
	{
		Debug.Log(Application.persistentDataPath);
	}

	protected override void WillShow()
	{
		base.WillShow();

		if (Facebook.Unity.FB.IsLoggedIn)
		{
			fbConnectButton.SetActive(false);
		}
		else
		{
			fbConnectButton.SetActive(true);
		}
	}

	protected override void DidShow()
	{
		base.DidShow();

		UpdateDayString();
		UpdateVenueString();

		Balance.conflictResolverAllowed = true;
		PlayerManager.Instance.ResumeConflictResolver();
	}

	public void OnEnable()
	{
		EventManager.Instance.AddListener<PermissionGrantedEvent>(PermissionAllowed);
	}

	public void OnDisable()
	{
		if (EventManager.Instance != null)
		{
			// Guarded because the event manager instance may already be null when this component
			// is disabled.
			EventManager.Instance.RemoveListener<PermissionGrantedEvent>(PermissionAllowed);
		}
	}

	public void DidPressPlay()
	{
		// The permission screen appears only on Android when GET_ACCOUNTS is not granted, not
		// permanently denied and not skipped for now; in every other case play proceeds directly.
		if(Application.platform == RuntimePlatform.Android && !NoodlePermissionGranter.CheckPermission(NoodlePermissionGranter.NoodleAndroidPermission.GET_ACCOUNTS) && !PhoneSettings.Instance.permissionPermanentlyDenied && !skipPermissionForNow)
		{
			permissionRedirect = "play";
			PPFrameManager.Instance.ShowGrantPermissions();
			return;
		}

		// Blocks further taps while the frame hides; navigation waits for DidHide rather than
		// happening here.
		menuGroup.interactable = false;
		PPFrameManager.Instance.HideCurrent();

		shouldNavigate = true;

		GameObject objects = GameObject.FindWithTag("MainMenuObjects");
		if(objects != null)
		{
			MainMenuObjects obj = objects.GetComponent<MainMenuObjects>();
			obj.HideLogo();
		}
	}

	protected override void DidHide()
	{
		base.DidHide();

		if(shouldNavigate)
		{
			// A player on venue 0 with 0 finished days goes to "Comics" first; any other progress
			// goes straight to "MapScene".
			if(PlayerSaveData.Instance.GetCurrentVenue() == 0
				&& PlayerSaveData.Instance.GetDaysForCurrentVenue() == 0)
			{
				PPFrameManager.Instance.NavigateToScene("Comics");
			}
			else
			{
				PPFrameManager.Instance.NavigateToScene("MapScene");
			}
		}

	}

	public void DidPressOptions()
	{
		PPFrameManager.Instance.ShowOptions();
	}

	public void DidPressAbout()
	{
		GameObject aboutFrameInstance = (GameObject)MonoBehaviour.Instantiate(aboutFrame);
		Frame frame = aboutFrameInstance.GetComponent<Frame>();
		PPFrameManager.Instance.Show(frame);
	}

	public void DidPressMoreGames()
	{
	}

	public void TriggerBack()
	{
		PPFrameManager.Instance.ShowExit();
	}

	public void DidPressFacebookLogin()
	{
		if(Application.platform == RuntimePlatform.Android && !NoodlePermissionGranter.CheckPermission(NoodlePermissionGranter.NoodleAndroidPermission.GET_ACCOUNTS) && !PhoneSettings.Instance.permissionPermanentlyDenied)
		{
			permissionRedirect = "facebook";
			PPFrameManager.Instance.ShowGrantPermissions();
			return;
		}

		PPFrameManager.Instance.ShowFacebook();
	}

	public void PermissionAllowed(PermissionGrantedEvent permissionEvent)
	{
		// Stored before re-invoking the action so DidPressPlay sees the skip flag on this same
		// call.
		skipPermissionForNow = permissionEvent.justOnce;
		if(permissionRedirect == "facebook")
		{
			DidPressFacebookLogin();
		}
		else
		{
			DidPressPlay();
		}
	}

	public void SecretButtonPressed()
	{
	}

	public void DidPressDayPlus()
	{
		int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
		// Days are stored per venue under "VENUE{n}_DAYS", for example venue 2 uses "VENUE2_DAYS".
		string key1 = "VENUE" +  venueIndex +"_DAYS";
		int level1 = PlayerSaveData.Instance.LevelForKey(key1);
		level1++;
		PlayerSaveData.Instance.SetKeyValue(key1,level1);

		UpdateDayString();

		list.CheckUnlocks();
	}

    void UpdateDayString()
	{
		int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();

		string text = "Finished Days: " + PlayerSaveData.Instance.GetDaysForCurrentVenue();
		textUI.text = text;
	}

	public void DidPressDayMinus()
	{
		int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();

		string key = "VENUE" +  venueIndex +"_DAYS";
		int level = PlayerSaveData.Instance.LevelForKey(key);
		// Clamped so the stored count never drops below 0; at 0, pressing minus leaves it at 0.
		level = Mathf.Max(0,level - 1);
		PlayerSaveData.Instance.SetKeyValue(key,level);

		UpdateDayString();
	}

	/// <summary>
	/// Raises the stored value to at least current and never lowers it, e.g. stored 3 with current
	/// 1 stays 3.
	/// </summary>
	void UseMax(string key, int current)
	{
		int level = PlayerSaveData.Instance.LevelForKey(key);
		level = Mathf.Max(current,level);
		PlayerSaveData.Instance.SetKeyValue(key,level);
	}

	public void DidPressVenuePlus()
	{
		int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
		// Kept within 0..5; at 5 the index stays 5 but the key updates below still run.
		venueIndex = Mathf.Clamp(venueIndex + 1,0,5);
		PlayerSaveData.Instance.SetKeyValue("VENUE_ACTIVE",venueIndex);

		if(venueIndex > 0)
		{
			// Moving to venue n lifts venue n-1's day count to at least 30 and sets venue n's four
			// stats to at least 1; e.g. 1→2 sets VENUE1_DAYS ≥ 30 and DURATION_VENUE2 ≥ 1.
			string key = "VENUE" + (venueIndex - 1) +"_DAYS";

			int prevDays = PlayerSaveData.Instance.LevelForKey(key);
			//max out days
			prevDays = Mathf.Max(prevDays,30);
			UseMax("DURATION_VENUE" + venueIndex, 1);
			UseMax("PATIENCE_VENUE" + venueIndex,1);
			UseMax("TIP_VENUE" + venueIndex,1);
			UseMax("ARRIVAL_VENUE" + venueIndex,1);
			PlayerSaveData.Instance.SetKeyValue(key, prevDays);
		}

		int unlockedVenues = PlayerSaveData.Instance.LevelForKey("VENUES_UNLOCKED");
		// VENUES_UNLOCKED is a count, so index 2 needs 3; it is only ever raised here.
		if(unlockedVenues < venueIndex+1)
		{
			PlayerSaveData.Instance.SetKeyValue("VENUES_UNLOCKED", venueIndex + 1);
		}

		UpdateVenueString();
		UpdateDayString();

		list.CheckUnlocks();
	}

	void UpdateVenueString()
	{
		int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();

		string venueName ="";
		// Indexes 0 to 4 each have a name; any other index, including 5, shows the final name.
		if(venueIndex == 0)
		{
			venueName = "Starluck";
		}
		else if(venueIndex == 1)
		{
			venueName = "Ironboar";
		}
		else if(venueIndex == 2)
		{
			venueName = "Wildwood";
		}
		else if(venueIndex == 3)
		{
			venueName = "Cloverleaf";
		}
		else if(venueIndex == 4)
		{
			venueName = "Dragonfrost";
		}
		else
		{
			venueName = "Monstro";
		}

		textUI2.text = "Current Venue: " + venueName;

	}

	public void DidPressVenueMinus()
	{
		int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
		// Lowering the venue changes only the active index; unlocked venues and day counts are
		// left as they are.
		venueIndex = Mathf.Clamp(venueIndex - 1,0,5);
		PlayerSaveData.Instance.SetKeyValue("VENUE_ACTIVE",venueIndex);

		UpdateVenueString();
		UpdateDayString();

		list.CheckUnlocks();
	}

	public void Save()
	{
		PlayerManager.Instance.Save();
	}

	public void Load()
	{
		PlayerManager.Instance.LoadPlayerData();
	}

	public void UnlockAllGuests()
	{
		foreach(var guestData in guestList.shopData)
		{
			int lvl = PlayerSaveData.Instance.GetGuestLevel(guestData.key);
			// Each call raises every guest by one level, capped at 100; the log prints the level
			// from before the raise.
			PlayerSaveData.Instance.SetGuestLevel(guestData.key,Mathf.Min(lvl+1,100));
			Debug.Log("data.key: " + guestData.key + " LVL: " + lvl);
		}
	}

	public void Buy100Drops()
	{
		PlayerSaveData.Instance.EarnChristmasGifts(100);
	}

	public void ClearSave()
	{
		PlayerManager.Instance.ClearSaveData();
		// Labels are refreshed so they reflect the cleared save data.
		UpdateDayString();
		UpdateVenueString();
	}
}
