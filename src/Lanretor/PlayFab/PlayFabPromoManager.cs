using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using Lanretor.Util;
using Lanretor.Data;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// MonoBehaviour that will attach data and functionality to in-app promotions
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/PlayFab Promo Manager")]
	public class PlayFabPromoManager : SingletonBehaviour<PlayFabPromoManager>
	{
		//Time of the last time the promo configuration was loaded
		public DateTime lastUpdateTime;
		/// <summary>
		/// 86400 seconds is one day. This value is used both for the in-memory data and for the
		/// cache file's age.
		/// </summary>
		public double cacheDuration = 1 * 60 * 60 * 24; // time limit (sec) before promo config will be re-downloaded (86400 sec = 1 day)

		public string titleDataKey = "Promos";
		public string cacheDirectory = "Promos";
		public string configFileName = "promos_config.dat";

		//PlayFab Manager reference
		PlayFabManager _playFabManager;

		public List<PlayFabPromoItem> availablePromoItems = new List<PlayFabPromoItem>();
		public Dictionary<string, PlayFabPromoItem> availablePromoItemsDict = new Dictionary<string, PlayFabPromoItem>();
		public List<PlayFabPromoItemSet> availablePromoSets = new List<PlayFabPromoItemSet>();
		public List<PlayFabPromoItemSet> activePromos = new List<PlayFabPromoItemSet>();

		InternetReachabilityVerifier _reachability;
		bool _isFetching = false;

		IPlayFabPromoDelegate _delegate;

		public IPlayFabPromoDelegate Delegate {
			set {
				_delegate = value;
			}
			get {
				return _delegate;
			}
		}

		protected override void SingleAwake()
		{
			base.SingleAwake();
			_reachability = InternetReachabilityVerifier.Instance;
			//Get reference in the object's hierarchy
			if (_playFabManager == null) {
				_playFabManager = GetComponent<PlayFabManager>();
			}
			//Get reference from the singleton
			if (_playFabManager == null) {
				_playFabManager = PlayFabManager.Instance;
			}
		}

		/// <summary>
		/// Initiates a request to Playfab to fetch all available promotion data
		/// </summary>
		/// <param name="resultCallback">Parameter 1: reference to this object, Parameter 2: current date in device's local time, Parameter 3: list of currently active promo item sets</param>
		/// <param name="errorCallback">Parameter 1: reference to this object, Parameter 2: error that occurred</param>
		public void FetchPromoItems(Action<PlayFabPromoManager, DateTime, List<PlayFabPromoItemSet>> resultCallback, Action<PlayFabPromoManager, string> errorCallback)
		{
			//Confirm PlayFab user has been logged in.
			if (!_playFabManager.IsLoggedIn) {
				if (errorCallback != null) {
					errorCallback(this, "PlayFab is not logged in");
				}
				return;
			}
			//Confirm internet connection
			if (!IsOnline()) {
				if (errorCallback != null) {
					errorCallback(this, "Device is offline");
				}
				return;
			}
			//Ensure we aren't already doing a fetch
			if (_isFetching) {
				if (errorCallback != null) {
					errorCallback(this, "Promo Manager has unfinished fetch operation");
				}
				return;
			}
			// Every path below clears this flag, both on success and on error. Otherwise later
			// fetches would be refused forever.
			_isFetching = true;

			//First, fetch the current time from the PlayFab server
			_playFabManager.FetchTime((m_lambda, time) => {
				// Server time is converted to device local time. All schedule and date-range
				// checks compare against local times.
				DateTime currentDate = time.ToLocalTime();
				//Check to see if our last update was recent
				double elapsedDuration = (currentDate - lastUpdateTime).TotalSeconds;
				// The in-memory data is reused only if sets were loaded and their age is within
				// cacheDuration. Before any load, lastUpdateTime is DateTime.MinValue, so the
				// elapsed time is huge and this branch is skipped.
				if (availablePromoSets.Count > 0 && elapsedDuration <= cacheDuration) {
					Print("Using loaded promo configuration");
					//Even though we're using the same item data, we still need
					//to check what is valid now
					_isFetching = false;
					RefreshActivePromoSets(currentDate);
					foreach (var set in activePromos) {
						RefreshActivePromoItems(set);
					}
					if (resultCallback != null) {
						// A copy is handed out so callers cannot change activePromos.
						resultCallback(this, currentDate, new List<PlayFabPromoItemSet>(activePromos));
					}
					return;
				}

				//We need latest data but first check if a cached version is available.
				string fileDirectory = Application.temporaryCachePath + "/" + cacheDirectory;
				if (!Directory.Exists(fileDirectory)) {
					Directory.CreateDirectory(fileDirectory);
				}
				string configPath = fileDirectory + "/" + configFileName;
				if (File.Exists(configPath)) {
					// The cache file's age comes from its creation time. lastUpdateTime takes that
					// same time, so the in-memory check then ages from when the file was written,
					// not from now.
					DateTime fileDate = File.GetCreationTime(configPath);
					if ((currentDate - fileDate).TotalSeconds < cacheDuration) {
						string bytesAsString = (string)FileHelper.LoadBinaryData(DirectoryType.TemporaryCache, cacheDirectory, configFileName);
						if (!string.IsNullOrEmpty(bytesAsString)) {
							Print("Found cached promo data");
							_isFetching = false;
							lastUpdateTime = fileDate;
							IngestPromoData(bytesAsString);
							RefreshActivePromoSets(currentDate);
							foreach (var set in activePromos) {
								RefreshActivePromoItems(set);
							}
							if (resultCallback != null) {
								resultCallback(this, currentDate, new List<PlayFabPromoItemSet>(activePromos));
							}
							return;
						}
					}
				}

				//Otherwise, fetch title data from the PlayFab server
				Print("Fetching new promo configuration");
				_playFabManager.FetchTitleData(new List<string>() { titleDataKey }, (m_lambda2, data) => {
					// lastUpdateTime is set even when the key is missing from the title data.
					lastUpdateTime = currentDate;
					string promoData;
					if (data.TryGetValue(titleDataKey, out promoData)) {
						//Save config data to file
						FileHelper.SaveBinaryData(DirectoryType.TemporaryCache, cacheDirectory, configFileName, promoData);
						//Use parsed data for promo items and information
						_isFetching = false;
						IngestPromoData(promoData);
						RefreshActivePromoSets(currentDate);
						foreach (var set in activePromos) {
							RefreshActivePromoItems(set);
						}
						if (resultCallback != null) {
							resultCallback(this, currentDate, new List<PlayFabPromoItemSet>(activePromos));
						}
						return;
					}
					else {
						string errorMessage = "Error parsing promo data.";
						Print(errorMessage);
						_isFetching = false;
						if (errorCallback != null) {
							errorCallback(this, errorMessage);
						}
					}
				}, (m_lambda2, error) => {
					Print("Error while fetching title data for promo items: " + error);
					_isFetching = false;
					if (errorCallback != null) {
						errorCallback(this, error);
					}
					return;
				});
			}, (m_lambda, error) => {
				Print("Error while fetching time for promo items: " + error);
				_isFetching = false;
				if (errorCallback != null) {
					errorCallback(this, error);
				}
			});
		}

		/// <summary>
		/// Updates the active item list of a promotion set based on the purchase limits of its items.
		/// </summary>
		void RefreshActivePromoItems(PlayFabPromoItemSet promoSet)
		{
			Print("Reloading active promo sets");
			promoSet.activeItems.Clear();
			// Only EveryShow sets get items here, and only when a delegate is set. In every other
			// case activeItems is left empty after the clear.
			if (promoSet.cycleMode == PromoCycleMode.EveryShow) {
				if (_delegate != null) {
					List<string> stickyItems = _delegate.GetActivePromoItems(promoSet.setID, promoSet.currentCycleStart, promoSet.currentCycleEnd);
					List<string> forcedItems = new List<string>();
					if (stickyItems != null) {
						forcedItems.AddRange(stickyItems);
					}
					List<string> forcedItemsToRemove = new List<string>();
					//First remove sticky items that should no longer be displayed
					foreach (string itemID in forcedItems) {
						PlayFabPromoItem item;
						if (availablePromoItemsDict.TryGetValue(itemID, out item)) {
							// A purchaseLimit of 0 means unlimited, so such a sticky item is
							// always kept.
							if (item.purchaseLimit == 0) {
								continue;
							}
							if (_delegate.TimesPurchased(itemID) >= item.purchaseLimit) {
								forcedItemsToRemove.Add(itemID);
							}
						}
						else {
							// Sticky IDs that are no longer in the loaded item data are dropped
							// too.
							forcedItemsToRemove.Add(itemID);
						}
					}
					//Force these items into the active items list
					promoSet.activeItems.AddRange(forcedItems);

					int totalItemCount = promoSet.items.Count;
					// Cycling resumes one past the delegate's last active index and wraps. For
					// example, with a last index of 4 and 5 items, it starts at 0.
					int currentIndex = (_delegate.GetLastActiveItemIndex(promoSet.setID) + 1) % totalItemCount;
					Print("start index: " + currentIndex + " total: " + totalItemCount);
					int activeCount = promoSet.activeItems.Count;
					int countLimit = promoSet.showCount;
					Print("already active: " + activeCount + " limit: " + countLimit);
					// Slots already filled by sticky items count toward showCount. If there are as
					// many sticky items as showCount or more, nothing new is added.
					for (int i = activeCount; i < countLimit; i++) {
						//Attempt to grab an item for this slot

						//Continue checking items until we find one that fits our purchase limits
						for (int j = 0; j < totalItemCount; j++) {
							string potentialItemID = promoSet.items[currentIndex];
							Print("Checking index: " + currentIndex + " item: " + potentialItemID);
							if (promoSet.activeItems.Contains(potentialItemID)) {
								//Item has already been forced onto active list.
								currentIndex = (currentIndex + 1) % totalItemCount;
								continue;
							}
							PlayFabPromoItem item;
							if (availablePromoItemsDict.TryGetValue(potentialItemID, out item)) {
								// The same rule applies here: a limit of 0 is unlimited; otherwise
								// the player must have bought the item fewer times than the limit.
								if (item.purchaseLimit == 0 || _delegate.TimesPurchased(potentialItemID) < item.purchaseLimit) {
									Print("Adding item to actives list: " + potentialItemID);
									// This records the index of the most recently added item, not
									// the next index to try.
									promoSet.lastShownIndex = currentIndex;
									promoSet.activeItems.Add(potentialItemID);
									currentIndex = (currentIndex + 1) % totalItemCount;
									break;
								}
							}
							currentIndex = (currentIndex + 1) % totalItemCount;
						}
					}

					//Remove invalid items after the cycling process so indices remain valid.
					foreach (string itemID in forcedItemsToRemove) {
						promoSet.activeItems.Remove(itemID);
					}
				}
			}
		}

		/// <summary>
		/// Updates the list of promo item sets that should be displayed. Does not refresh inner item configuration.
		/// </summary>
		/// <param name="date">Local date representing current date/time.</param>
		void RefreshActivePromoSets(DateTime date)
		{
			activePromos.Clear();
			foreach (PlayFabPromoItemSet set in availablePromoSets) {
				//Check the promo's overall date range
				if (date < set.startDate || date > set.endDate) {
					//Promo can never be shown again
					continue;
				}

				// A lifetime limit of 0 turns the check off. Without a delegate, no purchase
				// limits are checked at all.
				if (set.purchaseLimitLifetime > 0 && _delegate != null) {
					//Check lifetime purchase statistic
					int purchases = _delegate.TimesPurchasedLifetime(set.setID);
					if (purchases >= set.purchaseLimitLifetime) {
						//Promo cannot be shown anymore
						continue;
					}
				}

				//Check repeat schedule to calculate current cycle
				if (set.repeatMode == PromoRepeatMode.Daily) {
					DateTime startOfDay = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
					// The daily window always starts at local midnight and lasts at most one day.
					// For example, a showDuration of 7200 gives 00:00 to 02:00.
					DateTime endOfDay = startOfDay.AddSeconds(Math.Min(86400d, set.showDuration));

					//Verify promo event hasn't expired for current cycle
					if (date > endOfDay) {
						continue;
					}

					//Track current cycle start/end
					set.currentCycleStart = startOfDay;
					set.currentCycleEnd = endOfDay;

					//Check repeat purchase statistic
					if (set.purchaseLimitRepeat > 0 && _delegate != null) {
						int purchases = _delegate.TimesPurchasedWithinTimePeriod(set.setID, startOfDay, endOfDay);
						if (purchases >= set.purchaseLimitRepeat) {
							//Promo cannot be shown anymore
							continue;
						}
					}
				}
				else if (set.repeatMode == PromoRepeatMode.Weekly) {
					DayOfWeek todayWeekday = date.DayOfWeek;
					int todayIntValue = GetIntValueOfDay(todayWeekday);
					int closestDayDifference = 7;
					string[] weekdays = set.repeatSchedule.Split(',');
					// This sentinel lies before startDate. If no scheduled weekday yields a date
					// on or after startDate, the set is skipped below.
					DateTime closestDate = set.startDate.AddDays(-1);
					for (int i = 0; i < weekdays.Length; ++i) {
						string day = weekdays[i].ToLower();
						int intValue = GetIntValueOfDay(day);
						int dayDifference = 0;

						// This finds the days back to the most recent occurrence of the scheduled
						// weekday, counting today as 0. For example, if today is Wednesday (3),
						// "mo" gives 2 and "fr" gives 3 + (7 - 5) = 5.
						if (intValue > todayIntValue) {
							dayDifference = (todayIntValue + (7 - intValue));
						}
						else {
							dayDifference = (todayIntValue - intValue);
						}
						// The nearest past occurrence across all listed weekdays wins. The
						// schedule is split on commas and lowercased, so entries are expected like
						// "mo,th".
						if (dayDifference < closestDayDifference) {
							closestDayDifference = dayDifference;
							DateTime potentialDate = date.AddDays(-closestDayDifference);
							if (potentialDate >= set.startDate) {
								closestDate = new DateTime(potentialDate.Year, potentialDate.Month, potentialDate.Day, 0, 0, 0);
							}
						}
					}
					if (closestDate < set.startDate) {
						//Promo cannot be shown before start date
						continue;
					}
					DateTime endOfCycle = closestDate.AddSeconds(set.showDuration);
					//Verify promo event hasn't expired for current cycle
					if (date > endOfCycle) {
						continue;
					}
					set.currentCycleStart = closestDate;
					set.currentCycleEnd = endOfCycle;

					//Check repeat purchase statistic
					if (set.purchaseLimitRepeat > 0 && _delegate != null) {
						int purchases = _delegate.TimesPurchasedWithinTimePeriod(set.setID, closestDate, endOfCycle);
						if (purchases >= set.purchaseLimitRepeat) {
							//Promo cannot be shown anymore
							Print("Promo set purchased too many times");
							continue;
						}
					}
				}
				else if (set.repeatMode == PromoRepeatMode.Monthly) {
					// The schedule is read as ascending days of the month. The latest day not
					// after today is picked. If even the first day is after today, the last listed
					// day of the previous month is used. For example, with "5,20", today the 10th
					// gives the 5th, and today the 3rd gives the 20th of last month.
					int todayDay = date.Day;
					string[] monthDay = set.repeatSchedule.Split(',');
					int closestDayDifference = 0;

					//Go through schedule for a potential day to show this promo. We want the day that has
					//already been reached.
					for (int i = 0; i < monthDay.Length; ++i) {
						string day = monthDay[i];
						int intValue;
						if (int.TryParse(day, out intValue)) {
							if (intValue > todayDay) {
								//Watch for an edge case in which today's day is before the first day
								//specified in the schedule. In this case we want to show this promo on
								//the last day specified in the schedule.
								if (closestDayDifference > 0) {
									//We've already set a potential day to show this promo, so we're done.
									break;
								}
								//Check if this is in fact the last day in the schedule.
								day = monthDay[monthDay.Length - 1];
								if (int.TryParse(day, out intValue)) {
									//Last day is valid, which means we found a day that wasn't today's day
									//and was greater than today's day.
									closestDayDifference = intValue;
									break;
								}
								continue;
							}
							closestDayDifference = intValue;
						}
					}
					// A value of 0 means no schedule entry parsed, so the set is not shown.
					if (closestDayDifference == 0) {
						continue;
					}
					DateTime closestDate = set.startDate.AddDays(-1);
					if (closestDayDifference > todayDay) {
						//We're dealing with the previous month
						DateTime prevMonth = date.AddMonths(-1);
						closestDate = new DateTime(prevMonth.Year, prevMonth.Month, 1);
						// For example, a day of 20 becomes the 1st of the previous month plus 19
						// days.
						closestDate = closestDate.AddDays(closestDayDifference - 1); //back up 1 because of 0-index
					}
					else {
						//We're dealing with current month
						int dayDifference = todayDay - closestDayDifference;
						closestDate = date.AddDays(-dayDifference);
						closestDate = new DateTime(closestDate.Year, closestDate.Month, closestDate.Day, 0, 0, 0);
					}
					if (closestDate < set.startDate) {
						//Promo cannot be shown before start date
						continue;
					}
					DateTime endOfCycle = closestDate.AddSeconds(set.showDuration);
					//Verify promo event hasn't expired for current cycle
					if (date > endOfCycle) {
						continue;
					}
					set.currentCycleStart = closestDate;
					set.currentCycleEnd = endOfCycle;

					//Check repeat purchase statistic
					if (set.purchaseLimitRepeat > 0 && _delegate != null) {
						int purchases = _delegate.TimesPurchasedWithinTimePeriod(set.setID, closestDate, endOfCycle);
						if (purchases >= set.purchaseLimitRepeat) {
							//Promo cannot be shown anymore
							continue;
						}
					}
				}
				else if (set.repeatMode == PromoRepeatMode.Yearly) {
					// This works like the monthly case but uses the day of the year, 1 to 366. An
					// entry after today falls back to the last listed day of the previous year.
					int todayDay = date.DayOfYear;
					string[] yearDay = set.repeatSchedule.Split(',');
					int closestDayDifference = 0;

					//Go through schedule for a potential day to show this promo. We want the date that has
					//already been reached.
					for (int i = 0; i < yearDay.Length; ++i) {
						string day = yearDay[i];
						int intValue;
						if (int.TryParse(day, out intValue)) {
							if (intValue > todayDay) {
								//Watch for an edge case in which today's day is before the first day
								//specified in the schedule. In this case we want to show this promo on
								//the last day specified in the schedule.
								if (closestDayDifference > 0) {
									//We've already set a potential day to show this promo, so we're done.
									break;
								}
								//Check if this is in fact the last day in the schedule.
								day = yearDay[yearDay.Length - 1];
								if (int.TryParse(day, out intValue)) {
									//Last day is valid, which means we found a day that wasn't today's day
									//and was greater than today's day.
									closestDayDifference = intValue;
									break;
								}
								continue;
							}
							closestDayDifference = intValue;
						}

					}
					if (closestDayDifference == 0) {
						continue;
					}
					DateTime closestDate = set.startDate.AddDays(-1);
					if (closestDayDifference > todayDay) {
						//We're dealing with the previous year
						closestDate = new DateTime(date.Year - 1, 1, 1);
						// For example, day 32 becomes January 1 of last year plus 31 days, which
						// is February 1.
						closestDate = closestDate.AddDays(closestDayDifference - 1); //back up 1 because of 0-index
					}
					else {
						int dayDifference = todayDay - closestDayDifference;
						closestDate = date.AddDays(-dayDifference);
						closestDate = new DateTime(closestDate.Year, closestDate.Month, closestDate.Day, 0, 0, 0);
					}
					if (closestDate < set.startDate) {
						//Promo cannot be shown before start date
						continue;
					}
					DateTime endOfCycle = closestDate.AddSeconds(set.showDuration);
					//Verify promo event hasn't expired for current cycle
					if (date > endOfCycle) {
						continue;
					}
					set.currentCycleStart = closestDate;
					set.currentCycleEnd = endOfCycle;

					//Check repeat purchase statistic
					if (set.purchaseLimitRepeat > 0 && _delegate != null) {
						int purchases = _delegate.TimesPurchasedWithinTimePeriod(set.setID, closestDate, endOfCycle);
						if (purchases >= set.purchaseLimitRepeat) {
							//Promo cannot be shown anymore
							continue;
						}
					}
				}
				else if (set.repeatMode == PromoRepeatMode.DayInterval) {
					// If repeatSchedule does not parse as an integer, no cycle check runs and the
					// set stays active for its whole date range.
					int daysToRepeat = 1;
					if (int.TryParse(set.repeatSchedule, out daysToRepeat)) {
						// Whole days since startDate are truncated, and the cycle starts at
						// startDate plus a multiple of the interval. For example, with a start of
						// Jan 1, an interval of 3 and a time of Jan 8 14:00: the span is 7, that
						// is 2 cycles, so the cycle starts at Jan 7 00:00.
						int daySpan = (int)(date - set.startDate).TotalDays;
						int numCycles = daySpan / daysToRepeat;
						int totalDaysForCycles = numCycles * daysToRepeat;
						DateTime potentialCycleStart = set.startDate.AddDays(totalDaysForCycles);
						potentialCycleStart = new DateTime(potentialCycleStart.Year, potentialCycleStart.Month, potentialCycleStart.Day, 0, 0, 0);
						if (potentialCycleStart < set.startDate) {
							//Promo cannot be shown before start date
							continue;
						}
						DateTime potentialCycleEnd = potentialCycleStart.AddSeconds(set.showDuration);
						//Verify promo event hasn't expired for current cycle
						if (date > potentialCycleEnd) {
							continue;
						}
						set.currentCycleStart = potentialCycleStart;
						set.currentCycleEnd = potentialCycleEnd;
						//Check repeat purchase statistic
						if (set.purchaseLimitRepeat > 0 && _delegate != null) {
							int purchases = _delegate.TimesPurchasedWithinTimePeriod(set.setID, potentialCycleStart, potentialCycleEnd);
							if (purchases >= set.purchaseLimitRepeat) {
								//Promo cannot be shown anymore
								continue;
							}
						}
					}
				}
				// Sets whose repeat mode matches none of the branches above are limited only by
				// their date range and lifetime limit.
				activePromos.Add(set);
			}
		}

		/// <summary>
		/// Ingests the promo json data and creates new items and sets based on it.
		/// </summary>
		/// <param name="jsonData">Serialized JSON data.</param>
		void IngestPromoData(string jsonData)
		{
			Print("Ingesting promo data");
			// Ingesting replaces all previous items and sets. It does not merge.
			availablePromoItems.Clear();
			availablePromoItemsDict.Clear();
			availablePromoSets.Clear();

			Dictionary<string, object> data = Json.Deserialize(jsonData) as Dictionary<string, object>;
			//First ingest promo items
			object jsonItemData;
			if (data.TryGetValue("items", out jsonItemData)) {
				List<object> itemList = jsonItemData as List<object>;
				foreach (object itemData in itemList) {
					PlayFabPromoItem newItem = new PlayFabPromoItem(itemData as Dictionary<string, object>);
					if (newItem != null) {
						availablePromoItems.Add(newItem);
					}
				}
			}
			//Add items to the dictionary for quicker reference
			foreach (PlayFabPromoItem item in availablePromoItems) {
				// Product IDs must be unique, because Dictionary.Add throws on a duplicate key.
				availablePromoItemsDict.Add(item.productID, item);
			}

			//Second ingest promo item sets
			object jsonSetData;
			if (data.TryGetValue("sets", out jsonSetData)) {
				List<object> setList = jsonSetData as List<object>;
				foreach (object setData in setList) {
					Dictionary<string, object> promoSetData = setData as Dictionary<string, object>;
					//Verify that this promo set is valid for the current version
					if (MeetsMinimumVersionRequirement(promoSetData)) {
						PlayFabPromoItemSet newSet = new PlayFabPromoItemSet(promoSetData);
						availablePromoSets.Add(newSet);
					}
				}
			}
		}

		bool MeetsMinimumVersionRequirement(Dictionary<string, object> data)
		{
			object versionObj;
			if (data.TryGetValue("min_version", out versionObj)) {
				string minVersion = versionObj.ToString();
				string[] versionDigits = minVersion.Split('.');
				string[] ourVersionDigits = Application.version.Split('.');
				// Versions are compared part by part as integers, and the first differing part
				// decides. For example, min 1.2.0 against ours 1.10 passes, because 10 > 2. Parts
				// that are not numeric, or extra parts in min_version, are skipped, and equal
				// versions pass.
				for (int i = 0; i < versionDigits.Length; ++i) {
					int minDigit, ourDigit;
					if (i < ourVersionDigits.Length && int.TryParse(versionDigits[i], out minDigit) && int.TryParse(ourVersionDigits[i], out ourDigit)) {
						if (minDigit > ourDigit) {
							//Our version is lower. Not good enough
							return false;
						}
						else if (ourDigit > minDigit) {
							//Our version is greater. Good.
							return true;
						}
						//Otherwise we have same number, so check next digits
					}
				}
			}
			//No version requirement failed, so the set passes
			return true;
		}

		/// <summary>
		/// This returns Monday = 1 through Sunday = 7, matching the abbreviation mapping below
		/// rather than DayOfWeek's Sunday = 0.
		/// </summary>
		int GetIntValueOfDay(DayOfWeek dayOfWeek)
		{
			switch (dayOfWeek) {
			case DayOfWeek.Monday:
				return 1;
			case DayOfWeek.Tuesday:
				return 2;
			case DayOfWeek.Wednesday:
				return 3;
			case DayOfWeek.Thursday:
				return 4;
			case DayOfWeek.Friday:
				return 5;
			case DayOfWeek.Saturday:
				return 6;
			case DayOfWeek.Sunday:
				return 7;
			}
			return 0;
		}

		/// <summary>
		/// The input must already be lowercase two-letter abbreviations. Anything else returns 0.
		/// </summary>
		int GetIntValueOfDay(string abbreviatedDay)
		{
			switch (abbreviatedDay) {
			case "mo":
				return 1;
			case "tu":
				return 2;
			case "we":
				return 3;
			case "th":
				return 4;
			case "fr":
				return 5;
			case "sa":
				return 6;
			case "su":
				return 7;
			}
			return 0;
		}

		bool IsOnline()
		{
			// Only a verified connection counts as online. Any other status refuses the fetch.
			return _reachability.status == InternetReachabilityVerifier.Status.NetVerified;
		}
	}
}
