/*
 * Runs one customer's visit to the shop, from walking in to paying and walking out. SetData loads
 * the customer's data and sprite, and the sprite-load callback starts the walk in. MakeOrder or
 * MakeOrderWithPreset then builds the order bubble, the booster bubble and up to three serving
 * cups. When the walk ends at the counter, ShowOrdersAndCups reveals everything and starts the
 * patience task. Drag-and-drop goes through ShouldAllowDrop and DidDrop into ProcessOrder, which
 * lowers the shared remainingOrders count. The visit ends when that count reaches 0 or patience
 * runs out, and PatienceRoutine then calls Leave to pay a tip and report to GameManager.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Lanretor.Touch;
using Bribedex;
using SmartLocalization;

using TalnoRa.Constants;

/// <summary>
/// Acts as the delegate for its serving cups, tips, drop area, walker and sprite loader, so all of
/// them report back to this one object.
/// </summary>
public class Customer : MonoBehaviour, ICupContentDelegate, ITipDelegate, IDropDelegate, ICustomerWalk, ICustomerSpriteLoad {

	[SerializeField]
	protected CustomerWalker walker;

	public ICustomerDelegate	customerDelegate;
	public ICustomerEvilEyeDelegate customerEyeDelegate;
	public CustomerData			customerData;
	public CustomerSprite		customerSprite;

	// prefabs
	public GameObject			tipPrefab;
	public GameObject			eventDropPrefab;

	// position of customer
	public int 					position;
	/// <summary>
	/// Only MakeOrderWithPreset sets this to true, when a preset component parses to EvilEyeFlag.
	/// Both order builders reset it first.
	/// </summary>
	public bool triggerEvilEyeEventInstantly;

	// patience
	protected float 			_patience;
	/// <summary>
	/// A separate five-second timer that only drives the booster bubble. SetData starts it at 5.0,
	/// the same divisor used in UpdateBoosterPatienceBar.
	/// </summary>
	protected float 			_boosterPatience;

	/// <summary>
	/// Set once a booster is served. From then on PatienceRoutine stops draining patience for the
	/// rest of the visit.
	/// </summary>
	private bool patiencePermaFull;
	/// <summary>
	/// ProcessOrderCup and ProcessOrderSnack add to this, but ProcessOrder then sets it to 8 before
	/// applying it and clears it to 0 afterwards. Between orders it reads 0.
	/// </summary>
	public float patienceToAdd;
	protected int tableLevel;
	protected int counterLevel;

	/// <summary>
	/// Created in Awake but not started there. ShowOrdersAndCups starts the patience task and
	/// ShowBoosterOrder starts the booster task. Each routine sets its own field to null when it
	/// finishes.
	/// </summary>
	protected Task	_patienceTask;
	protected Task	_boosterPatienceTask;

	[SerializeField]
	protected DropArea dropArea;

	/// <summary>
	/// Every write, even one that stores the same value, redraws the bar and re-rates satisfaction
	/// through UpdatePatienceBar.
	/// </summary>
	public float Patience {
		get {
			return _patience;
		}
		set {
			_patience = value;
			UpdatePatienceBar(_patience);
		}
	}

	public float BoosterPatience {
		get { 
			return _boosterPatience; 
		}
		set { 
			_boosterPatience = value; 
			UpdateBoosterPatienceBar (_boosterPatience);
		}
	}

	// Orders and cups
	public float					currentBill;
	/// <summary>
	/// Counts every order, the booster included. ProcessOrder subtracts one per served order, and a
	/// booster that times out subtracts one in BoosterPatienceRoutine.
	/// </summary>
	protected int					remainingOrders;		// # of orders remaining - until next customer
	/// <summary>
	/// Set at the end of both order builders. PatienceRoutine treats remainingOrders == 0 as
	/// success only once this is true.
	/// </summary>
	protected bool					orderWasMade;
	private bool					boosterOrderCompleted;

	/// <summary>
	/// Wires the drop area and walker back to this object and makes three cup slots to match the
	/// three cupPositions the loops index. The patience tasks are built here but stay idle until
	/// the customer is shown.
	/// </summary>
	protected void Awake() {
		dropArea.dropDelegate = this;
		walker.responder = this;
		servingCups   = new ServingCup[3];
		orderIndices 	= new Hashtable();

		_patienceTask = new Task(this, PatienceRoutine());
		_boosterPatienceTask = new Task(this, BoosterPatienceRoutine());
		specialCustomer = false;
	}

	private void OnEnable() {
		// Lets a later TranslateGoblinOrdersEvent reveal an order bubble that was made unknown.
		Singleton<EventManager>.Instance.AddListener<TranslateGoblinOrdersEvent> (GoblinOrdersShouldTranslate);
	}

	private void OnDisable() {
		
		// Skips the unsubscribe when no EventManager instance is available.
		if (Singleton<EventManager>.Instance != null) {
			Singleton<EventManager>.Instance.RemoveListener<TranslateGoblinOrdersEvent> (GoblinOrdersShouldTranslate);
		}
	}

	protected IEnumerator AnimateShowBubble() {
		yield return null;
	}

	// Order bubble handling
	[SerializeField]
	private Transform				orderBubblePosition;	//	Position of order bubble
	protected OrderBubble			currentBubble;			//	Currently instanced bubble
	[SerializeField]
	protected GameObject			orderBubblePrefab;		//	Prefab to set as source for instantiation
	private BoosterBubble			boosterBubble;

	/// <summary>
	/// Creates the order bubble under the world canvas and places it over the orderBubblePosition
	/// anchor. The viewport point (0..1) is scaled by the canvas size and shifted by half of it.
	/// For example, viewport (0.75, 0.5) on a 1920 by 1080 canvas gives (480, 0).
	/// </summary>
	private OrderBubble MakeBubble() {
		GameObject go 		= (GameObject)Instantiate(orderBubblePrefab);
		go.transform.SetParent( Singleton<GameManager>.Instance.WorldCanvas.transform );
		go.transform.localScale = Vector3.one;

		RectTransform BubbleRect = go.transform as RectTransform;

		Canvas c = Singleton<GameManager>.Instance.WorldCanvas;
		RectTransform CanvasRect = c.transform as RectTransform;

		Vector2 WorldObject_ViewportPosition = Camera.main.WorldToViewportPoint(orderBubblePosition.transform.position);

		Vector2 WorldObject_ScreenPosition = new Vector2(
			((WorldObject_ViewportPosition.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)),
			((WorldObject_ViewportPosition.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f))
		);

		//now you can set the position of the ui element
		BubbleRect.anchoredPosition = WorldObject_ScreenPosition;

		return go.GetComponent<OrderBubble>();
	}

	/// <summary>
	/// Same placement as MakeBubble, but for the booster bubble. Customers whose key is "dwarf" use
	/// their own anchor.
	/// </summary>
	private BoosterBubble MakeBoosterBubble() {
		GameObject go 		= (GameObject)Instantiate(boosterBubblePrefab);
		go.transform.SetParent( Singleton<GameManager>.Instance.WorldCanvas.transform );
		go.transform.localScale = Vector3.one;

		RectTransform BubbleRect = go.transform as RectTransform;

		Canvas c = Singleton<GameManager>.Instance.WorldCanvas;
		RectTransform CanvasRect = c.transform as RectTransform;

		Vector2 WorldObject_ViewportPosition = Vector2.zero;
		if (customerData.key == "dwarf") {
			WorldObject_ViewportPosition = Camera.main.WorldToViewportPoint(boosterBubbleDwarfPosition.transform.position);
		} else {
			WorldObject_ViewportPosition = Camera.main.WorldToViewportPoint(boosterBubblePosition.transform.position);
		}

		Vector2 WorldObject_ScreenPosition = new Vector2(
			((WorldObject_ViewportPosition.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)),
			((WorldObject_ViewportPosition.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f))
		);

		//now you can set the position of the ui element
		BubbleRect.anchoredPosition = WorldObject_ScreenPosition;

		return go.GetComponent<BoosterBubble>();
	}

	// Thumbnail Structure
	protected struct OrderIndexItem {
		public GameObject thumbnailObject;
	}



	// orders and cups

	// orders and data stored in game manager
	protected List<OrderData>		orders;					//	Generated order list
	/// <summary>
	/// Keys are the OrderData instances themselves. Hashtable.Add throws if the same instance is
	/// added twice.
	/// </summary>
	protected Hashtable				orderIndices;			//	Index to thumbnail items


	// thumbnails for orders
	[SerializeField]
	protected GameObject			snackThumbPrefab;		//	Snack Thumbanil Prefab
	[SerializeField]
	protected GameObject			cupThumbPrefab;			//	Thumbanil Prefab

	// allow receiving orders
	protected int	waitIndex;
	/// <summary>
	/// Raised by CupShouldWait and lowered by CupFreeWait. When patience reaches 0, PatienceRoutine
	/// waits until this is back at 0 before the customer leaves.
	/// </summary>
	protected bool	canReceiveOrder;

	// make an order
	public virtual void MakeOrder(bool eventOrder) {
		// Both bubbles are built first because the loop below adds thumbnails and the booster
		// order to them.
		triggerEvilEyeEventInstantly = false;
		currentBubble	= MakeBubble();
		boosterBubble	= MakeBoosterBubble();

		// Event orders come from a separate list, show the bubble decor and mark madeEventOrder.
		// Leave and LeavePay later use that flag for the event drop or the lost-event report.
		if(eventOrder) {
			madeEventOrder = true;
			orders 			= Singleton<GameManager>.Instance.GenerateEventOrderList();
			currentBubble.SetDecorVisibility(true);
			// event special customer order
			Singleton<GameManager>.Instance.EventOrderOrdered();
		} else {
			orders 			= Singleton<GameManager>.Instance.GenerateOrderList(customerData.drinkPreference);
			currentBubble.SetDecorVisibility(false);
		}

		// Booster orders are counted here as well, so the customer cannot finish while a booster
		// is still pending.
		remainingOrders = orders.Count;

		int count = 0;
		for(int i = 0;i < orders.Count;i++) {

			OrderData order = orders[i];

			if(order.Type == OrderType.Cup) {
				DrinkOrderData order2 = (DrinkOrderData)order;
				// Only cup orders take a slot. For example, orders [Snack, Cup, Cup] fill slots 0
				// and 1, and snacks get no cup.
				GenerateServingCup( count++, order2.CupDetail );
				OrderIndexItem indexItem = new OrderIndexItem();

				GameObject thumb			= (GameObject)Instantiate(cupThumbPrefab);
				DisplayCup displayCup		= thumb.GetComponent<DisplayCup>();
				displayCup.SetCupOrderData(order2);

				indexItem.thumbnailObject = thumb;

				currentBubble.AddObjectForKey(thumb, order);
				orderIndices.Add(order, indexItem);
			}
			else if(order.Type == OrderType.Snack) {
				SnackOrderData order3 = (SnackOrderData)order;			

				OrderIndexItem indexItem = new OrderIndexItem();

				GameObject thumb		= (GameObject)Instantiate(snackThumbPrefab);
				SnackDisplay snackThumb	= thumb.GetComponent<SnackDisplay>();
				snackThumb.SetSnackOrderData(order3);

				indexItem.thumbnailObject = thumb;

				currentBubble.AddObjectForKey(thumb, order); // tell the bubble that the thumbnail is for a given order
				orderIndices.Add(order, indexItem);	// set the order as the key, so that we can index the data by order
			} 
			else if(order.Type == OrderType.Booster) {
				BoosterOrderData order3 = (BoosterOrderData)order;			

				boosterBubble.SetBoosterOrder(order3.Data);
				hasBoosterOrder = true;
			}
		}

		// Both bubbles stay hidden until the customer arrives and ShowOrdersAndCups shows them.
		currentBubble.HideInstantly();
		boosterBubble.HideInstantly();

		// Goblin orders stay unreadable unless the goblin scroll effect is active.
		// GoblinOrdersShouldTranslate can reveal them later.
		if(customerData.key == "goblin" && Singleton<GameManager>.Instance.GetGoblinScrollEffect() == false) {
			currentBubble.MakeOrderUnknown();
		} else {
			currentBubble.MakeOrderKnown();
		}

		// disable cups for now
		this.cupPositions[0].parent.gameObject.SetActive(false);
		orderWasMade = true;
	}

	/// <summary>
	/// Builds the order from a semicolon-separated preset, with each component parsed by
	/// GameManager. EvilEyeFlag components only set the flag and are not counted. For example,
	/// three components with one flag give remainingOrders 2. Unlike MakeOrder, this never sets
	/// madeEventOrder.
	/// </summary>
	public void MakeOrderWithPreset(string orderPreset) {
		triggerEvilEyeEventInstantly = false;
		currentBubble	= MakeBubble();
		boosterBubble	= MakeBoosterBubble();

		orders				= new List<OrderData>();
		string[] components = orderPreset.Split(';');
		foreach(var component in components) {			
			OrderData orderData = Singleton<GameManager>.Instance.OrdersFromPresetString(component);
			if(orderData.Type == OrderType.EvilEyeFlag) {
				this.triggerEvilEyeEventInstantly = true;
			} else {
				orders.Add(orderData);
			}
		}

		remainingOrders = orders.Count;

		int count = 0;
		for(int i = 0;i < orders.Count;i++) {

			OrderData order = orders[i];

			if(order.Type == OrderType.Cup) {
				DrinkOrderData order2 = (DrinkOrderData)order;
				GenerateServingCup( count++, order2.CupDetail );
				OrderIndexItem indexItem = new OrderIndexItem();

				GameObject thumb			= (GameObject)Instantiate(cupThumbPrefab);
				DisplayCup displayCup		= thumb.GetComponent<DisplayCup>();
				displayCup.SetCupOrderData(order2);

				indexItem.thumbnailObject = thumb;

				currentBubble.AddObjectForKey(thumb, order);
				orderIndices.Add(order, indexItem);
			}
			else if(order.Type == OrderType.Snack) {
				SnackOrderData order3 = (SnackOrderData)order;			

				OrderIndexItem indexItem = new OrderIndexItem();

				GameObject thumb		= (GameObject)Instantiate(snackThumbPrefab);
				SnackDisplay snackThumb	= thumb.GetComponent<SnackDisplay>();
				snackThumb.SetSnackOrderData(order3);

			    indexItem.thumbnailObject = thumb;

				currentBubble.AddObjectForKey(thumb, order); // tell the bubble that the thumbnail is for a given order
				orderIndices.Add(order, indexItem);	// set the order as the key, so that we can index the data by order
			} 
			else if(order.Type == OrderType.Booster) {
				BoosterOrderData order3 = (BoosterOrderData)order;			

				boosterBubble.SetBoosterOrder(order3.Data);
				hasBoosterOrder = true;
			}
		}
		currentBubble.HideInstantly();
		boosterBubble.HideInstantly();

		// disable cups for now
		this.cupPositions[0].parent.gameObject.SetActive(false);
		orderWasMade = true;
		if(customerData.key == "goblin" && Singleton<GameManager>.Instance.GetGoblinScrollEffect() == false) {
			currentBubble.MakeOrderUnknown();
		} else {
			currentBubble.MakeOrderKnown();
		}
	}

	// Translate Goblin Orders notification

	public void GoblinOrdersShouldTranslate( TranslateGoblinOrdersEvent translateEvent ) {

		// Null when no order has been made yet.
		if(currentBubble != null) {
			currentBubble.MakeOrderKnown();
		}
	}

	// Cups

	protected ServingCup[]	servingCups;

	/// <summary>
	/// Takes a random cup of the ordered size from GameManager and seats it at the slot's position.
	/// It also tells the cup its slot, so later content and cleaning callbacks come back with the
	/// same index. CupIsCleaned reuses this to refill a slot.
	/// </summary>
	public void GenerateServingCup(int tablePosition, CupDetail detail) {
		servingCups[tablePosition] = Singleton<GameManager>.Instance.RandomCup( detail.cupSize );
	    servingCups[tablePosition].allowDrop = true;
		servingCups[tablePosition].transform.SetParent(cupPositions[tablePosition]);
	    servingCups[tablePosition].transform.localPosition = Vector3.zero;
	    servingCups[tablePosition].transform.localScale = Vector3.one;
	    
		servingCups[tablePosition].contentDelegate = this;
	    servingCups[tablePosition].tablePosition = tablePosition;
	    
	}

	public	Transform[]	orderPositions;
	/// <summary>
	/// Indexes 0 to 2 line up with servingCups. The parent of index 0 is the table that is shown
	/// and hidden, and positions 0 and 1 are where the tip and the event drop spawn.
	/// </summary>
	public	Transform[]	cupPositions;

	//
	// data

	private bool annoyedByEvilEye = false;
	private bool madeEventOrder = false;

	protected int currentSatisfaction;

	/// <summary>
	/// Must run before MakeOrder, which reads customerData. LoadSpriteData ends in
	/// DidFinishLoading, and that starts the walk in.
	/// </summary>
	public void SetData(int aPosition, CustomerKey customerKey) {
		position = aPosition;


		customerData = Singleton<GameManager>.Instance.GetCustomerData(customerKey);

		int satisfactionLevel = customerData.SatisfactionRatingForPatience(Patience);
		SetSatisfactionLevel(satisfactionLevel);

		customerSprite.customerSpriteLoader = this;
		customerSprite.LoadSpriteData(customerKey);

		if(customerData.customerParticle != null) {
			customerSprite.LoadCustomerParticle(customerData.customerParticle.particlePrefab, customerData.customerParticle.attachToPart);
		}

		// Register upgrades
		LoadUpgrades();


		// Patience
		float currentPatienceBonus = Singleton<GameManager>.Instance.GetCurrentPatienceBonus();
		// The current bonus is folded into maxPatience, so the bars, ratings and refills below all
		// use the raised maximum.
		customerData.maxPatience += currentPatienceBonus;
		this.Patience = customerData.maxPatience;
		this.BoosterPatience = 5.0f;

	}

	public void LoadUpgrades() {
		tableLevel   = PlayerSaveData.Instance.LevelForKey("TABLE_LEVEL");
		counterLevel = PlayerSaveData.Instance.LevelForKey("COUNTER_LEVEL");
	}

	// update bars
	public virtual void UpdatePatienceBar(float currentPatience) {

		// update patience bar through the bubble
		if(this.currentBubble != null) {
			// Sends a 0..1 fraction, for example 15 of a 30 maximum gives 0.5.
			this.currentBubble.SetPatience(currentPatience / customerData.maxPatience);
		}

		int patienceLevel = customerData.SatisfactionRatingForPatience(currentPatience);

		// The evil eye overrides the rating from patience. The sprite and bubble are only updated
		// when the level changes.
		if(annoyedByEvilEye) {
			patienceLevel = 1;
		}

		if(this.currentSatisfaction != patienceLevel) {
			this.SetSatisfactionLevel(patienceLevel);
			if(this.currentBubble != null) {
				this.currentBubble.SetPatienceLevel(patienceLevel); 
			}
		}


	}

	public virtual void UpdateBoosterPatienceBar(float currentBoosterPatience) {
		// update patience bar through the bubble
		if(this.boosterBubble != null) {
			// For example, 2.5 seconds left shows as a bar at 0.5.
			this.boosterBubble.SetPatience(currentBoosterPatience / 5.0f); // update each time the bar is updated
		}
	}

	// patience timer
	protected bool updatePatience = true;

	/// <summary>
	/// Runs every frame as a Task once the customer is shown. Drain per frame is deltaTime × (1 −
	/// sun scroll effect) × 2 when annoyed. For example, a 0.02 s frame with a 0.25 effect while
	/// annoyed loses 0.03. The loop ends on success (all orders done) or failure (patience at 0 and
	/// no cup waiting). It then leaves after 0.3 s.
	/// </summary>
	public IEnumerator PatienceRoutine() {

		bool canExit = false;
		while(!canExit) {

			// check if we should decrease patience

			if(Patience > 0) { // patience, not null, not 0
				// Pause stops the drain, and so does a served booster.
				if(updatePatience && !patiencePermaFull) {
					this.Patience -= Time.deltaTime * (1-Singleton<GameManager>.Instance.GetSunScrollEffect()) * (annoyedByEvilEye ? 2 : 1);
				}

				// Clamps at 0. The setter runs a second time so the bar shows exactly empty.
				if(Patience < 0) {
					Patience = 0;
				}
			} else {
				// A cup that asked the customer to wait keeps them at 0 patience rather than
				// leaving.
				if(waitIndex == 0) {
					canExit = true;
				}
			}



			if(remainingOrders == 0 && orderWasMade) {
				canExit = true;
			}

			yield return null;
		}

		// Stops further drops into the cups before the leave sequence starts.
		for (int i = 0; i < servingCups.Length; i++) {

			ServingCup cupToUse = servingCups[i];

			if(cupToUse != null) {
				cupToUse.allowDrop = false;
			}
		}

		if(remainingOrders == 0) {
		    Singleton<EventManager>.Instance.TriggerEvent (new TutorialConditionEvent ("CUSTOMER_SUCCESS_ORDER"));
		} else {
		    Singleton<EventManager>.Instance.TriggerEvent (new TutorialConditionEvent ("CUSTOMER_FAILED_ORDER"));
		}

		HideBubble();

		// The rating is taken from the patience left at this moment. A failed order rates from 0
		// patience.
		float satisfaction = this.ComputeSatisfaction();
		this.PlayLeaveAudio(satisfaction);

		yield return new WaitForSeconds(0.3f);		
		Leave(remainingOrders == 0);

		_patienceTask = null;
	}

	/// <summary>
	/// Drains booster patience by one unit per unpaused second from 5. It ends when that reaches 0
	/// or a booster is served, then hides the booster bubble.
	/// </summary>
	public IEnumerator BoosterPatienceRoutine() {

		bool boosterBubbleExit 	= false;

		while(!boosterBubbleExit) {
			// check if we should decrease patience

			if(BoosterPatience > 0) { // patience, not null, not 0
				// Only Pause affects this timer. The sun effect and the evil eye do not.
				if(updatePatience) {
					this.BoosterPatience -= Time.deltaTime;
				}

				if(BoosterPatience < 0) {
					BoosterPatience = 0;
				}
			} else {
				boosterBubbleExit = true;
			}


			if(boosterOrderCompleted) {
				boosterBubbleExit = true;
			}

			yield return null;
		}

		// A served booster was already subtracted in ProcessOrder. Only a timed-out booster is
		// subtracted here, so the customer can still finish without it.
		if(!boosterOrderCompleted) {
			remainingOrders -= 1;
		}

		boosterBubble.Hide();

		// Clearing this keeps ProcessOrder from restarting the booster reveal afterwards.
		boosterRoutine			= null;
		_boosterPatienceTask	= null;
	}

	public virtual void HideBubble() {
		currentBubble.Hide();
	}

	public virtual void DestroyBubble() {
		Destroy(currentBubble.gameObject);

		// Checked because the booster bubble may not exist, while the order bubble is destroyed
		// without a check.
		if(boosterBubble != null) {
			Destroy( boosterBubble.gameObject );
		}
	}

	public void SetSatisfactionLevel(int satisfactionLevel) {

		// only do this is the savisfaction is different
		if(satisfactionLevel != currentSatisfaction) {
			this.currentSatisfaction = satisfactionLevel;

			this.customerSprite.SetSatisfactionLevel(satisfactionLevel);
		}
	}


	public void AnnoyedByEvilEye(bool isAnnoyed) {
		this.annoyedByEvilEye = isAnnoyed;
		// Writes patience back unchanged so the setter re-rates right away under the new evil-eye
		// rule.
		this.Patience = this._patience;
	}

	public void RestorePatienceToFull() {
		this.Patience = this.customerData.maxPatience;
	}

	public bool CanBeAnnoyed() {

		// True only from ShowOrdersAndCups until Leave.
		return canReceiveOrder;
	}

	// leave + pay (way station)
	//
	public virtual void LeavePay(bool happy) {
		GameObject tipGO = (GameObject)Instantiate(tipPrefab, this.cupPositions[0].position, Quaternion.identity);

		int satisfaction = customerData.SatisfactionRatingForPatience(Patience);

		float levelTipBonus = 0f;
		// When levelKey is null or empty, there is no level bonus.
		if(customerData.levelKey != null && customerData.levelKey.Length > 0) {
			int guestLevel = PlayerSaveData.Instance.GetGuestLevel(customerData.levelKey);
			float bonus = customerData.paymentBonus.GetBonusForLevel(guestLevel);
			levelTipBonus = bonus;
		}


		float tipPercentage = customerData.tipValues.GetFloatForLevel(satisfaction);


		float temporaryTipBonus = Singleton<GameManager>.Instance.GetCurrentTipBonus();

		float total = tipPercentage + temporaryTipBonus + levelTipBonus;

		Tip tip = tipGO.GetComponent<Tip>();
		tip.SetValue(currentBill, total, satisfaction);

		tip.controller = this;

		// Only a satisfied event customer drops the event item. It is linked to the tip as a
		// sibling.
		if(madeEventOrder && happy) {
			GameObject eventDropGO = (GameObject)Instantiate(eventDropPrefab, this.cupPositions[1].position, Quaternion.identity);
			EventDrop eventDrop = eventDropGO.GetComponent<EventDrop>();



			tip.easterEggSibling = eventDrop;
			eventDrop.tipSibling = tip;

			// special drop dropped
			Singleton<GameManager>.Instance.SpecialDropDropped();
		} else {

		}

		Singleton<GameManager>.Instance.GetGoblinManager().TipIsDropped(tip);
	}

	/// <summary>
	/// Leaves the shop and settles the visit. If the bill is above 0 it pays, and the space is
	/// freed later through AcceptedTip. Otherwise the space is freed at once. A happy leave also
	/// reports the time since the order was shown.
	/// </summary>
	public void Leave(bool happy) {

		this.canReceiveOrder = false;

		for (int i = 0; i < servingCups.Length; i++) {

			ServingCup cupToUse = servingCups[i];

			if(cupToUse != null) {
				cupToUse.LeaveCleanup();
			}
		}

		// Unity's Destroy is deferred to the end of the frame, so the bubble object can still be
		// deactivated on the next line.
		DestroyBubble();
		currentBubble.gameObject.SetActive(false);

		this.cupPositions[0].parent.gameObject.SetActive(false);

		// Paying depends on the bill being above 0, not on whether the order was finished.
		bool didOrder = this.currentBill > 0;

		if(didOrder) {
			LeavePay(happy);
		}

		if(happy) {
			// startOrderTime is set in ShowOrdersAndCups, so this is the time spent at the
			// counter.
			Singleton<GameManager>.Instance.CustomerLeftHappy(customerData.key, ComputeSatisfaction(), Time.time - startOrderTime);
		} else {
			Singleton<GameManager>.Instance.CustomerLeft(customerData.key, ComputeSatisfaction());

			if(madeEventOrder) {
				Singleton<GameManager>.Instance.EventOrderLost();
			}
		}

		CustomerWalker walker = this.GetComponent<CustomerWalker>();
		walker.WalkOut();

		if(!didOrder) {
			customerDelegate.SpaceVacated(position, specialCustomer);
		}

		if(customerEyeDelegate != null) {
			customerEyeDelegate.CustomerHasLeft();
		}
	}

	[SerializeField]
	protected AudioSource audioSource;

	[SerializeField]
	protected AudioClip orderFulfilledAudio;

	/// <summary>
	/// The rating is a whole number from 0 to 5 passed as a float, so exact comparisons pick the
	/// voice. Any other value keeps the clip already loaded.
	/// </summary>
	public void PlayLeaveAudio(float satisfaction) {

		if(satisfaction == 5.0f) {
			audioSource.clip = customerData.voiceSet.ecstaticVoice;
		} else if(satisfaction == 4.0f) {
			audioSource.clip = customerData.voiceSet.happyVoice;
		} else if(satisfaction == 3.0f) {
			audioSource.clip = customerData.voiceSet.stoicVoice;
		} else if(satisfaction == 2.0f) {
			audioSource.clip = customerData.voiceSet.sadVoice;
		} else if(satisfaction == 1.0f) {
			audioSource.clip = customerData.voiceSet.angryVoice;
		} else if(satisfaction == 0.0f) {
			audioSource.clip = customerData.voiceSet.furiousVoice;
		}

		audioSource.time = 0;
		AudioManager.PlaySFX(audioSource);
	}

	public float ComputeSatisfaction() {
		float returnSatisfaction = customerData.SatisfactionRatingForPatience(Patience);

		return returnSatisfaction;
	}


	// generated order response

	public virtual List<string> GetAllowedSnacks() {
		List<string> allowedSnacks = new List<string>();
		foreach(OrderData data in orders) {
			if(data.Type == OrderType.Snack) {
				SnackOrderData snackOrderData = data as SnackOrderData;
				if(snackOrderData != null) {
					allowedSnacks.Add(snackOrderData.Data.key );
				}
			}
		}
		return allowedSnacks;
	}

	public bool IsSnackAllowed(SnackData snackData) {
		foreach(OrderData data in orders) {
			if(data.Type == OrderType.Snack) {
				SnackOrderData snackOrderData = data as SnackOrderData;
				if(snackOrderData != null && snackOrderData.Data.Equals(snackData)) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// A booster is refused while its bubble is not visible, such as before the delayed reveal or
	/// after it was hidden. Only the first booster order is compared.
	/// </summary>
	public bool IsBoosterAllowed(BoosterData boosterData) {

		if(boosterBubble.IsActive() == false) {
			return false;
		}

		foreach(OrderData data in orders) {
			if(data.Type == OrderType.Booster) {
				BoosterOrderData boosterOrderData = data as BoosterOrderData;
				if(boosterOrderData != null) {
					return (boosterOrderData.Data.key == boosterData.key);
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Sends the order to the right handler by type and counts it as served. While orders remain,
	/// patience gets 8 more, capped at the maximum. For example, 25 + 8 with a 30 maximum gives 30.
	/// </summary>
	public void ProcessOrder(OrderData orderData, int tablePosition)  {
		if(orderData.Type == OrderType.Cup) {
			ProcessOrderCup(orderData, tablePosition);
		} else if(orderData.Type == OrderType.Snack) {
			ProcessOrderSnack(orderData);
		} else if(orderData.Type == OrderType.Booster) {
			ProcessOrderBooster(orderData);
		}

		remainingOrders -= 1;

		if (remainingOrders > 0) {
			patienceToAdd = 8;
			this.Patience += patienceToAdd;
			this.Patience  = Mathf.Min(this.Patience, customerData.maxPatience);
			audioSource.clip = orderFulfilledAudio;
			AudioManager.PlaySFX(audioSource);
		}

		patienceToAdd = 0;

		// When only one order is left and the booster reveal is still waiting on its random delay,
		// the main bubble is hidden. The delayed reveal is replaced by an instant one. For
		// example, orders [Cup, Booster]: serving the cup shows the booster now.
		if(remainingOrders == 1 && boosterRoutine != null && boosterOrderCompleted == false) {
			HideBubble();

			if(boosterBubble.IsActive() == false) {
				StopCoroutine(boosterRoutine);
				boosterRoutine = StartCoroutine(ShowBoosterOrder(true));
			}
		}
	}

	/// <summary>
	/// Adds the cup's price to the bill and removes the cup from its slot. After the deferred
	/// Destroy, Unity's null comparison treats the slot as empty, which CountRemainingCups relies
	/// on.
	/// </summary>
	public virtual void ProcessOrderCup(OrderData data, int tablePosition) {
		Singleton<GameManager>.Instance.DrinkWasServed(((DrinkOrderData)data).Data);

		currentBill += servingCups[tablePosition].CupData.price;
		patienceToAdd	+= servingCups[tablePosition].CupData.patience;

		Destroy(servingCups[tablePosition].gameObject);

		// Unboxes a copy of the struct, but the GameObject reference inside still points at the
		// real thumbnail.
		OrderIndexItem item = (OrderIndexItem)orderIndices[data];
		item.thumbnailObject.SetActive(false);

		data.Destroy();
	}

	public virtual void ProcessOrderSnack(OrderData data) {
		Singleton<GameManager>.Instance.SnackWasServed(((SnackOrderData)data).Data);

		SnackOrderData snack = data as SnackOrderData;
		currentBill += snack.Data.price;
		patienceToAdd	+= snack.Data.patience;

		OrderIndexItem item = (OrderIndexItem)orderIndices[data];
		item.thumbnailObject.SetActive(false);

		data.Destroy();
	}

	/// <summary>
	/// Adds the booster price, fills patience, and turns on patiencePermaFull so patience no longer
	/// drains. boosterOrderCompleted ends BoosterPatienceRoutine on its next frame without a second
	/// decrement.
	/// </summary>
	public void ProcessOrderBooster(OrderData data) {
		Singleton<GameManager>.Instance.BoosterWasServed(((BoosterOrderData)data).Data, this.customerData.key);

		BoosterOrderData snack = data as BoosterOrderData;
		currentBill += snack.Data.price;
		patiencePermaFull = true;
		this.Patience = customerData.maxPatience;

		boosterOrderCompleted = true;


		data.Destroy();
	}

	/// <summary>
	/// True if any of the three occupied slots accepts the dragged item.
	/// </summary>
	public bool IsAllowedInCup(Draggable draggable) {
		for (int i = 0; i < 3; i++) {
		    if (servingCups[i] != null && servingCups[i].ShouldAllowDrop(draggable))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Tries the dragged fill or add-on on a clone of each accepting cup and scores the result
	/// against every cup order with CompareCups. An exact match (cost 0) drops at once. Otherwise
	/// the lowest cost wins, and a tie keeps the earlier slot. A Rune is neither Cup nor AddOn, so
	/// its clone is scored unchanged.
	/// </summary>
	public void SearchBestCupToFill (Draggable draggable) {
		int tablePosition = -1;
		// Starts above the 100 mismatch score, so even a mismatching cup can be picked when
		// nothing better exists.
		int minCost = 1000;
		for (int i = 0; i < 3; i++) {
		    if (servingCups[i] == null || !servingCups[i].ShouldAllowDrop(draggable))
				continue;
	
			int fillLevel = servingCups[i].GetFillCount();

			for (int j = 0; j < orders.Count; j++) {
				if (orders[j].Type != OrderType.Cup)
					continue;

				DrinkOrderData order = (DrinkOrderData)orders[j];
	
				CupData newData = servingCups[i].CupData.Clone();

		        if (draggable.GetComponent<Cup>() != null) {
		            Cup newCup = draggable.GetComponent<Cup>();
		            newData.AddFill(newCup.FillData);
		        }
		    
		        if (draggable.GetComponent<AddOn>() != null) {
		            AddOn newAddOn = draggable.GetComponent<AddOn>();
		            newData.AddAddOn(newAddOn.AddOnData);
		        }

				int cost = CompareCups(order.Data, newData);

		        if (cost == 0) {
		            servingCups[i].DidDrop(draggable);
		            return;
		        }
	
				if (cost < minCost) {
					tablePosition = i;
					minCost = cost;
				}
			}
		}

		servingCups[tablePosition].DidDrop(draggable);
	}
	
	/// <summary>
	/// Scores how far a serving is from an order: one point per missing fill and one per missing
	/// add-on, or 100 when it can never match. For example, an order with fills [A, B] and one
	/// add-on, against a serving with fills [A] and no add-ons, scores 1 + 1 = 2.
	/// </summary>
	public int CompareCups(CupData order, CupData serving) {
		int cost = 0;

	    if (order.cupSize != serving.cupSize)
	        return 100;

	    // Fills are compared position by position, so pouring in a different order counts as a
	    // mismatch. A serving holding more fills than the order can never become that order.
	    if (serving.fills.Count > order.fills.Count)
	        return 100;
	    for (int i = 0; i < serving.fills.Count; i++) {
	        if (order.fills[i] != serving.fills[i])
	            return 100;
	    }
	    cost += (order.fills.Count - serving.fills.Count);

		int addOnsCount = 0;

		// Counts matching (serving, order) add-on pairs. Any serving add-on that is not in the
		// order leaves the count below the serving's total, which gives 100.
		foreach (var newAddOn in serving.addOns) {
			foreach (var addOn in order.addOns) {
				if (addOn.key == newAddOn.key) {
					addOnsCount++;
				}
			}
		}

		if (addOnsCount < serving.addOns.Count) {
			return 100;
		}

		cost += (order.addOns.Count - serving.addOns.Count);
	    
	    return cost;
	}

	/// <summary>
	/// Slots whose cup was destroyed compare equal to null once the destroy has gone through, so
	/// served cups stop counting.
	/// </summary>
	public int CountRemainingCups() {
		int remainingCups = 0;
		for (var i = 0; i < servingCups.Length; i++) {
			ServingCup cupToUse = servingCups[i];

			if(cupToUse != null) {
				remainingCups++;
			}
		}
		return remainingCups;
	}

	protected bool specialCustomer = false;

	public bool IsCustomerSpecial() {
		return specialCustomer;
	}

	// ICupContentDelegate functions

	public void DidChangeCupContents(CupData data, int tablePosition) {
		foreach(OrderData order in orders) {
			if(order.Type == OrderType.Cup) {
				DrinkOrderData orderData = order as DrinkOrderData;
				if(orderData != null && data.Equals(orderData.Data)) {
					ProcessOrder(orderData, tablePosition);
					break;
				}
			}
		}
	}

	/// <summary>
	/// A cleaned cup is replaced with a fresh cup of the same detail in the same slot.
	/// </summary>
	public void CupIsCleaned(CupDetail detail, int tablePosition) {
		GenerateServingCup(tablePosition, detail);
	}
	
	public  CustomerSpineRecycler customerSpineRecycler;

	public bool	showBoosterInstantly;

	public void CupShouldWait() {
		waitIndex++;
	}

	public void CupFreeWait() {
		waitIndex--;
	}

	/// <summary>
	/// Reached through the tip's controller link set in LeavePay. Frees the customer's space once
	/// the tip is taken.
	/// </summary>
	public void AcceptedTip() {
		customerDelegate.SpaceVacated(position, specialCustomer);
	}

	/// <summary>
	/// Every item needs canReceiveOrder. A Cup drag is also refused while more than one serving cup
	/// remains. Add-ons, runes and cups are checked against the serving cups, and snacks and
	/// boosters against the order list.
	/// </summary>
	public bool ShouldAllowDrop(Draggable draggable) {
		if (draggable.GetComponent<Snack>() != null)
			return IsSnackAllowed(draggable.GetComponent<Snack>().snackData) && canReceiveOrder;
		if(draggable.GetComponent<Booster>() != null)
			return IsBoosterAllowed(draggable.GetComponent<Booster>().BoosterData) && canReceiveOrder;
		if (draggable.GetComponent<Cup>() != null)
			return IsAllowedInCup(draggable) && canReceiveOrder && CountRemainingCups() <= 1;
		if (draggable.GetComponent<AddOn>() != null)
			return IsAllowedInCup(draggable) && canReceiveOrder;
		if (draggable.GetComponent<Rune>() != null)
			return IsAllowedInCup(draggable) && canReceiveOrder;
		return false;
	}

	public void DidDrop(Draggable draggable) {

		if (draggable.GetComponent<Snack>() != null) {
			Snack snack = draggable.GetComponent<Snack>();
			
			foreach	(OrderData order in orders) {
				if(order.Type == OrderType.Snack) {
					SnackOrderData orderData = order as SnackOrderData;
					if(orderData.Data.Equals(snack.snackData)) {
						// Slot 0 is passed only to satisfy the signature, since snack processing
						// does not use a slot.
						ProcessOrder(orderData, 0);
						Destroy(snack.gameObject);
						break;
					}
				}
			}
		}
		else if (draggable.GetComponent<Booster>() != null) {
			Booster snack = draggable.GetComponent<Booster>();
			
			foreach	(OrderData order in orders) {
				if(order.Type == OrderType.Booster) {
					BoosterOrderData orderData = order as BoosterOrderData;
					// The first booster order is processed without comparing keys. ShouldAllowDrop
					// has already checked the key through IsBoosterAllowed.
					ProcessOrder(orderData, 0);
					Destroy(snack.gameObject);
					break;
				}
			}
		} else if (draggable.GetComponent<Cup>() != null) {
			SearchBestCupToFill(draggable);
	    } else if (draggable.GetComponent<AddOn>() != null) {
			SearchBestCupToFill(draggable);
	    } else if (draggable.GetComponent<Rune>() != null) {
			SearchBestCupToFill(draggable);
		}
	}

	public void DidRemove(Draggable draggable) {}

	void IDropDelegate.OnDropAreaSelect() {
		// Enlarges the customer slightly while a draggable hovers over the drop area.
		float scale = 1.01f;
		transform.localScale = new Vector3(scale, scale, scale);
	}

	void IDropDelegate.OnDropAreaDeselect() {
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Shared by all customers, so successive walkers cycle through the three walkway layers and
	/// overlap on different layers.
	/// </summary>
	protected static int sortingIndex = 0;

	protected static SortingOrderGroup NextWalkSortingOrder() {
		// Steps 1, 2, 0, giving Walkway_2, Walkway_3, Walkway_1. The first call after load returns
		// Walkway_2.
		sortingIndex = (sortingIndex + 1) % 3;
		if (sortingIndex == 0)
			return SortingOrderGroup.Walkway_1;
		else if (sortingIndex == 1)
			return SortingOrderGroup.Walkway_2;
		else
			return SortingOrderGroup.Walkway_3;
	}

	void ICustomerWalk.WillBeginWalking(CustomerWalkState targetState) {
		if (targetState == CustomerWalkState.In)
			SetSatisfactionLevel(3);
		customerSprite.SetZOrder((int)NextWalkSortingOrder());
	}

	void ICustomerWalk.DidFinishWalking(CustomerWalkState targetState) {
		// Reaching the counter reveals the order and plays the order animation. Any other finished
		// walk is the walk out and is reported to the delegate.
		if (targetState == CustomerWalkState.Wait) {
			ShowOrdersAndCups();
			customerSprite.SetZOrder(-100);
			customerSprite.PlayOrder();
			Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("CUSTOMER_ARRIVED"));

		} else {
            customerDelegate.DidLeaveShop(this);

			Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("CUSTOMER_EXITED"));
		}
	}

	public virtual void Pause(bool shouldPause) {
		// Stops both patience drains. Coroutines such as the booster delay and the cup motion keep
		// running.
		updatePatience = !shouldPause;
	}

	public virtual void ActivateCup(bool allowDrop) {
		for (var i = 0; i < this.servingCups.Length; i++) {
			ServingCup cupToUse = servingCups[i];

			if(cupToUse != null) {
				cupToUse.allowDrop = allowDrop;
			}
		}
	}

	[SerializeField]
	private Transform boosterBubblePosition;
	[SerializeField]
	private Transform boosterBubbleDwarfPosition;
	[SerializeField]
	private GameObject boosterBubblePrefab;

	bool hasBoosterOrder 	= false;

	/// <summary>
	/// Holds the pending ShowBoosterOrder coroutine so ProcessOrder can replace it.
	/// BoosterPatienceRoutine clears it.
	/// </summary>
	Coroutine boosterRoutine = null;

	float startOrderTime;

	/// <summary>
	/// Runs when the customer reaches the counter. It refills patience, shows the bubble, and
	/// starts the delayed or instant booster reveal. It also slides the cups out from the customer,
	/// starts the patience task, and opens the customer to drops.
	/// </summary>
	public virtual void ShowOrdersAndCups() {

		Patience = customerData.maxPatience;
		currentBubble.Show();


		// The bubble is placed again with the MakeBubble math because it was made before the
		// customer walked in.
		RectTransform BubbleRect = currentBubble.transform as RectTransform;

		Canvas c = Singleton<GameManager>.Instance.WorldCanvas;
		RectTransform CanvasRect = c.transform as RectTransform;

		Vector2 WorldObject_ViewportPosition = Camera.main.WorldToViewportPoint(orderBubblePosition.transform.position);

		Vector2 WorldObject_ScreenPosition = new Vector2(
			((WorldObject_ViewportPosition.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)),
			((WorldObject_ViewportPosition.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f))
		);

		//now you can set the position of the ui element
		BubbleRect.anchoredPosition = WorldObject_ScreenPosition;

		if(hasBoosterOrder) {
			if(showBoosterInstantly) {
				boosterRoutine = StartCoroutine(ShowBoosterOrder(true));
			} else {
				boosterRoutine = StartCoroutine(ShowBoosterOrder(false));
			}
		}

		this.cupPositions[0].parent.gameObject.SetActive(true);

		int count = 0;
		for (int i = 0; i < 3; i++) {
		    ServingCup currentCup = servingCups[i];

		    if (currentCup == null)
		        continue;
		    currentCup.transform.position = this.transform.position;
		    // The delay counts only cups that exist. For example, cups in slots 0 and 2 start
		    // after 0 and 0.1 seconds.
		    StartCoroutine(ShowCup(currentCup.gameObject, cupPositions[i].transform.position, count * 0.1f));
		    count += 1;
		}

		_patienceTask.Start();
		canReceiveOrder = true;
		startOrderTime = Time.time;

		audioSource.clip = customerData.voiceSet.orderVoice;
		AudioManager.PlaySFX(audioSource);
	}

	/// <summary>
	/// Unless instant, waits a random 2 seconds up to half the maximum patience, for example 2 to
	/// 15 s for a maximum of 30. It then shows and places the booster bubble and starts its
	/// five-second timer.
	/// </summary>
	public IEnumerator ShowBoosterOrder(bool instant) {

		if(instant == false) {
			yield return new WaitForSeconds(Random.Range(2.0f , customerData.maxPatience / 2.0f));
		}
		Canvas c = Singleton<GameManager>.Instance.WorldCanvas;
		RectTransform CanvasRect = c.transform as RectTransform;

		boosterBubble.Show();

		Vector2 WorldObject_ViewportPosition = Vector2.zero;


		RectTransform BoosterBubbleRect = boosterBubble.transform as RectTransform;

		if (customerData.key == "dwarf") {
			WorldObject_ViewportPosition = Camera.main.WorldToViewportPoint(boosterBubbleDwarfPosition.transform.position);
		} else {
			WorldObject_ViewportPosition = Camera.main.WorldToViewportPoint(boosterBubblePosition.transform.position);
		}

		Vector2 WorldObject_ScreenPosition = new Vector2(
			((WorldObject_ViewportPosition.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)),
			((WorldObject_ViewportPosition.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f))
		);

		//now you can set the position of the ui element
		BoosterBubbleRect.anchoredPosition = WorldObject_ScreenPosition;

		_boosterPatienceTask.Start();

		audioSource.clip = customerData.voiceSet.orderVoice;
		AudioManager.PlaySFX(audioSource);
	}

	/// <summary>
	/// Each frame moves the cup half of the remaining distance, then snaps once it is within 0.2
	/// units. For example, 3 goes to 1.5, 0.75, 0.375 and 0.1875, then snaps after four moves.
	/// </summary>
	protected IEnumerator ShowCup(GameObject obj, Vector3 targetPos, float waitDuration) {
		yield return new WaitForSeconds(waitDuration);
	    while (Vector3.Distance(obj.transform.position, targetPos) > 0.2f) {
	        obj.transform.position = Vector3.Lerp(obj.transform.position, targetPos, 0.5f);
	        yield return null;
	    }
	    obj.transform.position = targetPos;
	    yield return null;
	}

	public void Recycle() {
		customerSprite.Recycle();
	}

	/// <summary>
	/// The sprite-load callback requested in SetData. It drops the loader link so the callback
	/// fires once, then starts the walk in.
	/// </summary>
	public void DidFinishLoading (CustomerSprite sprite) {
		sprite.customerSpriteLoader = null;

		CustomerWalker walker = this.GetComponent<CustomerWalker>();
		walker.WalkIn();
	}

	/// <summary>
	/// In debug builds with the autoComplete cheat on, a click serves every listed order at slot 0.
	/// It makes a second pass when a booster is still unserved.
	/// </summary>
	void OnMouseUpAsButton() {
		if(Debug.isDebugBuild && GameCheats.autoComplete) {
			Debug.Log("ORDERS" + orders.Count);
			if(remainingOrders > 0) {
				foreach(OrderData order in orders) {
					ProcessOrder(order, 0);
				}
			}

			if(hasBoosterOrder && (boosterOrderCompleted == false)) {
				Debug.Log("CLEANING BOOSTERS");

				foreach(OrderData order in orders) {
					ProcessOrder(order, 0);
				}
			}
		}
	}
}
