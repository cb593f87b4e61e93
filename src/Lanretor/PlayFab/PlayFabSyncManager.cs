using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Util;
using Lanretor.Data;

namespace Lanretor.PlayFab
{
    /// <summary>
    /// Component that keeps one save slot in step with the PlayFab account. Requires an
    /// InternetReachabilityVerifier on the same object, since every online decision waits on its
    /// status.
    /// </summary>
    [AddComponentMenu("Lanretor/Managers/PlayFab Sync Manager")]
    [RequireComponent(typeof(InternetReachabilityVerifier))]
    public class PlayFabSyncManager : SingletonBehaviour<PlayFabSyncManager>
    {
        private InternetReachabilityVerifier _reachability;
        private PlayFabManager _playFabManager;
        private Social.FacebookManager _facebookManager;
        private DataManager _dataManager;

        public int saveDataSlot;
        private bool _isInitialized;
        private Action<PlayFabSyncManager> _initialized;
        private Action<PlayFabSyncManager> _synced;
        private IPlayFabSyncDelegate _delegate;
        private bool _isSyncing;
        private bool _hasQueuedSync;
        private bool _isLoggingIn;
        /// <summary>
        /// Fallback that forces FinalizeSync if a sync never reports back; restarted on each new
        /// sync so only one is ever pending.
        /// </summary>
        private Coroutine _timeOutCoroutine;

        public bool initOnStart = true;
        public float timeOut = 600f;
        /// <summary>
        /// Key for the "Code" hash sent with uploads. Every device must use the same key or hash
        /// comparisons on fetch never match.
        /// </summary>
        public string secretKey = "ChangeMePlease";

        public bool IsInitialized {
            get {
                return _isInitialized;
            }
        }
        public string PlayFabId {
            get {
                var data = (PlayFabData)_dataManager.GetSaveData(saveDataSlot);
                if (data != null)
                    return data.PlayFabId;
                return string.Empty;
            }
        }
        public string FacebookId {
            get {
                var data = (PlayFabData)_dataManager.GetSaveData(saveDataSlot);
                if (data != null)
                    return data.FacebookId;
                return string.Empty;
            }
        }
        public event Action<PlayFabSyncManager> Initialized {
            // Removing before adding means a handler subscribed twice is still called once.
            add {
                _initialized -= value;
                _initialized += value;
            }
            remove {
                _initialized -= value;
            }
        }
        public event Action<PlayFabSyncManager> Synced {
            add {
                _synced -= value;
                _synced += value;
            }
            remove {
                _synced -= value;
            }
        }
        public IPlayFabSyncDelegate Delegate {
            get {
                return _delegate;
            }
            set {
                _delegate = value;
            }
        }
        public bool IsSyncing { get { return _isSyncing; } }

        //  Lifetime Methods

        protected override void SingleAwake() {
            // Looks up the other managers here so Start and Init can rely on them being set.
            base.SingleAwake();

            _reachability = GetComponent<InternetReachabilityVerifier>();

            if (_facebookManager == null)
                _facebookManager = Social.FacebookManager.Instance;
            if (_playFabManager == null)
                _playFabManager = PlayFabManager.Instance;
            if (_dataManager == null)
                _dataManager = DataManager.Instance;

            //  Required for syncing
            _facebookManager.initOnAwake = true;
            // Login must come from Init, after local data is loaded and a sync is marked active;
            // an automatic login on Start would fetch cloud data with nothing ready to compare it
            // to.
            _playFabManager.logInOnStart = false;
        }

        void Start() {
            //  Initialize if needed
            if (initOnStart && !_isInitialized) {
                Init();
            }
        }

        private void NetStatusChanged(InternetReachabilityVerifier.Status newStatus) {
            // Any settled status, online or offline, resumes Init; only the pending state keeps
            // waiting.
            if (newStatus != InternetReachabilityVerifier.Status.PendingVerification) {
                Print("Net status verified.");
                if (!_isInitialized)
                    Init();
            }
        }

        //  Public Methods

