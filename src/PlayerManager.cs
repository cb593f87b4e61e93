/*
 * Keeps one live instance that owns the device-local phone settings and session data, reading and
 * writing them as binary files under the persistent data path, and still reads the older player
 * and shop files. Cloud saves go through PlayFabSyncManager: Initialize subscribes to its events
 * and registers this class as its delegate, so save-slot conflicts arrive in ResolveConflict. A
 * conflict is settled automatically when a freshly converted old save matches the cloud save.
 * Otherwise the conflict resolver frame is shown, or the conflict is parked until
 * ResumeConflictResolver runs, and ConflictResult turns the player's choice into a PlayFab
 * resolution.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Lanretor.Data;
using Lanretor.PlayFab;
using Lanretor.Util;
using PlayFab.ClientModels;
using System;

public class PlayerManager : MonoBehaviour, IPlayFabSyncDelegate {

	/// <summary>
	/// Backing field for Instance; set only by the first Awake.
	/// </summary>
	private static PlayerManager s_instance = null;

	private PlayerData _playerData;
	private PhoneSettings _phoneSettings;
	private ShopDisplayData _shopDisplayData;
	private SessionData _sessionData;

	public static PlayerManager Instance
    {
		get
        {
			return s_instance;
		}

		private set { s_instance = value; }
	}

	void Awake () {

	    // A second copy destroys its own game object and stops, so the first instance stays the
	    // only one.
	    if (Instance != null)
        {
			GameObject.Destroy(gameObject);
            return;
		}

        // Initialize runs before Instance is assigned, so anything it triggers that reads
        // PlayerManager.Instance still sees null on first start.
        Initialize();
	    Instance = this;
	}

    private void Initialize()
    {

        // Defaults are created only in memory and pushed to the audio manager; they reach disk on
        // the next SaveSettings or Save.
        if (!LoadPhoneSettings())
        {
            _phoneSettings = new PhoneSettings();
            UpdatePhoneSettings();
        }

        if (!LoadSessionData())
        {
            _sessionData = new SessionData();
        }

        PlayFabSyncManager.Instance.Initialized += OnSyncManagerInit;
        PlayFabSyncManager.Instance.Synced += OnSyncManagerSync;
        // From here PlayFabSyncManager calls ResolveConflict on this object for local-versus-cloud
        // conflicts.
        PlayFabSyncManager.Instance.Delegate = this;
    }

    /// <summary>
    /// Returns true whenever playerInfo.dat exists, after loading it and the shop file; false means
    /// no old-format save is present.
    /// </summary>
    public bool LoadOldSaveDataFormat()
    {
        bool isSaveDataExisting = false;

        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            if (!LoadPlayerData())
            {
                _playerData = new PlayerData();
            }

            if (!LoadShopData())
            {
                _shopDisplayData = new ShopDisplayData();
            }

            isSaveDataExisting = true;
        }

        return isSaveDataExisting;
    }

	public PlayerData PlayerData
    {
		get
        {
			return _playerData;
		}
	}

    public PhoneSettings PhoneSettings
    {
        get
        {
            return _phoneSettings;
        }
    }

    public ShopDisplayData ShopDisplayData
    {
        get
        {
            return _shopDisplayData;
        }
    }

    public SessionData SessionData
    {
        get
        {
            return _sessionData;
        }
    }

    public PlayerSaveData PlayerSaveData
    {
        get
        {
            // Fetched on each access from DataManager at PlayFabSyncManager's current slot; an
            // empty slot yields null, and a slot holding another type throws on the cast.
            return (PlayerSaveData)SingletonBehaviour<DataManager>.Instance.GetSaveData(SingletonBehaviour<PlayFabSyncManager>.Instance.saveDataSlot);
        }
    }

    //Save settings separately

    public void SaveSettings()
    {
        if (_phoneSettings != null)
        {
            _phoneSettings.UpdateSettings();
            // FileMode.Create replaces any existing settings file, so each save writes a whole new
            // copy.
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/phoneSettings.dat", FileMode.Create);
            formatter.Serialize(file, _phoneSettings);
            file.Close();

            // The static volume fields are refreshed only after the file write has finished.
            AudioManager.musicVolume = _phoneSettings.musicVolume;
            AudioManager.sfxVolume = _phoneSettings.sfxVolume;
        }
    }

    public void Save()
    {
        // Cloud save and sync start before local settings are written, and run even when no
        // settings object exists.
        SingletonBehaviour<PlayFabSyncManager>.Instance.SaveAndSync();

        if (_phoneSettings != null)
        {
            _phoneSettings.UpdateSettings();
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/phoneSettings.dat", FileMode.Create);
            formatter.Serialize(file, _phoneSettings);
            file.Close();

            AudioManager.musicVolume = _phoneSettings.musicVolume;
            AudioManager.sfxVolume = _phoneSettings.sfxVolume;
        }
    }

    public void SaveSessionData()
    {
        if(_sessionData != null)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/sessionData.dat", FileMode.Create);
            formatter.Serialize(file, _sessionData);
            file.Close();
        }
    }

    public bool LoadPlayerData()
    {
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);
            // There is no try here, so a corrupt player file throws to the caller instead of
            // returning false.
            _playerData = (PlayerData)formatter.Deserialize(file);
            file.Close();

            // Loaded data is migrated straight away, so callers only see the migrated form.
            _playerData.SaveFileMigration();

            return true;
        }
        else
            return false;
    }

    public bool LoadPhoneSettings()
    {
        if (File.Exists(Application.persistentDataPath + "/phoneSettings.dat"))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/phoneSettings.dat", FileMode.Open);

            // An empty file is treated like a missing one, so Initialize falls back to defaults.
            if (file.Length == 0)
            {
                file.Close();
                return false;
            }

            try
            {
                _phoneSettings = (PhoneSettings)formatter.Deserialize(file);
            }
            catch (Exception)
            {
                file.Close();
                return false;
            }
            file.Close();

            // Loaded volumes are applied to the audio manager right away.
            UpdatePhoneSettings();

            return true;
        }
        else
            return false;
    }

    public bool LoadShopData()
    {
        if (File.Exists(Application.persistentDataPath + "/shopDisplayData.dat"))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/shopDisplayData.dat", FileMode.Open);
            // As with player data, a deserialization error here is not caught.
            _shopDisplayData = (ShopDisplayData)formatter.Deserialize(file);
            file.Close();
            return true;
        }
        else
            return false;
    }

    public bool LoadSessionData()
    {
        if (File.Exists(Application.persistentDataPath + "/sessionData.dat"))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/sessionData.dat", FileMode.Open);
            try
            {
                _sessionData = (SessionData)formatter.Deserialize(file);
            }
            catch (Exception)
            {
                file.Close();
                return false;
            }
            file.Close();
            return true;
        }
        else
            return false;

    }

    public void ClearSaveData()
    {
        // Session and settings are reset in memory only when their file existed; otherwise the
        // current objects are kept.
        if (File.Exists(Application.persistentDataPath + "/sessionData.dat"))
        {
            File.Delete(Application.persistentDataPath + "/sessionData.dat");
            _sessionData = new SessionData();
        }

        if (File.Exists(Application.persistentDataPath + "/phoneSettings.dat"))
        {
            File.Delete(Application.persistentDataPath + "/phoneSettings.dat");
            _phoneSettings = new PhoneSettings();
            UpdatePhoneSettings();
        }

        Bribedex.Singleton<LocalizationManager>.Instance.RefreshLanguage();
        PlayerSaveData.Instance.ResetData();
        // Save rewrites phoneSettings.dat from the current settings and syncs the reset player
        // save to the cloud.
        Save();
    }

    public void ClearOldSaveData()
    {

        // Clears the legacy files; ends with Save so cloud sync and the settings file are
        // refreshed.
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            File.Delete(Application.persistentDataPath + "/playerInfo.dat");
            _playerData = new PlayerData();
        }

        if (File.Exists(Application.persistentDataPath + "/shopDisplayData.dat"))
        {
            File.Delete(Application.persistentDataPath + "/shopDisplayData.dat");
            _shopDisplayData = new ShopDisplayData();
        }

        Save();
    }

    void UpdatePhoneSettings()
    {
        Bribedex.Singleton<AudioManager>.Instance.SetMusicVolume(_phoneSettings.musicVolume);
        Bribedex.Singleton<AudioManager>.Instance.SetSFXVolume(_phoneSettings.sfxVolume);
    }

    void OnApplicationQuit()
    {
        // The stats timer is reset before saving, so the stored session data is written after the
        // reset.
        StatsTracker.ResetCurrentTime();
        SaveSessionData();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true) //App is paused, take note of the time
        {
            SessionData.Instance.SaveNewOpenSession();
        }
        else //App is unpaused, check other PlayerData if 2 mins have elapsed
        {
            
            // Example: paused at 10:00:00 and resumed at 10:02:30 gives 150 seconds, above 120, so
            // the timer resets; a resume after 90 seconds changes nothing.
            DateTime currentLastOpen = SessionData.Instance.lastOpenSession;
            DateTime currentTimepoint = DateTime.Now;

            double diff = (currentTimepoint - currentLastOpen).TotalSeconds;

            if (diff > 120)
            {
                PlayerSaveData currentData = SingletonBehaviour<DataManager>.Instance.GetSaveData(SingletonBehaviour<PlayFabSyncManager>.Instance.saveDataSlot) as PlayerSaveData;

                // The reset only happens when the current slot holds PlayerSaveData, since the
                // as-cast gives null otherwise.
                if(currentData != null)
                {
                    StatsTracker.ResetCurrentTime();
                    SaveSessionData();
                }
            }
        }
    }

    void OnSyncManagerInit(PlayFabSyncManager manager)
    {
        Debug.Log("ON SYNC MANAGER INIT");
        // Marks the save as loaded before the old-format conversion runs.
        Balance.saveLoaded = true;

        PlayerSaveData.Instance.ConvertOldSave();
    }

    void OnSyncManagerSync(PlayFabSyncManager manager)
    {

    }

    #region PlayFab Sync Interface

    private Action<PlayFabSyncResolution> resolution;

    public void ResolveConflict(PlayFabData localData, PlayFabData cloudData, Action<PlayFabSyncResolution> resolution)
    {
        Debug.Log("TRIGERRED CONFLICT RESOLVE");
        Balance.pendingConflictResolution = true;
        // Kept so ConflictResult, called now or later from the resolver frame, can answer
        // PlayFabSyncManager.
        this.resolution = resolution;

        // When an old save was converted, the converted PlayerSaveData replaces the local data; if
        // it matches the cloud copy, the local side is kept without asking the player.
        if (PlayerSaveData.Instance.ConvertOldSave())
        {
            localData = PlayerSaveData.Instance;

            if (((PlayerSaveData)localData).CheckSaveSimilarities((PlayerSaveData)cloudData))
            {
                ConflictResult(true);
                return;
            }
        }
        
        Debug.Log("SHOULD HAVE DONE ALREADY");
        // When the resolver frame is not allowed yet, the conflict is parked in the pending
        // fields; a later conflict overwrites an earlier parked one.
        if (Balance.conflictResolverAllowed)
        {
            PPFrameManager.Instance.ShowConflictResolver((PlayerSaveData)localData, (PlayerSaveData)cloudData, ConflictResult);
        }
        else
        {
            pendingLocalData = (PlayerSaveData)localData;
            pendingCloudData = (PlayerSaveData)cloudData;
            pendingCallback = ConflictResult;
        }


    }

    /// <summary>
    /// Needs ResolveConflict to have stored resolution first; true keeps local and overwrites
    /// cloud, false does the reverse, and both clear the pending flag.
    /// </summary>
    public void ConflictResult(bool confirm)
    {
        if (confirm)
        {
            Balance.pendingConflictResolution = false;
            resolution(PlayFabSyncResolution.KeepLocalAndOverwriteCloud);
            Debug.Log("KEEP KEEP KEEP");
        }
        else
        {
            Balance.pendingConflictResolution = false;
            resolution(PlayFabSyncResolution.OverwriteLocalAndKeepCloud);
            Debug.Log("OVERWRITE OVERWRITE OVERWRITE");
        }
    }

    private PlayerSaveData pendingLocalData = null;
    private PlayerSaveData pendingCloudData = null;
    private ConflictResolverFrame.Callback pendingCallback = null;

    public void ResumeConflictResolver()
    {
        
        // Runs only when a parked conflict exists; all three fields are cleared on each path, so
        // one parked conflict is resumed at most once.
        if (pendingLocalData != null && pendingCloudData != null && pendingCallback != null)
        {
            // A just-converted save that now matches the cloud is kept automatically and the
            // conversion flag is cleared; on the other path the flag stays set.
            if(Balance.savefileJustConverted)
            {
                if(pendingLocalData.CheckSaveSimilarities(pendingCloudData))
                {
                    Debug.Log("CHECKED SAVE RESULT SIMILAR");
                    ConflictResult(true);
                    Balance.savefileJustConverted = false;
                    pendingLocalData = null;
                    pendingCloudData = null;
                    pendingCallback = null;
                    return;
                }
            }

            Debug.Log("CHECKED SAVE RESULT DIFFERENT");

            Debug.Log("JUST RESUMED CONFLICT RESOLVER FROM EARLIER");
            PPFrameManager.Instance.ShowConflictResolver(pendingLocalData, pendingCloudData, pendingCallback);
            pendingLocalData = null;
            pendingCloudData = null;
            pendingCallback = null;
        }
    }

    #endregion
}
