/*
 * Lets the player pull mixing cups off a stack and drag them into play. A press on the area spawns
 * a pooled cup at the pointer and makes this object its Draggable's delegate. The press, drag and
 * release are then forwarded to that Draggable, and a failed drop returns the cup to the pool. The
 * static cupsReleased counter and the static acquire and return events tie the stack of cup
 * objects to how many cups are out, so GetCup and ReturnCup can be called from elsewhere and every
 * enabled area updates. Load must run before the first press, since it sets the cup data and the
 * visible stack size.
 */
using System.Collections.Generic;
using Lanretor.AssetLoader;
using Lanretor.Touch;
using Lanretor.Recycler;
using UnityEngine;

public class OldCupArea : MonoBehaviour, IDraggableDelegate, IFrameLoad
{

    public static int maxCups = 6;
    [SerializeField]
    private MixingCupList mixingCupList;

    public static int cupsReleased;
    private delegate void CupReturn();
    private static event CupReturn OnCupReturn;
    private static event CupReturn OnCupAcquire;
    /// <summary>
    /// Number of stack cups currently shown; zero forces the next Load to lay the stack out again.
    /// </summary>
    private static int currentAllowed = 0;

    public List<GameObject> cups;
    private int startIndex;

    public string category;

    public GameObject cupPrefab;

    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip getCupAudio;
    
    private Vector3 screenPoint;
    private GameObject newCup;
    private static Draggable cupDraggable;
    private bool isActive = true;
    private bool tutorialLock = false;
    

    private MixingCupData data;

    private void Awake()
    {
        // Earlier list entries get higher sorting orders, so six cups receive 346 down to 341 and
        // the first cup in the list draws on top.
        currentAllowed = 0;
        int length = cups.Count;
        foreach (GameObject cup in cups)
        {
            SpriteRenderer cupSprite = (SpriteRenderer)cup.GetComponent<SpriteRenderer>();
            cupSprite.sortingOrder = 340 + length;
            length--;
        }

        Bribedex.Singleton<EventManager>.Instance.AddListener<TutorialActionEvent>(DidReceiveTutorialActionEvent);
        // Preloads six cups under the pool name "mixingcup", which OnMouseDown spawns from.
        ObjectRecycler.AddPool(new RecyclablePool { prefabName = "mixingcup", prefabObject = cupPrefab, preloadCount = 6 });
    }

    private void DidReceiveTutorialActionEvent(TutorialActionEvent tutorialEvent)
    {
        if (tutorialEvent.eventKey == "ActivateCupArea")
        {
            bool isNowActive;
            string active = tutorialEvent.table.GetValueForKey("IsActive");
            // If the value is missing or does not parse, isNowActive stays false and the area is
            // locked.
            bool.TryParse(active, out isNowActive);
            SetTutorialLock(!isNowActive);
        }
    }

    public List<string> AssetsToLoad()
    {
        List<string> assetList = new List<string>();
        int tableLevel = PlayerSaveData.Instance.LevelForKey("TABLE_LEVEL");
        MixingCupData tableData = mixingCupList.DataForLevel(tableLevel);
        assetList.Add(tableData.assetBundleName);
        return assetList;
    }

    private void OnEnable()
    {
        // Each enable starts with no cups out, so the counter matches a fully shown stack.
        cupsReleased = 0;
        OnCupReturn += CupWasReturned;
        OnCupAcquire += CupWasAcquired;
        Bribedex.Singleton<EventManager>.Instance.AddListener<GamePhaseEvent>(GamePhaseDidChange);
    }

    private void OnDisable()
    {
        OnCupReturn -= CupWasReturned;
        OnCupAcquire -= CupWasAcquired;
        if (Bribedex.Singleton<EventManager>.Instance != null)
        {
            Bribedex.Singleton<EventManager>.Instance.RemoveListener<GamePhaseEvent>(GamePhaseDidChange);
            Bribedex.Singleton<EventManager>.Instance.RemoveListener<TutorialActionEvent>(DidReceiveTutorialActionEvent);
        }
    }

    private void GamePhaseDidChange(GamePhaseEvent eventPhase)
    {
        GamePhase phase = eventPhase.phase;
        if (phase == GamePhase.Game)
        {
            isActive = true;
        }
        else
        {
            isActive = false;
        }
    }