        public void Init() {
            //  If we haven't verified net status, wait until it is verified
            if (_reachability.status == InternetReachabilityVerifier.Status.PendingVerification) {
                Print("Waiting for device to finish verifying net status");
                // Unsubscribing first keeps repeated Init calls from stacking handlers.
                _reachability.statusChangedDelegate -= NetStatusChanged;
                _reachability.statusChangedDelegate += NetStatusChanged;
                return;
            }

            //  Load local save data on initialization
            if (!_dataManager.filesLoaded) {
                _dataManager.LoadData();
            }

            //  Login to PlayFab. 
            if (IsOnline()) {
                Print("Device is online. Enabling PlayFab services");

                // A sync started before login finishes is queued, so FinalizeSync runs it once the
                // login result is handled.
                if (_isSyncing) {
                    Print("(Login) Has active sync, queueing sync for later.");
                    _hasQueuedSync = true;
                }

                if (_timeOutCoroutine != null) {
                    StopCoroutine(_timeOutCoroutine);
                    _timeOutCoroutine = null;
                }
                // Init does not call SaveAndSync, so it starts its own timeout here to clear
                // _isSyncing if login never answers.
                _timeOutCoroutine = StartCoroutine(FinalizeSyncOnTimeOut(timeOut));
                _isSyncing = true;

                // Guards against a second LogIn and a second pair of handlers while one login is
                // in flight.
                if (!_isLoggingIn) {
                    _isLoggingIn = true;
                    _playFabManager.LoggedIn += OnPlayFabFetchedCloudData;
                    _playFabManager.FailedToLogIn += OnPlayFabFailedToLogIn;
                    _playFabManager.LogIn(true);
                }
            }
            else {
                Print("Device is offline. Skipping PlayFab services");
                // Offline start still counts as initialized so callers are not blocked; cloud sync
                // happens on a later SaveAndSync.
                _isInitialized = true;
                if (_initialized != null)
                    _initialized(this);
                if (_hasQueuedSync && !_isSyncing) {
                    _hasQueuedSync = false;
                    SaveAndSync();
                }
            }
        }

        public void SaveAndSync() {
            if (!_isInitialized) {
                Print("Sync Manager is not initialized. Initializing...");
                // Init performs the first sync itself when online; offline the save continues
                // below, and while net status is pending it waits as a queued sync.
                Init();
                if (!_isInitialized) {
                    if (_reachability.status == InternetReachabilityVerifier.Status.PendingVerification)
                        _hasQueuedSync = true;
                    return;
                }
            }

            if (_isSyncing) {
                Print("Has active sync, queueing sync for later.");
                _hasQueuedSync = true;
                return;
            }

            //  Force sync if stuck
            if (_timeOutCoroutine != null) {
                StopCoroutine(_timeOutCoroutine);
                _timeOutCoroutine = null;
            }
            _timeOutCoroutine = StartCoroutine(FinalizeSyncOnTimeOut(timeOut));
            _isSyncing = true;

            //  Save first to protect players in case of crash or bad sync
            Print("Saving local data before syncing");
            var localData = (PlayFabData)_dataManager.GetSaveData(saveDataSlot);
            // Marked unsynced before saving, so a crash mid-sync leaves a file that still reports
            // pending changes.
            localData.IsSynced = false;
            // The cloud step runs only after the disk save finishes, so local progress is on disk
            // before anything can overwrite it.
            _dataManager.SaveData(saveDataSlot, (DataManager m, SaveData savedData, DataFile savedFile) =>
            {
                if (IsOnline())
                {
                    if (_playFabManager.IsLoggedIn)
                    {
                        Print("Fetching cloud data for syncing");
                        // The fetch sends the local data version so the cloud side can be compared
                        // against it; the same handler as login decides the outcome.
                        _playFabManager.FetchUserData(localData.DataVersion, OnPlayFabFetchedCloudData, (_, error) =>
                        {
                            Print("Sync error while fetching user data: " + error);
                            FinalizeSync();
                        });
                    }
                    else
                    {
                        Print("Client is not logged into PlayFab. Logging In.");
                        // Removing before adding keeps repeats of this branch from stacking
                        // subscriptions.
                        _playFabManager.LoggedIn -= OnPlayFabFetchedCloudData;
                        _playFabManager.FailedToLogIn -= OnPlayFabFailedToLogIn;
                        _playFabManager.LoggedIn += OnPlayFabFetchedCloudData;
                        _playFabManager.FailedToLogIn += OnPlayFabFailedToLogIn;
                        _playFabManager.LogIn(true);
                    }
                }
                else
                {
                    Print("Device is offline. Skipping cloud sync.");
                    FinalizeSync();
                }
            });
        }

