/*
 * Spawns two kinds of pests in a venue: goblin thieves that go after dropped tips, and evil eyes
 * that target arriving customers. Start decides once whether each kind is active, from the venue's
 * available other-keys and the player's saved level for that kind's unlock key. Outside callers
 * report tip drops, thief kicks and customer arrivals. Each report starts a coroutine that waits,
 * rechecks its target and then instantiates the prefab under this object. Tutorial action events
 * can make the next thief spawn without delay, stop current thieves from stealing, or switch thief
 * spawning off and on.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GoblinManager : MonoBehaviour, IFrameLoad
{
    //Goblin Thief
    public OrderAvailabilityList availabilityList;
    public GameObject goblinThiefPrefab;
    /// <summary>
    /// Bounds, in seconds, of the random delay before a thief appears after a tip drop or a kick.
    /// </summary>
    public float goblinThiefShowTimeMin = 0.5f;
    public float goblinThiefShowTimeMax = 4f;
    /// <summary>
    /// Set only in Start; while false, tip drops and kicks spawn nothing.
    /// </summary>
    private bool goblinThiefIsPresent;
    private bool canSpawnThieves = true; //To be used on stages that description that options can't appear at all.

    //Evil Eye
    public GameObject evilEyePrefab;
    /// <summary>
    /// A random roll below this value cancels the eye, so the eye appears with probability one
    /// minus this value; with 0.5 that is half the time.
    /// </summary>
    public float evilEyeShowChance = 0.5f;
    public float evilEyeShowTimeMin = 5f;
    public float evilEyeShowTimeMax = 15f;
    private bool evilEyeIsPresent;

    //Tutorial add-ons
    private bool spawnNextInstantly;

    /// <summary>
    /// Every thief spawned here, kept so StopThiefTimers can reach them; entries are never removed,
    /// and destroyed ones fail the null check later.
    /// </summary>
    public List<GoblinThief> thieves;

    private void OnEnable()
    {
        Bribedex.Singleton<EventManager>.Instance.AddListener<TutorialActionEvent>(TutorialEventReceived);
    }

    private void OnDisable()
    {
        if (Bribedex.Singleton<EventManager>.Instance != null)
            Bribedex.Singleton<EventManager>.Instance.RemoveListener<TutorialActionEvent>(TutorialEventReceived);
    }

    void Start()
    {
        thieves = new List<GoblinThief>();
        // A feature is active only if the venue lists its unlock key among its other keys and the
        // player's saved level for that key is above zero.
        if (System.Array.IndexOf(availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue()).othersKeys, "GOBLIN_THIEF_UNLOCK") >= 0)
        {
            if (PlayerSaveData.Instance.LevelForKey("GOBLIN_THIEF_UNLOCK") > 0)
            {
                goblinThiefIsPresent = true;
            }
        }
        if (System.Array.IndexOf(availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue()).othersKeys, "EVIL_EYE_UNLOCK") >= 0)
        {
            if (PlayerSaveData.Instance.LevelForKey("EVIL_EYE_UNLOCK") > 0)
            {
                evilEyeIsPresent = true;            
            }   
        }
    }

    #region Goblin Thief
    public void TipIsDropped(Tip tip)
    {
        if (goblinThiefIsPresent)
        {
            StartCoroutine(SummonGoblinThief(tip));
        }
    }

    public void GoblinThiefKicked(Tip tip)
    {
        if (goblinThiefIsPresent)
        {
            StartCoroutine(SummonGoblinThief(tip));
        }
    }

    /// <summary>
    /// Waits, then spawns a thief just above the tip, hands it the tip and a back-reference,
    /// records it and raises GOBLIN_THIEF_SPAWNED for the tutorial.
    /// </summary>
    IEnumerator SummonGoblinThief(Tip tip)
    {
        if (spawnNextInstantly)
        {
            // A zero-second wait still yields, so the spawn happens on a later frame rather than
            // inside the calling frame.
            yield return new WaitForSeconds(0f);
            spawnNextInstantly = false;
        }
        else
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(goblinThiefShowTimeMin, goblinThiefShowTimeMax));            
        }
        // The tip may have been destroyed during the wait, which Unity's null comparison catches;
        // spawning is also blocked while the tutorial has disabled thieves.
        if (tip != null && canSpawnThieves)
        {
            GameObject instance = Instantiate(goblinThiefPrefab, transform);

            // Placed 0.1 units above the tip; the two-argument Vector3 sets z to 0.
            instance.transform.position = new Vector3(tip.transform.position.x, tip.transform.position.y + .1f);
            GoblinThief thief = instance.GetComponent<GoblinThief>();

            thief.SetTipToSteal(tip);
            thieves.Add(thief);
            thief.manager = this;
            Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("GOBLIN_THIEF_SPAWNED"));
        }
    }
    #endregion

    #region Evil Eye
    public void CustomerHasArrived(Customer customer)
    {
        if (evilEyeIsPresent)
        {
            // The customer can force an immediate show through triggerEvilEyeEventInstantly, which
            // also skips the chance roll.
            StartCoroutine(SummonEvilEye(customer, customer.triggerEvilEyeEventInstantly));
        }
    }

    public void EvilEyeKicked(Customer customer)
    {

    }

    IEnumerator SummonEvilEye(Customer customer, bool forceShowInstantly = false)
    {
        // Example with chance 0.5: a roll of 0.3 ends the coroutine and no eye appears, while 0.7
        // goes on to the wait.
        if (!forceShowInstantly)
        {
            if (UnityEngine.Random.value < evilEyeShowChance)
            {
                yield break;
            }
        }
        if (forceShowInstantly)
        {
            yield return new WaitForSeconds(2f);
        }
        else
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(evilEyeShowTimeMin, evilEyeShowTimeMax));
        }
        // After the wait the customer may be gone or no longer annoyable, in which case nothing
        // spawns.
        if (customer != null && customer.CanBeAnnoyed())
        {
            GameObject instance = Instantiate(evilEyePrefab, transform);

            instance.transform.position = new Vector3(customer.transform.position.x, customer.transform.position.y);
            EvilEye eye = instance.GetComponent<EvilEye>();

            eye.SetCustomerToAnnoy(customer);
            Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("EVIL_EYE_SPAWNED"));
        }
    }
    #endregion

#region Load Frame

    public List<string> AssetsToLoad()
    {
        List<string> items = new List<string>();

        // Adds the thief and eye spine assets when the venue's tool key list is non-empty;
        // otherwise an empty list is returned.
        if (availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue()).toolKeys.Length > 0)
        {
            items.Add("spine/monstrocity/goblin_thief_body");
            items.Add("spine/monstrocity/goblin_thief_hand");
            items.Add("spine/monstrocity/bat_eye");
        }

        return items;
    }
#endregion

    /// <summary>
    /// Handles four tutorial keys; any other key is ignored.
    /// </summary>
    public void TutorialEventReceived(TutorialActionEvent tutorialEvent)
    {
        if (tutorialEvent.eventKey == "NextThiefInstant")
        {
            spawnNextInstantly = true;
        }
        
        else if (tutorialEvent.eventKey == "StopThiefTimers")
        {
            // Only thieves already spawned are changed; thieves spawned later are not touched by
            // this.
            foreach(var thief in thieves)
            {
                if (thief != null)
                {
                    thief.canSteal = false;
                }
            }
        }

        else if (tutorialEvent.eventKey == "DisableThiefSpawns")
        {
            // Checked when a pending coroutine finishes its wait, so thieves already waiting to
            // appear are suppressed too.
            canSpawnThieves = false;
        }
        
        else if (tutorialEvent.eventKey == "EnableThiefSpawns")
        {
            canSpawnThieves = true;        
        }
    }
}
