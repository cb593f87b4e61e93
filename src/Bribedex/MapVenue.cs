/*
 * A map venue button. LoadVenueData must be called first: it stores the venue data, builds the
 * per-venue save keys, requests the sprite bundle, creates a label from a prefab beside the venue,
 * and sets the label's animator flags and the dark overlay from the saved unlock count. Listeners
 * added in OnEnable then update the label on loading-finished, purchase, boost, coin-earn and
 * tutorial events, reading label, data and the key strings that LoadVenueData set up. Pressing
 * opens the venue frame unless a tutorial lock is on, and the sepia coroutine fades the lock
 * overlay when a venue unlocks.
 */
using UnityEngine;
using System.Collections;
using Lanretor.UI;
using Lanretor.AssetLoader;
using UnityEngine.UI;
namespace Bribedex
{
    public class MapVenue : MonoBehaviour
    {
        /// <summary>
        /// Run events for the venue
        /// </summary>
        #region PRIVATE VARIABLES
        private string venueValueString;
        /// <summary>
        /// Built in LoadVenueData from venueIndex; index 3 gives "VENUE3_BOOSTS_LEFT", and
        /// venueValueString likewise "VENUE3_ISSHOWN".
        /// </summary>
        private string venueBoostString;
        #endregion

        #region PUBLIC VARIABLES
        public Image spriter;
        public bool canPress;
        /// <summary>
        /// Set by TutorialEventReceived; while true, DidPressVenue does nothing.
        /// </summary>
        public bool tutorialLock;
        public MapManager parentManager;
        public JellyBouncer bouncer;
        /// <summary>
        /// Copied from data.venueValue; unlock, boost, current-venue and gift checks all compare
        /// against it.
        /// </summary>
        public int venueIndex;
        public ParticleSystem unlockParticleSystem;
        public ParticleSystem boostParticleSystem;
        public AudioClip didPressClip;
        public AudioClip didUnlockClip;
        public AudioSource audioSource;
        /// <summary>
        /// Instantiated once per LoadVenueData call; the copy needs MapVenueLabel, Animator and
        /// RectTransform components.
        /// </summary>
        public GameObject mapVenuePrefab;
        /// <summary>
        /// Overlay whose colour alpha encodes the locked look: .625 when locked, 0 when unlocked.
        /// </summary>
        public Image darkSprite;
        MapVenueLabel label;
        MapVenueData data;
        #endregion
        #region LIFE CYCLE METHODS
        void Awake()
        {
            bouncer = GetComponent<JellyBouncer>();
        }
        #endregion

        #region CLASS METHODS

        /// <summary>
        /// Asset loader will call us when the sprite loaded
        /// </summary>
        /// <param name="spritename">Spritename.</param>
        void DidLoadSprite(string spritename)
        {
            // Ignores spritename and loads data.spriteDetail.assetName into both images, so the
            // dark overlay always matches the venue's shape; data must already be set.
            if (spriter != null)
            {
                spriter.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(data.spriteDetail.assetName, typeof(Sprite));
                spriter.SetNativeSize();

                darkSprite.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(data.spriteDetail.assetName, typeof(Sprite));
                darkSprite.SetNativeSize();

            }
        }