        /// <summary>
        /// Waits once for duration seconds, then ends the sync only if it is still marked active.
        /// </summary>
        private IEnumerator FinalizeSyncOnTimeOut(float duration) {
            while (true) {
                yield return new WaitForSeconds(duration);
                break;
            }

            if (_isSyncing) {
                Print("WENT HERE WHY THE FUCK");
                FinalizeSync();
            }
        }

        public void FinalizeSync() {
            // Cleared before running a queued sync, because SaveAndSync returns early while
            // _isSyncing is true.
            _isSyncing = false;
            if (_hasQueuedSync) {
                Print("Has queued sync. Sync again.");
                _hasQueuedSync = false;
                SaveAndSync();
            }
            else {
                Print("No queued sync. Done with syncing.");
            }
        }

        //  PlayFab Event Responders

        private void OnPlayFabFetchedCloudData(PlayFabManager m, Dictionary<string, global::PlayFab.ClientModels.UserDataRecord> cloudData, uint dataVersion) {

            // Shared by login and fetch; the login flag is cleared only once PlayFab reports a
            // logged-in session.
            if (_playFabManager.IsLoggedIn)
                _isLoggingIn = false;

            var localData = (PlayFabData)_dataManager.GetSaveData(saveDataSlot);

            //  When there is no cloud data for this new PlayFab account
            if (cloudData == null || cloudData.Count < 1) {
                Print("No new cloud data fetched on log in for PlayFab Id: " + _playFabManager.PlayFabId);

                // Unowned or same-owner local data is uploaded as the account's first save.
                if (string.IsNullOrEmpty(localData.PlayFabId) || localData.PlayFabId == _playFabManager.PlayFabId) {
                    Print("Local data has no PlayFab ID or has same PlayFab ID");
                    //  Assign PlayFabId to local data if the player IS logged into PlayFab and the local save does not have one yet 
                    //  This is necessary when a player has not sync'ed till after they login with PlayFab.
                    if (string.IsNullOrEmpty(localData.PlayFabId)) {
                        Print("Assigning local data to PlayFab account.");
                        localData.PlayFabId = _playFabManager.PlayFabId;
                    }
                    if (localData.FacebookId != _playFabManager.FacebookId) {
                        Print("Assigning local data to Facebook account.");
                        localData.FacebookId = _playFabManager.FacebookId;
                    }
                    Print("Saving data to disk.");
                    SaveAndUploadLocalData(saveDataSlot);
                }

                //  Create new data
                else if (localData.PlayFabId != _playFabManager.PlayFabId) {
                    Print("Local data belongs to another PlayFab Id. Creating new local data for cloud data.");

                    _dataManager.CreateData(saveDataSlot, (DataManager dataManager, SaveData newData, DataFile newFile) =>
                    {
                        var playFabData = (PlayFabData)newData;
                        Print("Assigning local data to PlayFab and Facebook accounts.");
                        playFabData.PlayFabId = _playFabManager.PlayFabId;
                        playFabData.FacebookId = _playFabManager.FacebookId;
                        SaveAndUploadLocalData(saveDataSlot);
                    });
                }
                else {
                    // Every path must still reach OnInitializeOrSync so the sync flag is released.
                    Print("WARNING: Uncaught scenario. Doing nothing.");
                    OnInitializeOrSync();
                }
            }

            //  There is cloud data available
            else {
                Print("Cloud data found for PlayFab Id: " + _playFabManager.PlayFabId);

                /*  
                    There is no local PlayFabId which means that local save data has no idea what PlayFab account it is linked to which
                    will risk overwriting when data is fetched from PlayFab.

                    This CAN happen if the local data has unsynced changes and the player signs in to PlayFab, fetching their older PlayFab data
                    and overwriting their new progress. 

                    To get around this, we always sync before logging in so that  the player's progress is not lost. When they DO create a new 
                    account with PlayFab, we delete their existing data and assign it to them so no more conflict can arise.

                    But this can STILL happen if a player creates a PlayFab account without syncing, plays offline and then creates a PlayFab
                    account with any other account.

                    In such a worst case scenario, we have no choice but to present the player with two choices:
                        1.  Fetch cloud save from PlayFab; local save is lost
                        2.  Use existing local save; cloud save is lost
                */
                if (string.IsNullOrEmpty(localData.PlayFabId)) {
                    Print("Conflict! Local data has no PlayFab ID and risks being erased completely.");
                    ResolveConflict(localData, cloudData, dataVersion);
                }

                /*
                    If there IS a PlayFabId and it does not match the current PlayFab Id, the player has logged in to a different account. 
                    This scenario CAN happen because we clear all local data on logout. Data includes the PlayfabId and the application
                    data which when cleared, will cause major issues in data versioning, etc.
                */
                else if (localData.PlayFabId != _playFabManager.PlayFabId) {
                    Print("Local data is for a different account.");

                    if (!localData.IsSynced) {
                        Print("Warning: Unsynced local changes were erased because this scenario is unhandled!");
                    }

                    // Cloud wins with no prompt; unsynced local changes are overwritten.
                    IngestCloudData(localData, cloudData, dataVersion);
                }
                
                /*  
                    If there is a local PlayFabId and it matches the current PlayFab Id, local data CAN still be outdated
                    because there can be other devices logged into the same account and updated the data version. By definition,
                    if the data version differs, there is definitely a conflict.
                */
                else if (localData.PlayFabId == _playFabManager.PlayFabId) {
                    // A higher cloud version means another device or a version bump has uploaded
                    // since this device last synced.
                    if (localData.DataVersion < dataVersion) {
                        Print("Cloud data version is higher than local data version.");

                        if (!localData.IsSynced) {                            
                            //  Check if cloud data matches hash code of local data.
                            //  Sometimes, there is data version bump on sync so we fetch the last synced data version and bump
                            //  ourselves. If it matches, there is no conflict and we can safely ingest cloud data
                            string remoteHashCode = string.Empty;
                            global::PlayFab.ClientModels.UserDataRecord hashCode;
                            // A missing "Code" record leaves the remote hash empty, so the hash
                            // check cannot match and the direct data comparison decides.
                            if (cloudData.TryGetValue("Code", out hashCode))
                                remoteHashCode = hashCode.Value;

                            var userData = localData.GetUserData();
                            // "Metadata" is dropped before hashing, matching UploadLocalData, so
                            // only game data is compared.
                            userData.Remove("Metadata");
                            var dataString = CryptoHelper.Format(userData);
                            var localHashCode = CryptoHelper.Encode(dataString, secretKey);

                            // Equal hashes mean the cloud already holds these exact changes, so
                            // only the version number differs.
                            if (remoteHashCode.Equals(localHashCode)) {
                                Print("Version Only Conflict! Local data has unsynced changes but matches cloud data hash code");
                                IngestCloudData(localData, cloudData, dataVersion);
                            }
                            else if (localData.Equals(cloudData)) {
                                Print("Version Only Conflict! Local data has unsynced changes but is still the same as cloud data");
                                IngestCloudData(localData, cloudData, dataVersion);
                            }
                            else {
                                Print("Version and Data Conflict! There are unsaved local changes");
                                // Real divergence on both sides; the player or delegate picks
                                // which copy survives.
                                ResolveConflict(localData, cloudData, dataVersion);
                            }
                        }
                        else {
                            Print("Local data has no unsynced changes.");
                            IngestCloudData(localData, cloudData, dataVersion);
                        }
                    }

                    //  If there isn't a version conflict, check if data was synced before before uploading changes.
                    else {
                        Print("Local data version is up to date. Checking if there are changes that need to be synced");

                        if (!localData.IsSynced) {
                            Print("Local data has unsynced changes.");
                            UploadLocalData(localData);
                        }

                        // At this point, data versions match and everything is synced
                        else {
                            Print("Local data and cloud data are in sync. Not doing anything");
                            OnInitializeOrSync();
                        }
                    }
                }
                else {
                    Print("WARNING: Uncaught scenario. Doing nothing.");
                    OnInitializeOrSync();
                }
            }
        }

