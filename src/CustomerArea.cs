/*
 * Spawns customers at the seat positions in dropPoints, tracks which seats are taken, and closes
 * the day once the store is shut and every seat is empty. Entering the Game phase starts a Task
 * running CustomerArrive, or SpecialCustomerArrive on every tenth day. Each wave fills random free
 * seats, waits the arrival rate and then chains a new Task for the next wave. Customers call back
 * through SpaceVacated and ICustomerDelegate.DidLeaveShop, which free the seat and lower
 * currentCustomerCount. The TimeRoutineEvent sets storeIsOpen false and stops the waves, after
 * which the last vacated seat starts the outro, while tutorial events can pause, resume or script
 * arrivals.
 */
using UnityEngine;
using System.Collections;
using Bribedex;
using System.Collections.Generic;

public class TranslateGoblinOrdersEvent : GameEvent { }

//This class takes care of customers walking in and out, and filling in tables.
public class CustomerArea : MonoBehaviour, ICustomerDelegate
{
    [SerializeField]
    private Transform leftStart;
    [SerializeField]
    private Transform rightStart;
    [SerializeField]
    private Transform walkers;
    /// <summary>
    /// Seat positions: a customer's seat index is its position in this list, and occupied and the
    /// customers table use the same index.
    /// </summary>
    public List<Transform> dropPoints;
    public GameObject customerPrefab;
    public GameObject specialCustomerPrefab;

    public CustomerGenerator customerGenerator;

    public CustomerSpineRecycler spineRecycler;

    /// <summary>
    /// Holds one flag per entry of dropPoints and is built in Start; a flag is true from
    /// GenerateCustomer until SpaceVacated frees the seat.
    /// </summary>
    private List<bool> occupied;
    /// <summary>
    /// Maps a seat index to that customer's walker GameObject; SpaceVacated removes the entry.
    /// </summary>
    private Hashtable customers;
    /// <summary>
    /// The current arrival wave, or null when no wave is scheduled; each wave replaces it when its
    /// wait ends.
    /// </summary>
    private Task customerTask;

    private bool storeIsOpen;
    private bool shouldSpawn = true;

    /// <summary>
    /// Raised on each spawn and lowered only in DidLeaveShop, separately from the seat flags that
    /// SpaceVacated clears.
    /// </summary>
    private int currentCustomerCount;

    private bool bossMode;
    /// <summary>
    /// True while a special customer is present, and it stops regular waves from seating anyone.
    /// </summary>
    private bool bossOccupied;

    [SerializeField]
    private float walkSpeed = 5.0f;

    private void OnEnable()
    {
        EventManager.Instance.AddListener<GamePhaseEvent>(GamePhaseDidChange);
        EventManager.Instance.AddListener<TimeRoutineEvent>(OnFinishWait);
        EventManager.Instance.AddListener<TutorialActionEvent>(TutorialEventReceived);
    }

