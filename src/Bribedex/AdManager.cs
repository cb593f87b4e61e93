/*
 * Routes each rewarded ("incentivized") ad request to Vungle when Vungle has last reported an ad
 * playable, and to Unity Ads otherwise. Static fields (adIsPlaying, isVunglePlayable,
 * incentiveCallback) are shared between the static entry points and the instance's ad-network
 * event handlers. Start must run, initializing Vungle and subscribing its events, before
 * isVunglePlayable can become true. While an ad is up, the adblocker object is activated, and the
 * Vungle and AdMob paths also mute audio; their finish or close handlers undo this. A separate
 * AdMob interstitial path and a per-day counter of remaining incentive ads kept in PlayerSaveData
 * sit alongside.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections.Generic;
namespace Bribedex
{
	/// <summary>
	/// Keeps track of ideal time for when to show ads
	/// </summary>
	public class AdManager : Singleton<AdManager>
	{
		#region CONSTANTS
        /// <summary>
        /// Activated and deactivated only through EnableBlocker, so it must be assigned before any
        /// ad request reaches that method.
        /// </summary>
        public GameObject adblocker;
        /// <summary>
        /// Written only by VungleAdPlayable; RequestIncentivized and HasIncentivizedAds read it to
        /// choose Vungle over Unity Ads.
        /// </summary>
        private static bool isVunglePlayable = false;
        /// <summary>
        /// The app IDs here and the iOS one below are what VungleStart passes to Vungle.init.
        /// </summary>
        public string vungleAndroidAppID = "YOUR_VUNGLE_ANDROID_APP_ID";
        public string vungleAndroidReportID = "YOUR_VUNGLE_ANDROID_REPORT_ID";

        public string vungleIOSAppID = "YOUR_VUNGLE_IOS_APP_ID";
        public string vungleIOSReportID = "YOUR_VUNGLE_IOS_REPORT_ID";

        /// <summary>
        /// RequestNewAd builds its interstitial from admobAndroidAdUnitID.
        /// </summary>
        public string admobAndroidAdUnitID = "YOUR_ADMOB_ANDROID_AD_UNIT_ID";
        public string admobIOSAdUnitID = "YOUR_ADMOB_IOS_AD_UNIT_ID";

        public bool hideNextAd = false;

		/// <summary>
		/// UpdateAdsCount writes this to INCENTIVE_REMAINING on first run or on a new day, and
		/// RewardIncentivized takes one off per completed ad, so 1000 becomes 999 after the first.
		/// </summary>
		public const int INCENTIVE_ADS_PER_DAY = 1000;
		public const int COIN_REWARD_PER_AD = 50;

		/// <summary>
		/// Save keys: the remaining-ads counter and the date string of the day that counter was
		/// last reset.
		/// </summary>
		public const string INCENTIVE_REMAINING_STRING = "INCENTIVE_REMAINING";
		public const string LAST_DAY_STRING = "LAST_AD_DAY";
		#endregion

		#region PRIVATE VARIABLES
        /// <summary>
        /// Replaced by a new object on every RequestNewAd, so handlers are subscribed to each new
        /// instance rather than carried over.
        /// </summary>
        GoogleMobileAds.Api.InterstitialAd interstitial;
		/// <summary>
		/// Static guard set while a rewarded ad is showing; RequestIncentivized ignores calls while
		/// it is true.
		/// </summary>
		static bool adIsPlaying = false;
		/// <summary>
		/// Stored by RequestIncentivized, then invoked with true and cleared by RewardIncentivized;
		/// on a skipped or failed ad it stays set until the next request overwrites it.
		/// </summary>
		static Action<bool> incentiveCallback;
		#endregion
		
		#region LIFE CYCLE METHODS
		void Awake()
		{

			// When Instance is null, Awake does nothing; a second AdManager destroys its own
			// GameObject.
			if (AdManager.Instance != null)
			{
				if (AdManager.Instance == this)
				{
					//If this is already the instance, don't sweat it
					Initialize();
				}
				else
				{
					//If instance already exists and it isn't this:
					//Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of an AdManager.
					Destroy(gameObject);
				}
			}


		}

		void Initialize()
		{
		}

		void Start()
		{
            Debug.Log("AdManager start");
			VungleStart();
            
            

		}
        /// <summary>
        /// Requires RequestNewAd to have run so that interstitial exists; when nothing is loaded it
        /// only drops the blocker.
        /// </summary>
        void ShowAdMob()
        {
            if (interstitial.IsLoaded())
            {
                Debug.Log("Show Admob loaded yes");
                interstitial.Show();
            }
            else
            {
                Debug.Log("Show Admob loaded no");
                AdManager.instance.EnableBlocker(false);
            }
        }


        void AdMobStart()
        {
            RequestNewAd();
        }

        /// <summary>
        /// Called again from AdMobOnAdClose, so a fresh interstitial starts loading as soon as the
        /// previous one closes.
        /// </summary>
        void RequestNewAd()
        {
            string adUnitId = admobAndroidAdUnitID;

            Debug.Log("Admob initialize");
            // Initialize an InterstitialAd.
            interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);

            interstitial.OnAdClosed += AdMobOnAdClose;
            interstitial.OnAdFailedToLoad += AdMobOnAdLoadFail;
            interstitial.OnAdLeavingApplication += AdMobOnAdAppLeave;
            interstitial.OnAdLoaded += AdMobOnAdLoad;
            interstitial.OnAdOpening += AdMobOnAdOpen;




            // Load the interstitial with the request.
           
            GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
            interstitial.LoadAd(request);
                
        }

        
        void AdMobOnAdClose(object obj, EventArgs args)
        {
            EnableBlocker(false);
            RequestNewAd();
            AudioManager.Instance.UnMute();
        }

        /// <summary>
        /// A load failure unblocks and unmutes but requests no new ad.
        /// </summary>
        void AdMobOnAdLoadFail(object obj, EventArgs args)
        {
            EnableBlocker(false);
            AudioManager.Instance.UnMute();
        }

        void AdMobOnAdAppLeave(object obj, EventArgs args)
        {

        }

        void AdMobOnAdLoad(object obj, EventArgs args)
        {

        }

        /// <summary>
        /// Muting here is undone by the close or load-fail handler.
        /// </summary>
        void AdMobOnAdOpen(object obj, EventArgs args)
        {
            AudioManager.Instance.Mute();
        }



		void VungleStart()
		{
            Vungle.init(vungleAndroidAppID, vungleIOSAppID, string.Empty);

			// Register the event handle
			Vungle.onAdStartedEvent += VungleAdStart;
			Vungle.onAdFinishedEvent += VungleAdFinish;
            Vungle.adPlayableEvent += VungleAdPlayable;
		}

        /// <summary>
        /// Mirrors the latest Vungle availability report into the static flag.
        /// </summary>
        void VungleAdPlayable(bool adPlayable)
        {
            if (adPlayable)
            {
                isVunglePlayable = true;
            }
            else
            {
                isVunglePlayable = false;
            }
        }

        void VungleAdStart()
        {
            EnableBlocker(true);
            // Add script to execute while the Ad is playing.
            Debug.Log("VUNGLE: AD DID PLAY");


            adIsPlaying = true;
            AudioManager.Instance.Mute();
        }

        // Implement a C# function.
        // The function receives one parameter.
        // The parameter is a struct that encloses detailed information about the view.
        void VungleAdFinish(AdFinishedEventArgs finishEvent)
        {
            // Add script to execute after the Ad is done playing.
            Debug.Log("VUNGLE: AD DONE PLAY" + finishEvent.IsCompletedView);

            // Only a completed view grants the reward; a partial view still resets the playing
            // flag, blocker and audio.
            if (finishEvent.IsCompletedView)
            {
                RewardIncentivized();
            }

            adIsPlaying = false;
            EnableBlocker(false);
            AudioManager.Instance.UnMute();
        }

        
        /// <summary>
        /// When Unity Ads is not ready, it clears the flag and blocker so the screen is never left
        /// blocked; any stored callback is not invoked.
        /// </summary>
        public void ShowUnityAds()
        {
            if (Advertisement.IsReady())
            {
                Debug.Log("SHOW UNITY ADS");
                adIsPlaying = true;
                EnableBlocker(true);

                var options = new ShowOptions { resultCallback = HandleShowResult };
                // The result, including failure, returns through HandleShowResult, which clears
                // adIsPlaying and the blocker.
                Advertisement.Show("rewardedVideo", options);
            }
            else
            {
                adIsPlaying = false;
                EnableBlocker(false);
            }
            
        }

        void HandleShowResult(ShowResult result)
        {
            Debug.Log("UNITY AD CALLBACK");
            // Only Finished grants the reward; Skipped and Failed just log.
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    RewardIncentivized();

                    break;
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    break;
            }

            adIsPlaying = false;
            EnableBlocker(false);
        }

		/// <summary>
		/// Decrements the saved counter by one and fires the pending callback once, so a second
		/// reward without a new request finds no callback.
		/// </summary>
		void RewardIncentivized()
		{
			int incentiveAdsLeftToday = PlayerSaveData.Instance.LevelForKey(INCENTIVE_REMAINING_STRING);
			PlayerSaveData.Instance.SetKeyValue(INCENTIVE_REMAINING_STRING, incentiveAdsLeftToday - 1);

			if (incentiveCallback != null)
			{
				incentiveCallback(true);
			}

			incentiveCallback = null;
		}

		/// <summary>
		/// Resets the counter only when today's date is after the stored one: stored yesterday
		/// gives Days 1 and a reset to 1000; stored today gives 0 and a stored future date gives a
		/// negative value, both leaving it unchanged.
		/// </summary>
		void UpdateAdsCount()
		{
			if (PlayerSaveData.Instance != null)
			{
				string lastAdString = PlayerSaveData.Instance.GetStringValueForKey(LAST_DAY_STRING);
				DateTime currentDate = DateTime.Today;

				Debug.Log("UPDATING AD COUNT");

				// With no date stored yet, it saves today and starts the counter at the daily
				// maximum.
				if (lastAdString == string.Empty)
				{
					Debug.Log("NO DAY");
					PlayerSaveData.Instance.SetStringValueForKey(LAST_DAY_STRING, currentDate.ToString());
					PlayerSaveData.Instance.SetKeyValue(INCENTIVE_REMAINING_STRING, INCENTIVE_ADS_PER_DAY);
				}
				else
				{
					DateTime lastSeenDate;
					// If parsing fails, lastSeenDate keeps DateTime.MinValue, so the difference is
					// positive and the counter resets.
					DateTime.TryParse(lastAdString, out lastSeenDate);

                    Debug.Log("CUR: " + currentDate.Date + " LAST: " + lastSeenDate.Date + " DIFF: " + (currentDate.Date - lastSeenDate.Date).Days);

                    if ((currentDate.Date - lastSeenDate.Date).Days > 0)
                    {
                        Debug.Log("DAYS GREATER");
                        PlayerSaveData.Instance.SetStringValueForKey(LAST_DAY_STRING, currentDate.ToString());

                        PlayerSaveData.Instance.SetKeyValue(INCENTIVE_REMAINING_STRING, INCENTIVE_ADS_PER_DAY);
                    }
                    else
                    {
                        Debug.Log("SAME OR LESS DAY");
                    }
				}
			}

		}

		#endregion

        /// <summary>
        /// Forwards app pause and resume to the Vungle SDK.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if(pauseStatus)
            {
                Vungle.onPause();
            }
            else
            {
                Vungle.onResume();
            }
        }
		#region CLASS METHODS

		/// <summary>
		/// The callback is stored before either network starts, so whichever completion handler
		/// fires can reach it through RewardIncentivized.
		/// </summary>
		public static void RequestIncentivized(Action<bool> callback)
		{
			//If an ad is playing, do nothing
			if (adIsPlaying == false)
			{
				incentiveCallback = callback;

                if(isVunglePlayable)
                {
                    Debug.Log("VUNGLE  AD PLAYING");
                    
                    // Set here before play; VungleAdStart sets it again and handles the mute.
                    adIsPlaying = true;
                    Dictionary<string, object> options = new Dictionary<string, object>();
                    options["incentivized"] = "YES";
                    AdManager.Instance.EnableBlocker(true);
                    Vungle.playAdWithOptions(options);
                }
                
                else
                {
                    Debug.Log("UNITY ADS PLAYING");
                    AdManager.instance.ShowUnityAds();
                }
			}
		}

        /// <summary>
        /// True if either network can serve a rewarded ad right now.
        /// </summary>
        public static bool HasIncentivizedAds()
        {
            if(isVunglePlayable || Advertisement.IsReady())
            {
                return true;
            }
            return false;
        }

        public void EnableBlocker(bool isEnabled)
        {
            Debug.Log("TRIGGER AD BLOCKER: " + isEnabled);
            adblocker.gameObject.SetActive(isEnabled);
        }
		#endregion


		#region EVENT LISTENERS

		#endregion

	}
}