        /// <summary>
        /// Saves the slot first, then uploads; the upload always follows the finished save.
        /// </summary>
        private void SaveAndUploadLocalData(int slotNumber) {
            Print("Saving data to disk");
            _dataManager.SaveData(slotNumber, (DataManager m, SaveData savedData, DataFile savedFile) => 
            {
                var playFabData = (PlayFabData)savedData;
                // Set false in case the saved copy was marked synced; only a successful upload
                // sets it true.
                playFabData.IsSynced = false;
                Print("Save complete.");
                UploadLocalData(playFabData);
            });
        }

        private void UploadLocalData(PlayFabData localData) {
            //  Generate hash code to validate equality
            var userData = localData.GetUserData();
            if (userData == null) {
                Print("User data is null");
                userData = new Dictionary<string, string>();
            }

            // Hashing works on a copy, so "Metadata" is still uploaded while being left out of the
            // hash.
            var dataForSha = new Dictionary<string, string>(userData);
            dataForSha.Remove("Metadata");
            var dataString = CryptoHelper.Format(dataForSha);
            var shaHash = CryptoHelper.Encode(dataString, secretKey);
            // Add throws if userData already holds a "Code" entry.
            userData.Add("Code", shaHash);

            Print("Syncing local data to cloud.");
            _playFabManager.UpdateUserData(
                userData, 
                localData.GetSaveDataTimestamp().ToString(),
                localData.GetApplicationVersion(),
                localData.GetDataModelVersion(),
                (m, newDataVersion) => {
                    // The server-assigned version is stored so the next fetch compares against it.
                    localData.DataVersion = newDataVersion;
                    localData.IsSynced = true;
                    Print("Sync complete. Saving to disk (version: " + newDataVersion + ")");
                    _dataManager.SaveData(saveDataSlot);
                    OnInitializeOrSync();
                },
                (m, error) => {
                    Print("Error in syncing: " + error);
                    // On failure the data stays unsynced, so the next sync retries the upload.
                    OnInitializeOrSync();
                });
        }

