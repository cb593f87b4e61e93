/*
 * Connects the game to PlayFab and syncs the player's save with PlayFab user data. It logs in with
 * the Facebook token when a Facebook session already exists, and otherwise with the iOS or Android
 * device ID. A Facebook login leads straight to CheckForNewSavefile, which quietly adopts a newer
 * cloud save. GetSaveFile runs a fuller comparison and reports its outcome through a
 * SavefileLoadedEvent for the UI to act on. UpdateSaveFile writes the local save back under the
 * same keys both readers parse. Either login stores the PlayFab ID in playfabId and
 * PlayerSaveData, and the save requests send that ID.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using Facebook.Unity;
using Bribedex;

public class PlayfabManager : Singleton<PlayfabManager> {
  /// <summary>
  /// Facebook session token set by TryFacebookLogin; PlayfabLoginWithFacebook reads its
  /// TokenString, so it must be set before that call.
  /// </summary>
  AccessToken userAccessToken;
  /// <summary>
  /// Empty until a PlayFab login succeeds; while it is empty, UpdateSaveFile uploads nothing.
  /// </summary>
  public string playfabId = string.Empty;

  /// <summary>
  /// Only the registered singleton instance initializes Facebook, and any other copy destroys its
  /// GameObject. Nothing happens while Instance is null.
  /// </summary>
  void Awake() {
    if (Singleton<PlayfabManager>.Instance != null) {
      if (Singleton<PlayfabManager>.Instance == this) {
        this.Initialize();
      }
      else {
        Destroy(this.gameObject);
      }
    }
  }

  /// <summary>
  /// If the SDK is not ready, the rest of startup runs in InitCallback once FB.Init finishes. Both
  /// paths end in ActivateApp and TryFacebookLogin.
  /// </summary>
  void Initialize() {
    if (!FB.IsInitialized) {
      FB.Init(InitCallback);
    }
    else {
      FB.ActivateApp();
      TryFacebookLogin();
    }
  }

  private void InitCallback() {
    if (FB.IsInitialized) {
      FB.ActivateApp();
      TryFacebookLogin();
    }
    else {
      Debug.Log("Failed to Initialize the Facebook SDK");
    }
  }

  /// <summary>
  /// Only an existing Facebook session leads to PlayFab here; with none, no Facebook login starts
  /// and the device login from Start is the one used.
  /// </summary>
  private void TryFacebookLogin() {
    if (FB.IsLoggedIn) {
      // AccessToken class will have session details
      this.userAccessToken = AccessToken.CurrentAccessToken;
      PlayfabLoginWithFacebook();
    }
  }

  private void AuthCallback(ILoginResult result) {
    if (FB.IsLoggedIn) {
      // AccessToken class will have session details
      this.userAccessToken = AccessToken.CurrentAccessToken;
      Debug.Log(this.userAccessToken.UserId);
      foreach (string perm in this.userAccessToken.Permissions) {
        Debug.Log(perm);
      }
    }
    else {
      Debug.Log("User cancelled login");
    }
  }

  void Start() {
    // Every request below copies PlayFabSettings.TitleId, which is set here.
    PlayFabSettings.TitleId = "42DC";
    // The device login runs only when there is no Facebook session.
    if (!FB.IsLoggedIn) {
      Debug.Log("PLAYFAB --- Device login start");
      LoginWithDeviceID();
    }

    // The device identifier is stored on every start, whichever login ran.
    PlayerSaveData.Instance.SetStringValueForKey("DEVICE_ID", SystemInfo.deviceUniqueIdentifier);
  }

  /// <summary>
  /// Only iPhone and Android have a device login; on any other platform no request is sent and
  /// playfabId stays empty. CreateAccount asks PlayFab to open a new account for a device ID it
  /// does not know.
  /// </summary>
  public void LoginWithDeviceID() {
    if (Application.platform == RuntimePlatform.IPhonePlayer) {
      var request = new LoginWithIOSDeviceIDRequest {
        TitleId = PlayFabSettings.TitleId,
        DeviceId = SystemInfo.deviceUniqueIdentifier,
        OS = SystemInfo.operatingSystem,
        DeviceModel = SystemInfo.deviceModel,
        CreateAccount = true,
      };
      PlayFabClientAPI.LoginWithIOSDeviceID(request, OnLoginResult, OnLoginError);
    }
    else if (Application.platform == RuntimePlatform.Android) {
      var request = new LoginWithAndroidDeviceIDRequest {
        TitleId = PlayFabSettings.TitleId,
        AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
        OS = SystemInfo.operatingSystem,
        AndroidDevice = SystemInfo.deviceModel,
        CreateAccount = true,
      };
      PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginResult, OnLoginError);
    }
  }

  /// <summary>
  /// Unlike the Facebook path, a device login stores the ID but checks no cloud save.
  /// </summary>
  void OnLoginResult(LoginResult result) {
    Debug.Log("PLAYFAB ID for device: " + result.PlayFabId);
    this.playfabId = result.PlayFabId;
    PlayerSaveData.Instance.SetStringValueForKey("PLAYFAB_ID", result.PlayFabId);
  }

  void OnLoginError(PlayFabError error) {
    Debug.Log("PLAYFAB --- Your login is invalid " + error.ErrorMessage);
  }

  public void PlayfabLoginWithFacebook() {
    Debug.Log("PLAYFAB --- Facebook login start");
    // Reads userAccessToken, which TryFacebookLogin sets before calling this.
    var request = new LoginWithFacebookRequest {
      TitleId = PlayFabSettings.TitleId,
      AccessToken = this.userAccessToken.TokenString,
      CreateAccount = true,
    };
    PlayFabClientAPI.LoginWithFacebook(request, OnFacebookLoginResult, OnFacebookLoginError);
  }

  /// <summary>
  /// After a Facebook login, the cloud save is checked at once through CheckForNewSavefile.
  /// </summary>
  void OnFacebookLoginResult(LoginResult result) {
    Debug.Log("PLAYFAB ID for facebook: " + result.PlayFabId);
    this.playfabId = result.PlayFabId;
    PlayerSaveData.Instance.SetStringValueForKey("PLAYFAB_ID", result.PlayFabId);
    CheckForNewSavefile();
  }

  void OnFacebookLoginError(PlayFabError error) {
    Debug.Log("PLAYFAB --- Your facebook login is invalid " + error.ErrorMessage);
  }

  /// <summary>
  /// Reads the full user data for playfabId. OnGetSaveResult decides what to do with it, and
  /// OnGetSaveError reports a failure.
  /// </summary>
  public void GetSaveFile() {
    var request = new GetUserDataRequest {
      PlayFabId = Singleton<PlayfabManager>.Instance.playfabId,
    };
    PlayFabClientAPI.GetUserData(request, OnGetSaveResult, OnGetSaveError);
  }

  void OnGetSaveResult(GetUserDataResult result) {
    Debug.Log("PLAYFAB --- Save retrieved successfully");
    PPFrameManager.Instance.ShowGetSave();
    // CurrentCoins marks an existing cloud save. One without Timestamp is the current sync's,
    // which keeps it up to date; in any other, every key except GuestValues is read by indexer.
    if (result.Data.ContainsKey("CurrentCoins") && !result.Data.ContainsKey("Timestamp")) {
      Singleton<EventManager>.Instance.TriggerEvent(new SavefileLoadedEvent(LoadSaveAction.DoNothing, "GetSaveFrame.DoNothing", string.Empty));
    }
    else if (result.Data.ContainsKey("CurrentCoins")) {
      // Setup save data
      PlayfabSaveData saveData = new PlayfabSaveData();
      // Each key is parsed back the way UpdateSaveFile wrote it. StatValues goes through
      // DecompressStatKeys first, mirroring CompressStatKeys on write, and StringValues alone is
      // converted with false.
      saveData.currentCoins = float.Parse(result.Data["CurrentCoins"].Value, CultureInfo.InvariantCulture);
      saveData.timestamp = System.DateTime.Parse(result.Data["Timestamp"].Value, CultureInfo.InvariantCulture);
      saveData.values = Balance.ConvertStringToHashtable(result.Data["Values"].Value, true);
      saveData.stringValues = Balance.ConvertStringToHashtable(result.Data["StringValues"].Value, false);
      saveData.shopValues = Balance.ConvertStringToHashtable(result.Data["ShopValues"].Value, true);
      saveData.statValues = Balance.ConvertStringToHashtable(StatsTracker.DecompressStatKeys(result.Data["StatValues"].Value), true);
      saveData.achvValues = Balance.ConvertStringToHashtable(result.Data["AchvValues"].Value, true);

      // A save without GuestValues gets an empty table, so ChangePlayerData never receives a null
      // guestValues from this path.
      if (result.Data.ContainsKey("GuestValues")) {
        saveData.guestValues = Balance.ConvertStringToHashtable(result.Data["GuestValues"].Value, true);
      }
      else {
        saveData.guestValues = new System.Collections.Hashtable();
      }
      // Nothing local changes in this branch. The event's listener gets the parsed saveData and a
      // cancellable flag, and the replacing is left to it.
      if (saveData.stringValues["FACEBOOK_ID"].ToString() != PlayerSaveData.Instance.GetStringValueForKey("FACEBOOK_ID")) {
        // Do a switch. Query the user.
        Singleton<EventManager>.Instance.TriggerEvent(new SavefileLoadedEvent(LoadSaveAction.ReplaceSave, "GetSaveFrame.ReplaceSave", "ReloadCurrent", true, saveData));
      }
      // Check for timestamps
      else if (saveData.timestamp > PlayerSaveData.Instance.DataTimestamp) {
        // With the same Facebook ID and a strictly newer cloud timestamp, the cloud data replaces
        // the local data and is saved. For example, cloud 10:05 against local 10:00 takes this
        // branch, while equal times fall through to DoNothing.
        PlayerSaveData.Instance.ChangePlayerData(saveData);
        PlayerManager.Instance.Save();
        Singleton<EventManager>.Instance.TriggerEvent(new SavefileLoadedEvent(LoadSaveAction.UpdateSavefile, "GetSaveFrame.UpdateSavefile", "ReloadCurrent"));
      }
      else {
        Singleton<EventManager>.Instance.TriggerEvent(new SavefileLoadedEvent(LoadSaveAction.DoNothing, "GetSaveFrame.DoNothing", string.Empty));
      }
    }
    else {
      // Sync with FB if FB_ID is empty
      string fbid = PlayerSaveData.Instance.GetStringValueForKey("FACEBOOK_ID");

      // No cloud save exists yet. An empty local FACEBOOK_ID means this save was not linked, so
      // the current Facebook user ID is stored and saved, and the event carries 1000 bonus coins.
      if (fbid == string.Empty) {
        PlayerSaveData.Instance.SetStringValueForKey("FACEBOOK_ID", AccessToken.CurrentAccessToken.UserId);
        PlayerManager.Instance.Save();
        Singleton<EventManager>.Instance.TriggerEvent(new SavefileLoadedEvent(LoadSaveAction.LinkFacebook, "GetSaveFrame.LinkFacebook", string.Empty, 1000));
      }
      else {
        // The local save already names a Facebook ID but the cloud has no save. The listener gets
        // a cancellable reset to MainMenu along with the current Facebook user ID.
        Singleton<EventManager>.Instance.TriggerEvent(new SavefileLoadedEvent(LoadSaveAction.ResetSave, "GetSaveFrame.ResetSave", "MainMenu", true, AccessToken.CurrentAccessToken.UserId));
      }
    }
  }

  void OnGetSaveError(PlayFabError error) {
    Debug.Log("PLAYFAB --- Retrieve error: " + error.ErrorMessage);
    // The error path also shows the get-save frame and hides the loading indicator, which it finds
    // by tag.
    PPFrameManager.Instance.ShowGetSave();
    Singleton<EventManager>.Instance.TriggerEvent(new SavefileLoadedEvent(LoadSaveAction.Error, error.ErrorMessage, string.Empty));
    LoadingIndicator li = GameObject.FindGameObjectWithTag("LoadingIndicator").GetComponent<LoadingIndicator>();
    li.HideLoading();
  }

  /// <summary>
  /// Sends the same request as GetSaveFile, but its handler only adopts a newer cloud save and
  /// raises no event. It skips any save without Timestamp and does not compare Facebook IDs.
  /// </summary>
  public void CheckForNewSavefile() {
    var request = new GetUserDataRequest {
      PlayFabId = Singleton<PlayfabManager>.Instance.playfabId,
    };
    PlayFabClientAPI.GetUserData(request, OnCheckNewSaveResult, OnCheckNewSaveError);
  }

  void OnCheckNewSaveResult(GetUserDataResult result) {
    Debug.Log("PLAYFAB --- Save retrieved successfully from bootup/resume");
    if (result.Data.ContainsKey("Timestamp")) {
      // Setup save data
      PlayfabSaveData saveData = new PlayfabSaveData();
      saveData.currentCoins = float.Parse(result.Data["CurrentCoins"].Value, CultureInfo.InvariantCulture);
      saveData.timestamp = System.DateTime.Parse(result.Data["Timestamp"].Value, CultureInfo.InvariantCulture);
      saveData.values = Balance.ConvertStringToHashtable(result.Data["Values"].Value, true);
      saveData.stringValues = Balance.ConvertStringToHashtable(result.Data["StringValues"].Value, false);
      saveData.shopValues = Balance.ConvertStringToHashtable(result.Data["ShopValues"].Value, true);
      saveData.statValues = Balance.ConvertStringToHashtable(StatsTracker.DecompressStatKeys(result.Data["StatValues"].Value), true);
      saveData.achvValues = Balance.ConvertStringToHashtable(result.Data["AchvValues"].Value, true);

      if (result.Data.ContainsKey("GuestValues")) {
        saveData.guestValues = Balance.ConvertStringToHashtable(result.Data["GuestValues"].Value, true);
      }
      else {
        saveData.guestValues = new System.Collections.Hashtable();
      }
      // Check for timestamps
      if (saveData.timestamp > PlayerSaveData.Instance.DataTimestamp) {
        // After newer cloud data is adopted and saved, any active scene other than MainMenu is
        // replaced by MapScene.
        PlayerSaveData.Instance.ChangePlayerData(saveData);
        PlayerManager.Instance.Save();
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "MainMenu") {
          PPFrameManager.Instance.NavigateToScene("MapScene");
        }
      }
    }
  }

  /// <summary>
  /// A failure here is only logged, and the local save stays as it is.
  /// </summary>
  void OnCheckNewSaveError(PlayFabError error) {
    Debug.Log("PLAYFAB --- Retrieve error: " + error.ErrorMessage);
  }

  public void UpdateSaveFile() {
    // Uploads only after a PlayFab login has succeeded and the local save has a FACEBOOK_ID, so
    // nothing is sent before the save is linked to Facebook.
    if (this.playfabId != string.Empty && PlayerData.Instance.GetStringValueForKey("FACEBOOK_ID") != string.Empty) {
      PlayerData data = PlayerData.Instance;
      Dictionary<string, string> saveDictionary = new Dictionary<string, string>();
      // Builds eight entries under the keys that GetSaveFile and OnCheckNewSaveResult parse.
      // ShopValues comes from ShopDisplayData.shownItems rather than from PlayerData.
      saveDictionary.Add("CurrentCoins", data.CurrentCoins.ToString(CultureInfo.InvariantCulture));
      // Written and read back in the invariant culture, so devices of any region read the same
      // date and coins.
      saveDictionary.Add("Timestamp", data.GetTimestamp().ToString(CultureInfo.InvariantCulture));
      saveDictionary.Add("Values", Balance.ConvertHashtableToString(data.GetValues()));
      saveDictionary.Add("StringValues", Balance.ConvertHashtableToString(data.GetStringValues()));
      saveDictionary.Add("ShopValues", Balance.ConvertHashtableToString(ShopDisplayData.Instance.shownItems));
      saveDictionary.Add("StatValues", StatsTracker.CompressStatKeys(Balance.ConvertHashtableToString(data.GetStatValues())));
      saveDictionary.Add("AchvValues", Balance.ConvertHashtableToString(data.GetAchvValues()));
      saveDictionary.Add("GuestValues", Balance.ConvertHashtableToString(data.GetGuestValues()));

      // Any entry over 10000 characters is reported to analytics but is still sent unchanged.
      foreach (KeyValuePair<string, string> pair in saveDictionary) {
        if (pair.Value.Length > 10000) {
          AnalyticsManager.ReportSavefileOverflow(pair.Key, pair.Value.Length);
        }
      }

      var request = new UpdateUserDataRequest {
        Data = saveDictionary
      };
      PlayFabClientAPI.UpdateUserData(request, OnUpdateSaveResult, OnUpdateSaveError);
    }
  }

  void OnUpdateSaveResult(UpdateUserDataResult result) {
    Debug.Log("PLAYFAB --- Save updated successfully");
  }

  void OnUpdateSaveError(PlayFabError error) {
    Debug.Log("PLAYFAB --- Saving error: " + error.ErrorMessage);
  }
}

/// <summary>
/// Result of a cloud save lookup, sent through EventManager. acion picks the outcome, message is a
/// GetSaveFrame string or the PlayFab error message, and sceneRedirection is a scene name or empty.
/// Each constructor sets every field, so any field a variant does not take stays false, null, empty
/// or zero.
/// </summary>
public class SavefileLoadedEvent : GameEvent {
  public LoadSaveAction acion;
  public string message;
  public string sceneRedirection;
  public bool cancellable;
  public PlayfabSaveData saveData;
  public string facebookUserId;
  public int bonusCoins;
  public SavefileLoadedEvent(LoadSaveAction action, string message, string sceneRedirection) {
    this.acion = action;
    this.message = message;
    this.sceneRedirection = sceneRedirection;
    this.cancellable = false;
    this.saveData = null;
    this.facebookUserId = string.Empty;
    this.bonusCoins = 0;
  }

  /// <summary>
  /// Only this overload sets bonusCoins; GetSaveFile uses it with 1000 for LinkFacebook.
  /// </summary>
  public SavefileLoadedEvent(LoadSaveAction action, string message, string sceneRedirection, int bonusCoins) {
    this.acion = action;
    this.message = message;
    this.sceneRedirection = sceneRedirection;
    this.cancellable = false;
    this.saveData = null;
    this.facebookUserId = string.Empty;
    this.bonusCoins = bonusCoins;
  }

  /// <summary>
  /// Carries the parsed cloud save, as used for ReplaceSave.
  /// </summary>
  public SavefileLoadedEvent(LoadSaveAction action, string message, string sceneRedirection, bool cancellable, PlayfabSaveData saveData) {
    this.acion = action;
    this.message = message;
    this.sceneRedirection = sceneRedirection;
    this.cancellable = cancellable;
    this.saveData = saveData;
    this.facebookUserId = string.Empty;
    this.bonusCoins = 0;
  }

  /// <summary>
  /// Carries a Facebook user ID in place of a save, as used for ResetSave.
  /// </summary>
  public SavefileLoadedEvent(LoadSaveAction action, string message, string sceneRedirection, bool cancellable, string facebookUserId) {
    this.acion = action;
    this.message = message;
    this.sceneRedirection = sceneRedirection;
    this.cancellable = cancellable;
    this.saveData = null;
    this.facebookUserId = facebookUserId;
    this.bonusCoins = 0;
  }
}

/// <summary>
/// A parsed cloud save, passed to PlayerSaveData.ChangePlayerData or carried by the replace-save event.
/// </summary>
public class PlayfabSaveData {
  public float currentCoins;
  public System.DateTime timestamp;
  /// <summary>
  /// Tables built by Balance.ConvertStringToHashtable from the matching cloud keys.
  /// </summary>
  public System.Collections.Hashtable values;
  public System.Collections.Hashtable stringValues;
  public System.Collections.Hashtable shopValues;
  public System.Collections.Hashtable statValues;
  public System.Collections.Hashtable achvValues;
  public System.Collections.Hashtable guestValues;
}