    private void OnDisable()
    {
        // Instance can be null here, so removal is skipped rather than dereferencing it.
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<GamePhaseEvent>(GamePhaseDidChange);
            EventManager.Instance.RemoveListener<TimeRoutineEvent>(OnFinishWait);
            EventManager.Instance.RemoveListener<TutorialActionEvent>(TutorialEventReceived);
        }
    }

    private void GamePhaseDidChange(GamePhaseEvent eventPhase)
    {
        GamePhase currentPhase = eventPhase.phase;

        switch (currentPhase)
        {
            case GamePhase.Intro:
            {
                storeIsOpen = true;
			    
            	break;
            }
            case GamePhase.Game:
            {
                if (shouldSpawn)
                {
                    // A Task is built only when none exists, so returning to the Game phase
                    // resumes the existing wave instead of starting a second chain.
                    if (customerTask == null)
                    {
                        // Every tenth day opens with a special customer: a saved count of 9 gives
                        // (9 + 1) % 10 == 0, as does 19, while a count of 10 gives 1 and plays a
                        // normal day.
                        if (((PlayerSaveData.Instance.GetDaysForCurrentVenue() + 1) % 10) == 0)
                        {
                            bossMode = true;
                            customerTask = new Task(this, SpecialCustomerArrive(), true);
                        }
                        else
                        {
                            bossMode = false;
                            customerTask = new Task(this, CustomerArrive(), true);
                        }
                    }

                    customerTask.StartOrResume();
                }

            	break;
            }
            case GamePhase.Outro:
            {
            	break;
            }
            default:
            	break;
        }
    }

    private void Awake()
    {
        // Created in Awake, before OnEnable registers the handlers that read it.
        customers = new Hashtable();
    }

    // Use this for initialization
    void Start()
    {
        currentCustomerCount = 0;

        // Sized from dropPoints here, so dropPoints must be filled before Start and not resized
        // afterwards.
        occupied = new List<bool>();
        for (int i = 0; i < dropPoints.Count; i++)
        {
            occupied.Add(false);
        }
 
    }

    /// <summary>
    /// One regular wave: seats up to GetCustomersPerArrival customers, waits the arrival rate, then
    /// sets up the next wave.
    /// </summary>
    IEnumerator CustomerArrive()
    {
        int customerQty = GameManager.Instance.GetCustomersPerArrival();

        for (int i = 0; i < customerQty; i++)
        {
            int index = RandomAvailableIndex();

            // RandomAvailableIndex returns -1 when every seat is taken; that counts as a missed
            // customer and ends the wave, so a wave reports at most one miss.
            if (index >= occupied.Count || index < 0)
            {
                GameManager.Instance.CustomerMissed();
                break;
            }

            // While a special customer is present, no regular customer is seated.
            if (bossOccupied)
            {
                break;
            }
            Customer customer = GenerateCustomer(index, false);
            GameManager.Instance.GetGoblinManager().CustomerHasArrived(customer);
        }

        yield return new WaitForSeconds(GameManager.Instance.GetArrivalRate()) ;

        // Replacing customerTask chains the waves; the chain ends when OnFinishWait or
        // DidLeaveShop stops and clears the task, or when a tutorial pause holds it.
        customerTask = new Task(this, CustomerArrive(), true);
    }

    IEnumerator SpecialCustomerArrive()
    {
        // The special customer always takes seat 1, so dropPoints needs at least two entries and
        // that seat must be free, since customers.Add throws on an existing key.
        int nextIndex = 1;

        GenerateCustomer(nextIndex, true);

        yield return new WaitForSeconds(GameManager.Instance.GetArrivalRate());

        customerTask = new Task(this, CustomerArrive(), true);
    }

    /// <summary>
    /// Collects the free seat indices and returns one at random, or -1 when none is free. Example:
    /// occupied [true, false, false] gives [1, 2]; Random.Range(0, 2) yields 0 or 1, so seat 1 or 2
    /// is returned.
    /// </summary>
    private int RandomAvailableIndex()
    {
        List<int> availableIndices = new List<int>();

        for (int i = 0; i < occupied.Count; i++)
        {
            if (occupied[i] == false)
            {
                availableIndices.Add(i);
            }
        }

        if (availableIndices.Count > 0)
        {
            int randomIndexinList = UnityEngine.Random.Range(0, availableIndices.Count);

            return availableIndices[randomIndexinList];
        }

        return -1;
    }

    private Customer GenerateCustomer(int index, bool special)
    {
        Transform destination = dropPoints[index];

        Transform startPosition, endPosition;

        // The integer Random.Range excludes its upper bound, so this is 0 or 1: an even choice
        // between entering left and leaving right, or the reverse.
        int randomStart = Random.Range(0, 2);

        if (randomStart == 0)
        {
            startPosition = leftStart;
            endPosition = rightStart;
        }
        else
        {
            endPosition = leftStart;
            startPosition = rightStart;
        }

        GameObject customerWalker;

        if (!special)
        {
            customerWalker = Instantiate(customerPrefab, startPosition.position, Quaternion.identity);
        }
        else
        {
            customerWalker = Instantiate(specialCustomerPrefab, startPosition.position, Quaternion.identity);
        }
        customerWalker.transform.SetParent(walkers);
        CustomerWalker walker = customerWalker.GetComponent<CustomerWalker>();
        walker.walkSpeed = this.walkSpeed;

        walker.SetData(startPosition.position, destination.position, endPosition.position);
        Customer customer = customerWalker.GetComponent<Customer>();

        customer.customerDelegate = this;

        customer.customerSpineRecycler = spineRecycler;

        // The keys of seated customers are gathered before the new walker is added to the table,
        // so the list holds only the others.
        CustomerKey customerKey = customerGenerator.RequestCustomerKey(special, GetCurrentCustomerKeys());

        customer.SetData(index, customerKey);
        customer.customerData.customerRarity = customerGenerator.RarityForKey(customerKey);

        // A special order is rolled only while the event loot runs and the venue's special drop
        // was found; Random.value lies in [0, 1], so a chance of 0.25 makes roughly one customer
        // in four order it.
        if (Balance.EventLootStarted() && GameManager.Instance.IsSpecialDropFoundInVenue() &&
            UnityEngine.Random.value < GameManager.Instance.GetSpecialOrderChance(customer.customerData.customerRarity))
        {
            Debug.Log("CUSTOMER WITH CHRISTMAS SPIRIT HAS ENTERED");
            customer.MakeOrder(/*special*/true);
        }
        else
        {
            customer.MakeOrder(false);
        }
     
        // Hashtable.Add throws if the seat index is already present, so index must be a seat freed
        // by SpaceVacated.
        customers.Add(index, customerWalker);
        occupied[index] = true;

        if (special)
        {
            bossOccupied = true;
        }

        currentCustomerCount++;

        return customer;

    }

    /// <summary>
    /// Scripted spawn for the tutorial: the caller supplies seat, key, order preset and direction,
    /// and this always uses the regular prefab, without a special order roll or the boss flag.
    /// </summary>
    private Customer GenerateCustomerAtPosition(int index, CustomerKey key, string orderPreset, bool isLTR)
    {
        Transform destination = dropPoints[index];

        Transform startPosition, endPosition;

        if (isLTR)
        {
            startPosition = leftStart;
            endPosition = rightStart;
        }
        else
        {
            endPosition = leftStart;
            startPosition = rightStart;
        }

        GameObject customerWalker;

        customerWalker = Instantiate(customerPrefab, startPosition.position, Quaternion.identity);

        customerWalker.transform.SetParent(walkers);
        CustomerWalker walker = customerWalker.GetComponent<CustomerWalker>();
        walker.walkSpeed = this.walkSpeed;

        walker.SetData(startPosition.position, destination.position, endPosition.position);
        Customer customer = customerWalker.GetComponent<Customer>();

        customer.customerDelegate = this;

        customer.customerSpineRecycler = spineRecycler;

        customer.SetData(index, key);
        customer.customerData.customerRarity = customerGenerator.RarityForKey(key);
        customer.MakeOrderWithPreset(orderPreset);
        customers.Add(index, customerWalker);
        occupied[index] = true;

        currentCustomerCount++;

        return customer;
    }

    /// <summary>
    /// Acts only once the store is closed and no customer remains: presses every Tip object in the
    /// scene, then plays the day-end audio.
    /// </summary>
    public void GetUncollectedTips()
    {
        if (!storeIsOpen && currentCustomerCount == 0)
        {
            Tip[] tips = FindObjectsOfType(typeof(Tip)) as Tip[];

            foreach (var tip in tips)
            {
                tip.TipPressed();
            }

            if (!storeIsOpen)
            {
                GameManager.Instance.PlayDayEndAudio();
            }
        }
    }


    public List<CustomerKey> GetCurrentCustomerKeys()
    {
        List<CustomerKey> keys = new List<CustomerKey>();

        foreach (var go in customers.Values)
        {
            if (go != null)
            {
                GameObject obj = (GameObject)go;

                // Unity's overloaded == treats a destroyed GameObject as null, so this check skips
                // walkers that are destroyed but still in the table.
                if (obj != null)
                {
                    Customer customer = obj.GetComponent<Customer>();

                    keys.Add(customer.customerData.customerKey);
                }
            }
        }

        return keys;
    }

    /// <summary>
    /// Frees the seat for new arrivals; once the store is closed, vacating the last seat leads to
    /// the outro through CheckIfEmpty.
    /// </summary>
    public void SpaceVacated(int position, bool special)
    {
        occupied[position] = false;
        customers.Remove(position);

        CheckIfEmpty();
    }

    /// <summary>
    /// Starts closing only when every seat is free and the store is closed; while it is open, an
    /// empty shop just waits for the next wave.
    /// </summary>
    private void CheckIfEmpty()
    {
        bool isEmpty = true;

        foreach (bool occupiedSpot in occupied)
        {
            if (occupiedSpot)
            {
                isEmpty = false;
                break;
            }
        }

        if (isEmpty && !storeIsOpen)
        {
            StartCoroutine(CloseShopRoutine());
        }
    }

    IEnumerator CloseShopRoutine()
    {
        yield return new WaitForSeconds(0.4f);
        GameManager.Instance.StartOutro();
    }

    void ICustomerDelegate.DidLeaveShop(Customer customer)
    {
        customer.Recycle();
        // Unity destroys the object at the end of the frame, so the customer can still be queried
        // below.
        Destroy(customer.gameObject);

        if (customer.IsCustomerSpecial())
        {
            bossOccupied = false;
        }

        currentCustomerCount--;

        // When the last customer leaves during open hours, the pending wave is stopped and a fresh
        // one starts at once, so an empty shop does not sit out the rest of the arrival wait.
        if (currentCustomerCount == 0 && storeIsOpen && shouldSpawn)
        {
            if (customerTask != null)
            {
                customerTask.Stop();
                customerTask = null;
            }

            customerTask = new Task(this, CustomerArrive(), true);
        }
        
        
        // Covers the end of day: once the last customer leaves a closed store, leftover tips are
        // collected.
        GetUncollectedTips();
    }

    /// <summary>
    /// Runs when the day's timer ends: closes the store, stops further waves, collects tips, then
    /// checks whether the outro can start now or must wait for seated customers to leave.
    /// </summary>
    public void OnFinishWait(TimeRoutineEvent routineEvent)
    {
        storeIsOpen = false;

        if (customerTask != null)
        {
            customerTask.Stop();
            customerTask = null;
        }

        GetUncollectedTips();

        CheckIfEmpty();
    }

    /// <summary>
    /// Handles the tutorial's scripted controls, and every value is read as a string from the
    /// event's table.
    /// </summary>
    public void TutorialEventReceived(TutorialActionEvent tutorialEvent)
    {
        if (tutorialEvent.eventKey == "PauseCustomerWalkin")
        {
            string isPausedString = tutorialEvent.table.GetValueForKey("IsPaused");

            bool isPaused;
            // bool.TryParse leaves false on a missing or unreadable value, so anything but a
            // parsable true resumes walk-ins.
            bool.TryParse(isPausedString, out isPaused);

            if (isPaused)
            {
                shouldSpawn = false;
                if (customerTask != null)
                {
                    customerTask.Pause();
                }
            }
            else
            {
                shouldSpawn = true;
                if (customerTask != null)
                {
                    customerTask.StartOrResume();
                }
                else
                {
                    // With no wave scheduled, resuming builds a fresh one.
                    customerTask = new Task(this, CustomerArrive(), true);
                }
            }
        }
        else if (tutorialEvent.eventKey == "PauseCustomerPatience")
        {
            string isPausedString = tutorialEvent.table.GetValueForKey("IsPaused");

            bool isPaused;
            bool.TryParse(isPausedString, out isPaused);

            // Applies the same pause flag to the patience of every seated customer.
            foreach (var kvp in customers.Values)
            {
                if (kvp != null)
                {
                    GameObject go = (GameObject)kvp;

                    if (go != null)
                    {
                        Customer customer = go.GetComponent<Customer>();

                        customer.Pause(isPaused);
                    }
                }
            }
        }
        else if (tutorialEvent.eventKey == "ActivateCustomerCups")
        {
            //First find all the customers in the scene
            foreach (var obj in customers.Values)
            {
                if (obj != null)
                {
                    if ((GameObject)obj != null)
                    {
                        if (((GameObject)obj).GetComponent<Customer>() != null)
                        {
                            GameObject go = (GameObject)obj;

                            Customer customer = go.GetComponent<Customer>();

                            string isActiveString = tutorialEvent.table.GetValueForKey("IsActive");

                            bool hasCup;

                            bool.TryParse(isActiveString, out hasCup);

                            customer.ActivateCup(hasCup);
                        }
                    }
                }
            }
        }
        else if (tutorialEvent.eventKey == "SpawnCustomer")
        {
            string indexString = tutorialEvent.table.GetValueForKey("Index");

            string skinKey = tutorialEvent.table.GetValueForKey("SkinKey");

            string presetKey = tutorialEvent.table.GetValueForKey("PresetKey");

            string raceKey = tutorialEvent.table.GetValueForKey("RaceKey");

            CustomerKey key = new CustomerKey(raceKey, presetKey, skinKey);

            string orders = tutorialEvent.table.GetValueForKey("Orders");

            string direction = tutorialEvent.table.GetValueForKey("Direction");
            string instantBooster = tutorialEvent.table.GetValueForKey("InstantBooster");
            bool instantBoosterValue = false;
            // A missing or empty value leaves the booster off.
            if (instantBooster != null && instantBooster.Length > 0)
            {
                bool.TryParse(instantBooster, out instantBoosterValue);
            }

            int index;
            // A missing or unparsable index parses as 0, the first seat.
            int.TryParse(indexString, out index);

            // Direction "LTR" enters from the left start; any other value enters from the right.
            var customer = GenerateCustomerAtPosition(index, key, orders, (direction == "LTR"));
            customer.showBoosterInstantly = instantBoosterValue;
            GameManager.Instance.GetGoblinManager().CustomerHasArrived(customer);
        }
    }
}