        private void IngestCloudData(PlayFabData localData, Dictionary<string, global::PlayFab.ClientModels.UserDataRecord> cloudData, uint dataVersion) {
            Print("Ingesting cloud data to local data");
            // Cloud data replaces local game data, and account ids are reset to the current login
            // so later syncs match this account.
            localData.IngestUserData(cloudData);
            localData.PlayFabId = _playFabManager.PlayFabId;
            localData.FacebookId = _playFabManager.FacebookId;
            // Version and synced flag are set together; a stale version with IsSynced true would
            // hide a later cloud change.
            localData.DataVersion = dataVersion;
            localData.IsSynced = true;

            Print("Saving data to disk");
            _dataManager.SaveData(saveDataSlot);
            Print("Save complete.");
            OnInitializeOrSync();
        }

        private void ResolveConflict(PlayFabData localData, Dictionary<string, global::PlayFab.ClientModels.UserDataRecord> cloudData, uint dataVersion) {
            Print("Passing conflict resolution responsibility to delegate");
            if (_delegate != null) {
                Print("Creating temporary local copy of cloud save data");
                // The cloud copy is a separate save object so the delegate can show both sides
                // without touching the real slot.
                var cloudDataCopy = (PlayFabData)_dataManager.CreateSaveData(saveDataSlot);
                cloudDataCopy.IngestUserData(cloudData);

                Print("Waiting for delegate to resolve conflict");
                _delegate.ResolveConflict(localData, cloudDataCopy, (PlayFabSyncResolution resolution) => {
                    if (resolution == PlayFabSyncResolution.UsingLocalData) {
                        Print("Using local data. Saving data to disk");
                        localData.PlayFabId = _playFabManager.PlayFabId;
                        localData.FacebookId = _playFabManager.FacebookId;
                        // Choosing local stamps it with the current account ids before uploading,
                        // so it replaces the cloud save.
                        SaveAndUploadLocalData(saveDataSlot);
                    }
                    else {
                        Print("Using cloud data.");
                        IngestCloudData(localData, cloudData, dataVersion);
                    }
                });
            }
            else {
                Print("No delegate found.");
                // Without a delegate, cloud data wins and unsynced local changes are lost.
                IngestCloudData(localData, cloudData, dataVersion);
            }
        }

        /// <summary>
        /// Raises Initialized for the first completed sync, Synced for later ones, then ends the
        /// sync and runs any queued one.
        /// </summary>
        private void OnInitializeOrSync() {
            if (!_isInitialized) {
                _isInitialized = true;
                if (_initialized != null)
                    _initialized(this);
            }
            else {  
                if (_synced != null)
                    _synced(this);
            }

            if (_playFabManager.IsLoggedIn && _isLoggingIn)
                _isLoggingIn = false;

            FinalizeSync();
        }

        private void OnPlayFabFailedToLogIn(PlayFabManager m, string error) {
            _isLoggingIn = false;
            // A failed login still completes initialization, so listeners are not left waiting.
            _isInitialized = true;
            if (_initialized != null)
                _initialized(this);

            FinalizeSync();
        }

        private bool IsOnline() {
            // Only a verified connection counts as online; pending or any other status is treated
            // as offline.
            return _reachability.status == InternetReachabilityVerifier.Status.NetVerified;
        }
    }
}