    public void Load()
    {
        int tableLevel = PlayerSaveData.Instance.LevelForKey("TABLE_LEVEL");
        data = mixingCupList.DataForLevel(tableLevel);

        Sprite cupSprite = AssetLoader.Instance.ObjectForKey<Sprite>(data.cupName, typeof(Sprite));
        for (int i = 0; i < cups.Count; i++)
        {
            GameObject cup = cups[i];
            SpriteRenderer cupRenderer = (SpriteRenderer)cup.GetComponent<SpriteRenderer>();
            cupRenderer.sprite = cupSprite;
        }
        maxCups = GameManager.Instance.GetMixingCupCountForLevel(PlayerSaveData.Instance.LevelForKey("MIXINGCUP_COUNT"));
        if (maxCups != currentAllowed)
        {
            // Example: with six cups and maxCups 4, startIndex is 1 and cups 2 to 5 stay active;
            // the first cup acquired then hides cups[2].
            startIndex = cups.Count - 1 - maxCups;
            for (int i = 0; i < cups.Count; i++)
            {
                int realIndex = cups.Count - i - 1;
                cups[i].SetActive( realIndex < maxCups);
            }
            currentAllowed = maxCups;
        }
    }

    private void OnMouseDown()
    {
        if (isActive && !tutorialLock)
        {
            if (TouchManager.AllowTouches && TouchManager.AllowCategoryTouch(category))
            {
                // Presses beyond maxCups clear newCup, so the drag and release handlers below do
                // nothing for that press.
                if (cupsReleased < maxCups)
                {
                    screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
                    Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));

                    newCup = ObjectRecycler.Spawn("mixingcup");
                    newCup.transform.position = pos;
                    newCup.transform.rotation = Quaternion.identity;
                    Cup cupScript = newCup.GetComponent<Cup>();
                    cupScript.SetMixingCupData(data);

                    // 360 is above the 341 to 346 range used by the stack, so the dragged cup
                    // draws over it.
                    cupScript.SetZOrder(360);
                    cupDraggable = newCup.GetComponent<Draggable>();
                    cupDraggable.draggableDelegate = this;
                    // Forwarding the press lets the new cup follow the pointer from this same
                    // press instead of needing a second one.
                    cupDraggable.OnMouseDown();
                    GetCup();
                }
                else
                {
                    newCup = null;
                }
            }
        }
    }

    /// <summary>
    /// OnMouseDrag is called when the user has clicked on a GameObject and is still holding the mouse down.
    /// </summary>
    void OnMouseDrag()
    {
        if (isActive && !tutorialLock && TouchManager.AllowTouches && TouchManager.AllowCategoryTouch(category) && newCup != null)
        {
            cupDraggable.OnMouseDrag();
        }

    }

    void OnMouseUp()
    {
        if (isActive && !tutorialLock && TouchManager.AllowTouches && TouchManager.AllowCategoryTouch(category) && newCup != null)
        {
            cupDraggable.OnMouseUp();
        }
    }

    public void SetTutorialLock(bool tutorialLock)
    {
        this.tutorialLock = tutorialLock;
    }

    #region Draggable Delegate
    public void DidDrop(Draggable draggable)
    {
        newCup = null;
        cupDraggable = null;
        draggable.draggableDelegate = null;
    }

    public void DidFailDrop(Draggable draggable)
    {
        audioSource.clip = getCupAudio;
        AudioManager.PlaySFX(audioSource);

        newCup = null;
        cupDraggable = null;
        draggable.draggableDelegate = null;
        // Returning the cup before despawning shows again the stack cup that GetCup hid.
        ReturnCup();

        ObjectRecycler.Despawn(draggable.gameObject);
    }
    #endregion

    private void CupWasAcquired()
    {
        // Called after cupsReleased is incremented, so the n-th cup out hides cups[startIndex +
        // n], working along the visible stack.
        cups[startIndex + cupsReleased].SetActive(false);
    }

    private void CupWasReturned()
    {
        // Called after cupsReleased is decremented, so +1 points back at the cup the last acquire
        // hid; with startIndex 1 and two cups out, returning one shows cups[3].
        cups[startIndex + cupsReleased + 1].SetActive(true);
    }

    public static void GetCup()
    {
        cupsReleased++;
        OnCupAcquire();
    }

    public static void ReturnCup()
    {
        cupsReleased--;
        OnCupReturn();
    }
}
