/*
 * Singleton that opens UI frames and moves between scenes behind a loading screen. Each Show
 * method instantiates a prefab, passes its Frame to the base FrameManager (most use Show, and the
 * gacha, purchase and get-save frames use ShowOnTop), and then configures the frame-specific
 * component if there is one. NavigateToScene starts LoadNextScene, which raises an exit event and
 * waits for the loading screen's intro callback. It then purges assets, loads the scene, waits for
 * the save, runs every FrameLoader in the new scene and waits for each to report back before
 * hiding the loading screen. _isLoading and initialFrame carry state from that coroutine to frames
 * in the new scene. Update maps the Escape key to back, exit or pause depending on the active
 * scene and frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lanretor.UI;
using Bribedex;


public class PPFrameManager : FrameManager
{
    
    public delegate void DidFinishTransition();
    public delegate void WillShowVenue();

    /// <summary>
    /// Backing field for Instance; only the first Awake assigns it.
    /// </summary>
    private static PPFrameManager s_instance;
    /// <summary>
    /// True from the start of LoadNextScene until DidFinishAllLoaders runs; PushFrame reads it
    /// through IsLoading to decide whether to wait for LoadingFinishEnd.
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// Activated in ShowLoading and deactivated again in DidFinishExitAnimation once its hide
    /// animation ends.
    /// </summary>
    [SerializeField] private LoadingScreen loader;

    //Prefabs
    public GameObject venueFramePrefab;
    public GameObject shopFramePrefab;
    public GameObject inAppFramePrefab;
    public GameObject offersFramePrefab;
    public GameObject statsFramePrefab;
    public GameObject achievementsFramePrefab;
    public GameObject optionsFramePrefab;
    public GameObject dailyRewardFramePrefab;
    public GameObject dailyRewardCompleteFramePrefab;
    public GameObject facebookFramePrefab;
    public GameObject watchAdPrefab;
    public GameObject reviewPrefab;
    public GameObject eventLootPrefab;
    public GameObject grantPermissionsPrefab;
    public GameObject questRewardFramePrefab;
    public GameObject pauseFramePrefab;
    public GameObject recipesPrefab;
    public GameObject eventDropsInfoFramePrefab;
    public GameObject mapCoinsFramePrefab;
    public GameObject mapUIFramePrefab;
    public GameObject guestUIFramePrefab;
    public GameObject gachaFramePrefab;
    public GameObject exitFramePrefab;
    public GameObject purchasePrefab;
    public GameObject getSavePrefab;
    public GameObject conflictResolverPrefab;

    /// <summary>
    /// Overwritten on every navigation and set to null by the one-argument NavigateToScene;
    /// PushFrame compares it with "VENUE" after the new scene loads.
    /// </summary>
    public string initialFrame;

    /// <summary>
    /// Loaders in the current scene that have not yet reported back; rebuilt on every scene load
    /// and emptied by LoaderDidFinish.
    /// </summary>
    private List<FrameLoader> onGoingLoaders;
    /// <summary>
    /// Reset by ShowLoading and set by DidFinishIntroAnimation; LoadNextScene polls it each frame
    /// before loading.
    /// </summary>
    private bool showLoadingDone;

    public event DidFinishTransition OnTransitionDone;
    public event WillShowVenue OnShowVenue;

    //------------------
    // PPFrameManager
    //------------------
    public static PPFrameManager Instance
    {
        get
        {
            return s_instance;
        }
        private set
        {
            s_instance = value;
        }
    }

    // Unity overrides //

    private void Awake()
    {
        //Validate singleton
        if( Instance != null )
        {
            // A later duplicate destroys its own GameObject, so the first instance keeps serving
            // Instance across scenes.
            Destroy( gameObject );
        }
        else
        {
            Initialize();

            Instance = this;
        }
    }



    private void Initialize()
    {
    }

    public bool IsLoading
    {
        get 
        {
            return _isLoading; 
        }
    }

    /// <summary>
    /// The flag is cleared first, so the wait in LoadNextScene cannot pass on a completion left
    /// over from an earlier load.
    /// </summary>
    public void ShowLoading(System.Action callback)
    {
        this.showLoadingDone = false;
        this.loader.gameObject.SetActive(true);
        loader.Show(callback);
    }

    public void HideLoading(System.Action callback)
    {
        // LoadingFinishStart goes out before the hide animation starts; the matching
        // LoadingFinishEnd follows only from DidFinishExitAnimation.
        EventManager.Instance.TriggerEvent(new LoadingFinishStart());
        loader.Hide(callback);
    }

    public void ShowVenue(int index)
    {
        GameObject framePrefab = GameObject.Instantiate(venueFramePrefab);
        Frame venueFrame = framePrefab.GetComponent<Frame>();
        // The frame is handed to base.Show before SetVenue, so the venue index reaches the frame
        // only after the show call.
        base.Show( venueFrame, true );

        VenueFrame frame = framePrefab.GetComponent<VenueFrame>();
        frame.SetVenue( index );
    }

    public void ShowShop( ShopItemCategory category, int index )
    {
        GameObject framePrefab = GameObject.Instantiate(shopFramePrefab);
        Frame shopFrame = framePrefab.GetComponent<Frame>();
        base.Show( shopFrame, true );

        TalnoRa.UI.ShopFrame frame = framePrefab.GetComponent<TalnoRa.UI.ShopFrame>();
        frame.SetCategory( category, index );
    }

    public void ShowInAppCoins()
    {
        GameObject framePrefab = GameObject.Instantiate(inAppFramePrefab);
        Frame inAppFrame = framePrefab.GetComponent<Frame>();
        // Coins and gems share one prefab; subId sets the two instances apart, and SetInAppType
        // selects the content.
        inAppFrame.subId = "INAPPFRAMECOINS";

        base.Show( inAppFrame, true );

        InAppFrame frame = framePrefab.GetComponent<InAppFrame>();
        frame.SetInAppType( "coins" );
    }

    public void ShowInAppGems()
    {
        GameObject framePrefab = GameObject.Instantiate(inAppFramePrefab);
        Frame inAppFrame = framePrefab.GetComponent<Frame>();
        inAppFrame.subId = "INAPPFRAMEGEMS";

        base.Show(inAppFrame, true);

        InAppFrame frame = framePrefab.GetComponent<InAppFrame>();
        frame.SetInAppType("gems");
    }

    public void ShowOffers(InAppType type)
    {
        GameObject framePrefab = GameObject.Instantiate(offersFramePrefab);
        Frame offersFrame = framePrefab.GetComponent<Frame>();
        offersFrame.subId = "OFFERSFRAME";

        base.Show(offersFrame, true);

        OffersFrame frame = framePrefab.GetComponent<OffersFrame>();
        frame.SetOffersType(type);
    }

    /// <summary>
    /// Uses the venue the save data reports as current.
    /// </summary>
    public void ShowStats()
    {
        this.ShowStats(PlayerSaveData.Instance.GetCurrentVenue());
    }

    public void ShowStats(int index)
    {
        GameObject framePrefab = GameObject.Instantiate(statsFramePrefab);
        Frame statsFrame = framePrefab.GetComponent<Frame>();
        base.Show( statsFrame, true );

        StatsFrame frame = framePrefab.GetComponent<StatsFrame>();
        frame.SetVenueShown( index );
    }

    public void ShowAchievements()
    {
        GameObject framePrefab = GameObject.Instantiate(achievementsFramePrefab);
        Frame afFrame = framePrefab.GetComponent<Frame>();
        base.Show( afFrame, true );
    }

    public void ShowOptions( bool hideMainMenuButton = false )
    {
        GameObject framePrefab = GameObject.Instantiate(optionsFramePrefab);
        Frame optionsFrame = framePrefab.GetComponent<Frame>();

        // The main menu button is hidden before the frame is shown; the cast expects the prefab's
        // Frame component to be an OptionsFrame.
        if ( hideMainMenuButton )
        {
            OptionsFrame opt = optionsFrame as OptionsFrame;
            opt.HideMainMenu();
        }

        base.Show( optionsFrame, true );
    }

    public void ShowDailyReward()
    {
        GameObject framePrefab = GameObject.Instantiate(dailyRewardFramePrefab);
        Frame dailyReward = framePrefab.GetComponent<Frame>();
        base.Show( dailyReward, true );
    }

    public void ShowDailyRewardComplete()
    {
        GameObject framePrefab = GameObject.Instantiate(dailyRewardCompleteFramePrefab);
        Frame dailyRewardComplete = framePrefab.GetComponent<Frame>();
        base.Show( dailyRewardComplete, true );
    }

    public void ShowFacebook()
    {
        GameObject framePrefab = GameObject.Instantiate(facebookFramePrefab);
        Frame facebookFrame = framePrefab.GetComponent<Frame>();
        base.Show(facebookFrame, true);
    }

    public void ShowWatchAd(int index)
    {
        GameObject framePrefab = GameObject.Instantiate( watchAdPrefab );
        Frame watchAdFrame = framePrefab.GetComponent<Frame>();
        base.Show( watchAdFrame, true );

        WatchAdFrame frame = framePrefab.GetComponent<WatchAdFrame>();
        frame.SetVenueToBoost(index);
    }

    public void ShowReview()
    {
        GameObject framePrefab = GameObject.Instantiate(reviewPrefab);
        Frame reviewFrame = framePrefab.GetComponent<Frame>();
        base.Show(reviewFrame, true);
    }

    public void ShowEventLoot()
    {
        GameObject framePrefab = GameObject.Instantiate(eventLootPrefab);
        Frame eventLootFrame = framePrefab.GetComponent<Frame>();
        base.Show( eventLootFrame, true );
    }

    public void ShowGrantPermissions()
    {
        GameObject framePrefab = GameObject.Instantiate(grantPermissionsPrefab);
        Frame grantPermissionsFrame = framePrefab.GetComponent<Frame>();
        base.Show( grantPermissionsFrame, true );
    }

    public void ShowGoogleQuestReward(string reward)
    {
        GameObject framePrefab = GameObject.Instantiate(questRewardFramePrefab);
        Frame rewardFrame = framePrefab.GetComponent<Frame>();
        base.Show( rewardFrame, true );

        GoogleQuestRewardFrame frame = rewardFrame.GetComponent<GoogleQuestRewardFrame>();
        frame.SetRewardText( reward );
    }

    public void ShowPause()
    {
        // Acts as a toggle: if any PauseFrame exists in the scene, its back handler runs instead
        // of a second pause frame opening.
        PauseFrame pauseFrame = (PauseFrame)FindObjectOfType( typeof( PauseFrame ) );
        if( pauseFrame != null )
        {
            pauseFrame.DidPressBack();
        }
        else
        {
            GameObject framePrefab = GameObject.Instantiate(pauseFramePrefab);
            Frame pauseModalFrame = framePrefab.GetComponent<Frame>();
            base.Show(pauseModalFrame, true);
        }
    }

    public void ShowRecipes()
    {
        GameObject framePrefab = GameObject.Instantiate( recipesPrefab );
        Frame recipesModalFrame = framePrefab.GetComponent<Frame>();
        base.Show( recipesModalFrame, true );
    }

    public void ShowEasterEggsInfo()
    {
        GameObject framePrefab = GameObject.Instantiate(eventDropsInfoFramePrefab);
        Frame easterEggsInfoFrame = framePrefab.GetComponent<Frame>();
        base.Show(easterEggsInfoFrame, true);
    }

    public void ShowMapCoins()
    {
        GameObject framePrefab = GameObject.Instantiate(mapCoinsFramePrefab);
        Frame mapCoinsFrame = framePrefab.GetComponent<Frame>();
        base.Show( mapCoinsFrame, true );
    }

    public void ShowMapUI()
    {
        GameObject framePrefab = GameObject.Instantiate(mapUIFramePrefab);
        Frame mapUIFrame = framePrefab.GetComponent<Frame>();
        base.Show( mapUIFrame, true );
    }

    public void ShowGuestUI()
    {
        GameObject framePrefab = GameObject.Instantiate(guestUIFramePrefab);
        Frame guestUIFrame = framePrefab.GetComponent<Frame>();
        base.Show( guestUIFrame, true );
    }

    public void ShowGachaUI()
    {
        GameObject framePrefab = GameObject.Instantiate(gachaFramePrefab);
        Frame gachaFrame = framePrefab.GetComponent<Frame>();
        // The gacha frame goes through ShowOnTop rather than Show.
        base.ShowOnTop( gachaFrame, true );
    }

    public void ShowExit()
    {
        ExitFrame exitFrame = (ExitFrame)FindObjectOfType(typeof(ExitFrame));
        if (exitFrame != null)
        {
            exitFrame.DidPressBack();
        }
        else
        {
            // The frame under the exit dialog gets shouldHide set to false before the exit frame
            // is shown; as with pause, an existing ExitFrame is sent back instead.
            Instance.CurrentFrame.shouldHide = false;
            GameObject framePrefab = GameObject.Instantiate(exitFramePrefab);
            Frame exitModalFrame = framePrefab.GetComponent<Frame>();
            base.Show(exitModalFrame, true);
        }
    }

    public void ShowPurchaseSuccess(string productId,InAppType type, int quantity)
    {
        GameObject framePrefab = GameObject.Instantiate(purchasePrefab);
        Frame purchaseFrame = framePrefab.GetComponent<Frame>();
        // PurchaseSuccess runs after the frame is shown, and that call grants the purchased items.
        base.ShowOnTop(purchaseFrame, true);

        PurchaseFrame frame = framePrefab.GetComponent<PurchaseFrame>();
        frame.PurchaseSuccess( productId, type, quantity );
    }

    public void ShowPurchaseError(string failureReason)
    {
        GameObject framePrefab = GameObject.Instantiate( purchasePrefab );
        Frame purchaseFrame = framePrefab.GetComponent<Frame>();
        base.ShowOnTop( purchaseFrame, true );

        PurchaseFrame frame = framePrefab.GetComponent<PurchaseFrame>();
        frame.PurchaseError( failureReason );
    }

    public void ShowGetSave()
    {
        GameObject framePrefab = GameObject.Instantiate( getSavePrefab );
        Frame getSaveFrame = framePrefab.GetComponent<Frame>();
        base.ShowOnTop( getSaveFrame, true );
    }

    public void ShowConflictResolver(PlayerSaveData localData, PlayerSaveData cloudData, ConflictResolverFrame.Callback callback)
    {
        GameObject framePrefab = GameObject.Instantiate( conflictResolverPrefab );
        Frame conflictFrame = framePrefab.GetComponent<Frame>();
        base.Show( conflictFrame, true );

        ConflictResolverFrame frame = conflictFrame.GetComponent<ConflictResolverFrame>();
        frame.SetData( localData, cloudData, callback );
    }

    /// <summary>
    /// Passes a null frame, which clears initialFrame for the next scene.
    /// </summary>
    public void NavigateToScene( string target )
    {
        StartCoroutine( LoadNextScene( target, null ) );
    }

    public void NavigateToScene(string target, string frame)
    {
        StartCoroutine( LoadNextScene( target, frame ) );
    }

    private IEnumerator LoadNextScene( string nextScene, string frame )
    {
        if (EventManager.Instance != null)
        {
            // Raised before any loading begins, while the old scene is still active.
            EventManager.Instance.TriggerEvent(new ExitSceneEvent());
        }
        _isLoading = true;

        // Stored before the scene switch so that frames created in the new scene can read it.
        initialFrame = frame;

        // The intro animation must finish, as signalled by DidFinishIntroAnimation, before assets
        // are purged or the scene changes.
        this.ShowLoading(DidFinishIntroAnimation);
        while ( !showLoadingDone ) yield return null;

        // The purge only runs when an AssetLoader exists, and the scene load waits until the purge
        // coroutine completes.
        if (Lanretor.AssetLoader.AssetLoader.Instance != null)
            yield return StartCoroutine(Lanretor.AssetLoader.AssetLoader.Instance.Purge( ));

        Debug.Log("START LOADING");

        AsyncOperation operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( nextScene );
        while ( !operation.isDone ) yield return null;

        Debug.Log("SAVE WILL BE LOADED");
        // Waits for the save flag, but the loop also exits once a conflict resolution is pending,
        // so loading carries on without saveLoaded in that case.
        while( !Balance.saveLoaded )
        {
            yield return null;

            if (Balance.pendingConflictResolution)
            {
                break;
            }
        }

        Debug.Log("SAVE HAS JUST BEEN LOADED");
        // Hides every frame before the new scene's loaders start showing theirs.
        this.HideAll(false);
        // Gathers all FrameLoader objects the new scene contains; each one must report through
        // LoaderDidFinish before the loading screen hides.
        UnityEngine.Object[] objectList = UnityEngine.Object.FindObjectsOfType(typeof(FrameLoader));

        this.onGoingLoaders = new List<FrameLoader>();
        foreach( FrameLoader fl in objectList ) 
        {
            this.onGoingLoaders.Add( fl );
        }

        if( this.onGoingLoaders.Count > 0 )
        {
            // The loop runs over a copy because LoaderDidFinish removes entries from
            // onGoingLoaders, possibly during FrameLoad itself, and changing the list being
            // enumerated would throw.
            List<FrameLoader> overallLoaders = new List<FrameLoader>( this.onGoingLoaders );

            foreach( FrameLoader fl in overallLoaders )
            {
                fl.FrameLoad( this.LoaderDidFinish );
            }
        } 
        else
        { 
            // With no loaders in the scene, the finish step starts directly.
            StartCoroutine( DidFinishAllLoaders( ) ); 
        }
    }
    
    /// <summary>
    /// The Contains check ignores reports from loaders that are unknown or already removed. For
    /// example, with three loaders the third removal brings Count to 0 and starts
    /// DidFinishAllLoaders.
    /// </summary>
    private void LoaderDidFinish( FrameLoader loader )
    {
        if (this.onGoingLoaders.Contains(loader))
        {
            this.onGoingLoaders.Remove(loader);
        }

        if (this.onGoingLoaders.Count == 0)
        {
            StartCoroutine( DidFinishAllLoaders( ) ); 
        }
    }

    private IEnumerator DidFinishAllLoaders()
    {
        Debug.Log("STARTED HIDING");
        // Waits one second before _isLoading is cleared and the hide animation starts.
        yield return new WaitForSeconds(1f);
        Debug.Log("STARTED HIDING");

        _isLoading = false;
        HideLoading(DidFinishExitAnimation);
    }

    private void DidFinishIntroAnimation()
    {
        showLoadingDone = true;
    }

    private void DidFinishExitAnimation()
    {
        // Runs when the hide animation ends; the LoadingFinishEnd raised here is what a waiting
        // PushFrame listens for.
        this.loader.gameObject.SetActive(false);
        EventManager.Instance.TriggerEvent(new LoadingFinishEnd());
    }

    // LOGIC //
    void Start()
    {
    }

    void Update()
    {
        // Escape does nothing when no frame is current, and does nothing in scenes other than the
        // three checked below.
        if ( Input.GetKeyDown(KeyCode.Escape) && (CurrentFrame != null) )
        {
            Debug.Log("--------");

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu")
            {
                // On the main menu's root frame Escape opens the exit dialog; on any other frame
                // it acts as back.
                if (CurrentFrame.Identifier == "MAINMENUFRAME")
                {
                    ShowExit();
                }
                else
                {
                    CurrentFrame.DidPressBack();
                }
            }
            else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapScene")
            {
                // In MapScene, Escape is ignored while tutorial data is active.
                if (TutorialManager.Instance.currentData == null)
                {
                    if (CurrentFrame.Identifier == "MAPFRAME")
                    {
                        ShowExit();
                    }
                    else
                    {
                        CurrentFrame.DidPressBack();
                    }
                }
            }
            else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game")
            {
                // In Game, Escape is ignored while the level has a tutorial or tutorial data is
                // active.
                if (GameManager.Instance.hasTutorial == false)
                {
                    if (TutorialManager.Instance.currentData == null)
                    {
                        if (CurrentFrame.Identifier == "GAMEFRAME")
                        {
                            // The game frame is flagged not to hide before the pause frame opens;
                            // PauseFrame.DidPressBack sets the flag back to true when it closes.
                            CurrentFrame.shouldHide = false;

                            ShowPause();
                        }
                        else
                        {
                            CurrentFrame.DidPressBack();
                        }
                    }
                }
            }
        } 
    }

}