        /// <summary>
        /// Checks the previous venue's saved day count: index 2 reads VENUE1_DAYS and passes at 30
        /// or more, while index 0 has no predecessor and returns true.
        /// </summary>
        bool HasEnoughDays(int index)
        {
            if (index - 1 >= 0)
            {
                int daysPlayed = PlayerSaveData.Instance.LevelForKey("VENUE" + (index - 1) + "_DAYS");
                if (daysPlayed >= 30)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Re-applies the same label flags as LoadVenueData once loading ends, and marks the venue
        /// shown the first time its predecessor has enough days.
        /// </summary>
        void DidFinishLoading(LoadingFinishEnd end)
        {
            int venusShown = PlayerSaveData.Instance.LevelForKey(venueValueString);
            bool hasEnoughDayes = HasEnoughDays(venueIndex);

            label.gameObject.SetActive(true);
            label.GetComponent<Animator>().SetBool("ShowName", true);
            // VENUES_UNLOCKED is a count, so with 3 the venues at indices 0, 1 and 2 are unlocked.
            if (PlayerSaveData.Instance.LevelForKey("VENUES_UNLOCKED") > venueIndex)
            {
                label.GetComponent<Animator>().SetBool("ShowProgress", true);
                if (PlayerSaveData.Instance.LevelForKey(venueBoostString) == 0)
                {
                    label.GetComponent<Animator>().SetBool("ShowBoost", true);
                }
                else
                {
                    label.GetComponent<Animator>().SetBool("ShowBoosted", true);
                    label.GetComponent<Animator>().SetBool("ShowName", false);
                }
            }

            // ISSHOWN is only ever raised from 0 to 1 here, so later calls leave it unchanged.
            if (venusShown == 0 && hasEnoughDayes)
            {
                PlayerSaveData.Instance.SetKeyValue(venueValueString, 1);
            }
        }

        /// <summary>
        /// Every venue gets the event, but only the one whose index is the new count minus one
        /// (count 4 gives venue 3) plays its Unlock trigger.
        /// </summary>
        private void DidPurchaseEvent(VenuePurchaseEvent purchaseEvent)
        {
            if (PlayerSaveData.Instance.LevelForKey("VENUES_UNLOCKED") == (venueIndex + 1))
            {
                label.GetComponent<Animator>().SetBool("ShowProgress", true);
                label.GetComponent<Animator>().SetBool("ShowBoost", true);
                label.GetComponent<Animator>().SetTrigger("Unlock");
            }
        }

        /// <summary>
        /// Only venues with boosts left above zero switch to the boosted label and refresh the
        /// shown quantity.
        /// </summary>
        private void DidBoostVenue(VenueBoostedEvent boostEvent)
        {
            if (PlayerSaveData.Instance.LevelForKey(venueBoostString) > 0)
            {
                label.GetComponent<Animator>().SetBool("ShowBoost", false);
                label.GetComponent<Animator>().SetBool("ShowName", false);
                label.GetComponent<Animator>().SetBool("ShowBoosted", true);
                label.SetBoostQuantity(PlayerSaveData.Instance.LevelForKey(venueBoostString));
            }
        }

        /// <summary>
        /// Ye Olde purchase event. Animates a bunch of things whenever a venue gets bought. Yee haw!
        /// </summary>
        public void LockRemoved()
        {
            StartCoroutine(AnimateSepia());

        }

        //Animates the sepiatone open lock effect.
        IEnumerator AnimateSepia()
        {
            // Starts at the locked alpha and drops by frame time; the clamp stops it at 0, so the
            // loop ends in about 0.62 seconds once it is at or below .01.
            float progress = .625f;
            while (Mathf.Abs(progress) > .01f)
            {
                spriter.material.SetFloat("_Progress", progress);
                progress -= Time.deltaTime;
                progress = Mathf.Clamp(progress, 0, 1);
                yield return null;
            }
            // The overlay takes the final progress value, near 0, so the venue looks unlocked
            // afterwards.
            darkSprite.color = new Color(0.027f, 0.031f, 0.309f, progress);
            bouncer.Bounce();
            unlockParticleSystem.Play();

            // Stopping first cuts off any press sound so the unlock clip replaces it.
            audioSource.Stop();
            audioSource.clip = didUnlockClip;
            AudioManager.PlaySFX(audioSource);
        }

        /// <summary>
        /// If the venue is already unlocked, then have it jump up and down and make the unlock sparks happen + play small chime sound
        /// </summary>
        public void AnimateSparks()
        {
            // Same effects as the end of AnimateSepia, without the overlay fade.
            bouncer.Bounce();
            unlockParticleSystem.Play();

            audioSource.Stop();
            audioSource.clip = didUnlockClip;
            AudioManager.PlaySFX(audioSource);
        }

        public void VenueBoosted()
        {
            boostParticleSystem.Play();
        }

        /// <summary>
        /// When a map venue is loaded, it needs an image, position, size, pid, and venue number.
        /// </summary>
        /// <param name="data">Data.</param>
        public void LoadVenueData(MapVenueData data, VenueData venueData)
        {
            // data must be set before the bundle load because DidLoadSprite reads
            // data.spriteDetail.
            this.data = data;
            venueIndex = data.venueValue;
            venueValueString = "VENUE" + venueIndex + "_ISSHOWN";
            venueBoostString = "VENUE" + venueIndex + "_BOOSTS_LEFT";


            // Sprite assignment happens later, in DidLoadSprite.
            AssetLoader.Instance.LoadAssetBundle(data.spriteDetail.assetBundleName, DidLoadSprite);

            GameObject go = GameObject.Instantiate(mapVenuePrefab) as GameObject;
            label = go.GetComponent<MapVenueLabel>();

            label.mapVenue = this;

            // Passes the previously saved goal progress and the freshly computed one, then saves
            // the new value as the baseline for the next load.
            float venueProgress = PlayerSaveData.Instance.FloatForKey("VENUE" + venueData.index + "_GOAL_PROGRESS");
            float finished = StatsTracker.GetVenueGoalsProgress(venueData.venueGoals);
            label.SetProgressValues(venueProgress, finished);
            PlayerSaveData.Instance.SetFloatValue("VENUE" + venueData.index + "_GOAL_PROGRESS", finished);

            label.SetText(venueData.name);

            // Parented two levels up and placed at the parent's position plus the labelPos offset.
            go.transform.SetParent(transform.parent.parent);
            go.transform.localScale = Vector3.one;
            go.transform.position = transform.parent.position;
            go.transform.localPosition += data.labelPos;
            // Height grows by labelHeight, and the next line raises the label by half of it.
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(go.GetComponent<RectTransform>().rect.width, go.GetComponent<RectTransform>().rect.height + data.labelHeight);
            go.transform.localPosition += new Vector3(0, data.labelHeight/2f);
            label.SetBoostQuantity(PlayerSaveData.Instance.LevelForKey(venueBoostString));

            // SetLockImage runs while the Animator is disabled; venues with index below 6 pass
            // true.
            label.GetComponent<Animator>().enabled = false;
            label.SetLockImage(venueData.index<6);
            label.GetComponent<Animator>().enabled = true;

            // The gift marker shows only while event loot is running and only on the venue
            // matching the stored CHRISTMAS_GIFT_LOCATION.
            if (Balance.EventLootStarted())
            {
                label.SetEventDropLocation(PlayerSaveData.Instance.LevelForKey("CHRISTMAS_GIFT_LOCATION") == venueIndex);
            }
            else
            {
                label.SetEventDropLocation(false);
            }

            label.gameObject.SetActive(true);

            
            label.GetComponent<Animator>().SetBool("ShowName", true);
            // Locked overlay alpha, the same value AnimateSepia fades down from; unlocked venues
            // use 0.
            float sepiaVal = .625f;
            Debug.Log("UNLOCKED: " + PlayerSaveData.Instance.LevelForKey("VENUES_UNLOCKED"));
            if (PlayerSaveData.Instance.LevelForKey("VENUES_UNLOCKED") > venueIndex)
            {
                sepiaVal = 0;
                label.GetComponent<Animator>().SetBool("ShowProgress", true);
                if (PlayerSaveData.Instance.LevelForKey(venueBoostString) == 0)
                {
                    label.GetComponent<Animator>().SetBool("ShowBoost", true);
                }
                else
                {
                    label.GetComponent<Animator>().SetBool("ShowBoosted", true);
                    label.GetComponent<Animator>().SetBool("ShowName", false);
                }
            }
            else
            {
                label.GetComponent<Animator>().SetBool("ShowLock", true);
            }


            // Registers this object under the venue's unlock key so tutorial steps can find it.
            TutorialManager.Instance.AddItem(data.unlockKey, this.gameObject);

            darkSprite.color = new Color(0.027f, 0.031f, 0.309f, sepiaVal);
        }




        /// <summary>
        /// Only the current venue spawns coins. With 1200 current and 1000 stored previous, 200 is
        /// passed to CoinCountForValue and the baseline becomes 1200, so a repeated event finds a
        /// difference of 0.
        /// </summary>
        void AnimateEarnedCoinsEvent(EarnCoinsFromVenueEvent earnEvent)
        {


            if (PlayerSaveData.Instance.GetCurrentVenue() == venueIndex)
            {
                PPCurrencySpawner spawner = GameObject.FindWithTag("CoinLayer").GetComponent<PPCurrencySpawner>();

                float count = PlayerSaveData.Instance.CurrentCoins - PlayerSaveData.Instance.FloatForKey("PREVIOUS_DAY_COINS");
                CurrencyValueCount coinCount = PPCurrencySpawner.CoinCountForValue((int)count);
                spawner.SpawnItem(gameObject.transform.position, PlayerSaveData.Instance.FloatForKey("PREVIOUS_DAY_COINS"), coinCount, CurrencyType.Coin);
                PlayerSaveData.Instance.SetFloatValue("PREVIOUS_DAY_COINS", PlayerSaveData.Instance.CurrentCoins);
                PlayerSaveData.Instance.SetKeyValue("ANIMATE_PREVIOUS_DAY_COINS", 0);


                //amount of christmas gifts wou made since last time
                float startingGiftCount = PlayerSaveData.Instance.FloatForKey("PREVIOUS_DAY_GIFTS");
                float giftCount = PlayerSaveData.Instance.CurrentChristmasGifts - startingGiftCount;
                // Gift drops spawn only for a positive gain since the stored previous gift count.
                if (giftCount > 0)
                {
                    CurrencyValueCount gifts = new CurrencyValueCount((int)giftCount, 1f);
                    spawner.SpawnSpecialDrops(gameObject.transform.position, startingGiftCount, gifts, CurrencyType.ChristmasGifts);
                }

                // Saves the updated coin baseline and animation flag.
                PlayerManager.Instance.Save();
            }
        }

        #endregion

        /// <summary>
        /// Marker events carrying no data; handlers re-read PlayerSaveData for state.
        /// </summary>
        public class VenuePurchaseEvent : GameEvent { }
        public class EarnCoinsFromVenueEvent : GameEvent { }
        public class VenueBoostedEvent : GameEvent { }


        /// <summary>
        /// Acts only when not tutorial-locked, data is loaded, a current frame exists and it is not
        /// VENUEFRAME, so a press while a venue is already open does nothing.
        /// </summary>
        public void DidPressVenue()
        {

            if (tutorialLock == false)
            {
                if (data != null && PPFrameManager.Instance.CurrentFrame != null)
                {
                    if (PPFrameManager.Instance.CurrentFrame.Identifier != "VENUEFRAME")
                    {
                        bouncer.Bounce();

                        audioSource.clip = didPressClip;
                        AudioManager.PlaySFX(audioSource);


                        // The current frame and the frame one from the top are both hidden before
                        // ShowVenue opens the venue.
                        Frame cur = PPFrameManager.Instance.CurrentFrame;
                        Frame top = PPFrameManager.Instance.FrameFromTop(1);
                        cur.Hide(true);
                        top.Hide(true);

                        GameObject blur = GameObject.FindGameObjectWithTag("BlurBackground");
                        if (blur != null)
                        {
                            if (blur.GetComponent<BlurShaderPanel>() != null)
                            {
                                blur.GetComponent<BlurShaderPanel>().ShowBlur(true);
                            }
                        }


                        PPFrameManager.Instance.ShowVenue(venueIndex);

                        EventManager.Instance.TriggerEvent(new TutorialConditionEvent("DID_PRESS_MAP_VENUE"));
                    }
                }
            }
        }


        #region EVENTS 
        /// <summary>
        /// Unlike OnDisable, this assumes EventManager.Instance exists when the component is
        /// enabled.
        /// </summary>
        public void OnEnable()
        {
            EventManager.Instance.AddListener<TutorialActionEvent>(TutorialEventReceived);
            EventManager.Instance.AddListener<LoadingFinishEnd>(DidFinishLoading);	// If added to other prefabs beside MapManager, need to trigger where needed.
            EventManager.Instance.AddListener<VenuePurchaseEvent>(DidPurchaseEvent);
            EventManager.Instance.AddListener<EarnCoinsFromVenueEvent>(AnimateEarnedCoinsEvent);
            EventManager.Instance.AddListener<VenueBoostedEvent>(DidBoostVenue);
        }



        public void OnDisable()
        {
            if (EventManager.Instance != null)
            {
                EventManager.Instance.RemoveListener<TutorialActionEvent>(TutorialEventReceived);
                EventManager.Instance.RemoveListener<LoadingFinishEnd>(DidFinishLoading);	// If added to other prefabs beside MapManager, need to trigger where needed.
                EventManager.Instance.RemoveListener<VenuePurchaseEvent>(DidPurchaseEvent);
                EventManager.Instance.RemoveListener<EarnCoinsFromVenueEvent>(AnimateEarnedCoinsEvent);
                EventManager.Instance.RemoveListener<VenueBoostedEvent>(DidBoostVenue);
            }
        }
        #endregion

        /// <summary>
        /// Reacts only to "ActivateInteractables"; each value is parsed as a bool, so an unparsable
        /// value reads false and locks. Pairs apply in order, so a later "ALL" or venueLockKey
        /// entry overrides an earlier one, and checking a non-ALL key needs data to be loaded.
        /// </summary>
        public void TutorialEventReceived(TutorialActionEvent tutorialEvent)
        {
            if(tutorialEvent.eventKey == "ActivateInteractables")
            {
                foreach(ActionKeyPair actionKeyPair in tutorialEvent.table)
                {
                    bool val;
                    bool.TryParse(actionKeyPair.value, out val);
                    if(actionKeyPair.key == "ALL")
                    {
                        tutorialLock = !val;
                    }
                    else if(actionKeyPair.key == data.venueLockKey)
                    {
                        tutorialLock = !val;
                    }
                }
            }
        }
    }



}
