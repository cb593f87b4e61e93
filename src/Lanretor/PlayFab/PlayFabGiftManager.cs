/*
 * Works out which gifts the current player may claim, from a gift list stored in PlayFab title
 * data under titleDataKey. FetchClaimableGifts checks login, connectivity and an in-flight flag,
 * then asks PlayFab for the server time and picks one of three sources: the in-memory list if it
 * is fresh, the cached file in the temporary cache folder if it is younger than cacheDuration, or
 * a new title-data fetch that is also written to that file. IngestGiftData parses the JSON and
 * drops gifts whose min_version is above the app version. RefreshClaimableGifts then filters by
 * date window, claimed state and per-gift filter thresholds through IsFilterPassed.
 * Player-specific facts come from the optional delegate, and filters that need those facts fail
 * when it is absent.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using MiniJSON;
using Lanretor.Util;
using Lanretor.Network;
using Lanretor.Data;
using Lanretor.Config;

namespace Lanretor.PlayFab
{
    [AddComponentMenu("Lanretor/Managers/PlayFab Gift Manager")]
    public class PlayFabGiftManager : SingletonBehaviour<PlayFabGiftManager>
    {
        /// <summary>
        /// Age limit in seconds, here 24*60*60 = 86400 (one day). It applies both to the in-memory
        /// list, measured from lastUpdateTime, and to the cache file, measured from its creation
        /// time.
        /// </summary>
        public double cacheDuration = 24f * 60f * 60f;
        public string titleDataKey = "Gifts";
        public string cacheDirectory = "Promos";
        public string configFileName = "gifts_config.dat";

        /// <summary>
        /// Parsed gifts that passed the version check; rebuilt by IngestGiftData.
        /// </summary>
        public List<PlayFabGift> gifts = new List<PlayFabGift>();
        /// <summary>
        /// Rebuilt on every refresh; callers receive a copy, so later refreshes do not change lists
        /// already handed out.
        /// </summary>
        public List<PlayFabGift> claimableGifts = new List<PlayFabGift>();
        /// <summary>
        /// Set to the cache file's creation time or to the local server time of a network fetch.
        /// The in-memory list is reused only while the gap from this value stays within
        /// cacheDuration.
        /// </summary>
        public DateTime lastUpdateTime;

        private IPlayFabGiftDelegate _delegate;
        private PlayFabManager _playFabManager;
        private NetworkManager _networkManager;
        private InternetReachabilityVerifier _reachability;
        /// <summary>
        /// Blocks a second fetch while one is running. It is set before the async time request and
        /// cleared in each success and error branch.
        /// </summary>
        private bool _isFetching;

        public IPlayFabGiftDelegate Delegate 
        { 
            get { return _delegate; }
            set { _delegate = value; }
        }

        /// <summary>
        /// Resolves the shared singletons. The manager references are only filled if they are not
        /// already set.
        /// </summary>
        protected override void SingleAwake()
        {
            base.SingleAwake();
            _reachability = InternetReachabilityVerifier.Instance;

            if (_playFabManager == null) _playFabManager = PlayFabManager.Instance;
            if (_networkManager == null) _networkManager = NetworkManager.Instance;
        }

        /// <summary>
        /// Checks preconditions, which can fail synchronously with an error message. The result
        /// callback gets the server-derived local date and a snapshot of the claimable gifts.
        /// </summary>
        public void FetchClaimableGifts(Action<PlayFabGiftManager, DateTime, List<PlayFabGift>> resultCallback, Action<PlayFabGiftManager, string> errorCallback = null)
        {
            if (!_playFabManager.IsLoggedIn)
            {
                if (errorCallback != null) errorCallback(this, "PlayFab is not logged in");
                return;
            }

            if (!IsOnline())
            {
                if (errorCallback != null) errorCallback(this, "Device is offline");
                return;
            }

            if (_isFetching)
            {
                if (errorCallback != null) errorCallback(this, "Promo Manager has unfinished fetch operation");
                return;
            }
            // Set only after all early returns, so a rejected call never leaves the flag stuck on.
            _isFetching = true;

            _playFabManager.FetchTime(delegate(PlayFabManager playFabManager, DateTime time)
            {
                // Converted to local time so it compares on the same basis as
                // File.GetCreationTime, which returns local time.
                DateTime currentDate = time.ToLocalTime();
                double elapsedTime = (currentDate - lastUpdateTime).TotalSeconds;
                // Example: with a list loaded 10 hours ago, 36000 <= 86400, so it is reused
                // without touching disk or network. An empty list always falls through.
                if (gifts.Count > 0 && elapsedTime <= cacheDuration)
                {
                    Print("Using loaded gift configuration");
                    _isFetching = false;

                    RefreshClaimableGifts(currentDate);

                    if (resultCallback != null) resultCallback(this, currentDate, new List<PlayFabGift>(claimableGifts));
                    return;
                }

                var cachePath = Application.temporaryCachePath + "/" + cacheDirectory;
                // The folder must exist before the network branch saves the file into it.
                if (!Directory.Exists(cachePath)) Directory.CreateDirectory(cachePath);

                var dataFilePath = cachePath + "/" + configFileName;
                if (File.Exists(dataFilePath))
                {
                    // Age is taken from the file's creation time, not its last write.
                    var creationDate = File.GetCreationTime(dataFilePath);
                    if ((currentDate - creationDate).TotalSeconds < cacheDuration)
                    {
                        // Empty or missing content skips this branch and falls through to a
                        // network fetch.
                        string data = (string)FileHelper.LoadBinaryData(DirectoryType.TemporaryCache, cacheDirectory, configFileName);
                        if (!string.IsNullOrEmpty(data))
                        {
                            Print("Found cached gift data");
                            _isFetching = false;
                            // Using the file's creation time makes the in-memory reuse expire at
                            // the same moment the file does.
                            lastUpdateTime = creationDate;

                            IngestGiftData(data);

                            RefreshClaimableGifts(currentDate);

                            if (resultCallback != null) resultCallback(this, currentDate, new List<PlayFabGift>(claimableGifts));
                            return;
                        }
                    }
                }

                Print("Fetching new gift configuration");
                _playFabManager.FetchTitleData(new List<string>() { titleDataKey }, delegate(PlayFabManager m_playFabManager, Dictionary<string, string> data)
                {
                    // Set before the key is checked, so it advances even when the title data lacks
                    // the gift key.
                    lastUpdateTime = currentDate;

                    string resultJson;
                    if (data.TryGetValue(titleDataKey, out resultJson))
                    {
                        // Saved before parsing, so the next call within cacheDuration reads this
                        // file instead of the network.
                        FileHelper.SaveBinaryData(DirectoryType.TemporaryCache, cacheDirectory, configFileName, resultJson);

                        _isFetching = false;

                        IngestGiftData(resultJson);

                        RefreshClaimableGifts(currentDate);

                        if (resultCallback != null) resultCallback(this, currentDate, new List<PlayFabGift>(claimableGifts));
                    }
                    else
                    {
                        // A missing key is reported as a parse error, and the existing gifts list
                        // is left unchanged.
                        string error = "Error parsing gift data.";
                        Print(error);
                        _isFetching = false;
                        if (errorCallback != null) errorCallback(this, error);
                    }
                }, 
                delegate(PlayFabManager m_playFabManager, string error)
                {
                    Print("Error while fetching title data for gifts: " + error);
                    _isFetching = false;
                    if (errorCallback != null) errorCallback(this, error);
                });

            }, 
            delegate(PlayFabManager m_playFabManager, string error) 
            {
                Print("Error while fetching time for gift items: " + error);
                _isFetching = false;
                if (errorCallback != null) errorCallback(this, error);
            });
        }

        /// <summary>
        /// Clears and rebuilds gifts. It expects a top-level JSON object whose "gifts" entry is an
        /// array of objects, and it silently skips entries that fail the version check.
        /// </summary>
        private void IngestGiftData(string jsonData)
        {
            Print("Ingesting gift data");
            gifts.Clear();

            var data = Json.Deserialize(jsonData) as Dictionary<string, object>;
            object giftsObject;
            
            if (data.TryGetValue("gifts", out giftsObject))
            {
                foreach (object rawGiftData in (giftsObject as List<object>))
                {
                    var giftData = rawGiftData as Dictionary<string, object>;
                    
                    if (!MeetsMinimumVersionRequirement(giftData)) continue;
                    
                    var gift = new PlayFabGift(giftData);
                    gifts.Add(gift);
                }
            }
        }

        private void RefreshClaimableGifts(DateTime date)
        {
            // Evaluated against the date passed in, which is the server-derived local date from
            // the fetch.
            claimableGifts.Clear();

            for (int i = 0; i < gifts.Count; i++)
            {
                var gift = gifts[i];

                // The window is inclusive at both ends.
                if (date < gift.StartDate || date > gift.EndDate) continue;
                if (_delegate != null && _delegate.HasClaimedGift(gift.giftID)) continue;

                bool shouldClaim = true;
                int requiredFilters = gift.requiredFilters;
                
                Print("required filters: " + requiredFilters);

                // A value of zero or less means no filters are evaluated, and the gift stays
                // claimable.
                if (requiredFilters > 0)
                {
                    int filtersLeft = gift.filters.Count;
                    // testFilters counts the filters not yet examined after the current one. The
                    // loop stops as soon as the threshold is met, or once even passing every
                    // remaining filter could not reach it. Example: with 3 filters and 2 required,
                    // two early failures leave 2 > 0 + 1, so the gift is rejected without checking
                    // the third.
                    int testFilters = filtersLeft;
                    int passedFilters = 0;

                    for (var j = 0; j < gift.filters.Count; j++)
                    {
                        var filter = gift.filters[j];

                        if (IsFilterPassed(filter, date))
                        {
                            Print("passed filter: " + filter.type);
                            passedFilters++;
                        }

                        // Checked before the impossibility test, so a pass on the last filter that
                        // meets the threshold still counts.
                        if (passedFilters >= requiredFilters) break;

                        testFilters--;
                        
                        if (requiredFilters > passedFilters + testFilters)
                        {
                            shouldClaim = false;
                            break;
                        }
                    }
                }

                if (!shouldClaim) continue;

                claimableGifts.Add(gift);
            }
        }

        /// <summary>
        /// Dispatches on filter type. An unknown type, or a missing delegate for the types that
        /// need one, yields false.
        /// </summary>
        private bool IsFilterPassed(PlayFabPlayerFilter filter, DateTime currentDate)
        {
            if (filter.type == PlayFabPlayerFilterType.PlayerID)
            {
                if (_delegate != null)
                {
                    var playerID = _delegate.GetPlayFabId();
                    
                    // Value is a comma-separated ID list. Each ID is trimmed and compared exactly
                    // and case-sensitively with the player's PlayFab ID.
                    var ids = filter.value.Split(',');
                    for (int i = 0; i < ids.Length; i++)
                    {
                        string id = ids[i].Trim();
                        if (id.Equals(playerID)) return true;
                    }
                    
                    return false;
                }
                else return false;
            }
            else if (filter.type == PlayFabPlayerFilterType.FirstLogin)
            {
                if (_delegate != null)
                {
                    DateTime firstLoginDate = _delegate.GetFirstLoginDate();

                    DateTime date;
                    // An unparseable date fails the filter. Any rule other than the four ordered
                    // ones is treated as an equality check.
                    if (DateTime.TryParse(filter.value, out date))
                    {
                        if (filter.rule == FilterRule.HigherThanValue) return firstLoginDate > date;
                        else if (filter.rule == FilterRule.HigherOrEqualValue) return firstLoginDate >= date;
                        else if (filter.rule == FilterRule.LowerThanValue) return firstLoginDate < date;
                        else if (filter.rule == FilterRule.LowerOrEqualValue) return firstLoginDate <= date;
                        else return firstLoginDate.Equals(date);
                    }
                    else return false;
                }
                else return false;
            }
            else if (filter.type == PlayFabPlayerFilterType.LastLogin)
            {
                DateTime date;
                // Compares the current date, not a stored last-login time, with the filter value.
                if (DateTime.TryParse(filter.value, out date))
                {
                    if (filter.rule == FilterRule.HigherThanValue) return currentDate > date;
                    else if (filter.rule == FilterRule.HigherOrEqualValue) return currentDate >= date;
                    else if (filter.rule == FilterRule.LowerThanValue) return currentDate < date;
                    else if (filter.rule == FilterRule.LowerOrEqualValue) return currentDate <= date;
                    else return currentDate.Equals(date);
                }
                else return false;
            }
            else if (filter.type == PlayFabPlayerFilterType.DaysSinceFirstLogin)
            {
                if (_delegate != null)
                {
                    DateTime firstLoginDate = _delegate.GetFirstLoginDate();
                    // Truncated toward zero, so 2.9 days counts as 2.
                    int elapsedDays = (int)(currentDate - firstLoginDate).TotalDays;

                    int days;
                    if (int.TryParse(filter.value, out days))
                    {
                        if (filter.rule == FilterRule.HigherThanValue) return elapsedDays > days;
                        else if (filter.rule == FilterRule.HigherOrEqualValue) return elapsedDays >= days;
                        else if (filter.rule == FilterRule.LowerThanValue) return elapsedDays < days;
                        else if (filter.rule == FilterRule.LowerOrEqualValue) return elapsedDays <= days;
                        else return elapsedDays == days;
                    }
                    else return false;
                }
                else return false;
            }
            else if (filter.type == PlayFabPlayerFilterType.Platform)
            {
                // The keywords are matched case-insensitively. Any other value goes through
                // ToRunTimePlatform on the raw string and is compared with the running platform.
                string platform = filter.value.ToLower();
                if (platform.Equals("console"))
                    return Application.isConsolePlatform;
                else if (platform.Equals("handheld") || platform.Equals("mobile"))
                    return Application.isMobilePlatform;
                else 
                    return filter.value.ToRunTimePlatform() == Application.platform;

            }
            else if (filter.type == PlayFabPlayerFilterType.DeviceType)
            {
                string type = filter.value.ToLower();
                // Any unrecognised value matches only devices whose type is Unknown.
                if (type.Equals("handheld") || type.Equals("mobile"))
                    return SystemInfo.deviceType == DeviceType.Handheld;
                else if (type.Equals("console"))
                    return SystemInfo.deviceType == DeviceType.Console;
                else if (type.Equals("desktop") || type.Equals("pc"))
                    return SystemInfo.deviceType == DeviceType.Desktop;
                else 
                    return SystemInfo.deviceType == DeviceType.Unknown;
            }
            else if (filter.type == PlayFabPlayerFilterType.PurchaseCount)
            {
                if (_delegate != null)
                {
                    int purchaseCount = _delegate.GetPurchaseCount();

                    int count;
                    // An unparseable count fails the filter. Any other rule means an exact match.
                    if (int.TryParse(filter.value, out count))
                    {
                        if (filter.rule == FilterRule.HigherThanValue) return purchaseCount > count;
                        else if (filter.rule == FilterRule.HigherOrEqualValue) return purchaseCount >= count;
                        else if (filter.rule == FilterRule.LowerThanValue) return purchaseCount < count;
                        else if (filter.rule == FilterRule.LowerOrEqualValue) return purchaseCount <= count;
                        else return purchaseCount == count;
                    }
                    else return false;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// Compares dotted versions one component at a time, and the first differing numeric
        /// component decides. Example: min "1.4.0" against app "1.3.9" gives 3 &lt; 4, so false.
        /// Against "1.10" it gives 10 &gt; 9, so true. Equal, unparseable or missing app components
        /// are skipped, so a missing key or "1.4" against "1.4.2" passes.
        /// </summary>
        private bool MeetsMinimumVersionRequirement(Dictionary<string, object> data)
        {
            object minVersionObject;
            if (data.TryGetValue("min_version", out minVersionObject))
            {
                string minVersion = minVersionObject.ToString();
                string[] minVersionFlags = minVersion.Split('.');
                
                string appVersion = Application.version;
                string[] appVersionFlags = appVersion.Split('.');
                
                for (int i = 0; i < minVersionFlags.Length; i++)
                {
                    int minVersionValue, appVersionValue;
                    if (i < appVersionFlags.Length && Int32.TryParse(minVersionFlags[i], out minVersionValue) && Int32.TryParse(appVersionFlags[i], out appVersionValue))
                    {
                        if (appVersionValue < minVersionValue) return false;
                        else if (appVersionValue > minVersionValue) return true; 
                    }
                }
            }

            return true;
        }

        private bool IsOnline()
        {
            // Only a verified connection counts as online; any other reachability status is
            // treated as offline.
            return _reachability.status == InternetReachabilityVerifier.Status.NetVerified;
        }
    }
}
