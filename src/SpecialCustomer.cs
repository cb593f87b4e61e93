/*
 * Extends Customer with a second order bubble for customers who order several items at once.
 * MakeOrder asks the game manager for a special order list and places the first two orders in the
 * left bubble and the rest in the right one. It records each order's thumbnail, data and bubble
 * side in three lists that share one index. After each served cup or snack,
 * CheckOrderBubbleContents refills the left bubble from the right and hides the right one once it
 * has no active thumbnails. ShowOrdersAndCups places both bubbles and the cups, and LeavePay
 * doubles the bill before creating the tip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialCustomer : Customer
{
    [SerializeField]
    private GameObject orderBubbleExtraPrefab;
    /// <summary>
    /// Right-hand bubble holding orders beyond the first two; it is created, shown, hidden and
    /// destroyed alongside currentBubble.
    /// </summary>
    private OrderBubble currentBubbleExtra;
    [SerializeField]
    private Transform orderBubbleLeftPosition;
    [SerializeField]
    private Transform orderBubbleRightPosition;
    private int remainingDrinks;
    private int snackIndex;
    private int ordersInMainBubble;
    /// <summary>
    /// thumbList, orderList and extraBubble are parallel: entry i of each describes the same order,
    /// and extraBubble[i] is true while that thumbnail sits in the right bubble.
    /// </summary>
    private List<GameObject> thumbList;
    private List<OrderData> orderList;
    private List<bool> extraBubble;

    private void Awake()
    {
        base.Awake();
        specialCustomer = true;
    }

    public override void MakeOrder(bool eventOrder)
    {
        // Both bubbles are created before orders are generated, so each thumbnail can be added to
        // one of them as it is built.
        currentBubble = MakeBubbleLeft();
        currentBubbleExtra = MakeBubbleRight();
        orders = Bribedex.Singleton<GameManager>.Instance.GenerateSpecialOrderList(customerData.drinkPreference);
        remainingOrders = orders.Count;
        var cupCount = 0;
        thumbList = new List<GameObject>();
        orderList = new List<OrderData>();
        extraBubble = new List<bool>();
        for (var i = 0; i < orders.Count; i++)
        {
            var orderData = orders[i];
            if (orderData.Type == OrderType.Cup)
            {
                var cupData = ((DrinkOrderData)orderData);
                // cupCount counts only cup orders, so serving cups fill slots 0, 1 and 2 in turn
                // even when snacks come between them: snack, cup, cup uses slots 0 and 1.
                GenerateServingCup(cupCount++, cupData.CupDetail);
                var indexItem = new OrderIndexItem();
                var thumb = Instantiate(cupThumbPrefab);
                DisplayCup display = thumb.GetComponent<DisplayCup>();
                display.SetCupOrderData(cupData);
                indexItem.thumbnailObject = thumb;
                // The split uses the position in the full order list, not the count of cups: with
                // four orders, indices 0 and 1 go left, and 2 and 3 go right.
                if (i < 2)
                {
                    ordersInMainBubble++;
                    currentBubble.AddObjectForKey(thumb, orderData);
                    extraBubble.Add(false);
                }
                else
                {
                    currentBubbleExtra.AddObjectForKey(thumb, orderData);
                    extraBubble.Add(true);
                }
                thumbList.Add(thumb);
                orderList.Add(orderData);
                orderIndices.Add(orderData, indexItem);
            }
            else if (orderData.Type == OrderType.Snack)
            {
                var snackData = ((SnackOrderData)orderData);
                var indexItem = new OrderIndexItem();
                var thumb = Instantiate(snackThumbPrefab);
                SnackDisplay display = thumb.GetComponent<SnackDisplay>();
                display.SetSnackOrderData(snackData);
                indexItem.thumbnailObject = thumb;
                if (i < 2)
                {
                    ordersInMainBubble++;
                    currentBubble.AddObjectForKey(thumb, orderData);
                    extraBubble.Add(false);
                }
                else
                {
                    currentBubbleExtra.AddObjectForKey(thumb, orderData);
                    extraBubble.Add(true);
                }
                thumbList.Add(thumb);
                orderList.Add(orderData);
                orderIndices.Add(orderData, indexItem);
            }
        }
        // The bubbles start hidden with their orders revealed, and the cup row stays off until
        // ShowOrdersAndCups turns it back on.
        currentBubble.HideInstantly();
        currentBubbleExtra.HideInstantly();
        currentBubble.MakeOrderKnown();
        currentBubbleExtra.MakeOrderKnown();
        cupPositions[0].parent.gameObject.SetActive(false);
        orderWasMade = true;
    }

    /// <summary>
    /// Builds a snack thumbnail the same way MakeOrder does and adds it to the right bubble and
    /// orderIndices.
    /// </summary>
    private void OrderNewSnack(SnackOrderData orderData)
    {
        var indexItem = new OrderIndexItem();
        var thumb = Instantiate(snackThumbPrefab);
        SnackDisplay display = thumb.GetComponent<SnackDisplay>();
        display.SetSnackOrderData(orderData);
        indexItem.thumbnailObject = thumb;
        currentBubbleExtra.AddObjectForKey(thumb, orderData);
        orderIndices.Add(orderData, indexItem);
    }

    private OrderBubble MakeBubbleLeft()
    {
        var bubbleObject = Instantiate(orderBubblePrefab);
        bubbleObject.transform.SetParent(Bribedex.Singleton<GameManager>.Instance.WorldCanvas.transform);
        bubbleObject.transform.localScale = Vector3.one;
        var rectTransform = (RectTransform)bubbleObject.transform;
        Canvas canvas = Bribedex.Singleton<GameManager>.Instance.WorldCanvas;
        var worldSpaceRect = (RectTransform)canvas.transform;
        // Converts the anchor's viewport position into an offset from the canvas centre: viewport
        // x 0.75 on a canvas 1080 wide gives 0.75 * 1080 - 540 = 270.
        Vector2 screenShowPosition = Camera.main.WorldToViewportPoint(orderBubbleLeftPosition.transform.position);
        Vector2 animatedPos = new Vector2(screenShowPosition.x * worldSpaceRect.sizeDelta.x - worldSpaceRect.sizeDelta.x * 0.5f,
            screenShowPosition.y * worldSpaceRect.sizeDelta.y - worldSpaceRect.sizeDelta.y * 0.5f);
        rectTransform.anchoredPosition = animatedPos;
        return bubbleObject.GetComponent<OrderBubble>();
    }

    private OrderBubble MakeBubbleRight()
    {
        // Same placement as MakeBubbleLeft, but built from orderBubbleExtraPrefab at the right
        // anchor.
        var bubbleObject = Instantiate(orderBubbleExtraPrefab);
        bubbleObject.transform.SetParent(Bribedex.Singleton<GameManager>.Instance.WorldCanvas.transform);
        bubbleObject.transform.localScale = Vector3.one;
        var rectTransform = (RectTransform)bubbleObject.transform;
        Canvas canvas = Bribedex.Singleton<GameManager>.Instance.WorldCanvas;
        var worldSpaceRect = (RectTransform)canvas.transform;
        Vector2 screenShowPosition = Camera.main.WorldToViewportPoint(orderBubbleRightPosition.transform.position);
        Vector2 animatedPos = new Vector2(screenShowPosition.x * worldSpaceRect.sizeDelta.x - worldSpaceRect.sizeDelta.x * 0.5f,
            screenShowPosition.y * worldSpaceRect.sizeDelta.y - worldSpaceRect.sizeDelta.y * 0.5f);
        rectTransform.anchoredPosition = animatedPos;
        return bubbleObject.GetComponent<OrderBubble>();
    }

    public override void ShowOrdersAndCups()
    {
        // Patience restarts at its maximum each time the order is shown.
        Patience = customerData.maxPatience;
        currentBubble.Show();
        currentBubbleExtra.Show();
        var rectTransform = (RectTransform)currentBubble.transform;
        Canvas canvas = Bribedex.Singleton<GameManager>.Instance.WorldCanvas;
        var worldSpaceRect = (RectTransform)canvas.transform;
        // Positions are recomputed here from the anchors' current world positions, using the same
        // viewport-to-canvas conversion as when the bubbles were made.
        Vector2 screenShowPosition = Camera.main.WorldToViewportPoint(orderBubbleLeftPosition.transform.position);
        Vector2 animatedPos = new Vector2(screenShowPosition.x * worldSpaceRect.sizeDelta.x - worldSpaceRect.sizeDelta.x * 0.5f,
            screenShowPosition.y * worldSpaceRect.sizeDelta.y - worldSpaceRect.sizeDelta.y * 0.5f);
        rectTransform.anchoredPosition = animatedPos;
        var rectTransformExtra = (RectTransform)currentBubbleExtra.transform;
        Vector2 extraScreenShowPosition = Camera.main.WorldToViewportPoint(orderBubbleRightPosition.transform.position);
        Vector2 extraAnimatedPos = new Vector2(extraScreenShowPosition.x * worldSpaceRect.sizeDelta.x - worldSpaceRect.sizeDelta.x * 0.5f,
            extraScreenShowPosition.y * worldSpaceRect.sizeDelta.y - worldSpaceRect.sizeDelta.y * 0.5f);
        rectTransformExtra.anchoredPosition = extraAnimatedPos;
        cupPositions[0].parent.gameObject.SetActive(true);
        var posIndex = 0;
        // Checks the first three serving cup slots. posIndex counts only cups that exist, so the
        // shown cups get delays of 0, 0.1 and 0.2 seconds with no gaps for empty slots.
        for (var i = 0; i < 3; i++)
        {
            var cup = servingCups[i];
            if (cup != null)
            {
                // Each cup starts at the customer's position before ShowCup is given its slot
                // position.
                cup.transform.position = transform.position;
                StartCoroutine(ShowCup(cup.gameObject, cupPositions[i].transform.position, posIndex * 0.1f));
                posIndex++;
            }
        }
        if (updatePatience)
        {
            _patienceTask.StartOrResume();
        }
        canReceiveOrder = true;
        audioSource.clip = customerData.voiceSet.orderVoice;
        // Rewinds the clip so the order voice plays from its start.
        audioSource.time = 0;
        AudioManager.PlaySFX(audioSource);
    }

    public override void HideBubble ()
    {
        currentBubble.Hide();
        currentBubbleExtra.Hide();
    }
    
    public override void DestroyBubble ()
    {
        Destroy(currentBubble.gameObject);
        Destroy(currentBubbleExtra.gameObject);
    }

    public override void LeavePay(bool happy)
    {
        // The tip appears at the first cup slot, and any event drop at the second.
        var tipPosition = new Vector3(cupPositions[0].position.x, cupPositions[0].position.y, cupPositions[0].position.z);
        var sp3 = Instantiate(tipPrefab, tipPosition, Quaternion.identity);
        var happyRating = customerData.SatisfactionRatingForPatience(Patience);
        // The bill is doubled before the tip is set, so a bill of 10 reaches SetValue as 20,
        // together with the rating's tip value plus the current tip bonus.
        currentBill *= 2;
        var tipPercentage = customerData.tipValues.GetFloatForLevel(happyRating);
        var bonusPercentage = Bribedex.Singleton<GameManager>.Instance.GetCurrentTipBonus();
        var fullPercentage = tipPercentage + bonusPercentage;
        Debug.Log("WILL LEAVE PAYMENT: " + happyRating + " " + fullPercentage);
        var tip = sp3.GetComponent<Tip>();
        tip.SetValue(currentBill, fullPercentage, happyRating);
        tip.controller = this;
        // The event drop and the tip are linked to each other in both directions, and the game
        // manager is told the drop has been released.
        if (Bribedex.Singleton<GameManager>.Instance.IsSpecialDropFoundInVenue())
        {
            var easterEgg = Instantiate(eventDropPrefab, cupPositions[1].position, Quaternion.identity);
            var easterEggScript = easterEgg.GetComponent<EventDrop>();
            tip.easterEggSibling = easterEggScript;
            easterEggScript.tipSibling = tip;
            Bribedex.Singleton<GameManager>.Instance.SpecialDropDropped();
        }
    }

    public override void ProcessOrderCup(OrderData data, int tablePosition)
    {
        // Base processing runs first, so the bubble check sees the state it leaves.
        base.ProcessOrderCup(data, tablePosition);
        CheckOrderBubbleContents();
    }

    public override void ProcessOrderSnack(OrderData data)
    {
        base.ProcessOrderSnack(data);
        CheckOrderBubbleContents();
    }

    public void CheckOrderBubbleContents()
    {
        var ctr = 0;
        var ctrExtra = 0;
        // Counts left-bubble thumbnails still active in the hierarchy; fewer than two pulls one
        // order across from the right bubble.
        for (var i = 0; i < thumbList.Count; i++)
        {
            if (thumbList[i].activeInHierarchy && !extraBubble[i])
            {
                ctr++;
            }
        }
        if (ctr < 2)
        {
            MoveOrderToMainBubble();
        }
        // Counted after the move, so an order just pulled across no longer counts: with one active
        // order on each side, the right one moves left and the right bubble is then hidden.
        for (var i = 0; i < thumbList.Count; i++)
        {
            if (thumbList[i].activeInHierarchy && extraBubble[i])
            {
                ctrExtra++;
            }
        }
        if (ctrExtra == 0)
        {
            currentBubbleExtra.Hide();
        }
    }

    public void MoveOrderToMainBubble()
    {
        // Scans from the end, so the last-listed active order in the right bubble moves first, and
        // stops after moving one.
        for (var i = thumbList.Count - 1; i >=0; i--)
        {
            if (extraBubble[i] && thumbList[i].activeInHierarchy)
            {
                currentBubble.AddObjectForKey(thumbList[i], orderList[i]);
                ordersInMainBubble++;
                extraBubble[i] = false;
                break;
            }
        }
    }

    /// <summary>
    /// Hides the right bubble, waits two seconds, then shows it again with the order at snackIndex;
    /// the cast requires that order to be a snack.
    /// </summary>
    private IEnumerator WaitToShowNextSnack()
    {
        currentBubbleExtra.Hide();
        yield return new WaitForSeconds(2f);
        if (snackIndex < orders.Count)
        {
            currentBubbleExtra.Show();
            OrderNewSnack((SnackOrderData)orders[snackIndex]);
        }
    }
}
